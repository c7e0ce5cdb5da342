/*
 * Runs the entry scene's startup chain. Start fills a list of step methods, and each step shows a
 * status text and passes NextProcess as its completion callback, so the steps run one after
 * another in registration order. NextProcess removes the front step before running it. When the
 * list is empty, FinishedProcess clears the server-login flag and loads the Main scene. Each
 * frame, Update turns the remaining step count and the scene-load progress into the slider and the
 * percent label. A step that never calls NextProcess, such as a forced-update alert or a failed
 * Facebook load, leaves the chain stopped at that step.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class RootEntry : RootBase {

	/// <summary>
	/// Found under this transform by child name in Awake, which Unity runs before Start and Update
	/// read them; a renamed child makes FindChild return null and the lookup throw.
	/// </summary>
	private UILabel LabelState;
	private UILabel LabelVersion;
	private UILabel LabelRate;
	private UISlider SliderLoading;

	/// <summary>
	/// Kept as a float so the progress division in Update is not integer division.
	/// </summary>
	private float totalProcess;
	/// <summary>
	/// Pending steps, front first; NextProcess removes each one before running it, so the count
	/// only shrinks.
	/// </summary>
	private List<System.Action> m_listProcess = new List<System.Action>();

	// Use this for initialization
	void Awake () {
		LabelState = transform.FindChild ("labelState").GetComponent<UILabel> ();
		LabelVersion = transform.FindChild ("labelVersion").GetComponent<UILabel> ();
		LabelRate = transform.FindChild ("labelRate").GetComponent<UILabel> ();
		SliderLoading = transform.FindChild ("slider").GetComponent<UISlider> ();
	}

	void Start () {

		// Add iTween Camera Fade
		if(GameObject.Find("iTween Camera Fade") == null) {
			iTween.CameraFadeAdd ();
		}

		FadeScreen (true, 0.3f);
		// Add RootEntry
		RootData.instance.m_RootEntry = this;
		RootData.instance.m_currentScene = Scene.ENTRY;
		
		// Data Initialize
		RootData.instance.DataInit ();

		// Text Initialize
		LabelState.text = StringTable.ENTRY_STATE_START;
		LabelVersion.text = RootData.instance.GetVersion() + RootData.instance.GetLocaleInfo();

		// Progress Slider Initialize
		SliderLoading.value = 0f;

		// Stays true for the whole chain and is cleared only in FinishedProcess.
		RootData.instance.m_isServerLoginProcess = true;

		// Game Process Registration
		m_listProcess.Add (CheckAppVersionProcess);
		m_listProcess.Add (CheckNoticeProcess);
		m_listProcess.Add (LoadEventDatasProcess);
		// Without this step the later Facebook-dependent steps still check FB.IsLoggedIn on their
		// own.
		if(!GameDebug.SKIP_FACEBOOK) {
			m_listProcess.Add (FacebookProcess);
		}

		m_listProcess.Add (JoinProcess);
		m_listProcess.Add (LoadUserKeyProcess);
		m_listProcess.Add (MoneySyncProcess);
		m_listProcess.Add (LoginProcess);
		m_listProcess.Add (AttendanceProcess);
		m_listProcess.Add (AddFriendsProcess);
		m_listProcess.Add (LoadRankDataProcess);
		m_listProcess.Add (LoadFriendRankDataProcess);
		m_listProcess.Add (LoadRaceDatasProcess);
		m_listProcess.Add(LoadBalanceDataProcess);
		m_listProcess.Add (LoadShopPackageDataProcess);
		m_listProcess.Add (LoadAllMailDataProcess);
		m_listProcess.Add (GameLogProcess);
		m_listProcess.Add (TimeRewardProcess);
		m_listProcess.Add(LoadDailyStateProcess);
		m_listProcess.Add(LoadJackpotResetTimeProcess);
		m_listProcess.Add(LoadCoinEffectPrefabsProcess);

		// Read before NextProcess dequeues the first step, so it counts every registered step: 21,
		// or 20 when Facebook is skipped.
		totalProcess = m_listProcess.Count;
		
		// Start Connection Game Process
		NextProcess ();

		// Use SystemInfo
		if(GameDebug.SYSTEM_INFO) {
			GameObject systemInfo = new GameObject ("SystemInfo");
			systemInfo.AddComponent<SystemInfoDisplay> ();
		}

		// Use CheetKey
		if(GameDebug.CHEET_KEY) {
			GameObject cheetKey = new GameObject("CheetKey");
			cheetKey.AddComponent<CheetKeyDisplay> ();
		}
		
		// Initialize android In App Billing V3.
		NativeManager.Instance.InitializeAndroidPurchase(InAppPurchase.GOOGLEPLAY_KEY);
	}

	// Update is called once per frame
	void Update () {
		float loadingRate = 0f;
		if(RootData.instance.m_AsyncOperation != null) {
			// AsyncOperation.progress stops at 0.9 until activation, so dividing by 0.9 maps it to
			// 0–1 before scaling to the last 0.2; e.g. progress 0.45 adds 0.1.
			loadingRate = RootData.instance.m_AsyncOperation.progress / 0.9f * 0.2f;
		}

		// The queue steps fill 0-0.8 and the scene load fills the last 0.2. With 21 steps, 20 left
		// gives (21-20-1)/20*0.8 = 0 and 0 left gives 20/20*0.8 = 0.8. Update first runs after
		// Start has already dequeued one step.
		float sliderValue = (totalProcess - m_listProcess.Count - 1) / (totalProcess - 1) * 0.8f + loadingRate;
		
		SliderLoading.value = sliderValue;
		// Formatted with "0", so 0.856 shows as "86%".
		LabelRate.text = (sliderValue * 100).ToString("0") + "%";

	}

	/// <summary>
	/// The step is removed before it is called because a step may call NextProcess synchronously
	/// (e.g. a logged-out rank step), and that nested call must already see the shorter list.
	/// </summary>
	private void NextProcess () {
		if (m_listProcess.Count > 0) {
			System.Action process = m_listProcess [0];
			m_listProcess.RemoveAt(0);
			process ();
		}
		else {
			FinishedProcess();
		}
	}

	/// <summary>
	/// The scene-loading text is formatted with 0 as its argument.
	/// </summary>
	private void FinishedProcess () {
		RootData.instance.m_isServerLoginProcess = false;

		LabelState.text = string.Format (StringTable.ENTRY_STATE_SCENE_LOADING, 0);

		AsyncLoadScene ("Main");
	}

	private void FacebookProcess() {
		if (GameDebug.LOG) {
			Debug.Log ("#FACEBOOK RootEntry FacebookProcess Start");
		}

		LabelState.text = StringTable.ENTRY_FACEBOOK_INIT;
		
		// An SDK that is already initialized skips Init and goes straight to the data load.
		if(FB.IsInitialized) {
			LoadFacebookData();
		}
		else {
			FB.Init(LoadFacebookData, null);
		}
	}
	
	private void LoadFacebookData() {
		LabelState.text = StringTable.ENTRY_FACEBOOK_DATA;
		// When there is no Facebook login, no data is loaded and the chain simply moves on.
		if (FB.IsLoggedIn) {
			UserData.instance.LoadFacebookData(FacebookProcessFinished, FacebookProcessFailed);
		}
		else {
			FacebookProcessFinished();
		}

	}

	private void FacebookProcessFinished() {
		if (GameDebug.LOG) {
			Debug.Log ("#FACEBOOK RootEntry FacebookProcess Finished");
		}
		FB.OnInitComplete = null;
		NextProcess ();
	}

	/// <summary>
	/// Shows an OK alert whose action quits the app; NextProcess is not called, so the chain stops
	/// here.
	/// </summary>
	private void FacebookProcessFailed() {
		ShowAlert (StringTable.ALERT_TITLE_ERROR, StringTable.ALERT_FACEBOOK_LOGIN_FAILED
		           , AlertButtonType.OK, Application.Quit);
	}

	private void AddFriendsProcess() {
		if (GameDebug.LOG) {
			Debug.Log ("#RootMain AddFriendsProcess");
		}
		UserData.instance.SendAddFriends (NextProcess);
	}

	private void LoadRankDataProcess () {
		if (GameDebug.LOG) {
			Debug.Log ("#RootEntry LoadRankDataProcess");
		}
		
		// When logged out, the step still calls NextProcess, so the progress bar advances past it.
		if (FB.IsLoggedIn) {
			
			RootData.instance.LoadRankDatas(NextProcess);
		}
		else {
			NextProcess();
		}
	}

	private void LoadFriendRankDataProcess () {
		if (GameDebug.LOG) {
			Debug.Log ("#RootEntry LoadFriendRankDataProcess");
		}
		if (FB.IsLoggedIn) {
			RootData.instance.LoadFriendRankDatas(NextProcess);
		}
		else {
			NextProcess();
		}
	}

	private void LoadCoinEffectPrefabsProcess () {
		if (GameDebug.LOG) {
			Debug.Log ("#RootEntry LoadCoinEffectPrefabsProcess");
		}
		// Started by name; the coroutine below waits for the coin objects before it advances.
		StartCoroutine("delayLoadCoinEffectPrefabs");
	}

	private IEnumerator delayLoadCoinEffectPrefabs() {
		// Yielding on the nested coroutine waits until createCoinObject finishes; this is the last
		// registered step, so its NextProcess reaches FinishedProcess.
		yield return StartCoroutine(EffectCoinManager.instance.createCoinObject());
		NextProcess ();
	}

	private void CheckAppVersionProcess () {
		LabelState.text = StringTable.ENTRY_VERSION_CHECK;
		if (GameDebug.LOG) {
			Debug.Log ("#RootEntry CheckAppVersionProcess");
		}

		// Example: server "1.3.0" against client "1.2.5" has the same major version and a higher
		// minor one, so it gets the minor alert; "2.0.0" against "1.9.9" gets the major alert; an
		// equal or older server version just continues. System.Version needs at least
		// "major.minor".
		System.Action<string, string> process = ((season, version) => {
			
			System.Version newVersion = new System.Version(version);
			System.Version myVersion = new System.Version(GameDebug.CLIENT_VERSION);
			
			// Any season difference forces the update, whether the season is higher or lower; this
			// alert and the major-version alert pass only GoMarket, so the chain does not
			// continue.
			if(!season.Equals(GameDebug.CLIENT_SEASON)) {
				//시즌번호 변경시 무조건 업데이트
				ShowAlert(StringTable.ALERT_TITLE_NOTICE, StringTable.ALERT_MAJOR_UPDATE, 
				          AlertButtonType.OK, RootData.instance.GoMarket);
			} else if(newVersion.Major > myVersion.Major) {
				//메이져 버전 변경시 무조건 업데이트
				ShowAlert (StringTable.ALERT_TITLE_NOTICE, StringTable.ALERT_MAJOR_UPDATE, 
				           AlertButtonType.OK, RootData.instance.GoMarket);
			} else if(newVersion.Major == myVersion.Major && newVersion.Minor > myVersion.Minor) {
				// Unlike the forced alerts, this one passes NextProcess as its second action, so
				// the chain can still continue.
				ShowAlert(StringTable.ALERT_TITLE_NOTICE, StringTable.ALERT_MINOR_UPDATE, 
				          AlertButtonType.OK_CANCEL, RootData.instance.GoMarket, NextProcess);
			} else {
				NextProcess();
			}
			
			
		});
		RootData.instance.LoadAppVersion (process);
	}

	private void CheckNoticeProcess () {
		LabelState.text = StringTable.ENTRY_NOTICE_DATA;
		if (GameDebug.LOG) {
			Debug.Log ("#RootEntry CheckNoticeProcess");
		}

		RootData.instance.LoadNotice (NextProcess);
	}

	private void LoadEventDatasProcess () {
		LabelState.text = StringTable.ENTRY_EVENT_CHECK;
		if (GameDebug.LOG) {
			Debug.Log ("#RootEntry LoadEventDatasProcess");
		}
		
		RootData.instance.LoadEvent (NextProcess);
	}

	private void JoinProcess () {
		LabelState.text = StringTable.ENTRY_USER_DATA;
		if (GameDebug.LOG) {
			Debug.Log ("#RootEntry JoinProcess");
		}
		
		// Check GuestId or FacebookId Exist
		if(FB.IsLoggedIn || !UserData.instance.GuestId.Equals(string.Empty))
		{
			SwayEventLogManager.instance.app_start(0);
			NextProcess();
		}
		else {
			UserData.instance.SendJoin (NextProcess);
			SwayEventLogManager.instance.app_start(1);
		}
	}

	private void LoadUserKeyProcess () {
		if (GameDebug.LOG) {
			Debug.Log ("#RootEntry LoadUserKeyProcess");
		}

		UserData.instance.LoadUserKey (NextProcess);
	}

	private void LoginProcess () {
		if (GameDebug.LOG) {
			Debug.Log ("#RootEntry LoginProcess");
		}

		UserData.instance.SendLogin (NextProcess);
	}

	/// <summary>
	/// The first start of a day attends the week's and the month's next day (idx); the popups of
	/// RootMain check the days up to it, and the server mails the day's reward.
	/// </summary>
	private void AttendanceProcess () {
		// Each flag is true when the last attend time falls on a different local date than the
		// server's today; e.g. a weekTime from yesterday sets hasNewAttendWeek.
		System.Action<int, int, int, int> process = ((weekIndex, weekTime, monthIndex, monthTime) => {
			System.DateTime today = RootData.ParseDateTime(RootData.instance.ServerTime).ToLocalTime().Date;
			UserData.instance.hasNewAttendWeek = RootData.ParseDateTime(weekTime).ToLocalTime().Date != today;
			UserData.instance.hasNewAttendMonth = RootData.ParseDateTime(monthTime).ToLocalTime().Date != today;
			UserData.instance.attendWeekIndex = weekIndex;
			UserData.instance.attendMonthIndex = monthIndex;
			// Both flags and indexes are sent even when false, and the server time is the time
			// stamp for both.
			UserData.instance.SendAttendanceData(UserData.instance.hasNewAttendWeek, weekIndex, (int)RootData.instance.ServerTime,
			                                     UserData.instance.hasNewAttendMonth, monthIndex, (int)RootData.instance.ServerTime, NextProcess);
		});
		UserData.instance.LoadAttendanceData (process);
	}

	private void MoneySyncProcess() {
		if (GameDebug.LOG) {
			Debug.Log ("#RootEntry MoneySyncProcess");
		}

		UserData.instance.SyncMoneyData(NextProcess);
	}

	/// <summary>
	/// The total is 8, matching the eight steps that increment the count. Their registration order
	/// gives race 1/8, balance 2/8, shop 3/8, mail 4/8, game log 5/8, time reward 6/8, daily 7/8
	/// and jackpot 8/8.
	/// </summary>
	int serverDataLoadCount;
	int serverDataLoadTotal = 8;
	private void LoadRaceDatasProcess () {
		LabelState.text = string.Format (StringTable.ENTRY_SERVER_DATA, ++serverDataLoadCount, serverDataLoadTotal);
		if (GameDebug.LOG) {
			Debug.Log ("#RootEntry LoadRaceDatasProcess");
		}

		RootData.instance.LoadRaceDatas (NextProcess);
	}

	private void LoadBalanceDataProcess () {
		LabelState.text = string.Format (StringTable.ENTRY_SERVER_DATA, ++serverDataLoadCount, serverDataLoadTotal);
		if (GameDebug.LOG) {
			Debug.Log ("#RootEntry LoadBalanceData");
		}
		
		RootData.instance.LoadBalanceData (NextProcess);
	}
	private void LoadShopPackageDataProcess () {
		LabelState.text = string.Format (StringTable.ENTRY_SERVER_DATA, ++serverDataLoadCount, serverDataLoadTotal);
		if (GameDebug.LOG) {
			Debug.Log ("#RootEntry LoadShopPackageData");
		}

		RootData.instance.LoadPackageData (NextProcess);
	}

	private void GameLogProcess () {
		LabelState.text = string.Format (StringTable.ENTRY_SERVER_DATA, ++serverDataLoadCount, serverDataLoadTotal);
		if (GameDebug.LOG) {
			Debug.Log ("#RootEntry GameLogProcess");
		}

		UserData.instance.SyncGameLog (NextProcess);
	}

	private void TimeRewardProcess () {
		LabelState.text = string.Format (StringTable.ENTRY_SERVER_DATA, ++serverDataLoadCount, serverDataLoadTotal);
		if (GameDebug.LOG) {
			Debug.Log ("#RootEntry TimeRewardProcess");
		}

		UserData.instance.GetCanRewardTime (NextProcess);
	}

	private void LoadDailyStateProcess() {
		LabelState.text = string.Format (StringTable.ENTRY_SERVER_DATA, ++serverDataLoadCount, serverDataLoadTotal);
		if (GameDebug.LOG) {
			Debug.Log ("#RootEntry LoadDailyStateProcess");
		}
		
		UserData.instance.LoadDailyStateData (NextProcess);
	}


	private void LoadJackpotResetTimeProcess() {
		LabelState.text = string.Format (StringTable.ENTRY_SERVER_DATA, ++serverDataLoadCount, serverDataLoadTotal);
		if (GameDebug.LOG) {
			Debug.Log ("#RootEntry LoadJackpotResetTimeProcess");
		}
		
		RootData.instance.LoadJackpotResetTime (NextProcess);
	}

	private void LoadAllMailDataProcess() {
		LabelState.text = string.Format (StringTable.ENTRY_SERVER_DATA, ++serverDataLoadCount, serverDataLoadTotal);
		if (GameDebug.LOG) {
			Debug.Log ("#RootEntry LoadAllMailDataProcess");
		}
		
		UserData.instance.LoadAllMailData (NextProcess);
	}
}
