using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// The slot tab. A spin takes the stake (bet money x lines bet) and lets SlotMachine roll and
/// score the lines; a win is held in m_winPaid, to be collected into the money or risked in the
/// high-low double-up (HighLowMachine), where a win doubles it, a loss loses it and a draw deals
/// again. The bets are the slotBet of the player's class.
/// Both machines report their state through OnState (SlotState).
/// </summary>
public class FrameSubSlot : FrameBase
{
	#region Private Property
	private SlotMachine m_slotMachine;
	private HighLowMachine m_highLow;

	private UILabel m_labelBet;
	private UILabel m_labelLine;
	private UILabel m_labelTotalBet;
	private DynamicLabel m_labelWin;

	private UIButton m_buttonSpin;
	private UIButton m_buttonBet;
	private UIButton m_buttonLine;
	private UIButton m_buttonDouble;
	private UIButton m_buttonPayout;

	private SlotState m_state = SlotState.SLOT_READY;

	// The win not yet paid into the money.
	private long m_winPaid = 0;
	#endregion

	#region Public Property
	/// <summary>
	/// True while the reels turn.
	/// </summary>
	public bool isPlaying
	{
		get { return m_state == SlotState.SLOT_PLAYING; }
	}
	#endregion

	#region Inherit Function
	void Awake()
	{
		m_slotMachine = transform.FindChild("SlotMachine").GetComponent<SlotMachine>();
		m_highLow = transform.FindChild("HighLowMachine").GetComponent<HighLowMachine>();

		m_labelBet = transform.FindChild("label_bet").GetComponent<UILabel>();
		m_labelLine = transform.FindChild("label_line").GetComponent<UILabel>();
		m_labelTotalBet = transform.FindChild("label_total_bet").GetComponent<UILabel>();
		m_labelWin = transform.FindChild("label_win").GetComponent<DynamicLabel>();

		m_buttonSpin = transform.FindChild("button_spin").GetComponent<UIButton>();
		m_buttonBet = transform.FindChild("button_bet").GetComponent<UIButton>();
		m_buttonLine = transform.FindChild("button_line").GetComponent<UIButton>();
		m_buttonDouble = transform.FindChild("button_double").GetComponent<UIButton>();
		m_buttonPayout = transform.FindChild("button_payout").GetComponent<UIButton>();
	}

	public override void OnInit(RootBase root)
	{
		base.OnInit(root);

		m_Name = FRAME_NAME.SubSlot;
		m_Type = FRAME_TYPE.Sub;

		m_slotMachine.SetData(OnState, OnResult);
		m_highLow.SetData(OnState, OnHighLowResult);
	}

	public override void OnEnter()
	{
		base.OnEnter();

		// The reel tables and symbols follow the current class.
		m_slotMachine.ShowInit();

		SlotMachine.m_bet_index = PlayerPrefs.GetInt(UserData.LOCAL_SLOT_BET_INDEX, 0);
		UpdateBet();

		Collect();
	}

	public override void OnLeave()
	{
		base.OnLeave();

		Collect();
	}

	/// <summary>
	/// Leaving the tab pays a win not yet paid, unless reels or a card are still turning.
	/// </summary>
	public override void SlideInOut(bool In)
	{
		base.SlideInOut(In);
		if (In)
		{
			BaseSingleton<MgrSound>.Instance.SetVolumeGameTag(SoundTag.Slot);

			m_Root.Notify(NOTIFICATION_TYPE.ShowIAMPopup, POSITION_KEYWORD.SLOT_GAME, null);
		}
		else if (m_state != SlotState.SLOT_PLAYING && m_state != SlotState.HIGHLOW_PLAYING)
		{
			Collect();
		}
	}
	#endregion

	#region UI Event Function
	public void OnClickSpin()
	{
		if (m_state != SlotState.SLOT_READY && m_state != SlotState.SLOT_WIN)
		{
			return;
		}

		// A win left on the machine is paid before the next spin.
		Collect();

		long stake = SlotMachine.m_bet_money * SlotMachine.m_bet_line;
		if (UserData.instance.mMoney < stake)
		{
			m_Root.Notify(NOTIFICATION_TYPE.NeedMoney, "slot", stake);
			return;
		}

		UserData.instance.SetMoney(-stake);
		m_Root.Notify(NOTIFICATION_TYPE.UpdateUserInfo);

		RootData.instance.m_RootView.ApplyExp(GameType.Slot);
		// 슬롯 게임에 참여하세요 (daily uid 3)
		UserData.instance.AddDailyMissionCount(3);

		int iUid = PlayerPrefs.GetInt("slotUid") + 1;
		PlayerPrefs.SetInt("slotUid", iUid);
		SwayEventLogManager.instance.slot_bet(iUid.ToString(), (int)stake);
		GameLogManager.instance.log("slot_play_count", 1);
		GameLogManager.instance.log("slot_use_gold", stake);

		OnState(SlotState.SLOT_PLAYING, null);
		m_slotMachine.DoSpin();
	}

	/// <summary>
	/// Steps through the class's slot bets.
	/// </summary>
	public void OnClickBet()
	{
		if (m_state == SlotState.SLOT_READY || m_state == SlotState.SLOT_WIN)
		{
			SlotMachine.m_bet_index = (SlotMachine.m_bet_index + 1) % UserData.instance.MyClassTableData.slotBet.Length;
			PlayerPrefs.SetInt(UserData.LOCAL_SLOT_BET_INDEX, SlotMachine.m_bet_index);
			UpdateBet();
			BaseSingleton<MgrSound>.Instance.PlaySound(CommonSound.SLOT_BET_CHANGE, SoundLayer.Game, SoundTag.Slot);
		}
	}

	/// <summary>
	/// Steps the lines bet from 1 to BET_MAX_LINE.
	/// </summary>
	public void OnClickLine()
	{
		if (m_state == SlotState.SLOT_READY || m_state == SlotState.SLOT_WIN)
		{
			SlotMachine.m_bet_line = (SlotMachine.m_bet_line % SlotMachine.BET_MAX_LINE) + 1;
			UpdateBet();
			BaseSingleton<MgrSound>.Instance.PlaySound(CommonSound.SLOT_LINE_CHANGE, SoundLayer.Game, SoundTag.Slot);
		}
	}

	/// <summary>
	/// Risks the win in a high-low round (again after a high-low win).
	/// </summary>
	public void OnClickDouble()
	{
		if (m_state == SlotState.SLOT_WIN || m_state == SlotState.HIGHLOW_WIN)
		{
			m_highLow.Initialize();
			StartCoroutine(m_highLow.Show());
			m_highLow.SetPayoutButtonState(SlotState.HIGHLOW_READY);
			OnState(SlotState.HIGHLOW_READY, null);
			BaseSingleton<MgrSound>.Instance.PlaySound(CommonSound.SLOT_DOUBLE_START, SoundLayer.Game, SoundTag.Slot);
			GameLogManager.instance.log("slot_double", 1);
		}
	}

	/// <summary>
	/// High-low guesses: up bets the hidden card is higher, down that it is lower.
	/// </summary>
	public void OnClickUp()
	{
		if (m_state == SlotState.HIGHLOW_READY)
		{
			m_highLow.Check(0);
		}
	}

	public void OnClickDown()
	{
		if (m_state == SlotState.HIGHLOW_READY)
		{
			m_highLow.Check(1);
		}
	}

	/// <summary>
	/// Collects the win into the money.
	/// </summary>
	public void OnClickPayout()
	{
		if (m_state == SlotState.SLOT_WIN || m_state == SlotState.HIGHLOW_WIN)
		{
			Collect();
		}
	}
	#endregion

	#region Private Function
	/// <summary>
	/// The state callback of SlotMachine and HighLowMachine.
	/// </summary>
	private void OnState(SlotState state, object data)
	{
		m_state = state;

		bool idle = state == SlotState.SLOT_READY || state == SlotState.SLOT_WIN;
		bool win = state == SlotState.SLOT_WIN || state == SlotState.HIGHLOW_WIN;

		SetButton(m_buttonSpin, idle);
		SetButton(m_buttonBet, idle);
		SetButton(m_buttonLine, idle);
		SetButton(m_buttonDouble, win);
		SetButton(m_buttonPayout, win);
	}

	private void OnResult(SlotResultData result)
	{
		StartCoroutine(ShowResult(result));
	}

	private IEnumerator ShowResult(SlotResultData result)
	{
		// The last reel settles after it reports the result.
		yield return new WaitForSeconds(0.4f);

		// A payout simulation (SlotMachine.ASSURANCE) reports no result.
		if (result != null)
		{
			SwayEventLogManager.instance.slot_result(PlayerPrefs.GetInt("slotUid").ToString(), (int)(SlotMachine.m_bet_money * SlotMachine.m_bet_line), (int)result.reward);
			GameLogManager.instance.log(result.reward > 0 ? "slot_win" : "slot_fail", 1);
		}

		if (result == null || result.reward <= 0)
		{
			OnState(SlotState.SLOT_READY, null);
			yield break;
		}

		m_winPaid = result.reward;

		// The winning tiles light up and the others dim.
		for (int i = 0; i < SlotMachine.TOTAL_LINE; ++i)
		{
			for (int j = SlotMachine.m_StartIndexY; j < SlotMachine.m_StartIndexY + SlotMachine.TOTAL_LINE; ++j)
			{
				bool correct = false;
				foreach (List<int> line in result.correctTileList.Values)
				{
					correct |= line[i] == j;
				}
				SlotMachine.GetTileToIndex(i, j).ShowCorrect(correct);
			}
		}

		BaseSingleton<MgrSound>.Instance.PlaySound(CommonSound.SLOT_LINE_CORRECT, SoundLayer.Game, SoundTag.Slot);
		m_labelWin.SetValue(0, m_winPaid, 1f);

		// 슬롯 게임에서 승리하세요 (daily uid 4)
		UserData.instance.AddDailyMissionCount(4);

		OnState(SlotState.SLOT_WIN, null);
	}

	/// <summary>
	/// resultType 0 win (the win times factor), 1 loss, 2 draw.
	/// </summary>
	private void OnHighLowResult(int resultType, float factor)
	{
		if (resultType == 0)
		{
			m_winPaid = (long)(m_winPaid * factor);
			m_labelWin.SetValue(m_labelWin.currentValue, m_winPaid, 0.5f);

			// 슬롯 게임의 더블 찬스에서 승리하세요 (daily uid 5)
			UserData.instance.AddDailyMissionCount(5);
			GameLogManager.instance.log("slot_double_win", 1);

			m_highLow.SetPayoutButtonState(SlotState.HIGHLOW_WIN);
			OnState(SlotState.HIGHLOW_WIN, null);
		}
		else if (resultType == 1)
		{
			m_winPaid = 0;
			GameLogManager.instance.log("slot_double_fail", 1);
			Collect();
		}
		else
		{
			m_highLow.Initialize();
			m_highLow.SetPayoutButtonState(SlotState.HIGHLOW_DRAW);
			OnState(SlotState.HIGHLOW_READY, null);
		}
	}

	/// <summary>
	/// Pays the win (if any) into the money, closes the high-low game and readies the machine.
	/// </summary>
	private void Collect()
	{
		if (m_winPaid > 0)
		{
			GameLogManager.instance.log("slot_get_gold", m_winPaid);
			if (m_state == SlotState.HIGHLOW_WIN)
			{
				GameLogManager.instance.log("slot_double_check_out", 1);
			}
			UserData.instance.SetMoney(m_winPaid);
			m_winPaid = 0;
			m_Root.Notify(NOTIFICATION_TYPE.UpdateUserInfo);
			m_Root.Notify(NOTIFICATION_TYPE.EffectReward, EffectGoldType.GET_SLOT_MONEY);
		}

		m_labelWin.SetUpdateAnimationValue(0);
		m_highLow.Hide();
		OnState(SlotState.SLOT_READY, null);
	}

	private void UpdateBet()
	{
		SlotMachine.m_bet_money = UserData.instance.MyClassTableData.slotBet[SlotMachine.m_bet_index];

		m_labelBet.text = UtilString.CommaFormat(SlotMachine.m_bet_money.ToString());
		m_labelLine.text = SlotMachine.m_bet_line.ToString();
		m_labelTotalBet.text = UtilString.CommaFormat((SlotMachine.m_bet_money * SlotMachine.m_bet_line).ToString());
	}

	private void SetButton(UIButton button, bool isEnabled)
	{
		button.enabled = isEnabled;
		button.state = isEnabled ? UIButtonColor.State.Normal : UIButtonColor.State.Disabled;
	}
	#endregion
}
