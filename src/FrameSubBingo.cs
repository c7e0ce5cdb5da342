/*
 * Runs one player's bingo round inside a UI frame: the player buys one to three tickets, balls are
 * drawn from a pre-shuffled list of distinct numbers, the player's tickets are marked as each ball
 * falls, and simulated rivals count down a shared "remaining bingos" label. A PlayMaker FSM drives
 * the phases; this class sends it "FINISHED" after a ticket purchase and again after the result
 * animation, and "AddBall" after an extra ball is bought. InitBall, ShowBall, AutoMark,
 * BingoUserProcess, UpdateMyBingoTicketCount and ShowAddBallPopup are not called from inside the
 * class, so their order is set by whoever drives the FSM. InitBall must run first, because
 * ShowBall, AutoMark and IsOKNum all index m_listBallNum by the drawn-ball counter.
 * m_totalBetMoney and m_winPaid flow from purchase and marking into the labels, the logs and the
 * final money credit.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// Frame for the bingo sub-game; child objects are looked up by fixed names in OnInit, so renaming
/// them in the scene breaks the lookups.
/// </summary>
public class FrameSubBingo : FrameBase {

	HutongGames.PlayMaker.Fsm m_fsmBingo;
    public UIPanel m_panel;

	/// <summary>
	/// Number of tickets bought this round (1 to 3); -1 until the first purchase, and it limits
	/// which tickets are marked and scored.
	/// </summary>
	public int m_iTicketCount = -1;
	
	public GameObject m_BuyTicket;
	public GameObject m_GamePlay;
	public GameObject m_ResultPopup;
    public GameObject m_EffectRoot;

	/// <summary>
	/// Ball pool filled from the children of "BallPool"; a ball counts as free while its GameObject
	/// is inactive.
	/// </summary>
	public List<BingoBall> m_listBingoBall = new List<BingoBall>();
	/// <summary>
	/// Every number this round will draw, in draw order, filled by InitBall before any ball is
	/// shown.
	/// </summary>
	public List<int> m_listBallNum = new List<int>();
	/// <summary>
	/// Balls currently on screen, oldest first, capped at m_iShowMaxBall by ShowBall.
	/// </summary>
	public Queue<BingoBall> m_queBall = new Queue<BingoBall>();
	
	public UILabel m_labelBallCount;
	public UILabel m_labelRemainCount;

	/// <summary>
	/// Visible ball limit; ShowBall moves balls through m_listBallPos, so with its nine slots this
	/// value can be at most nine.
	/// </summary>
	public int m_iShowMaxBall = 5;

	public int m_iTotalBallCount;
	/// <summary>
	/// Index of the next ball to draw; ShowBall advances it, and IsOKNum treats every index below
	/// it as already drawn.
	/// </summary>
	public int m_iCurBallIndex;

	/// <summary>
	/// Time.time values at which each scheduled rival bingo should lower the remaining count, in
	/// increasing order.
	/// </summary>
	public Queue<float> m_queOtherBingoProcess = new Queue<float>();

	/// <summary>
	/// Chance per rival ticket, indexed by ball index, that it reaches bingo on that ball.
	/// BingoUserProcess compares it with Random.Range(0, m_iBingoSampleCount), so with the sample
	/// count at 10000 a value of 0 never hits and 10000 always hits.
	/// </summary>
	public int[] m_arBingoSuccessForOutball = new int[]{
		0,0,0,0,0,		// 1~5
		0,2,4,6,14,		// 6~10
		17,132,238,288,323,	// 11~15
		456,532,668,724,879,		// 16~20
		1128,1408,1690,1795,2217,	// 21~25
		2589,2889,3021,3200,3311,	// 26~30
		3426,3691,3865,4371,4459,	// 31~35
		4570,4652,4703,4865,5517,	// 36~40
		5722,6300,6663,6804,7073,	// 41~45
		7178,7655,7925,8276,8656,	// 46~50
		8974,9170,9355,9491,9548,	// 51~55 
		9690,9755,9622,9820,9858,	// 56~60
		9910,9939,9964,9983,9991,	// 61~65
		9998,10000,10000,10000,10000,
		10000,10000,10000,10000,10000
	};

    /// <summary>
    /// Reward multiplier per ball index, loaded from the reward-rate table in Awake.
    /// </summary>
    List<float> m_listBingoRewardRate = new List<float>();
    /// <summary>
    /// Screen slots for visible balls; slot 0 is where a new ball lands, and higher slots hold
    /// older balls.
    /// </summary>
    List<Vector3> m_listBallPos = new List<Vector3>();

	public int m_iBingoSampleCount = 10000;
	public int m_iTotalUserTicketCount;
	/// <summary>
	/// Rival bingos still allowed before the round's deadline; it is shown in m_labelRemainCount
	/// and lowered by Update.
	/// </summary>
	public int m_iRemainBingoCount;
	public int m_iMyBingoTicketCount;
	/// <summary>
	/// Rival tickets that have already reached bingo; only the remaining tickets are rolled again
	/// in BingoUserProcess.
	/// </summary>
	int m_iCurBingoCount;

	/// <summary>
	/// Latest time already handed out to a rival bingo, so that new announcements queue after it
	/// rather than overlapping.
	/// </summary>
	float m_fLastBingoTime;

	/// <summary>
	/// Money spent this round: the ticket price plus a quarter of the single bet for each extra
	/// ball.
	/// </summary>
	long m_totalBetMoney = 0;
	public long m_winPaid = 0;


	UILabel m_CreditLabel;
	UILabel m_WinnerPaidLabel;

    void Awake()
    {
		// The rate list is built here, so GetWinPaidByBallCount depends on Awake having run.
		m_panel = GetComponent<UIPanel>();

        List<BingoRewardRateTableData> tableData = MgrTable.GetList<BingoRewardRateTableData>();
        for (int i = 0; i < tableData.Count; i++)
        {
            m_listBingoRewardRate.Add(tableData[i].rate);
        }
    }
	
    public override void OnInit(RootBase root)
	{
		base.OnInit(root);
		
		m_Name = FRAME_NAME.SubBingo;
		m_Type = FRAME_TYPE.Sub;

		// The FSM on this object receives every state change this class sends.
		m_fsmBingo = transform.GetComponent<PlayMakerFSM>().Fsm;

		m_BuyTicket = transform.FindChild("0_BuyTicket").gameObject;
		m_GamePlay = transform.FindChild("1_GamePlay").gameObject;
        m_ResultPopup = transform.FindChild("2_ResultPopup").gameObject;
        m_EffectRoot = transform.FindChild("3_RewardEffect").gameObject;
		
		// Every child of BallPool becomes a pool entry, so the pool size is set in the scene, not
		// in code.
		Transform poolTransform = m_GamePlay.transform.FindChild("BallPool");
		for(int i=0; i< poolTransform.childCount ;i++)
        {
			m_listBingoBall.Add(poolTransform.GetChild(i).GetComponent<BingoBall>());
		}
		
		m_labelBallCount = m_GamePlay.transform.FindChild("BallCount").GetComponent<UILabel>();
		m_labelRemainCount = m_GamePlay.transform.FindChild("labelCurRemain").GetComponent<UILabel>();

        // 볼 자리 초기화
        m_listBallPos.Add(new Vector3(-738f, -70f, 0f));
        // Slots step down and slightly left from -100 to -800 in y; the first slot at (-738, -70)
        // stands apart as the big display spot.
        m_listBallPos.Add(new Vector3(-580f, -100f, 0f));
        m_listBallPos.Add(new Vector3(-585f, -200f, 0f));
        m_listBallPos.Add(new Vector3(-590f, -300f, 0f));
        m_listBallPos.Add(new Vector3(-595f, -400f, 0f));
        m_listBallPos.Add(new Vector3(-600f, -500f, 0f));
        m_listBallPos.Add(new Vector3(-605f, -600f, 0f));
        m_listBallPos.Add(new Vector3(-605f, -700f, 0f));
        m_listBallPos.Add(new Vector3(-605f, -800f, 0f));

        // Bet and winnings labels used by UpdateLabel.
        m_CreditLabel = m_GamePlay.transform.FindChild("labelCurBet").GetComponent<UILabel>();
        m_WinnerPaidLabel = m_GamePlay.transform.FindChild("labelWinnerPaid").GetComponent<UILabel>();
	}
	
    
	public override void OnEnter()
	{
		base.OnEnter();

		// The single bet comes from the first entry of the class table's bingo bets, read again on
		// each entry so a changed table takes effect.
		m_singleBetMoney = UserData.instance.MyClassTableData.bingoBet[0];
		// Fills the Buy1 to Buy3 buttons with 1, 2 and 3 times the bet; for a bet of 500 they read
		// 500, 1000 and 1500.
		for(int i = 1; i < 4; i++)
		{
			int iPrice = i * (int)m_singleBetMoney;
			m_BuyTicket.transform.FindChild("Buy" + i + "/Label").GetComponent<UILabel>().text = iPrice.ToString();
		}

		// Clipping 
		m_panel.clipping = UIDrawCall.Clipping.SoftClip;
	}
	
    // 빙고 게임 종료 (팝업 들어오기 이전)
	public override void OnLeave()
	{
		// Clears the soft clip set in OnEnter.
		base.OnLeave();
		
		m_panel.clipping = UIDrawCall.Clipping.None;
	}
	
    // 빙고 볼 초기화
	public void InitBall()
	{
		// Hiding every pool ball frees all of them for GetBingoBallFromPool.
		for(int i=0; i < m_listBingoBall.Count ;i++)
			m_listBingoBall[i].gameObject.SetActive(false);

		m_listBallNum.Clear();

		// Draws MAX_BINGO_NUM numbers from 1 to 75 (Unity's integer Random.Range excludes 76) and
		// retries any repeat, so every entry is distinct.
		for(int i=0; i < GameDefine.MAX_BINGO_NUM ; i++)
        {
			while(true)
            {
				int iBallNum = Random.Range(1, 76);
				if(!m_listBallNum.Contains(iBallNum))
                {
					m_listBallNum.Add(iBallNum);
					break;
				}
			}
		}
	
		// Resets the draw counter so the next ShowBall uses the first drawn number.
		m_iCurBallIndex = 0;
		m_iTotalBallCount = 0;
		
		m_queBall.Clear();

		// 유저 총수는 150~200
		m_iTotalUserTicketCount = Random.Range(150, 200);
		// The product is truncated to an int; the rival countdown starts from this value.
		m_iRemainBingoCount = (int)(m_iTotalUserTicketCount * GameDefine.BINGO_DEADLINE_RATE);

		m_iCurBingoCount = 0;
		m_iMyBingoTicketCount = 0;

		m_labelBallCount.text = "0";
		m_labelRemainCount.text = m_iRemainBingoCount.ToString();

		// Drops rival bingos still pending from the last round so they cannot lower the new
		// round's count.
		m_queOtherBingoProcess.Clear();
		m_fLastBingoTime = 0f;
	}
	

	/// <summary>
	/// Buys one ticket; OnBuyTicket2 and OnBuyTicket3 follow the same steps with a different count,
	/// sound, log key and mission.
	/// </summary>
	public void OnBuyTicket1()
    {
		BaseSingleton<MgrSound>.Instance.PlaySound(CommonSound.BINGO_TICKET_SELECT_1, SoundLayer.Game, SoundTag.Bingo, false);
		
		m_iTicketCount = 1;
		m_totalBetMoney = m_singleBetMoney * m_iTicketCount;		// 티켓장당 가격이 변경가능 하므로 서버에서 받아온 배팅금액테이블에서 가져옴.
		// A balance exactly equal to the cost is allowed, since only a negative result is refused.
		if(UserData.instance.mMoney - m_totalBetMoney < 0)
        {
			RootData.instance.m_RootView.Notify(NOTIFICATION_TYPE.NeedMoney, "bingo",m_totalBetMoney);
		}
		else
        {
			// The FSM moves on only after the affordability check passes.
			m_fsmBingo.Event("FINISHED");
			// Winnings are reset before UpdateLabel so the label shows 0 for the new round.
			m_winPaid = 0;
			UpdateMoney();
			UpdateLabel();
			
			// 빙고 로그 - 빙고 실행
			int iUid = PlayerPrefs.GetInt("bingoUid") + 1;
			// The incremented uid is saved so that ShowRewardAnimation, which reads it without
			// incrementing, logs the result under the same id as this bet.
			PlayerPrefs.SetInt("bingoUid", iUid);
			SwayEventLogManager.instance.bingo_bet(iUid.ToString(), (int)m_totalBetMoney);
			GameLogManager.instance.log("bingo_play_count", 1);
            GameLogManager.instance.log("bingo_use_gold", m_totalBetMoney);
            GameLogManager.instance.log("bingo_one_card", 1);
			// 미션 체크
            UserData.instance.AddDailyMissionCount((int)DailyMissionType.E_BINGO_GAME_PLAY_1_MISSION, 1);
            // 빙고 미션 추가 - 다른 미션과 달리 티켓장수별로 미션이 다름
            RootData.instance.m_RootView.Notify(NOTIFICATION_TYPE.UpdateMenuInfo, null, null);
		}
	}

	/// <summary>
	/// Two-ticket purchase; same flow as OnBuyTicket1.
	/// </summary>
	public void OnBuyTicket2()
	{
		BaseSingleton<MgrSound>.Instance.PlaySound(CommonSound.BINGO_TICKET_SELECT_2, SoundLayer.Game, SoundTag.Bingo, false);
		
		m_iTicketCount = 2;
		m_totalBetMoney = m_singleBetMoney * m_iTicketCount;		// 티켓장당 가격이 변경가능 하므로 서버에서 받아온 배팅금액테이블에서 가져옴.
		
		if(UserData.instance.mMoney - m_totalBetMoney < 0)
        {
			RootData.instance.m_RootView.Notify(NOTIFICATION_TYPE.NeedMoney, "bingo",m_totalBetMoney);
		}
		else
        {
			m_fsmBingo.Event("FINISHED");
			m_winPaid = 0;

			UpdateMoney();
			UpdateLabel();
			
			// 빙고 로그 - 빙고 실행
			int iUid = PlayerPrefs.GetInt("bingoUid") + 1;
			PlayerPrefs.SetInt("bingoUid", iUid);
			SwayEventLogManager.instance.bingo_bet(iUid.ToString(), (int)m_totalBetMoney);
			
            GameLogManager.instance.log("bingo_play_count", 1);
            GameLogManager.instance.log("bingo_use_gold", m_totalBetMoney);
            GameLogManager.instance.log("bingo_two_card", 1);
			// 미션 체크
            UserData.instance.AddDailyMissionCount((int)DailyMissionType.E_BINGO_GAME_PLAY_2_MISSION, 1);
           	// 빙고 미션 추가 - 다른 미션과 달리 티켓장수별로 미션이 다름
            RootData.instance.m_RootView.Notify(NOTIFICATION_TYPE.UpdateMenuInfo, null, null);
        }
	}

	/// <summary>
	/// Three-ticket purchase; same flow as OnBuyTicket1.
	/// </summary>
	public void OnBuyTicket3()
	{
		BaseSingleton<MgrSound>.Instance.PlaySound(CommonSound.BINGO_TICKET_SELECT_3, SoundLayer.Game, SoundTag.Bingo, false);
		
		m_iTicketCount = 3;
		m_totalBetMoney = m_singleBetMoney * m_iTicketCount;		// 티켓장당 가격이 변경가능 하므로 서버에서 받아온 배팅금액테이블에서 가져옴.
		
		if(UserData.instance.mMoney - m_totalBetMoney < 0)
        {
			RootData.instance.m_RootView.Notify(NOTIFICATION_TYPE.NeedMoney, "bingo", m_totalBetMoney);
		}
		else
        {
			m_fsmBingo.Event("FINISHED");
			m_winPaid = 0;
			UpdateMoney();
			UpdateLabel();
			
			// 빙고 로그 - 빙고 실행
			int iUid = PlayerPrefs.GetInt("bingoUid") + 1;
			PlayerPrefs.SetInt("bingoUid", iUid);
			SwayEventLogManager.instance.bingo_bet(iUid.ToString(), (int)m_totalBetMoney);
			
			GameLogManager.instance.log("bingo_play_count", 1);
            GameLogManager.instance.log("bingo_use_gold", m_totalBetMoney);
            GameLogManager.instance.log("bingo_three_card", 1);
			// 미션 체크
            UserData.instance.AddDailyMissionCount((int)DailyMissionType.E_BINGO_GAME_PLAY_3_MISSION, 1);
            // 빙고 미션 추가 - 다른 미션과 달리 티켓장수별로 미션이 다름
            RootData.instance.m_RootView.Notify(NOTIFICATION_TYPE.UpdateMenuInfo, null, null);
        }
	}

    /// <summary>
    /// Update Money, Currency
    /// </summary>
    private void UpdateMoney()
    {
		// SetMoney takes a signed amount: negative here for the bet, positive with m_winPaid in
		// ShowRewardAnimation.
		UserData.instance.SetMoney(-m_totalBetMoney);
		RootData.instance.m_RootView.Notify(NOTIFICATION_TYPE.UpdateUserInfo, null, null);		
	}
	
	/// <summary>
	/// Writes both amounts with comma grouping; callers change the values first and then call this.
	/// </summary>
	public void UpdateLabel()
    {
		m_CreditLabel.text = UtilString.CommaFormat(m_totalBetMoney.ToString());
        m_WinnerPaidLabel.text = UtilString.CommaFormat(m_winPaid.ToString());
	}	
	
    /// <summary>
    /// 내 Bingo Card 중 몇개가 bingo 되었는지 체크
    /// </summary>
	public void UpdateMyBingoTicketCount()
	{
		// Recounts from zero on every call, so calling it again after more marks gives a fresh
		// total, not a double count.
		m_iMyBingoTicketCount = 0;
		m_winPaid = 0;
		// Walks every ticket slot but scores only the first m_iTicketCount, so unbought tickets
		// never add to winnings.
		for(int i=0; i< GameDefine.MAX_BINGO_TICKET ; i++)
		{
			BingoTicket ticket = m_GamePlay.transform.FindChild("Ticket"+i).GetComponent<BingoTicket>();
			
			if(i < m_iTicketCount && ticket.IsBingo())
            {
				m_iMyBingoTicketCount++;
				m_winPaid += ticket.m_iRewardMoney;
			}
		}

		UpdateLabel();
	}	
	
    /// <summary>
    /// 승리 문구 스프라이트 이름 가져오기
    /// </summary>
	private List<string> m_listBingoSuccessSprite = new List<string>{
		"[DV]4_bingo-06_1stBINGO",
		"[DV]4_bingo-06_2ndBINGO",
		"[DV]4_bingo-06_3rdBINGO",
	};
	
	/// <summary>
	/// The index is the bingo count minus one: 1 gives the first sprite and 3 the third; the list
	/// holds three entries.
	/// </summary>
	public string GetSuccessSpriteName()
	{
		return m_listBingoSuccessSprite[m_iMyBingoTicketCount -1];
	}

    /// <summary>
    /// 수령한 보상금 계산
    /// </summary>
    /// <param name="iBallIndex"></param>
    /// <returns></returns>
    public int GetWinPaidByBallCount(int iBallIndex)
    {
        // The reward is a rate times the single bet, cast to int; with a bet of 1000 and a rate of
        // 2.5 it is 2500.
        int winMoney = 0;
        // Any index beyond the rate table falls back to a rate of 1.5, so 1000 pays 1500.
        if (m_listBingoRewardRate.Count - 1 < iBallIndex)
            winMoney = (int)(1.5f * m_singleBetMoney);
        else
            winMoney = (int)(m_listBingoRewardRate[iBallIndex] * m_singleBetMoney);

        Debug.Log("WinMoney: " + winMoney + " / index: " + iBallIndex);
        return winMoney;
    }

	/// <summary>
	/// Price of one ticket, set in OnEnter.
	/// </summary>
	long m_singleBetMoney;
	
	
	/// <summary>
	/// Buys one extra ball, or ends the round if the player can't pay.
	/// </summary>
	public void OnAddBall()
	{
		// Stops the popup's countdown at once so it cannot call OnEndCancel while this purchase is
		// in progress.
		StopCoroutine("AddBallCountDown");
		// Integer division: a bet of 1000 makes the ball cost 250, and 1003 also gives 250.
		int iCost = (int)(m_singleBetMoney) / 4;
		BaseSingleton<MgrSound>.Instance.PlaySound(CommonSound.COMMON_CLICK_0, SoundLayer.Game, SoundTag.Bingo, false);
		// If the balance is short, the round ends only when the alert's OK is pressed.
		if(UserData.instance.mMoney < iCost)		
		{
			System.Action kOKCallback = ()=>
			{
				OnEnd();
			};

			m_Root.ShowAlert(StringTable.ALERT_TITLE_NOTICE, StringTable.ALERT_NOT_ENOUGH_BINGOADD_MONEY, AlertButtonType.OK, kOKCallback, null);
		}
		else
        {
			// The extra cost is added to the round total so that the label and the result log
			// include it.
			m_totalBetMoney += iCost;
			UpdateLabel();	

			UserData.instance.SetMoney(-iCost);
			RootData.instance.m_RootView.Notify(NOTIFICATION_TYPE.UpdateUserInfo, null, null);		
			
            // "AddBall" lets the FSM draw another ball; the countdown is not restarted here.
            m_fsmBingo.Event("AddBall");
			
			// GA 빙고 추가볼 구입
			GameLogManager.instance.log("bingo_use_gold", iCost);
			GameLogManager.instance.log("bingo_add_ball", 1);
        } 
	}

    /// <summary>
    /// 추가 볼 구매 창 끄기 (종료)
    /// </summary>
	public void OnEndCancel()
	{
		// Reached by the popup's cancel button or when the countdown runs out.
		BaseSingleton<MgrSound>.Instance.PlaySound(CommonSound.COMMON_CLICK_0, SoundLayer.Game, SoundTag.Bingo, false);
		
		GameLogManager.instance.log("bingo_add_ball_cancel", 1);

		OnEnd();
	}

	/// <summary>
	/// Ends the round: grants experience by ticket count and plays the result animation, which
	/// fires FINISHED when done.
	/// </summary>
	public void OnEnd()
	{
		BaseSingleton<MgrSound>.Instance.PlaySound(CommonSound.BACCARAT_WATCH_BUTTON, SoundLayer.Game, SoundTag.Bingo, false);
        RootData.instance.m_RootView.ApplyExp(GameType.Bingo, m_iTicketCount);

        System.Action kCompleteCallback = () =>
        {
            m_fsmBingo.Event("FINISHED");
        };
        // The animation coroutine is started from an IEnumerator, so the name-based StopCoroutine
        // below does not stop it.
        StartCoroutine(ShowRewardAnimation(kCompleteCallback));

		// Stops a countdown that may still be running when the end is reached from the alert path.
		StopCoroutine("AddBallCountDown");
	}

	public void ShowAddBallPopup()
	{
		BaseSingleton<MgrSound>.Instance.PlaySound(CommonSound.COMMON_POPUP_SHOW, SoundLayer.Game, SoundTag.Bingo, false);
		
		m_ResultPopup.SetActive(true);
		// Uses the same quarter-bet cost as OnAddBall, so the button price matches the amount
		// charged.
		int iCost = (int)(m_singleBetMoney) / 4;
		m_ResultPopup.transform.FindChild("BtnAddBall/Label").GetComponent<UILabel>().text =  UtilString.CommaFormat("" + iCost);
		// Started by name so that OnAddBall and OnEnd can stop it by the same name.
		StartCoroutine("AddBallCountDown");
	}

    /// <summary>
    /// 게임 종료 연출 보여주기
    /// </summary>
    /// <param name="complete"></param>
    /// <returns></returns>
    private IEnumerator ShowRewardAnimation(System.Action complete)
    {
        // 0. 추가 볼 팝업 끄기
        m_ResultPopup.SetActive(false);
        // Every effect part is hidden first, so only the branch chosen below shows up.
        m_EffectRoot.SetActive(true);

        UISpriteAnimation animation_win_light = m_EffectRoot.transform.FindChild("sprite_animation_win_light").GetComponent<UISpriteAnimation>();
        UISprite sprite_win_word_1 = m_EffectRoot.transform.FindChild("sprite_win_word_1").GetComponent<UISprite>();
        UISprite sprite_win_word_2 = m_EffectRoot.transform.FindChild("sprite_win_word_2").GetComponent<UISprite>();
        UISprite sprite_fail_word = m_EffectRoot.transform.FindChild("sprite_fail_word").GetComponent<UISprite>();
        DynamicLabel label_win_reward = m_EffectRoot.transform.FindChild("label_win_reward").GetComponent<DynamicLabel>();

        animation_win_light.gameObject.SetActive(false);
        label_win_reward.gameObject.SetActive(false);
        sprite_fail_word.gameObject.SetActive(false);
        sprite_win_word_1.gameObject.SetActive(false);
        sprite_win_word_2.gameObject.SetActive(false);

        // 1. Fail or Win
        if (m_iMyBingoTicketCount == 0)
        {
            // No bingo: only the fail word bounces in from zero scale, with no coins or reward
            // count.
            Debug.Log(" m_iMyBingoTicketCount == 0 ");
            sprite_fail_word.transform.localScale = new Vector3(0f, 0f, 0f);
            TweenScale.Begin(sprite_fail_word.gameObject, 0.5f, new Vector3(1f, 1f, 1f)).method = UITweener.Method.BounceIn;
            sprite_fail_word.gameObject.SetActive(true);

            BaseSingleton<MgrSound>.Instance.PlaySound(CommonSound.BINGO_FAIL, SoundLayer.Game, SoundTag.Bingo, false);
            yield return new WaitForSeconds(0.3f);
        }
        else if (m_iMyBingoTicketCount == 1)
        {
            Debug.Log(" m_iMyBingoTicketCount == 1 ");
            sprite_win_word_1.spriteName = "[DV]4_bingo-11_result-2_1bingo";
            sprite_win_word_1.MakePixelPerfect();

            sprite_win_word_1.transform.localScale = new Vector3(0f, 0f, 0f);
            TweenScale.Begin(sprite_win_word_1.gameObject, 0.5f, new Vector3(1f, 1f, 1f)).method = UITweener.Method.BounceIn;
            sprite_win_word_1.gameObject.SetActive(true);

            // 승리음
            BaseSingleton<MgrSound>.Instance.PlaySound(CommonSound.COMMON_GAME_WIN_0, SoundLayer.Game, SoundTag.Bingo, false);
            yield return new WaitForSeconds(0.1f);

            // Bingo branches differ only in sprite, coin amount (5, 10 or 15) and win sound; a
            // count above 3 matches no branch and shows nothing.
            EffectCoinManager.instance.Play(m_EffectRoot.transform, 4, 5, 5, 0.1f);

            // The second word starts with zero height and full width, so it grows vertically only.
            sprite_win_word_2.transform.localScale = new Vector3(1f, 0f, 0f);
            TweenScale.Begin(sprite_win_word_2.gameObject, 0.3f, new Vector3(1f, 1f, 1f)).method = UITweener.Method.BounceIn;
            sprite_win_word_2.gameObject.SetActive(true);
            animation_win_light.gameObject.SetActive(true);
            yield return new WaitForSeconds(0.3f);

            label_win_reward.gameObject.SetActive(true);
            label_win_reward.SetValue(0, m_winPaid, 1f);
        }
        else if (m_iMyBingoTicketCount == 2)
        {
            Debug.Log(" m_iMyBingoTicketCount == 2 ");
            sprite_win_word_1.spriteName = "[DV]4_bingo-11_result-3_2bingos";
            sprite_win_word_1.MakePixelPerfect();

            sprite_win_word_1.transform.localScale = new Vector3(0f, 0f, 0f);
            TweenScale.Begin(sprite_win_word_1.gameObject, 0.5f, new Vector3(1f, 1f, 1f)).method = UITweener.Method.BounceIn;
            sprite_win_word_1.gameObject.SetActive(true);

            // 승리음
            BaseSingleton<MgrSound>.Instance.PlaySound(CommonSound.COMMON_GAME_WIN_0, SoundLayer.Game, SoundTag.Bingo, false);
            yield return new WaitForSeconds(0.1f);

            EffectCoinManager.instance.Play(m_EffectRoot.transform, 4, 10, 5, 0.1f);

            sprite_win_word_2.transform.localScale = new Vector3(1f, 0f, 0f);
            TweenScale.Begin(sprite_win_word_2.gameObject, 0.3f, new Vector3(1f, 1f, 1f)).method = UITweener.Method.BounceIn;
            sprite_win_word_2.gameObject.SetActive(true);
            animation_win_light.gameObject.SetActive(true);
            yield return new WaitForSeconds(0.3f);

            label_win_reward.gameObject.SetActive(true);
            label_win_reward.SetValue(0, m_winPaid, 1f);
        }
        else if (m_iMyBingoTicketCount == 3)
        {
            Debug.Log(" m_iMyBingoTicketCount == 3 ");
            sprite_win_word_1.spriteName = "[DV]4_bingo-11_result-4_3bingos";
            sprite_win_word_1.MakePixelPerfect();

            sprite_win_word_1.transform.localScale = new Vector3(0f, 0f, 0f);
            TweenScale.Begin(sprite_win_word_1.gameObject, 0.5f, new Vector3(1f, 1f, 1f)).method = UITweener.Method.BounceIn;
            sprite_win_word_1.gameObject.SetActive(true);

            // 승리음
            BaseSingleton<MgrSound>.Instance.PlaySound(CommonSound.COMMON_GAME_WIN_2, SoundLayer.Game, SoundTag.Bingo, false);
            yield return new WaitForSeconds(0.1f);

            EffectCoinManager.instance.Play(m_EffectRoot.transform, 4, 15, 5, 0.1f);

            sprite_win_word_2.transform.localScale = new Vector3(1f, 0f, 0f);
            TweenScale.Begin(sprite_win_word_2.gameObject, 0.3f, new Vector3(1f, 1f, 1f)).method = UITweener.Method.BounceIn;
            sprite_win_word_2.gameObject.SetActive(true);
            animation_win_light.gameObject.SetActive(true);
            yield return new WaitForSeconds(0.3f);

            label_win_reward.gameObject.SetActive(true);
            label_win_reward.SetValue(0, m_winPaid, 1f);
        }
        // The wait covers the counting tween only on a win; on a fail it is zero.
        float fLabelDestTime = 0f;
        if (m_iMyBingoTicketCount > 0)
            fLabelDestTime = label_win_reward.GetDestTime();
        yield return new WaitForSeconds(fLabelDestTime);
        // Sets the exact final amount after the count-up finishes.
        label_win_reward.label.text = UtilString.CommaFormat(m_winPaid.ToString());

        // The hold grows with the win count: 0 bingos wait 2 s and 2 bingos wait 3 s.
        yield return new WaitForSeconds(0.5f * m_iMyBingoTicketCount + 2f);

        // 2. pass event info & costum log
        CheckBingWinFailLog(m_iTicketCount, m_iMyBingoTicketCount);
        // The uid is read without incrementing, pairing this result with the bet logged at
        // purchase.
        int iUid = PlayerPrefs.GetInt("bingoUid");
        SwayEventLogManager.instance.bingo_result(iUid.ToString(), (int)m_totalBetMoney, (int)m_winPaid);

        // 3. check win money
        if (m_iMyBingoTicketCount > 0)
        {
            GameLogManager.instance.log("bingo_get_gold", m_winPaid);
            Debug.Log("m_winPaid ==== " + m_winPaid);
            // Winnings are credited only here, after the animation, and only if at least one
            // ticket hit bingo.
            UserData.instance.SetMoney(m_winPaid);
            m_Root.Notify(NOTIFICATION_TYPE.UpdateUserInfo, null, null);
            m_Root.Notify(NOTIFICATION_TYPE.EffectReward, EffectGoldType.GET_BINGO_MONEY, null);
            yield return new WaitForSeconds(1.5f);
        }
        else
        {
            yield return new WaitForSeconds(0.3f);
        }
        // The callback fires FINISHED, so the FSM leaves the result phase only after the money
        // update and its wait.
        complete();
    }

    /// <summary>
    /// Logs win and fail counts that add up to the ticket count.
    /// </summary>
    private void CheckBingWinFailLog(int bingoPaperCount, int bingoCount)       // 프레임 2 종료 직전 호출
    {
        Debug.Log("CheckBingWinFailLog : bingoPaperCount>" + bingoPaperCount + " bingoCount>" + bingoCount);

        // Three tickets with two bingos log 2 wins and 1 fail; a ticket count other than 1 to 3
        // logs nothing.
        switch (bingoPaperCount)
        {
            case 1: // 1 Ticket
                if (bingoCount > 0)// win
                    GameLogManager.instance.log("bingo_win", 1);
                else // fail
                    GameLogManager.instance.log("bingo_fail", 1);
                break;
            case 2: // 2 Ticket
                if (bingoCount == 1)
                {// win+fail
                    GameLogManager.instance.log("bingo_win", 1);
                    GameLogManager.instance.log("bingo_fail", 1);
                }
                else if (bingoCount == 2)
                    GameLogManager.instance.log("bingo_win", 2);// win
                else
                    GameLogManager.instance.log("bingo_fail", 2);// fail
                break;
            case 3: // 3 Ticket
                if (bingoCount == 1)
                {// win+fail
                    GameLogManager.instance.log("bingo_win", 1);
                    GameLogManager.instance.log("bingo_fail", 2);
                }
                else if (bingoCount == 2)
                {//win+win+fail
                    GameLogManager.instance.log("bingo_win", 2);
                    GameLogManager.instance.log("bingo_fail", 1);
                }
                else if (bingoCount == 3)
                    GameLogManager.instance.log("bingo_win", 3);// win
                else
                    GameLogManager.instance.log("bingo_fail", 3);// fail
                break;
        }
    }

    /// <summary>
    /// 추가 볼 구매 창 카운트 다운
    /// </summary>
    /// <returns></returns>
    private IEnumerator AddBallCountDown()
    {
        // Shows 20 down to 0, one per second, so the player gets 21 seconds before it cancels.
        int iCount = 20;
        UILabel label = m_ResultPopup.transform.FindChild("CountDown").GetComponent<UILabel>();
        while (iCount >= 0)
        {
            label.text = iCount.ToString();
            iCount--;
            yield return new WaitForSeconds(1f);
        }
        // If it is never stopped, the countdown ends the round as if cancel had been pressed.
        OnEndCancel();
    }

    /// <summary>
    /// 빙고에 사용한 볼 가져오기
    /// </summary>
    /// <param name="iBallIndex"></param>
    /// <returns></returns>
    public BingoBall GetBingoBallFromPool(int iBallIndex)
    {
        // Refuses an index past the drawn numbers, returning null and logging an error.
        if (m_listBallNum.Count <= iBallIndex)
        {
            Debug.LogError("GetBingoBallFromPool()  BallIndex: " + iBallIndex);
            return null;
        }

        // Takes the first inactive ball and gives it the number drawn at iBallIndex; null if every
        // pool ball is in use.
        for (int i = 0; i < m_listBingoBall.Count; i++)
        {
            if (!m_listBingoBall[i].gameObject.activeSelf)
            {
                m_listBingoBall[i].UseStart(m_listBallNum[iBallIndex]);
                return m_listBingoBall[i];
            }
        }

        Debug.LogError("GetBingoBallFromPool");
        return null;
    }

	// Each rival bingo queued by BingoUserProcess counts down the remaining count when its time comes.
	void Update()
	{
		// Fires every entry whose time has come in one frame, but stops at a remaining count of
		// zero, leaving later entries in the queue.
		while(m_queOtherBingoProcess.Count > 0 && m_queOtherBingoProcess.Peek() <= Time.time && m_iRemainBingoCount > 0)
		{
			m_queOtherBingoProcess.Dequeue();
			UpdateRemainCount();
		}
	}

	/// <summary>
	/// Lowers the count, shows it, and restarts the label's animation so each drop plays from the
	/// start.
	/// </summary>
	public void UpdateRemainCount()
	{
		m_iRemainBingoCount --;
		m_labelRemainCount.text = m_iRemainBingoCount.ToString();
			
		Animation ani = m_labelRemainCount.GetComponent<Animation>();
		ani.Stop();
		ani.Play();
	}

	/// <summary>
	/// Shows the next drawn ball and moves the older ones down one slot.
	/// </summary>
	public void ShowBall()
	{
		// When the screen is full, the oldest ball leaves first to make room.
		if(m_iShowMaxBall <= m_queBall.Count)
        {
			BingoBall first = m_queBall.Dequeue();
			first.Disappear();
		}

		// 이전 볼 위치 변경
		BingoBall[] arrBallList = m_queBall.ToArray();
		// Queue order is oldest first, so the last array entry is the ball that was in slot 0;
		// only it shrinks to 0.57 as it moves into the row.
		for(int i=0; i< arrBallList.Length ; i++)
        {
			arrBallList[i].m_iPosIndex++;
			TweenPosition tp = TweenPosition.Begin(arrBallList[i].gameObject, 0.4f,  m_listBallPos[arrBallList[i].m_iPosIndex]);
			tp.method = UITweener.Method.Linear;
			if(i == arrBallList.Length -1)
            {
				TweenScale.Begin(arrBallList[i].gameObject, 0.4f, Vector3.one * 0.57f).method = UITweener.Method.EaseOut;
			}
		}
		
		// 볼 나오는 방향을 부드럽게 하기 위해 y=150 위치에서 모션시작... 
		BingoBall newBall = GetBingoBallFromPool(m_iCurBallIndex);
		// The new ball starts 220 units above slot 0 and bounces down into it at full scale.
		newBall.m_iPosIndex = 0;
		newBall.transform.localPosition = new Vector3(-738f, 150f, 1f);

		
		// This uses the result of GetBingoBallFromPool directly, so there must be a free pool ball
		// and a drawn number at m_iCurBallIndex.
		TweenPosition tp2 = TweenPosition.Begin(newBall.gameObject, 0.7f,  m_listBallPos[newBall.m_iPosIndex]);
		tp2.method = UITweener.Method.BounceIn;
		TweenScale.Begin(newBall.gameObject, 0.7f, Vector3.one);
		m_queBall.Enqueue(newBall);

		// The counter moves on only after the ball is placed, and the label shows how many balls
		// have been drawn.
		m_iCurBallIndex ++;
		m_labelBallCount.text = m_iCurBallIndex.ToString();
		
		BaseSingleton<MgrSound>.Instance.PlaySound(CommonSound.BINGO_DROP_BALL, SoundLayer.Game, SoundTag.Bingo, false);
	}
    
    /// <summary>
    /// 빙고 체크해주기
    /// AutoMark 서비스 이용자에 대해서만 자동 체크 해주던 것을, 서비스 신청 여부와 상관없이 자동체크 해주도록 수정.
    /// </summary>
    /// <param name="iCurBallIndex"></param>
	public void AutoMark(int iCurBallIndex)
	{
		// Marks the ball drawn at this index on each bought ticket.
		int iBallNum = m_listBallNum[iCurBallIndex]; 
		for(int i=0; i< GameDefine.MAX_BINGO_TICKET ; i++)
		{
			// Tickets past the bought count and tickets already at bingo are skipped, so a
			// finished ticket keeps its result.
			if(i < m_iTicketCount)
			{
				BingoTicket ticket = m_GamePlay.transform.FindChild("Ticket"+i).GetComponent<BingoTicket>();
				if(!ticket.IsBingo())
					ticket.CheckMark(iBallNum, iCurBallIndex);
			}
		}
	}

    /// <summary>
    /// 다른 사람들의 BinGo 연출
    /// </summary>
    /// <param name="iCurBallIndex"></param>
    public void BingoUserProcess(int iCurBallIndex)
    {
        // Rolls each rival ticket not yet at bingo against this ball's chance and schedules
        // announcements for the new bingos.
        int iNewSuccessCount = 0;

        // Only tickets not yet at bingo are rolled: with 180 tickets and 30 done, 150 rolls are
        // made.
        for (int i = m_iTotalUserTicketCount - m_iCurBingoCount; i > 0; i--)
        {
            if (UnityEngine.Random.Range(0, m_iBingoSampleCount) < m_arBingoSuccessForOutball[iCurBallIndex])
            {
                iNewSuccessCount++;
            }
        } 
		
        // Adding the new successes keeps them out of the rolls for later balls.
        m_iCurBingoCount += iNewSuccessCount;
        
        for (int i = 0; i < iNewSuccessCount; ++i)
        {
            // Each announcement starts at now or after the last one, whichever is later, then adds
            // 0.4 to 1.0 s; with Time.time at 10 and no backlog, two bingos might land near 10.6
            // and 11.3.
            float fStartTime = Time.time > m_fLastBingoTime ? Time.time : m_fLastBingoTime;
            m_fLastBingoTime = fStartTime + UnityEngine.Random.Range(0.4f, 1.0f);
            m_queOtherBingoProcess.Enqueue(m_fLastBingoTime);
        }
	}

    /// <summary>
    /// True only if the number is among the balls drawn so far; numbers drawn later in the list
    /// don't count yet.
    /// </summary>
    public bool IsOKNum(int iNum)
    {
        for(int i = 0; i < m_iCurBallIndex; i++)
        {
            if (m_listBallNum[i] == iNum)
                return true;
        }

        return false;
    }

    /// <summary>
    /// Waits the given seconds, then plays the named clip on this object's Animation component.
    /// </summary>
    public IEnumerator StartAnimation(string animation, float time)
    {
		yield return new WaitForSeconds(time);
		gameObject.GetComponent<Animation>().Play(animation);
    }
	

    /// <summary>
    /// 빙고 게임 애니메이션 이벤트 호출
    /// </summary>
    /// <param name="type"></param>
    public void OnAnimationEvent(string type)
    {
        // Maps animation event names to sounds; any other name does nothing.
        if (type.Equals("droppedTicket"))
        {
            BaseSingleton<MgrSound>.Instance.PlaySound(CommonSound.BACCARAT_CARD_DROP, SoundLayer.Game, SoundTag.Bingo, false);
        }
        else if (type.Equals("ready"))
        {
            BaseSingleton<MgrSound>.Instance.PlaySound(CommonSound.BINGO_READY, SoundLayer.Game, SoundTag.Bingo, false);
        }
        else if (type.Equals("go"))
        {
            BaseSingleton<MgrSound>.Instance.PlaySound(CommonSound.BINGO_GO, SoundLayer.Game, SoundTag.Bingo, false);
        }
    }

    /// <summary>
    /// 현재 플레이 중인지 확인.
    /// 
    /// </summary>
    public bool isPlaying
    {
        get
        {
            // Any FSM state other than "BuyTicket" counts as playing, including the result phase.
            return !m_fsmBingo.ActiveStateName.Equals("BuyTicket");
        }
    }
	
	
    #region Override

    /// <summary>
    /// On slide-in, the bingo volume tag is applied and the in-app popup is requested for the bingo
    /// position.
    /// </summary>
    public override void SlideInOut(bool In)
    {
        base.SlideInOut(In);
        if (In)
        {
            BaseSingleton<MgrSound>.Instance.SetVolumeGameTag(SoundTag.Bingo);

            // 게임 진입시 이벤트 인앱 체크
            m_Root.Notify(NOTIFICATION_TYPE.ShowIAMPopup, POSITION_KEYWORD.BINGO_GAME, null);
        }
    }

    #endregion



    /// <summary>
    /// After 3 s, buys three tickets when affordable, like OnBuyTicket3 but without advancing
    /// bingoUid or sending the bet event.
    /// </summary>
    private IEnumerator testAutoBuyTicket()
    {
        yield return new WaitForSeconds(3f);

        m_iTicketCount = 3;
        m_totalBetMoney = m_singleBetMoney * m_iTicketCount;
        // This check refuses only when the balance is below the cost, matching the purchase
        // buttons.
        if (UserData.instance.mMoney >= m_totalBetMoney)
        {
            m_fsmBingo.Event("FINISHED");
            m_winPaid = 0;

            UpdateMoney();
            UpdateLabel();

            //빙고 로그 - 빙고 실행
            GameLogManager.instance.log("bingo_play_count", 1);
            GameLogManager.instance.log("bingo_use_gold", m_totalBetMoney);
            GameLogManager.instance.log("bingo_three_card", 1);
            // 미션 체크
            UserData.instance.AddDailyMissionCount((int)DailyMissionType.E_BINGO_GAME_PLAY_3_MISSION, 1);
            RootData.instance.m_RootView.Notify(NOTIFICATION_TYPE.UpdateMenuInfo, null, null);	// 메뉴에 미션카운트도 함께 갱신됨.
        }
    }

}
