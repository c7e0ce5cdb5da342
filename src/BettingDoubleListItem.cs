/*
 * Drives one row of the double-bet grid for a horse pair: it shows the pair's current odds and any
 * bet placed on it, opens the betting modal on tap, and records the bet when the modal completes.
 * CreateUI must run before SetData, which picks a rate curve and loads any existing bet.
 * UpdateBetRate then rescales the base rate along that curve, while Update blinks the rate once
 * SetBetRateStatus enables flickering. Bets and later rate changes are reported to the
 * BettingDoubleView two levels up the hierarchy.
 */
using System;
using UnityEngine;
using System.Collections.Generic;
using System.Xml.Serialization;
using System.Security.Cryptography;
using System.Globalization;

public class BettingDoubleListItem : MonoBehaviour, IBetRateRow
{
    private UILabel LabelBetRate;
    private UILabel LabelBetMoney;
    private UISprite SpriteNumber;
    private UISprite SpriteBetRate;
    private GameObject SpriteBetMoney;
    private GameObject SpriteBetOn;
    private GameObject SpriteBetMy;

    private BettingData m_bettingData;
    private BettingRateTableData m_bettingRateData;
    private int m_number1;
    private int m_number2;
    /// <summary>
    /// m_betRate is the base rate given to SetData; m_currentBetRate is that rate after curve
    /// scaling and is what the label and the modal receive.
    /// </summary>
    private float m_betRate;
    private float m_currentBetRate;

    private bool isShowBetRate = true;
    private bool isFlicker = false;
    private float nextFlickTime = 0;

    /// <summary>
    /// Set once this row's bet completes; from then on each rate update is also reported to the
    /// view.
    /// </summary>
    public bool isItemBetted = false;
    private void Update()
    {
        // While flickering, the rate label and sprite are toggled once a second; isShowBetRate
        // flips after each write so visibility alternates.
        if (isFlicker && Time.time > nextFlickTime)
        {
            LabelBetRate.gameObject.SetActive(isShowBetRate);
            SpriteBetRate.gameObject.SetActive(isShowBetRate);
            nextFlickTime = Time.time + 1f;
            isShowBetRate = !isShowBetRate;
        }
    }

    /// <summary>
    /// Caches the child widgets by name; every other method uses these fields, so this must run
    /// first.
    /// </summary>
    public void CreateUI()
    {
        LabelBetRate = transform.FindChild("label_bet_rate").GetComponent<UILabel>();
        LabelBetMoney = transform.FindChild("label_bet_money").GetComponent<UILabel>();
        SpriteNumber = transform.FindChild("sprite_number").GetComponent<UISprite>();
        SpriteBetRate = transform.FindChild("sprite_bet_rate").GetComponent<UISprite>();
        SpriteBetMoney = transform.FindChild("sprite_bet_money").gameObject;
        SpriteBetOn = transform.FindChild("sprite_bet_on").gameObject;
        SpriteBetMy = transform.FindChild("sprite_bet_my").gameObject;
    }

    public void SetData(int index0, int index1, float betRate, int totalPr)
    {
        m_number1 = index0;
        m_number2 = index1;
        m_betRate = betRate;

        LabelBetRate.text = "x" + betRate;
        LabelBetRate.gameObject.SetActive(true);
        SpriteBetRate.gameObject.SetActive(true);

        isFlicker = false;
        nextFlickTime = 0;

        // Loads this race's existing bet on the pair, or null when there is none; that choice
        // decides how UpdateMoneyLabel draws the row.
        m_bettingData = UserData.instance.GetBettingData(RootData.instance.m_CurrentRaceData.endDate, m_number1, m_number2);

        // Picks a rate-curve row deterministically from race, pair and totalPr. For example, race
        // idx 5, pair 2 and 7, totalPr 3 and 10 table rows give (5+2+7+3) % 10 = 7.
        int rateTableIndex = (RootData.instance.m_CurrentRaceData.idx + m_number1 + m_number2 + totalPr) % MgrTable.GetList<BettingRateTableData>().Count;
        
        m_bettingRateData = MgrTable.GetList<BettingRateTableData>()[rateTableIndex];

        UpdateMoneyLabel();
    }

    public float UpdateBetRate(double passRate)
    {
        // Without a curve there is nothing to scale, so the method logs, returns 0 and leaves the
        // label untouched.
        if(m_bettingRateData == null || m_bettingRateData.rateArray == null)
        {
            Debug.Log("error check 0: " + m_bettingRateData);
            if (m_bettingRateData != null)
            {
                Debug.Log("error check 1: " + m_bettingRateData.rateArray);
            }
            Debug.Log("Error!!!!!");
            return 0;
        }
        // scale*passRate*10 spans 0 to rateArray.Length as passRate goes 0 to 1; e.g. 20 entries at
        // 0.37 gives 7.4001, index 7 blending toward index 8.
        float scale = m_bettingRateData.rateArray.Length * 0.1f;

        // The small offset keeps values like 7.0 from landing on 6.9999. The whole part is the
        // index and the fraction the blend, so 7.4001 blends 0.4001 of the way to index 8.
        double position = scale * passRate * 10 + 0.0001f;

        int index0 = (int)position;
        // Clamps to the last entry; with 20 entries and passRate 1.0, position is 20.0001 and
        // index0 becomes 19.
        index0 = (m_bettingRateData.rateArray.Length - 1) <= index0 ? m_bettingRateData.rateArray.Length - 1 : index0;
        // At the last entry both indices point to it. The ratio still comes from the unclamped
        // position, but blending two equal values gives that value.
        int index1 = (m_bettingRateData.rateArray.Length - 1) <= index0 ? index0 : index0 + 1;

        // Curve entries are strings parsed with the invariant culture, so a dot decimal separator
        // reads the same under any device locale.
        float nowValue = float.Parse(m_bettingRateData.rateArray[index0], CultureInfo.InvariantCulture);
        float nextValue = float.Parse(m_bettingRateData.rateArray[index1], CultureInfo.InvariantCulture);
        float ratio = (float)(position - (int)position);

        float rate = Mathf.Lerp(nowValue, nextValue, ratio);

        // The curve value multiplies the base rate; for example, base 3.0 and curve value 1.5 give
        // 4.5, shown as "x4.5".
        m_currentBetRate = m_betRate * rate;

        LabelBetRate.text = "x" + m_currentBetRate.ToString("#.##");

        // After this pair has been bet on, each new rate is pushed to the view under the key
        // {m_number1, m_number2, 0}, the same key BettingComplete uses.
        if (isItemBetted)
        {
            transform.parent.parent.GetComponent<BettingDoubleView>().AddDoubleBettedItemIndex(
                new int[] { m_number1, m_number2, 0 }, 
                m_currentBetRate.ToString("#.##"));
        }

        return m_currentBetRate;
    }

    public void SetBetRateStatus(int type, bool flicker)
    {
        type = 0;
        if (type == 0)
        {
            LabelBetRate.color = GameDefine.BETTING_RATE_NORMAL_COLOR;
            SpriteBetRate.spriteName = "[DV]1_derby(double)-list_1rate-on_1green";
        }
        else if (type == 1)
        {
            LabelBetRate.color = GameDefine.BETTING_RATE_LOW_COLOR;
            SpriteBetRate.spriteName = "[DV]1_derby(double)-list_1rate-on_2red";
        }
        else if (type == 2)
        {
            LabelBetRate.color = GameDefine.BETTING_RATE_HIGH_COLOR;
            SpriteBetRate.spriteName = "[DV]1_derby(double)-list_1rate-on_3blue";
        }

        // If flickering was already on and stays on, the running blink cycle is left alone.
        // Otherwise the rate is made visible and the next toggle is scheduled one second away.
        if (isFlicker && flicker)
        {
            // Do not any work
        }
        else 
        {
            isShowBetRate = true;
            LabelBetRate.gameObject.SetActive(true);
            SpriteBetRate.gameObject.SetActive(true);
            nextFlickTime = Time.time + 1f;
        }

        isFlicker = flicker;
    }

    public void OnClickBetting()
    {
        if (RootData.instance.m_BettingState == BettingState.Racing)
        {
            // 경주중입니다.
            BaseSingleton<MgrSound>.Instance.PlaySound(CommonSound.COMMON_POPUP_SHOW, SoundLayer.Popup);
			RootData.instance.ShowAlert(StringTable.ALERT_TITLE_NOTICE, StringTable.ALERT_CANT_BETTING_RACING_STATE, AlertButtonType.OK);
            return;
        }
        else if (RootData.instance.m_BettingState == BettingState.Betting)
        {

            // check game ratio
            if (!UserData.instance.isHaveBettingData(RootData.instance.m_CurrentRaceData.endDate))
            {
                // Counts and logs the other games that are running, only for the first bet of this
                // race, before any betting data exists for its endDate.
                int gameCount = 0;
                if (RootData.instance.m_slotIsPlaying)
                {
                    ++gameCount;
                    GameLogManager.instance.log("horse_betting_play_slot");
                }

                if (RootData.instance.m_baccaratIsPlaying)
                {
                    ++gameCount;
                    GameLogManager.instance.log("horse_betting_play_baccarat");
                }

                if (RootData.instance.m_bingoIsPlaying)
                {
                    ++gameCount;
                    GameLogManager.instance.log("horse_betting_play_bingo");
                }

                GameLogManager.instance.log("horse_betting_play_other_games_count", gameCount);
            }


            // This path allows one bet per pair per race; when a bet already exists, the tap does
            // nothing.
            if (UserData.instance.GetBettingData(RootData.instance.m_CurrentRaceData.endDate, m_number1, m_number2) == null)
            {
                // Marks the row as selected before the modal opens; if the modal is cancelled,
                // BettingCancel redraws the row through UpdateMoneyLabel.
                SpriteNumber.spriteName = "[DV]1_derby(double)-list_title_" + m_number2;
                FrameModalBetting pop = (FrameModalBetting)RootData.instance.m_RootView.AttachFrame(FRAME_NAME.ModalBetting);
                pop.SetDoubleData(gameObject.name, m_number1, m_number2, m_currentBetRate);
                pop.SetCallback(BettingComplete, BettingCancel);
                SpriteBetOn.SetActive(true);
                SpriteBetMy.SetActive(true);
            }
            else
            {
                // 이미 배팅 중입니다.
            }
        }
    }

    private void BettingCancel()
    {
        // 캔슬
        UpdateMoneyLabel();
    }

    public void BettingComplete(int index)
    {
        // The callback's index selects the stake from the player's class-table derbyBet array.
        RaceData rData = RootData.instance.m_CurrentRaceData;
        // 나의 정보에 들어가 있는 배팅금액이랑 상관없이 배팅창에서 선택한 배팅금액으로 셋팅합니다.
        // 중복 배팅 방지를 위해
        long betMoney = UserData.instance.MyClassTableData.derbyBet[index];

        // 없던 배팅이면 새로 만들어주고
        if (m_bettingData == null)
        {
            // A new bet is type 2 with the pair in this row's order, and it stores the base rate
            // m_betRate rather than the curve-scaled current rate.
            m_bettingData = new BettingData();
            m_bettingData.raceIndex = rData.idx;
            m_bettingData.endDate = rData.endDate;
            m_bettingData.type = 2;
            m_bettingData.betRate = m_betRate.ToString();
            m_bettingData.number = new List<List<int>>();
            m_bettingData.number.Add(new List<int>());
            m_bettingData.number[0].Add(m_number1);
            m_bettingData.number[0].Add(m_number2);
        }

        // 있던 배팅이면 금액만 추가해준다
        m_bettingData.money += (int)betMoney;

        // Called for new and existing bets alike, after the stake has been added to the bet's
        // money.
        UserData.instance.AddBettingData(m_bettingData);
        RootData.instance.m_RootView.Notify(NOTIFICATION_TYPE.BettingUpdate);

        // 경험치도 준다
        RootData.instance.m_RootView.ApplyExp(GameType.Derby, 1);

        // 돈 빼준다
        UserData.instance.SetMoney(-betMoney);

        // 일단 1등 2등만
        if ((rData.result.ranks[0] == m_number1 && rData.result.ranks[1] == m_number2) ||
            (rData.result.ranks[0] == m_number2 && rData.result.ranks[1] == m_number1))
        {
            // The race result is already known when the bet is placed. If the pair matches first
            // and second in either order, the reward is double_ times the stake, rounded: 2.35 ×
            // 1000 gives 2350.
            long rMoney = (long)Math.Round(rData.result.double_ * betMoney);
            UserData.instance.AddRaceReward(rData.endDate, rMoney);
        }
        UpdateMoneyLabel();

        RootData.instance.m_RootView.Notify(NOTIFICATION_TYPE.UpdateUserInfo);
        RootData.instance.m_RootView.Notify(NOTIFICATION_TYPE.BettingComplete);
        // From here on, UpdateBetRate also reports every rate change for this pair to the view.
        isItemBetted = true;
        transform.parent.parent.GetComponent<BettingDoubleView>().AddDoubleBettedItemIndex(new int[] { m_number1, m_number2, 0 }, m_currentBetRate.ToString("#.##"));
        // 미션
        UserData.instance.AddDailyMissionCount(1, 1);
        RootData.instance.m_RootView.Notify( NOTIFICATION_TYPE.UpdateMenuInfo);
    }

    /// <summary>
    /// Without a bet, the row shows the gray number sprite and hides the money and bet markers.
    /// With a bet, it shows the formatted total and the active sprites.
    /// </summary>
    private void UpdateMoneyLabel()
    {
        if (m_bettingData == null)
        {
            LabelBetMoney.text = string.Empty;
            SpriteBetMoney.SetActive(false);
            SpriteBetOn.SetActive(false);
            SpriteBetMy.SetActive(false);
            SpriteNumber.spriteName = "[DV]1_derby(double)-list_title_" + m_number2 + "_gray";
        }
        else
        {
            LabelBetMoney.text = UtilString.MoneySimpleFormat(m_bettingData.money);
            SpriteBetMoney.SetActive(true);
            SpriteBetOn.SetActive(true);
            SpriteBetMy.SetActive(true);
            SpriteNumber.spriteName = "[DV]1_derby(double)-list_title_" + m_number2;
        }
    }
}
