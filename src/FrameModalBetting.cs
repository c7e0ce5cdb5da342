/*
 * Runs a modal pop-up where the player chooses one of five stake amounts for a single, double or
 * trio horse pick. A caller first fills the pop-up with SetSingleData, SetDoubleData or
 * SetTrioData and sets the callbacks with SetCallback. OnClickBetting then checks the stake
 * against the player's money, passes the chosen stake index to the completion callback, updates
 * the SubShow frame's betting board and logs the bet. Leaving runs the close coroutine, which
 * plays the hide animation before the base leave. The three horse-number fields also encode the
 * bet kind: a zero second number means single, and a zero third number means double.
 */
using UnityEngine;
using System.Collections;
using System;

public class FrameModalBetting : FrameBase
{
    /// <summary>
    /// Number of stake buttons, named "0_BtnBetting" to "4_BtnBetting", and of derbyBet entries
    /// read by index.
    /// </summary>
    private const int BET_COUNT = 5;

    private GameObject CheckSprite;
    private string m_currentCombine;

    /// <summary>
    /// Keeps the rate in the same "#.##" form shown on the label, so 2.5 gives "2.5" and 3.0 gives
    /// "3", for passing to the SubShow board.
    /// </summary>
    private string betRateString = string.Empty;
    private Action<int> m_callbackComplete;
    private Action m_callbackCancel;

    /// <summary>
    /// Unused slots hold 0; OnClickBetting reads these zeros to tell single, double and trio bets
    /// apart.
    /// </summary>
    private int horseNum1;
    private int horseNum2;
    private int horseNum3;

    private void Awake()
    {
        CheckSprite = transform.FindChild("content/sprite_check").gameObject;
    }

    public override void OnInit(RootBase root)
    {
        base.OnInit(root);
        m_Name = FRAME_NAME.ModalBetting;
        m_Type = FRAME_TYPE.Modal;
    }

    public override void OnEnter()
    {
        base.OnEnter();
        gameObject.SetActive(true);
        // Stops a close still waiting out its half second, so a reopen is not ended by that
        // pending base.OnLeave; the string form matches how the coroutine is started.
        StopCoroutine("close");
        gameObject.GetComponent<Animation>().Play("BettingPopupShow");

        MgrSound.Instance.PlaySound(CommonSound.DERBY_BETTING_SHOW, SoundLayer.Game, SoundTag.None, false, 1f);
    }

    public override void OnLeave()
    {
        // Defers base.OnLeave to the close coroutine so the hide animation can play first.
        StartCoroutine("close");
    }

    private IEnumerator close()
    {
        // The cancel callback runs on a close without a bet; OnClickBetting nulls it once a bet is
        // placed.
        if (m_callbackCancel != null)
        {
            m_callbackCancel();
        }
        m_callbackCancel = null;

        gameObject.GetComponent<Animation>().Play("BettingPopupHide");
        // Waits half a second so the hide animation can run before the base leave.
        yield return new WaitForSeconds(0.5f);
        base.OnLeave();
    }

    public override void SetData(object data)
    {
        base.SetData(data);
    }

    public void SetSingleData(string objName, int number, double betRate)
    {
        transform.FindChild("content/number_single").gameObject.SetActive(true);
        transform.FindChild("content/number_double").gameObject.SetActive(false);
        transform.FindChild("content/number_trio").gameObject.SetActive(false);

        // The sprite name is built from the horse number, so horse 3 selects the sprite ending in
        // "_3".
        transform.FindChild("content/number_single/sprite_num_0").GetComponent<UISprite>().spriteName = "[DV]1_derby-popup_horse-number_" + number;
        transform.FindChild("content/label_bet_rate").GetComponent<UILabel>().text = "x" + betRate.ToString("#.##");

        CheckSprite.SetActive(false);

        horseNum1 = number;
        horseNum2 = 0;
        horseNum3 = 0;

        betRateString = betRate.ToString("#.##");

        for (int i = 0; i < BET_COUNT; i++)
        {
            // Each button shows the class table stake at its index; OnClickBetting reads the same
            // index back from the button name's first character.
            transform.FindChild("content/" + i + "_BtnBetting" + "/text").GetComponent<UILabel>().text = UtilString.MoneySimpleFormat(UserData.instance.MyClassTableData.derbyBet[i]);
        }
    }

    public void SetDoubleData(string objName, int number0, int number1, double betRate)
    {
        transform.FindChild("content/number_single").gameObject.SetActive(false);
        transform.FindChild("content/number_double").gameObject.SetActive(true);
        transform.FindChild("content/number_trio").gameObject.SetActive(false);

        transform.FindChild("content/number_double/sprite_num_0").GetComponent<UISprite>().spriteName = "[DV]1_derby-popup_horse-number_" + number0;
        transform.FindChild("content/number_double/sprite_num_1").GetComponent<UISprite>().spriteName = "[DV]1_derby-popup_horse-number_" + number1;
        transform.FindChild("content/label_bet_rate").GetComponent<UILabel>().text = "x" + betRate.ToString("#.##");

        CheckSprite.gameObject.SetActive(false);


        horseNum1 = number0;
        horseNum2 = number1;
        horseNum3 = 0;

        betRateString = betRate.ToString("#.##");

        for (int i = 0; i < BET_COUNT; i++)
        {
            transform.FindChild("content/" + i + "_BtnBetting" + "/text").GetComponent<UILabel>().text = UtilString.MoneySimpleFormat(UserData.instance.MyClassTableData.derbyBet[i]);
        }
    }

    public void SetTrioData(string objName, int number0, int number1, int number2, double betRate)
    {
        Debug.Log("objName : " + objName + " number0 : " + number0 + " number1 : " + number1 + " number2 : " + number2 + " betRate : " + betRate);

        transform.FindChild("content/number_single").gameObject.SetActive(false);
        transform.FindChild("content/number_double").gameObject.SetActive(false);
        transform.FindChild("content/number_trio").gameObject.SetActive(true);

        transform.FindChild("content/number_trio/sprite_num_0").GetComponent<UISprite>().spriteName = "[DV]1_derby-popup_horse-number_" + number0;
        transform.FindChild("content/number_trio/sprite_num_1").GetComponent<UISprite>().spriteName = "[DV]1_derby-popup_horse-number_" + number1;
        transform.FindChild("content/number_trio/sprite_num_2").GetComponent<UISprite>().spriteName = "[DV]1_derby-popup_horse-number_" + number2;
        transform.FindChild("content/label_bet_rate").GetComponent<UILabel>().text = "x" + betRate.ToString("#.##");

        CheckSprite.gameObject.SetActive(false);


        horseNum1 = number0;
        horseNum2 = number1;
        horseNum3 = number2;

        betRateString = betRate.ToString("#.##");

        for (int i = 0; i < BET_COUNT; i++)
        {
            transform.FindChild("content/" + i + "_BtnBetting" + "/text").GetComponent<UILabel>().text = UtilString.MoneySimpleFormat(UserData.instance.MyClassTableData.derbyBet[i]);
        }
    }

    /// <summary>
    /// Both callbacks are cleared after a bet or close, so they must be set again for each showing.
    /// </summary>
    public void SetCallback(Action<int> complete, Action cancel)
    {
        m_callbackComplete = complete;
        m_callbackCancel = cancel;
    }

    public void OnClickClose()
    {
        m_Root.DetachFrame(m_Name);
        MgrSound.Instance.PlaySound(CommonSound.DERBY_BETTING_COMPLETE, SoundLayer.Game, SoundTag.Derby, false, 1f);
    }

    /// <summary>
    /// Calls the base leave directly, bypassing the close coroutine and therefore the cancel
    /// callback.
    /// </summary>
    public void OnAnimationFinished()
    {
        base.OnLeave();
    }

    public void OnClickBetting(GameObject go)
    {
        MgrSound.Instance.PlaySound(CommonSound.DERBY_BETTING_CHECK, SoundLayer.Game, SoundTag.Derby, false, 1f);

        // The stake index is the button name's first character, for example "2_BtnBetting" gives
        // 2; only one digit is read.
        int number = int.Parse(go.name.Substring(0, 1));
        long betGold = UserData.instance.MyClassTableData.derbyBet[number];

        // Not enough gold: ask for money and close before the completion callback or log, so no bet
        // is placed.
        if (betGold > (long)UserData.instance.mMoney)
        {
            m_Root.Notify(NOTIFICATION_TYPE.NeedMoney, "race", betGold);
            StartCoroutine("close");
            return;
        }

        // Indexes outside 0 to 4 log nothing here but still go on to place the bet.
        switch (number)
        {
            case 0: GameLogManager.instance.log("horse_bet_index_0", 1L); break;
            case 1: GameLogManager.instance.log("horse_bet_index_1", 1L); break;
            case 2: GameLogManager.instance.log("horse_bet_index_2", 1L); break;
            case 3: GameLogManager.instance.log("horse_bet_index_3", 1L); break;
            case 4: GameLogManager.instance.log("horse_bet_index_4", 1L); break;
        }

        if (m_callbackComplete != null)
        {
            // The callback receives the stake index, not the gold amount; the caller maps it to a
            // stake.
            m_callbackComplete(number);
        }

        CheckSprite.SetActive(true);
        // Moves the check mark onto the clicked button.
        CheckSprite.transform.localPosition = go.transform.localPosition;
        // Plays the hide animation without starting close, so the cancel callback is not run from
        // this path.
        gameObject.GetComponent<Animation>().Play("BettingPopupHide");

        m_Root.Notify(NOTIFICATION_TYPE.UpdateUserInfo, null, null);

        // Sends the picked horses and formatted rate to the SubShow frame's board, then refreshes
        // it.
        m_Root.GetFrame(FRAME_NAME.SubShow).GetComponent<FrameSubShow>().ChangeBettingBoardRates(horseNum1, horseNum2, horseNum3, betRateString);
        m_Root.GetFrame(FRAME_NAME.SubShow).GetComponent<FrameSubShow>().RefreshBettingBoardRates();

        // A zero second number marks a single bet and a zero third number a double; any other case
        // is logged as trio.
        if (horseNum2 == 0)
        {
            GameLogManager.instance.log("horse_single", 1L);
            // The event id combines getToday() with the 1-based race index, and the stake is cast
            // to int.
            SwayEventLogManager.instance.race_bet(RootData.instance.getToday() + (RootData.instance.m_CurrentRaceData.idx + 1), SwayEventLogManager.WIN_BETTING, (int)betGold);
        }
        else if (horseNum3 == 0)
        {
            GameLogManager.instance.log("horse_double", 1L);
            SwayEventLogManager.instance.race_bet(RootData.instance.getToday() + (RootData.instance.m_CurrentRaceData.idx + 1), SwayEventLogManager.QUINELLA_BETTING, (int)betGold);
        }
        else
        {
            // Trio bets are only counted here; no race_bet event is sent for them.
            GameLogManager.instance.log("horse_trio", 1L);
        }

        GameLogManager.instance.log("horse_use_gold", betGold);

        // Cleared so a second click cannot report the bet twice, and the close does not report it
        // as cancelled.
        m_callbackComplete = null;
        m_callbackCancel = null;
    }
}
