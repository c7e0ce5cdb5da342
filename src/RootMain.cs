/*
 * Drives the lobby view. Awake registers it with RootData, finds the shared UI, and fills parallel
 * tab and menu lists. With dummy data on, it also initialises data, coin objects and shop packages
 * locally. Start queues the entry popups and then sets up the class, room, menu and user displays.
 * Update handles the back key, and the pause and focus handlers resync money and report session
 * time.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class RootMain : RootView {
	
	/// <summary>
	/// Set by OnApplicationFocus from realtimeSinceStartup; their difference is passed to
	/// checkSessionTime.
	/// </summary>
	private float resumeTime;
	private float pauseTime;

	void Awake () {
		RootData.instance.m_RootView = this;
		RootData.instance.m_currentScene = Scene.LOBBY;

		Transform tr3D = GameObject.Find ("Root3D").transform;
		m_RacingMain = tr3D.FindChild ("RacingMain").GetComponent<RacingMain> ();
		m_ShowMain = tr3D.FindChild ("ShowMain").GetComponent<ShowMain> ();

		AnimationClass = transform.FindChild ("CommonView/sprite_animation_class_light").GetComponent<UISpriteAnimation>();
		SpriteClass = transform.FindChild ("CommonView/sprite_class").GetComponent<UISprite> ();
		SpriteLevel = transform.FindChild ("CommonView/sprite_level").GetComponent<UISprite> ();
		LabelLevel = transform.FindChild ("CommonView/label_level").GetComponent<UILabel> ();
		LabelMoney = transform.FindChild ("CommonView/label_gold").GetComponent<DynamicLabel> ();
		LabelCash = transform.FindChild ("CommonView/label_cash").GetComponent<UILabel> ();
		LabelTicket = transform.FindChild ("CommonView/label_ticket").GetComponent<UILabel> ();
		transform.FindChild ("CommonView/LevelupEffect").gameObject.SetActive (false);


		// List Initialize
		TabButton.Add (transform.FindChild ("CommonView/button_games/1_derby").gameObject);
		TabButton.Add (transform.FindChild ("CommonView/button_games/2_slot").gameObject);
		TabButton.Add (transform.FindChild ("CommonView/button_games/3_baccarat").gameObject);
		TabButton.Add (transform.FindChild ("CommonView/button_games/4_bingo").gameObject);
		TabButton.Add (transform.FindChild ("CommonView/button_games/5_videopoker").gameObject);
		
		MenuButton.Add (transform.FindChild ("CommonView/button_menus/1_mail").gameObject);
		MenuButton.Add (transform.FindChild ("CommonView/button_menus/2_daily").gameObject);
		MenuButton.Add (transform.FindChild ("CommonView/button_menus/3_shop").gameObject);
		MenuButton.Add (transform.FindChild ("CommonView/button_menus/4_option").gameObject);
		
		TabType.Add (GameType.Derby);
		TabType.Add (GameType.Slot);
		TabType.Add (GameType.Baccarat);
		TabType.Add (GameType.Bingo);
		TabType.Add (GameType.Videopoker);
		
		TabFrameName.Add (FRAME_NAME.SubDerby);
		TabFrameName.Add (FRAME_NAME.SubSlot);
		TabFrameName.Add (FRAME_NAME.SubBaccarat);
		TabFrameName.Add (FRAME_NAME.SubBingo);
		TabFrameName.Add (FRAME_NAME.SubVideopoker);
		
		MenuFrameName.Add (FRAME_NAME.ModalMail);
		MenuFrameName.Add (FRAME_NAME.ModalDaily);
		MenuFrameName.Add (FRAME_NAME.ModalShop);
		MenuFrameName.Add (FRAME_NAME.ModalOption);

		// Only this branch calls DataInit and LoadDummyData; the other branch works from whatever
		// RootData already holds.
		if (GameDebug.USE_DUMMY_DATA) {

			// Data Initialize
			RootData.instance.DataInit ();

			// Load Dummy
			RootData.instance.LoadDummyData ();

			// Data Init
			StartCoroutine(EffectCoinManager.instance.createCoinObject());

			BaseSingleton<IAMData>.Instance.checkIAM();
			// The list is cleared before it is rebuilt. Every action whose "action" is "product"
			// becomes a package with its sku_id as uid and fixed amounts of 10, 10000 and 30.
			BaseSingleton<IAMData>.Instance.shopPackageDataList.Clear();
			for(int i=0; i<BaseSingleton<IAMData>.Instance.m_json.Count; i++) {

				LitJson.JsonData actions = BaseSingleton<IAMData>.Instance.m_json[i]["actions"];
				for(int j=0; j<actions.Count; j++) {
					if(((string)actions[j]["action"]).Equals("product")) {
						ShopPackageData shopData = new ShopPackageData();
						shopData.uid = (string)actions[j]["sku_id"];
						shopData.cashAmount = 10;
						shopData.dollorAmount = 10000;
						shopData.couponAmount = 30;
						BaseSingleton<IAMData>.Instance.shopPackageDataList.Add(shopData);
					}
				}
			}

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

			// Setting Stack Frame
			for (int i=0; i<TabFrameName.Count; ++i) {
				AttachFrame(TabFrameName [i]);
				DetachFrame(TabFrameName [i]);
			}

			// Built only when still null, in the order mail, daily, shop, option, the same order
			// as MenuButton.
			if (m_arrMenuColliders == null) {
				BoxCollider colliderMail = transform.FindChild ("CommonView/button_menus/1_mail").GetComponent<BoxCollider>();
				BoxCollider colliderDaily = transform.FindChild ("CommonView/button_menus/2_daily").GetComponent<BoxCollider>();
				BoxCollider colliderShop = transform.FindChild ("CommonView/button_menus/3_shop").GetComponent<BoxCollider>();
				BoxCollider colliderOption = transform.FindChild ("CommonView/button_menus/4_option").GetComponent<BoxCollider>();
				m_arrMenuColliders = new BoxCollider[4]{colliderMail, colliderDaily, colliderShop, colliderOption};
			}

			m_AdPlayer = transform.FindChild ("CommonView/MobileAdPlayer").gameObject;

		} else {
			
			// Setting Stack Frame
			for (int i=0; i<TabFrameName.Count; ++i) {
				AttachFrame(TabFrameName [i]);
				DetachFrame(TabFrameName [i]);
			}
			
			if (m_arrMenuColliders == null) {
				BoxCollider colliderMail = transform.FindChild ("CommonView/button_menus/1_mail").GetComponent<BoxCollider>();
				BoxCollider colliderDaily = transform.FindChild ("CommonView/button_menus/2_daily").GetComponent<BoxCollider>();
				BoxCollider colliderShop = transform.FindChild ("CommonView/button_menus/3_shop").GetComponent<BoxCollider>();
				BoxCollider colliderOption = transform.FindChild ("CommonView/button_menus/4_option").GetComponent<BoxCollider>();
				m_arrMenuColliders = new BoxCollider[4]{colliderMail, colliderDaily, colliderShop, colliderOption};
			}
			
			m_AdPlayer = transform.FindChild ("CommonView/MobileAdPlayer").gameObject;
			// Only this branch calls LockGames(0).
			LockGames(0);
		}
	}

	// Use this for initialization
	void Start () {

		// Add iTween Camera Fade
		if(GameObject.Find("iTween Camera Fade") == null) {
			iTween.CameraFadeAdd ();
		}

		// Add Coroutine
		m_listProcess.Add (showNoticePopup);
		m_listProcess.Add (showAttendWeekPopupProcess);
		m_listProcess.Add (showAttendMonthPopupProcess);
		m_listProcess.Add (showFacebookLoginWarningProcess);

		// Skipped while m_processing is set, so a popup chain already under way is not started a
		// second time.
		if (!m_processing) {
			nextProcess ();
		}

		Initialize ();
	}

	/// <summary>
	/// DeciedClassType runs before UpdateClassView because the view reads m_currentClassType.
	/// Through the override below, ShowGameRoom sets m_currentScene to GAME, replacing the LOBBY
	/// set in Awake.
	/// </summary>
	private void Initialize () {
		
		// Initialize Setting
		RootData.instance.m_SimulationState = SimulationState.None;

		SetLoading (transform.FindChild ("Loading").gameObject);

		DeciedClassType ();
		UpdateClassView (RootData.instance.m_currentClassType);

		ShowGameRoom (false, 0);
		ShowMeneBar (m_isMenu, false);

		UpdateUserInfo ();
		UpdateMenuInfo ();

		UpdateRoulletBtn ();
	}
	
	// Update is called once per frame
	void Update () {
		// The back key is handled in priority order: the topmost modal gets Escape (ignored while
		// loading shows), then in the lobby a quit confirm, and otherwise a back-to-lobby confirm.
		if (Input.GetKeyDown (KeyCode.Escape)) {

			FrameBase frame = GetMostTopModal();
			if(frame != null) {

				if(!IsLoadingActive()) {
					// Execute Frame Escape Event
					frame.Escape();
				}

			} else if (RootData.instance.isLobbyRoom) {
				// Execute App Quite Event
				BaseSingleton<MgrSound>.Instance.PlaySound(CommonSound.COMMON_CLICK_3, SoundLayer.Popup, SoundTag.None, false, 1f);
				ShowAlert(StringTable.ALERT_TITLE_NOTICE, StringTable.ALERT_GAME_QUIT, AlertButtonType.OK_CANCEL, Application.Quit);
			} 
			else {
				// Execute Back To Lobby Event

				BaseSingleton<MgrSound>.Instance.PlaySound(CommonSound.COMMON_CLICK_2, SoundLayer.Popup, SoundTag.None, false, 1f);
				System.Action process = () => {
					ShowLobbyRoom(true);
				};
				// The wording depends on whether a game is playing or the current race is a
				// tutorial; either way, OK returns to the lobby with a fade.
				if (isPlayGame() || RootData.instance.m_CurrentRaceData.isTutorial) {
					ShowAlert(StringTable.ALERT_TITLE_NOTICE, StringTable.ALERT_BACK_LOBBY_DECIDE, AlertButtonType.OK_CANCEL, process);
				}
				else {
					ShowAlert(StringTable.ALERT_TITLE_NOTICE, StringTable.ALERT_BACK_LOBBY_ESC, AlertButtonType.OK_CANCEL, process);
				}
			}
		}
	}

	private void OnApplicationPause(bool paused) {
		// paused false means the app is resuming. Money is resynced from the server only if no
		// server, Facebook login, billing or ad flow is under way, since those return to the app
		// themselves.
		if (!GameDebug.USE_DUMMY_DATA && !paused) {

			if(!RootData.instance.m_isServerProcess && !RootData.instance.m_isFacebookLoginProcess
			   && !RootData.instance.m_isBillingProcess && !RootData.instance.m_isAdProcess) {

				System.Action process = () => {
					ShowLoading(false);
				};
				// The loading overlay covers the sync and is hidden by the callback once it
				// finishes.
				ShowLoading(true);
				UserData.instance.SyncMoneyData(process, true);
			}
		}

		// This runs on both pause and resume, even with dummy data; e.g. focus regained at 10 s
		// and lost at 70 s passes 60.
		BaseSingleton<IAMData>.Instance.checkSessionTime(pauseTime - resumeTime);
	}

	private void OnApplicationOnResume(bool flag) {
		Debug.Log("OnApplicationOnResume: " + flag);
	}

	/// <summary>
	/// realtimeSinceStartup keeps counting while the app is in the background, unlike scaled game
	/// time.
	/// </summary>
	private void OnApplicationFocus(bool hasFocus) {
		if (hasFocus) {
			resumeTime = Time.realtimeSinceStartup;
		} else {
			pauseTime = Time.realtimeSinceStartup;
		}
	}

	/// <summary>
	/// The current scene reflects the room just shown. The game room's is set before the base call,
	/// so a room readied at once (the first entry, without a fade) already shows its side buttons.
	/// </summary>
	protected override void ShowLobbyRoom (bool isFade=false) {
		base.ShowLobbyRoom (isFade);
		RootData.instance.m_currentScene = Scene.LOBBY;
	}

	protected override void ShowGameRoom (bool isFade=false, int gameType=0) {
		RootData.instance.m_currentScene = Scene.GAME;
		base.ShowGameRoom (isFade, gameType);
	}
}
