using UnityEngine;
using System.Collections;

/// <summary>
/// Sub-frame over the horse show while betting is open: the race's number, distance and the time
/// left to bet, the horse the show camera looks at, and the betting board with the player's bets on
/// this race and their current rates.
/// </summary>
public class FrameSubShow : FrameBase
{
	#region Private Property
	RecycleScrollView m_bettingBoardScrollView;
	BettingBoardRateController m_bettingBoardRateController;

	UILabel m_RaceNum;
	UILabel m_Distance;
	UILabel m_RaceTime;
	Transform m_HorseInfo;
	#endregion

	#region Inherit Function
	// Inherit Function : UnityEngine.MonoBehaviour
	void Update()
	{
		RaceData raceData = RootData.instance.m_CurrentRaceData;
		if(raceData == null)
		{
			return;
		}

		// Time left to bet, as minutes:seconds.
		int remain = Mathf.Max(0, (int)(raceData.endDate - RootData.instance.ServerTime));
		m_RaceTime.text = string.Format("{0:D2}:{1:D2}", remain / 60, remain % 60);
	}

	// Inherit Function : FrameBase
	public override void OnInit(RootBase root)
	{
		base.OnInit(root);

		m_Name = FRAME_NAME.SubShow;
		m_Type = FRAME_TYPE.Sub;

		m_RaceNum = transform.FindChild("PanelRaceInfo/label_race_number").GetComponent<UILabel>();
		m_Distance = transform.FindChild("PanelRaceInfo/label_race_distant").GetComponent<UILabel>();
		m_RaceTime = transform.FindChild("PanelRaceInfo/label_race_time").GetComponent<UILabel>();
		m_HorseInfo = transform.FindChild("PanelHorseInfo");

		m_bettingBoardScrollView = transform.FindChild("PanelBettingBoard/scrollView").GetComponent<RecycleScrollView>();
		m_bettingBoardRateController = m_bettingBoardScrollView.GetComponent<BettingBoardRateController>();
	}

	public override void OnEnter()
	{
		base.OnEnter();

		RaceData raceData = RootData.instance.m_CurrentRaceData;
		if(raceData == null)
		{
			return;
		}

		m_RaceNum.text = (raceData.idx + 1).ToString();
		m_Distance.text = raceData.distance.ToString() + "m";

		SetBettingBoardData();
	}
	#endregion

	#region Public Function
	/// <summary>
	/// Fills the board with the stored bets of the current race.
	/// </summary>
	public void SetBettingBoardData()
	{
		ArrayList bettingDataList = new ArrayList();
		string key = RootData.instance.m_CurrentRaceData.endDate.ToString();
		if(UserData.instance.m_dicBettingData.ContainsKey(key) && UserData.instance.m_dicBettingData[key] != null)
		{
			foreach(var kv in UserData.instance.m_dicBettingData[key])
			{
				bettingDataList.Add(kv.Value);
			}
		}

		m_bettingBoardRateController.CopyBettingData(bettingDataList);
		m_bettingBoardScrollView.Init(m_bettingBoardRateController.GetChangedRateArray());
		m_bettingBoardScrollView.ResetPosition();
	}

	/// <summary>
	/// The bet on these horses (0 for an unused place) now has this rate.
	/// </summary>
	public void ChangeBettingBoardRates(int num1, int num2, int num3, string rate)
	{
		m_bettingBoardRateController.ChangeData(num1, num2, num3, rate);
	}

	/// <summary>
	/// Shows the board's rows again with the rates changed since it was filled.
	/// </summary>
	public void RefreshBettingBoardRates()
	{
		m_bettingBoardScrollView.Init(m_bettingBoardRateController.GetChangedRateArray());
	}

	/// <summary>
	/// A row of the bet lists with a bet reports the bet's current rate (number = the horses, 0 for
	/// an unused place); the board shows it while SubShow is open.
	/// </summary>
	public static void ShowBettedRate(int[] number, string betRate)
	{
		FrameSubShow frameSubShow = (FrameSubShow)RootData.instance.m_RootView.GetFrame(FRAME_NAME.SubShow);
		if(frameSubShow != null && frameSubShow.IsActive())
		{
			frameSubShow.ChangeBettingBoardRates(number[0], number[1], number[2], betRate);
			frameSubShow.RefreshBettingBoardRates();
		}
	}

	/// <summary>
	/// Opened from the race information panel.
	/// </summary>
	public void OnClickRaceDetail()
	{
		m_Root.AttachFrame(FRAME_NAME.ModalRaceDetail);
		MgrSound.Instance.PlaySound(CommonSound.COMMON_CLICK_1, SoundLayer.Popup);
	}
	#endregion

	#region Private Function
	/// <summary>
	/// Sent by ShowCamera with the index of the horse it now looks at (0 is horse number 1).
	/// </summary>
	void ChangHorseTarget(int index)
	{
		RaceInfoCommonData data = RootData.instance.m_CurrentRaceData.raceInfo[0].common[index];

		m_HorseInfo.FindChild("sprite_number").GetComponent<UISprite>().spriteName = "[DV]monitor-sign_05-horse_no(rank)-" + (index + 1);
		m_HorseInfo.FindChild("label_name").GetComponent<UILabel>().text = data.hname;
		m_HorseInfo.FindChild("label_type").GetComponent<UILabel>().text = data.h_k;
	}
	#endregion
}
