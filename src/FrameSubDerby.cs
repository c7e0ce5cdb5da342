/*
 * Drives the derby betting screen, where three bet views (single, double, trio) share one tab
 * strip and only one is visible at a time. Update tracks how much of the betting window has passed
 * and, at each refresh boundary, pushes new odds into the visible view through RefreshBetRate,
 * which also schedules the next boundary in m_nextRefreshTime. The tab handlers swap visibility
 * and replay the last odds time, so the schedule is kept. OnEnter resets to the single tab and
 * calls RefreshData, which restarts the schedule and reloads the views, the odds and the total
 * stake for the current race.
 */
using UnityEngine;

public class FrameSubDerby : FrameBase
{
	private DerbyAnimationManager  m_animationManager;

	// 배팅뷰
	private BettingSingleView m_singleView;
	private BettingDoubleView m_doubleView;
	private BettingTrioView m_trioView;
	Transform m_singleButton;
	Transform m_doubleButton;
	Transform m_trioButton;
	UILabel LabelBetting;

	/// <summary>
	/// Compared against passTimeInt in Update. RefreshData resets it to 0, and every RefreshBetRate
	/// call sets it one refresh interval past the time it was given.
	/// </summary>
	double m_nextRefreshTime;	/// 다음번 배당률을 갱신할 시간

	void Awake()
	{
		// Every one of these child paths must exist, or the lookup throws on wake. CreateUI runs
		// on all three views before OnEnter decides which one is shown.
		m_animationManager = transform.FindChild("AnimationManager").GetComponent<DerbyAnimationManager>();
		m_singleView = transform.FindChild("SingleView").GetComponent<BettingSingleView>();
		m_doubleView = transform.FindChild("DoubleView").GetComponent<BettingDoubleView>();
		m_trioView = transform.FindChild("TrioView").GetComponent<BettingTrioView>();
		m_singleButton = transform.FindChild("panel_button/SingleButton");
		m_doubleButton = transform.FindChild("panel_button/DoubleButton");
		m_trioButton = transform.FindChild("panel_button/TrioButton");
		LabelBetting = transform.FindChild("label_betting").GetComponent<UILabel>();

		// create bettingView on/off
		m_singleView.CreateUI();
		m_doubleView.CreateUI();
		m_trioView.CreateUI();
	}

	void Update()
	{
		if(RootData.instance.m_SimulationState == SimulationState.Betting && RootData.instance.m_CurrentRaceData != null)
		{
			// 배당률 갱신
			int passTimeInt = (int)(GameDefine.BETTING_WAIT_TIME - (RootData.instance.m_CurrentRaceData.endDate - RootData.instance.ServerTime));
			// Fires when the elapsed time lands on a multiple of the refresh interval and has
			// reached the schedule. Since Update runs every frame, the second test stops one
			// boundary from firing twice. With an interval of 10, passTimeInt 20 refreshes once
			// and moves the schedule to 30.
			if(passTimeInt % GameDefine.BETTING_RATE_REFRESH_TIME < 1 && passTimeInt >= m_nextRefreshTime)
			{
				// Tutorial races always pass the full window time, which moves the schedule past
				// the window. Later boundaries inside the window then fail the schedule test.
				if(RootData.instance.m_CurrentRaceData.isTutorial)
				{
					RefreshBetRate(GameDefine.BETTING_WAIT_TIME);
				}
				else
				{
					// In the last five units of the window, the full-window odds are shown in
					// place of the elapsed time, with the same effect on the schedule.
					if(passTimeInt >= GameDefine.BETTING_WAIT_TIME - 5)
					{
						RefreshBetRate(GameDefine.BETTING_WAIT_TIME);
					}
					else
					{
						RefreshBetRate(passTimeInt);
					}
				}
			}
		}
	}

    public override void OnInit(RootBase root)
    {
        base.OnInit(root);

        m_Name = FRAME_NAME.SubDerby;
        m_Type = FRAME_TYPE.Sub;
    }

    public override void OnEnter()
	{
		base.OnEnter();
		
		// Entering always starts on the single tab. The button states and view visibility must
		// agree, because RefreshBetRate updates only active views.
		m_singleButton.FindChild("on").gameObject.SetActive(true);
		m_singleButton.FindChild("off").gameObject.SetActive(false);
		m_doubleButton.FindChild("on").gameObject.SetActive(false);
		m_doubleButton.FindChild("off").gameObject.SetActive(true);
		m_trioButton.FindChild("on").gameObject.SetActive(false);
		m_trioButton.FindChild("off").gameObject.SetActive(true);

		m_singleView.gameObject.SetActive(true);
		m_doubleView.gameObject.SetActive(false);
		m_trioView.gameObject.SetActive(false);

		transform.FindChild("background_left").GetComponent<UISprite>().spriteName = "[DV]2_slot(2)-02_machine-side_" + UserData.instance.MyClassTableData.uid;
		transform.FindChild("background_right").GetComponent<UISprite>().spriteName = "[DV]2_slot(2)-02_machine-side_" + UserData.instance.MyClassTableData.uid;
		// Runs after the single view is activated, since odds reach visible views only.
		RefreshData();

		m_animationManager.ResetAnimation();
	}

	/// 나갈때
	public override void OnLeave()
	{
		// The betting modal is detached before the base leave logic, so it is not left attached
		// once this frame leaves.
		RootData.instance.m_RootView.DetachFrame(FRAME_NAME.ModalBetting);

		base.OnLeave();
	}

	public void RefreshData()
	{
		// With no current race, nothing is reset and the views keep what they showed before.
		if(RootData.instance.m_CurrentRaceData == null)
		{
			return;
		}

		// Restarting at 0 shows the opening odds and sets the next boundary at one interval.
		m_nextRefreshTime = 0;

		m_singleView.RefreshData();
		m_doubleView.RefreshData();
		m_trioView.RefreshData();

		RefreshBetRate(m_nextRefreshTime);
		RefreshBetMoney();
	}

	void RefreshBetMoney()
	{
		if(RootData.instance.m_CurrentRaceData == null)
		{
			LabelBetting.text = "-";
			return;
		}

		// Bets are stored per race under endDate as a string. Every ticket's stake is summed, so a
		// race with no bets shows 0.
		string endDate = RootData.instance.m_CurrentRaceData.endDate.ToString();
		long money = 0;
		if(UserData.instance.m_dicBettingData.ContainsKey(endDate) && UserData.instance.m_dicBettingData[endDate] != null)
		{
			foreach(var kv in UserData.instance.m_dicBettingData[endDate])
			{
				money += kv.Value.money;
			}
		}

		LabelBetting.text = UtilString.MoneySimpleFormat(money);
	}

	/// <summary>
	/// Only the visible view is refreshed. A tab switch calls this again with the time of the last
	/// refresh, so the newly shown view gets the same odds right away and the schedule stays.
	/// </summary>
	void RefreshBetRate(double passTime)
	{
		if(m_singleView.gameObject.activeSelf)
		{
			m_singleView.RefreshBetRate(passTime);
		}
		if(m_doubleView.gameObject.activeSelf)
		{
			m_doubleView.RefreshBetRate(passTime);
		}
		if(m_trioView.gameObject.activeSelf)
		{
			m_trioView.RefreshBetRate(passTime);
		}

		// For example, a refresh at 20 with an interval of 10 stores 30. A tab switch then passes
		// 30 - 10 = 20 and stores 30 again.
		m_nextRefreshTime = passTime + GameDefine.BETTING_RATE_REFRESH_TIME;
	}

	public void UpdateHint()
	{
		// Only the single view has a hint. Nothing happens while another tab is shown.
		if(m_singleView.gameObject.activeSelf)
			m_singleView.UpdateHint();
	}

	// bettingView on/off
	public void OnSingleView()
	{
		m_singleButton.FindChild("on").gameObject.SetActive(true);
		m_singleButton.FindChild("off").gameObject.SetActive(false);
		m_trioButton.FindChild("on").gameObject.SetActive(false);
		m_trioButton.FindChild("off").gameObject.SetActive(true);
		m_doubleButton.FindChild("on").gameObject.SetActive(false);
		m_doubleButton.FindChild("off").gameObject.SetActive(true);
		
		m_singleView.gameObject.SetActive(true);
		m_doubleView.gameObject.SetActive(false);
		m_trioView.gameObject.SetActive(false);

		RefreshBetRate(m_nextRefreshTime - GameDefine.BETTING_RATE_REFRESH_TIME);

		BaseSingleton<MgrSound>.Instance.PlaySound(CommonSound.COMMON_CLICK_1, SoundLayer.Game, SoundTag.Derby);

		// The index passed is 0, 1 or 2 for the single, double or trio tab.
		RootData.instance.m_RootView.LockGames(0);
	}

	public void OnDoubleView()
	{
		m_singleButton.FindChild("on").gameObject.SetActive(false);
		m_singleButton.FindChild("off").gameObject.SetActive(true);
		m_doubleButton.FindChild("on").gameObject.SetActive(true);
		m_doubleButton.FindChild("off").gameObject.SetActive(false);
		m_trioButton.FindChild("on").gameObject.SetActive(false);
		m_trioButton.FindChild("off").gameObject.SetActive(true);

		m_singleView.gameObject.SetActive(false);
		m_doubleView.gameObject.SetActive(true);
		m_trioView.gameObject.SetActive(false);

		RefreshBetRate(m_nextRefreshTime - GameDefine.BETTING_RATE_REFRESH_TIME);	

		BaseSingleton<MgrSound>.Instance.PlaySound(CommonSound.COMMON_CLICK_1, SoundLayer.Game, SoundTag.Derby);

		RootData.instance.m_RootView.LockGames(1);
	}

	public void OnTrioView()
	{
		m_singleButton.FindChild("on").gameObject.SetActive(false);
		m_singleButton.FindChild("off").gameObject.SetActive(true);
		m_doubleButton.FindChild("on").gameObject.SetActive(false);
		m_doubleButton.FindChild("off").gameObject.SetActive(true);
		m_trioButton.FindChild("on").gameObject.SetActive(true);
		m_trioButton.FindChild("off").gameObject.SetActive(false);

		m_singleView.gameObject.SetActive(false);
		m_doubleView.gameObject.SetActive(false);
		m_trioView.gameObject.SetActive(true);

		RefreshBetRate(m_nextRefreshTime - GameDefine.BETTING_RATE_REFRESH_TIME);

		BaseSingleton<MgrSound>.Instance.PlaySound(CommonSound.COMMON_CLICK_1, SoundLayer.Game, SoundTag.Derby);

		RootData.instance.m_RootView.LockGames(2);
	}

	#region 레이싱 뷰

	bool m_isPlaying;
	public bool isPlaying { set { m_isPlaying = value; } get { return m_isPlaying; } }

	public override void SlideInOut(bool In)
	{
		base.SlideInOut(In);

		// The derby sound tag's volume is set only on slide-in. Sliding out leaves the volume
		// unchanged.
		if(In){
			BaseSingleton<MgrSound>.Instance.SetVolumeGameTag(SoundTag.Derby);
		}
	}


	#endregion
}
