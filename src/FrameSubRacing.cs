/*
 * Runs the race result screen. OnEnter resets the panels, checks each of the player's tickets for
 * this race against the finishing order to fill the three reward fields, and writes the top three
 * horses into rows parked off-screen. ShowRank(rank) then slides one row in and counts its reward
 * up, and the second row also does the win or loss bookkeeping. ShowNextMatch opens the betting
 * board and the summary panel that totals the rewards. The reward fields are shared state, so
 * OnEnter has to run before either step.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class FrameSubRacing : FrameBase
{
	RecycleScrollView m_bettingBoardScrollView;


	public bool isPlaying;	// 애니메이션과 시뮬레이션이 진행중일때
	public UILabel m_RaceNum;
	public UILabel m_Distance;
	public UILabel m_RaceTime;
	public GameObject m_FadeOut;
	public UILabel m_CountDown;

	public UISprite m_startDistance;
	public UILabel m_startRaceNumber;
	public UIPanel m_panelStart;
	public PanelNextMatch m_panelNextMatch;
	public GameObject m_panelRankResult;
	public GameObject m_panelBettingBoard;
    public Transform m_rank0;
    public Transform m_rank1;
    public Transform m_rank2;
    public GameObject m_sprite_reward0;
    public GameObject m_sprite_reward1;
    public GameObject m_sprite_reward2;
    /// <summary>
    /// Winnings for each ticket type in the current race. They are reset to 0 on every OnEnter and
    /// read later by delayShowRank and delayShowResult.
    /// </summary>
    long m_singleReward = 0;
    long m_doubleReward = 0;
    long m_trioReward = 0;

	void Update()
	{
        if (isFlicker_0 && Time.time > nextFlickTime_0)
        {
            m_sprite_reward0.SetActive(!m_sprite_reward0.activeSelf);
            nextFlickTime_0 = Time.time + 0.3f;
        }
        if (isFlicker_1 && Time.time > nextFlickTime_1)
        {
            m_sprite_reward1.SetActive(!m_sprite_reward1.activeSelf);
            nextFlickTime_1 = Time.time + 0.3f;
        }
	}

	public override void OnInit(RootBase root)
	{
		base.OnInit(root);

        m_Name = FRAME_NAME.SubRacing;
        m_Type = FRAME_TYPE.Sub;
		// These lookups overwrite whatever the public fields held, so every path below must exist
		// under this frame.
		m_RaceNum = transform.FindChild("PanelRaceInfo/label_race_number").GetComponent<UILabel>();
		m_Distance = transform.FindChild("PanelRaceInfo/label_race_distant").GetComponent<UILabel>();
		m_RaceTime = transform.FindChild("PanelRaceInfo/label_race_time").GetComponent<UILabel>();
		m_FadeOut = transform.FindChild("FadeOut").gameObject;
		m_CountDown = transform.FindChild("CountDown").GetComponent<UILabel>();
		m_startDistance = transform.FindChild("PanelStart/sprite_distance").GetComponent<UISprite>();
		m_startRaceNumber = transform.FindChild("PanelStart/label_race").GetComponent<UILabel>();
		m_panelStart = transform.FindChild("PanelStart").GetComponent<UIPanel>();
		m_panelNextMatch = transform.FindChild("PanelNextMatch").GetComponent<PanelNextMatch>();
		m_panelRankResult = transform.FindChild("PanelRankResult").gameObject;
		m_panelBettingBoard = transform.FindChild("PanelBettingBoard").gameObject;
        m_sprite_reward0 = transform.FindChild("PanelRankResult/item_0/sprite_reward").gameObject;
        m_sprite_reward1 = transform.FindChild("PanelRankResult/item_1/sprite_reward").gameObject;
        m_sprite_reward2 = transform.FindChild("PanelRankResult/item_2/sprite_reward").gameObject;
        m_rank0 = transform.FindChild("PanelRankResult/item_0");
        m_rank1 = transform.FindChild("PanelRankResult/item_1");
        m_rank2 = transform.FindChild("PanelRankResult/item_2");

        m_bettingBoardScrollView = m_panelBettingBoard.transform.FindChild("scrollView").GetComponent<RecycleScrollView>();
	}

	public override void OnEnter()
	{
		base.OnEnter();

		m_panelBettingBoard.SetActive(false);
		m_RaceTime.text = "00:00:0";
		// The race number is shown one-based, from the zero-based idx.
		m_RaceNum.text = (RootData.instance.m_CurrentRaceData.idx+1).ToString();
		m_panelRankResult.gameObject.SetActive(false);
		m_Distance.gameObject.SetActive(true);
		m_Distance.text = RootData.instance.m_CurrentRaceData.distance.ToString() + "m";
		m_FadeOut.gameObject.SetActive(false);
		m_CountDown.gameObject.SetActive(false);

		// Each result row starts at x -1000, off-screen, and keeps its own y. delayShowRank tweens
		// it to x 5 when that rank is shown.
		m_rank0.localPosition = new Vector3(-1000f, 126f, 0f);
		m_rank1.localPosition = new Vector3(-1000f, 1f, 0f);
		m_rank2.localPosition = new Vector3(-1000f, -123f, 0f);

		m_panelNextMatch.gameObject.SetActive(false);
		m_panelStart.gameObject.SetActive(true);
		m_panelStart.alpha = 1f;

		RaceData raceData = RootData.instance.m_CurrentRaceData;
		m_singleReward = 0;
		m_doubleReward = 0;
		m_trioReward = 0;
		string key = raceData.endDate.ToString();

		if(UserData.instance.m_dicBettingData.ContainsKey(key) && UserData.instance.m_dicBettingData[key] != null)
		{
			foreach(var kv in UserData.instance.m_dicBettingData[key])
			{
				if(kv.Value.type == (int)BettingType.TICKETTYPE_SINGLE)
				{
					// A single ticket wins when its first pick is the winner. The payout is stake
					// times the single odds, rounded, so 100 at 2.35 gives 235.
					if(kv.Value.number[0][0] == raceData.result.ranks[0])
					{
						m_singleReward = (long)System.Math.Round(kv.Value.money * raceData.result.single_);
					}
				}
				else if(kv.Value.type == (int)BettingType.TICKETTYPE_DOUBLE)
				{
					// A double ticket wins when its two picks are the first two finishers in
					// either order. Picks 3 and 7 win when the race finishes 7 then 3.
					if(kv.Value.number[0][0] == raceData.result.ranks[0] && kv.Value.number[0][1] == raceData.result.ranks[1]
					|| kv.Value.number[0][0] == raceData.result.ranks[1] && kv.Value.number[0][1] == raceData.result.ranks[0])
					{
						m_doubleReward = (long)System.Math.Round(kv.Value.money * raceData.result.double_);
					}
				}
				else if(kv.Value.type == (int)BettingType.TICKETTYPE_TRIPLE)
				{
					// The six clauses cover every ordering, so a trio ticket wins when its three
					// picks are the top three finishers in any order.
					if(kv.Value.number[0][0] == raceData.result.ranks[0] && kv.Value.number[0][1] == raceData.result.ranks[1] && kv.Value.number[0][2] == raceData.result.ranks[2]
					|| kv.Value.number[0][0] == raceData.result.ranks[0] && kv.Value.number[0][2] == raceData.result.ranks[1] && kv.Value.number[0][1] == raceData.result.ranks[2]
					|| kv.Value.number[0][1] == raceData.result.ranks[0] && kv.Value.number[0][0] == raceData.result.ranks[1] && kv.Value.number[0][2] == raceData.result.ranks[2]
					|| kv.Value.number[0][1] == raceData.result.ranks[0] && kv.Value.number[0][2] == raceData.result.ranks[1] && kv.Value.number[0][0] == raceData.result.ranks[2]
					|| kv.Value.number[0][2] == raceData.result.ranks[0] && kv.Value.number[0][1] == raceData.result.ranks[1] && kv.Value.number[0][0] == raceData.result.ranks[2]
					|| kv.Value.number[0][2] == raceData.result.ranks[0] && kv.Value.number[0][0] == raceData.result.ranks[1] && kv.Value.number[0][1] == raceData.result.ranks[2])
					{
						double trioRate = raceData.result.triple_;
						// Trio odds are capped at 999.9 before paying out. A stake of 100 at odds
						// of 1500 pays 99990.
						if(trioRate > 999.9d)
						{
							trioRate = 999.9;
						}

						m_trioReward = (long)System.Math.Round(kv.Value.money * trioRate);
					}
				}
			}
		}

		// Each row looks up the name and simulated record by the horse number in that place. It
		// shows the odds of its bet type: single on the first row, double on the second, trio on
		// the third.
		RaceInfoCommonData raceInfo = RootData.instance.GetRaceInfoCommonDataByHorseNum(raceData.result.ranks[0]);
		SimulatorRecodedData recordedData = RootData.instance.GetSimulatorRecodedDataByHorseNum(raceData.result.ranks[0]);
		m_rank0.FindChild("label_name").GetComponent<UILabel>().text = raceInfo.hname;
		// With the custom format "#.##", trailing zeros are dropped and a record of 0 renders as
		// an empty string.
		m_rank0.FindChild("label_record").GetComponent<UILabel>().text = recordedData.SPT.ToString("#.##");
        m_rank0.FindChild("sprite_horse").GetComponent<UISprite>().spriteName = "[DV]monitor-sign_05-horse_no(rank)-" + raceData.result.ranks[0].ToString();
		m_rank0.FindChild("label_rate").GetComponent<UILabel>().text = raceData.result.single_.ToString();

		raceInfo = RootData.instance.GetRaceInfoCommonDataByHorseNum(raceData.result.ranks[1]);
		recordedData = RootData.instance.GetSimulatorRecodedDataByHorseNum(raceData.result.ranks[1]);
		m_rank1.FindChild("label_name").GetComponent<UILabel>().text = raceInfo.hname;
		m_rank1.FindChild("label_record").GetComponent<UILabel>().text = recordedData.SPT.ToString("#.##");
        m_rank1.FindChild("sprite_horse").GetComponent<UISprite>().spriteName = "[DV]monitor-sign_05-horse_no(rank)-" + raceData.result.ranks[1].ToString();
		m_rank1.FindChild("label_rate").GetComponent<UILabel>().text = raceData.result.double_.ToString();

		raceInfo = RootData.instance.GetRaceInfoCommonDataByHorseNum(raceData.result.ranks[2]);
		recordedData = RootData.instance.GetSimulatorRecodedDataByHorseNum(raceData.result.ranks[2]);
		m_rank2.FindChild("label_name").GetComponent<UILabel>().text = raceInfo.hname;
		m_rank2.FindChild("label_record").GetComponent<UILabel>().text = recordedData.SPT.ToString("#.##");
        m_rank2.FindChild("sprite_horse").GetComponent<UISprite>().spriteName = "[DV]monitor-sign_05-horse_no(rank)-" + raceData.result.ranks[2].ToString();
		// The shown trio odds use the same 999.9 cap as the payout, so the row matches the paid
		// rate.
		double shownTrioRate = raceData.result.triple_;
		if(shownTrioRate > 999.9)
		{
			shownTrioRate = 999.9;
		}
		m_rank2.FindChild("label_rate").GetComponent<UILabel>().text = shownTrioRate.ToString("#.##");

        // One cap is shown per entered horse. With 8 entries, Cap0 to Cap7 are on and any higher
        // caps are off.
        for (int i = 0; i < GameDefine.MAX_HORSE_COUNT; ++i)
        {
            transform.FindChild("Cap" + i).gameObject.SetActive(RootData.instance.m_CurrentRaceData.horseEntryCount > i);
        }

		if(!RootData.instance.isLobbyRoom)
		{
			BaseSingleton<MgrSound>.Instance.PlaySound(CommonSound.DERBY_RACE_0, SoundLayer.Simulation);
		}
	}

	/// 나갈때
	public override void OnLeave()
	{
		base.OnLeave();
	}

	public void ReplayStart()
	{
		// Prepares a replay. The rank panel becomes visible, the reward sprites are hidden, and
		// every reward label goes back to the green that delayShowRank later turns gold.
		m_panelRankResult.gameObject.SetActive(true);
        m_rank0.FindChild("sprite_reward").gameObject.SetActive(false);
        m_rank0.FindChild("label_reward").GetComponent<UILabel>().color = new Color(0.58f, 0.8f, 0.2f);
        m_rank1.FindChild("label_reward").GetComponent<UILabel>().color = new Color(0.58f, 0.8f, 0.2f);
        m_rank1.FindChild("sprite_reward").gameObject.SetActive(false);
        m_rank2.FindChild("label_reward").GetComponent<UILabel>().color = new Color(0.58f, 0.8f, 0.2f);
        m_rank2.FindChild("sprite_reward").gameObject.SetActive(false);
	}

	void ShowRank(int rank)
	{
		StartCoroutine(delayShowRank(rank));
	}

	void ShowNextMatch()
	{
		// Started by name. The summary coroutine runs while the betting board is filled in the
		// same frame.
		StartCoroutine("delayShowResult");

		// 배팅정보 보여주기
		showBettingBoard();

		isPlaying = false;
	}

    bool isFlicker_0 = false;
    bool isFlicker_1 = false;
    float nextFlickTime_0 = 0;
    float nextFlickTime_1 = 0;

	void showBettingBoard()
	{
		ArrayList bettingDataList = new ArrayList();
		string key = RootData.instance.m_CurrentRaceData.endDate.ToString();
		// The board appears only when this race has at least one stored ticket. Otherwise it stays
		// hidden and the scroll view is not touched.
		bool show = UserData.instance.m_dicBettingData.ContainsKey(key) && UserData.instance.m_dicBettingData[key] != null && UserData.instance.m_dicBettingData[key].Count > 0;
		m_panelBettingBoard.SetActive(show);
		if(show)
		{
			foreach(var kv in UserData.instance.m_dicBettingData[key])
			{
				bettingDataList.Add(kv.Value);
			}

			// The controller gets a copy of the ticket list. The scroll view is built from the
			// array it returns, then scrolled back to its start.
			m_bettingBoardScrollView.GetComponent<BettingBoardRateController>().CopyBettingData(bettingDataList);
			m_bettingBoardScrollView.Init(m_bettingBoardScrollView.GetComponent<BettingBoardRateController>().GetChangedRateArray());
			m_bettingBoardScrollView.ResetPosition();
		}
	}

	IEnumerator delayShowResult()
	{
		// Total stake for this race, used only in the result log.
		long totalBettingMoney = 0;
		RaceData raceData = RootData.instance.m_CurrentRaceData;
		string key = raceData.endDate.ToString();
		if(UserData.instance.m_dicBettingData.ContainsKey(key) && UserData.instance.m_dicBettingData[key] != null)
		{
			foreach(var kv in UserData.instance.m_dicBettingData[key])
			{
				totalBettingMoney += kv.Value.money;
			}
		}

		// A win means a positive payout summed across the three ticket types.
		long reward = m_singleReward + m_doubleReward + m_trioReward;
		bool isWin = reward > 0;

		m_panelNextMatch.Show(isWin);
		// The reward is applied to the user data before any of the win animation plays.
		UserData.instance.ApplyRaceReward();

		if(isWin)
		{
			// On a win, the countdown and button move down to y -82 to make room for the reward
			// label. A loss puts them at y 15.
			m_panelNextMatch.transform.FindChild("CountDown").localPosition = new Vector3(139.25f, -82f, 0f);
			m_panelNextMatch.transform.FindChild("Button").localPosition = new Vector3(0f, -82f, 0f);

			BaseSingleton<MgrSound>.Instance.PlaySound(CommonSound.COMMON_GAME_WIN_2, SoundLayer.Game, SoundTag.Derby);
			transform.GetComponent<Animation>().Play("RacingResultWin");

			// Timeline from here: after 0.5 the reward label counts up from 0 over 1.5; after
			// another 0.5 the gold sound and the reward and user-info notifications fire; after a
			// further 0.5 the label is set to the final dollar text.
			yield return new WaitForSeconds (0.5f);

			m_panelNextMatch.transform.FindChild("label_reward").gameObject.SetActive(true);
			m_panelNextMatch.transform.FindChild("label_reward").GetComponent<DynamicLabel>().SetValue(0, reward, 1.5f);

			yield return new WaitForSeconds (0.5f);
			BaseSingleton<MgrSound>.Instance.PlaySound(CommonSound.COMMON_GOLD_UPCOUNT);
			RootData.instance.m_RootView.Notify(NOTIFICATION_TYPE.EffectReward, EffectGoldType.GET_DERBY_MONEY);
			RootData.instance.m_RootView.Notify(NOTIFICATION_TYPE.UpdateUserInfo);

			yield return new WaitForSeconds (0.5f);
			m_panelNextMatch.transform.FindChild("label_reward").GetComponent<DynamicLabel>().label.text = "$" + reward.ToString();
		}
		else
		{
			m_panelNextMatch.transform.FindChild("CountDown").localPosition = new Vector3(139.25f, 15f, 0f);
			m_panelNextMatch.transform.FindChild("Button").localPosition = new Vector3(0f, 15f, 0f);
		}

		// The race key for the log is built from getToday() and the one-based race number.
		SwayEventLogManager.instance.race_result(RootData.instance.getToday()+(RootData.instance.m_CurrentRaceData.idx+1), (int)totalBettingMoney, (int)reward);
	}

	IEnumerator delayShowRank(int rank)
	{
		// rank must be 0, 1 or 2. Each value picks its row and the reward of the matching ticket
		// type (single, double, trio), and logs that reward even when it is 0.
		bool isWin = false;
		Transform item = null;
		long reward = 0L;
		if(rank == 0)
		{
			item = m_rank0;
			reward = m_singleReward;
			if(m_singleReward > 0)
			{
				isWin = true;
			}

			GameLogManager.instance.log("horse_get_gold", m_singleReward);
		}
		else if(rank == 1)
		{
            item = m_rank1;
            reward = m_doubleReward;
            if (m_doubleReward > 0)
            {
                isWin = true;
            }

            GameLogManager.instance.log("horse_get_gold", m_doubleReward);
		}
		else if(rank == 2)
		{
			item = m_rank2;
            reward = m_trioReward;
            if (m_trioReward > 0)
            {
                isWin = true;
            }


            GameLogManager.instance.log("horse_get_gold", m_trioReward);
		}

		// The coin and reward sprites show only on a win, but the reward label turns gold for
		// every row.
		item.FindChild("sprite_reward").gameObject.SetActive(isWin);
		item.FindChild("sprite_coin").gameObject.SetActive(isWin);
		item.FindChild("label_reward").GetComponent<UILabel>().color = new Color(1f, 0.85f, 0f);
		// The row slides in over 0.2. The wait matches the tween, so the count-up starts when the
		// row lands.
		TweenPosition.Begin (item.gameObject, 0.2f, new Vector3(5f, item.transform.localPosition.y, 0));
		yield return new WaitForSeconds (0.2f);
		item.FindChild("label_reward").GetComponent<DynamicLabel>().SetValue(0, reward, 0.5f);

		BaseSingleton<MgrSound>.Instance.PlaySound(CommonSound.DERBY_RACE_RESUT, SoundLayer.Simulation);

		// Only the first two rows flicker on a win. The third row starts no flicker.
		if(rank == 0)
		{
			if(isWin)
			{
				StartCoroutine(delayFlicker0());
			}
		}
		else if(rank == 1)
		{
			if(isWin)
			{
				StartCoroutine(delayFlicker1());
			}

			// The per-race win or loss accounting runs once, in the second row's step. With any
			// race reward, it waits 0.3, plays the reward animation, adds one derby daily mission,
			// and logs the win plus each winning ticket type.
			if(UserData.instance.GetRaceRewardMoney(RootData.instance.m_CurrentRaceData.endDate) > 0)
			{
				yield return new WaitForSeconds (0.3f);
				RootData.instance.m_RootView.Notify(NOTIFICATION_TYPE.PlayDerbyRewardAnimation);

				UserData.instance.AddDailyMissionCount((int)DailyMissionType.Derby, 1);
				RootData.instance.m_RootView.Notify(NOTIFICATION_TYPE.UpdateMenuInfo);

				GameLogManager.instance.log("horse_win", 1L);
				if(m_singleReward > 0)
				{
					GameLogManager.instance.log("horse_single_win", 1L);
				}
				if(m_doubleReward > 0)
				{
					GameLogManager.instance.log("horse_double_win", 1L);
				}
				if(m_trioReward > 0)
				{
					GameLogManager.instance.log("horse_trio_win", 1L);
				}
			}
			else
			{
				// A loss is logged only when the player had a ticket entry for this race, so races
				// without bets log nothing.
				string key = RootData.instance.m_CurrentRaceData.endDate.ToString();
				if(UserData.instance.m_dicBettingData.ContainsKey(key) && UserData.instance.m_dicBettingData[key] != null)
				{
					GameLogManager.instance.log("horse_fail", 1L);
				}
			}
		}
	}

	IEnumerator delayFlicker0()
	{
		// After 0.7, the reward sprite blinks five times, off for 0.3 then on for 0.3, about 3.7
		// in total, and ends visible.
		yield return new WaitForSeconds (0.7f);
		for(int i=0; i<5; ++i)
		{
			yield return new WaitForSeconds (0.3f);
            m_sprite_reward0.gameObject.SetActive(false);

			yield return new WaitForSeconds (0.3f);
            m_sprite_reward0.gameObject.SetActive(true);
		}
	}

	IEnumerator delayFlicker1()
	{
		// Same timing as delayFlicker0, applied to the second row's sprite.
		yield return new WaitForSeconds (0.7f);
		for(int i=0; i<5; ++i)
		{
			yield return new WaitForSeconds (0.3f);
            m_sprite_reward1.gameObject.SetActive(false);

			yield return new WaitForSeconds (0.3f);
            m_sprite_reward1.gameObject.SetActive(true);
		}
	}
}
