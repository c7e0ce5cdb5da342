/*
 * Runs the root UI of the lobby and the game room. It switches between them behind a screen fade,
 * keeps the menu bars and game tabs in step with the selected tab and menu popup, and refreshes
 * the money, cash, ticket, level and class displays from UserData. Other code reaches it mainly
 * through Notify, which maps each NOTIFICATION_TYPE to a frame message or a local update, and
 * EnterView, which jumps straight to a room, game tab or menu popup. Popups that must follow one
 * another are queued as actions in m_listProcess. nextProcess pops and runs the head, each step
 * calls nextProcess again when its popup closes or is skipped, and finishProcess empties the
 * queue. Shared state lives in RootData.instance and UserData.instance.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using LitJson;

public class RootView : RootBase
{	
	/// <summary>
	/// Controller switched on and off with the show frame: SetRaceMode calls Show() when its mode
	/// is entered and End() when it is left, and ReadyGameRoom enables it on entry.
	/// </summary>
	public RacingMain m_RacingMain;
	/// <summary>
	/// Racing controller that pairs with the SubRacing frame in the same way; ReadyGameRoom
	/// disables its object on entry.
	/// </summary>
	public ShowMain m_ShowMain;
	
	public List<Color> ClassColor = new List<Color>();
	public List<Vector2> Positions = new List<Vector2>();
	/// <summary>
	/// Game tab buttons indexed by tab: 0 derby, 1 slot, 2 baccarat, 3 bingo, 4 video poker, as
	/// CheckGamePlaying and the reward effect read them. Each button needs children named on, off,
	/// playing, gold and animation_particle.
	/// </summary>
	public List<GameObject> TabButton = new List<GameObject>();	
	public List<GameType> TabType = new List<GameType>();
	/// <summary>
	/// Frame for each game tab, in parallel with TabButton. SetGameType and OnClickGame read it
	/// with a tab index, and ShowLobbyRoom detaches every entry.
	/// </summary>
	public List<FRAME_NAME> TabFrameName = new List<FRAME_NAME>();
	/// <summary>
	/// Popup frame for each menu button, in parallel with MenuButton. EnterView relies on 0 being
	/// mail, 1 daily, 2 shop and 3 option.
	/// </summary>
	public List<FRAME_NAME> MenuFrameName = new List<FRAME_NAME>();
	/// <summary>
	/// Menu buttons with on, off and new children. UpdateMenuInfo indexes the first four directly,
	/// so at least four entries are needed.
	/// </summary>
	public List<GameObject> MenuButton = new List<GameObject>();
	protected UISpriteAnimation AnimationClass;
	protected UISprite SpriteClass;
	protected UISprite SpriteLevel;
	/// <summary>
	/// Money display. UpdateUserInfo reads its currentValue to choose between a count-up and a
	/// direct update.
	/// </summary>
	protected DynamicLabel LabelMoney;
	protected UILabel LabelLevel;
	protected UILabel LabelCash;
	protected UILabel LabelTicket;
	protected BoxCollider[] m_arrMenuColliders;
    /// <summary>
    /// True while the level-up popup is open. A further level-up in that time only credits its
    /// reward and does not open a second popup.
    /// </summary>
    public bool isShowLvPopup;
	/// <summary>
	/// Ad button. It receives PlayAD through SendMessage, and ADUIState shows it only in the GAME
	/// scene when the daily table row with uid 17 has active set to 1.
	/// </summary>
	protected GameObject m_AdPlayer;

	/// <summary>
	/// Whether the menu bars are open. ShowMeneBar sets it last, and UpdateMenuInfo hides every new
	/// badge while it is false.
	/// </summary>
	protected bool m_isMenu = true;
	/// <summary>
	/// Frame opened by the last SetMenuType. It is null while no menu is open and while mail data
	/// is still loading.
	/// </summary>
	protected FrameBase m_activeMenuPopup;
	/// <summary>
	/// Selected game tab index, -1 when none is selected, as in the lobby. ADUIState shows Help
	/// only while this is 0.
	/// </summary>
	protected int m_currentGameButtonType = -1;
	/// <summary>
	/// Selected menu index, -1 when none is selected. The class-up popup is only shown while this
	/// is below zero.
	/// </summary>
	protected int m_currentMenuButtonType = -1;
	/// <summary>
	/// Tab chosen by ShowGameRoom, held across the fade until ReadyGameRoom applies it.
	/// </summary>
	protected int m_readyGameType;
	/// <summary>
	/// True while delayUpdateClassView runs. A class change in that window swaps the sprite name
	/// directly instead of starting a second slide.
	/// </summary>
	protected bool isAnimationSpriteClass = false;
	/// <summary>
	/// True from the first nextProcess that finds work until finishProcess runs. Notifications that
	/// queue steps start the queue only when this is false, so new steps join a chain that is
	/// already running.
	/// </summary>
	protected bool m_processing;
	/// <summary>
	/// One flag per game tab, set while its gold reward effect plays so CheckGamePlaying keeps that
	/// tab's playing marker on. The tab loops index this array with TabButton's indexes, so
	/// TabButton must hold at most five entries.
	/// </summary>
	protected bool[] m_TabEffectRewardPlaying = new bool[5];
	protected string[] m_TabEffectRewardSprite = new string[]{"[DV]menu_btn(2)-4derby_multi", "[DV]menu_btn(2)-5slot_multi", "[DV]menu_btn(2)-6baccarat_multi", "[DV]menu_btn(2)-7bingo_multi", "[DV]menu_btn(2)-7bingo_multi"};
	/// <summary>
	/// Steps run front to back by nextProcess. A step can also re-run itself directly without going
	/// through the queue, as the IAM step does.
	/// </summary>
	protected List<System.Action> m_listProcess = new List<System.Action>();

	/// <summary>
	/// Maps the reward type to a tab index, from 0 for derby to 4 for video poker. It then plays
	/// the count-up sound, refreshes the user info and lights that tab's playing, gold and particle
	/// children. Any other type, such as the NONE sent by showLevelup, gets only the sound and the
	/// refresh.
	/// </summary>
	protected IEnumerator delayStartAnimationGoldReward(EffectGoldType type)
	{
		int index = -1;
		if(type == EffectGoldType.GET_DERBY_MONEY)
			index = 0;	
		else
		if(type == EffectGoldType.GET_SLOT_MONEY)
			index = 1;	
		else
		if(type == EffectGoldType.GET_BACCARAT_MONEY)
			index = 2;	
		else
		if(type == EffectGoldType.GET_BINGO_MONEY)
			index = 3;	
		else
		if(type == EffectGoldType.GET_VIDEOPOKER_MONEY)
			index = 4;
		if(index >= 0)
		{			
			BaseSingleton<MgrSound>.Instance.PlaySound(CommonSound.COMMON_GOLD_UPCOUNT);			
			UpdateUserInfo();			
			
			m_TabEffectRewardPlaying[index] = true;
			TabButton[index].transform.FindChild("playing").gameObject.SetActive(true);
			TabButton[index].transform.FindChild("gold").gameObject.SetActive(true);
			TabButton[index].transform.FindChild("animation_particle").gameObject.SetActive(true);
			
			// The effect lasts 4 s in all: 2 s with gold and particles, then 2 s with only the
			// flag holding the playing marker. The playing child is not switched off here;
			// CheckGamePlaying, while it runs, sets it each second from the game state and this
			// flag.
			yield return new WaitForSeconds(2.0f);
						
			TabButton[index].transform.FindChild("gold").gameObject.SetActive(false);
			TabButton[index].transform.FindChild("animation_particle").gameObject.SetActive(false);			
			
			yield return new WaitForSeconds(2.0f);
			
			m_TabEffectRewardPlaying[index] = false;
		}
		else
		{
			BaseSingleton<MgrSound>.Instance.PlaySound(CommonSound.COMMON_GOLD_UPCOUNT);
			UpdateUserInfo();
		}		
	}
	
	/// <summary>
	/// Routes an outside request to a view. The room block and the game-type chain are separate
	/// ifs, so a game request made from the lobby fades into the game room on tab 0 to 3, while one
	/// made in a game room only switches the tab. A LOBBY_ROOM request does nothing when the lobby
	/// is already shown. Menu requests pick a popup by index.
	/// </summary>
	public void EnterView(ENTER_VIEW_TYPE type)
	{		
		if(type == ENTER_VIEW_TYPE.LOBBY_ROOM)
		{
			if(RootData.instance.isLobbyRoom == false)
			{
				ShowLobbyRoom(true);
			}
		}
		
		if(type == ENTER_VIEW_TYPE.GAME_ROOM)
		{
			if(RootData.instance.isLobbyRoom == true)
			{
				ShowGameRoom(true, 0);
			}
		}
		
		if(type == ENTER_VIEW_TYPE.DERBY_GAME)
		{	
			if(RootData.instance.isLobbyRoom == true)
			{
				ShowGameRoom(true, 0);
			}
			else
			{
				SetGameType(0);
			}
		}
		else
		if(type == ENTER_VIEW_TYPE.SLOT_GAME)
		{
			if(RootData.instance.isLobbyRoom == true)
			{
				ShowGameRoom(true, 1);
			}
			else
			{
				SetGameType(1);
			}
		}
		else
		if(type == ENTER_VIEW_TYPE.BACCARAT_GAME)
		{
			if(RootData.instance.isLobbyRoom == true)
			{
				ShowGameRoom(true, 2);
			}
			else
			{
				SetGameType(2);
			}
		}
		else
		if(type == ENTER_VIEW_TYPE.BINGO_GAME)
		{
			if(RootData.instance.isLobbyRoom == true)
			{
				ShowGameRoom(true, 3);
			}
			else
			{
				SetGameType(3);
			}
		}
		
		if(type == ENTER_VIEW_TYPE.MAIL_POPUP)
		{
			SetMenuType(0);
		}
		else
		if(type == ENTER_VIEW_TYPE.DAILY_POPUP)
		{
			SetMenuType(1);
		}
		else
		if(type == ENTER_VIEW_TYPE.SHOP_PACKAGE_POPUP)
		{
			SetMenuType(2);		
			// m_activeMenuPopup is set synchronously by SetMenuType(2), because the mail-loading
			// path applies only to type 0. The package tab is 0; the cash and gold variants pass 1
			// and 2.
			m_activeMenuPopup.SendMessage("MoveCategory", 0, SendMessageOptions.DontRequireReceiver);
		}
		else
		if(type == ENTER_VIEW_TYPE.SHOP_CASH_POPUP)
		{
			SetMenuType(2);
			// The shop frame is on screen at this point, because SetMenuType(2) attaches it
			// without waiting for any load.
			m_activeMenuPopup.SendMessage("MoveCategory", 1);
		}
		else
		if(type == ENTER_VIEW_TYPE.SHOP_GOLD_POPUP)
		{
			SetMenuType(2);
			m_activeMenuPopup.SendMessage("MoveCategory", 2);
		}
		else
		if(type == ENTER_VIEW_TYPE.OPTION_POPUP)
		{
			SetMenuType(3);
		}
		else
		if(type == ENTER_VIEW_TYPE.ROULETTE_POPUP)
		{
			// SetMenuType(-1) is never skipped by its same-type check. It therefore always clears
			// the menu highlights and detaches the modal frames before the roulette opens.
			SetMenuType(-1);
			OnRoulletShow();
		}
		else
		if (type == ENTER_VIEW_TYPE.AD) 
		{
			SetMenuType(-1);
			m_AdPlayer.SendMessage("PlayAD");
		}
	}
	
	/// <summary>
	/// Base handling runs first, then one branch per notification type. Most branches send a
	/// message to a frame only when that frame exists and its object is active, so a notification
	/// for a hidden frame is dropped, not queued.
	/// </summary>
	public override void Notify(NOTIFICATION_TYPE type, object value1 = null, object value2 = null)
	{
		base.Notify(type, value1, value2);
		
		if(type == NOTIFICATION_TYPE.UpdateUserInfo)
		{
			UpdateUserInfo();
		}
		else
		if(type == NOTIFICATION_TYPE.EnterLobbyRoom)
		{
			ShowLobbyRoom(true);
		}
		else
		if(type == NOTIFICATION_TYPE.EnterGameRoom)
		{
			ShowGameRoom(true);
		}
		else
		if(type == NOTIFICATION_TYPE.ChangeCurrentClassView)
		{
			// Updates both the lobby's class list, when it is shown, and the bar's class sprite.
			// value1 must be a boxed int.
			FrameBase lobbyRoom = GetFrame(FRAME_NAME.MainLobbyRoom);
			
			if(lobbyRoom != null)
			{
				if(lobbyRoom.gameObject.activeSelf == true)
				{
					lobbyRoom.gameObject.SendMessage("UpdateClassView", ((int)value1));
				}
			}
			
			UpdateClassView((int)value1);	
		}
		else
		if(type == NOTIFICATION_TYPE.SetLobbyClassView)
		{	
			FrameBase lobbyRoom = GetFrame(FRAME_NAME.MainLobbyRoom);			
			
			if(lobbyRoom != null)
			{	
				if(lobbyRoom.gameObject.activeSelf == true)
				{
					lobbyRoom.gameObject.SendMessage("SetClassItems");
				}
			}
		}
		else
		if (type == NOTIFICATION_TYPE.RaceDataUpdate) 
		{
			FrameBase frameSubDerby = GetFrame(FRAME_NAME.SubDerby);
			if(frameSubDerby != null && frameSubDerby.IsActive())
			{
				frameSubDerby.SendMessage("RefreshData");
			}
		}
		else 
		if( type == NOTIFICATION_TYPE.BettingComplete )
		{
			GameObject raceCard = GetFrame(FRAME_NAME.SubDerby).gameObject;
			
			if(raceCard.activeSelf == true)
			{
				raceCard.SendMessage("RefreshBetMoney");
			}
		}
		else
		if(type == NOTIFICATION_TYPE.RankUpdate)
		{
			int rankFlag = 0;		// 탭 상태 저장			
			FrameBase lobbyRoom = GetFrame(FRAME_NAME.MainLobbyRoom);
			
			if(lobbyRoom != null)
			{
				if(lobbyRoom.gameObject.activeSelf == true)
				{
					lobbyRoom.gameObject.SendMessage("SetRankType", rankFlag);
				}
			}
		}
		else
		if(type == NOTIFICATION_TYPE.RankMe)
		{
			FrameBase lobbyRoom = GetFrame(FRAME_NAME.MainLobbyRoom);
			
			if(lobbyRoom != null)
			{
				if(lobbyRoom.gameObject.activeSelf == true)
				{
					lobbyRoom.gameObject.SendMessage("SetRankMe", ((int)value1));
				}
			}
		}
		else
		if(type == NOTIFICATION_TYPE.RankDetail)
		{
			// value1 must be a FriendRankData. The cast is checked before the message is sent.
			FrameBase subRank = GetFrame(FRAME_NAME.SubRank);
			subRank.SendMessage("OnRankDetail", ((FriendRankData)value1));
		}
		else
		if(type == NOTIFICATION_TYPE.UpdateMenuInfo)
		{
			UpdateMenuInfo();
		}
		else
		if(type == NOTIFICATION_TYPE.RacingStateUpdate)
		{
		}
		else
		if(type == NOTIFICATION_TYPE.BettingStateUpdate)
		{
			// value1 arrives as a boxed int and is cast to BettingState before SetBettingState
			// receives it.
			FrameMainGameRoom mainRoom = (GetFrame(FRAME_NAME.MainGameRoom) as FrameMainGameRoom);
			if(mainRoom.gameObject.activeSelf == true)
			{
				GetFrame(FRAME_NAME.MainGameRoom).SendMessage("SetBettingState", (BettingState)((int)value1));
			}
		}
		else
		if(type == NOTIFICATION_TYPE.EffectReward)
		{
			// value1 is unboxed as an int and converted to EffectGoldType. Each coroutine runs on
			// its own, so rewards that arrive close together overlap.
			StartCoroutine(delayStartAnimationGoldReward((EffectGoldType)((int)value1)));
		}
		else
		if(type == NOTIFICATION_TYPE.ShowMenu)
		{
			SetMenuType((int)value1);
		}
		else
		if(type == NOTIFICATION_TYPE.BettingUpdate)
		{
			FrameSubShow frameSubShow = (FrameSubShow)GetFrame(FRAME_NAME.SubShow);
			if(frameSubShow.IsActive())
			{
				frameSubShow.SetBettingBoardData();
			}
		}
		else if (type == NOTIFICATION_TYPE.PlayDerbyRewardAnimation) {
		}
		else
		if (type == NOTIFICATION_TYPE.BgmPlaySetting)
		{	
			GameObject go = GetFrame(FRAME_NAME.MainGameRoom).gameObject;
			if (go.activeSelf) {
				go.SendMessage("SetBgmPlay", (int)value1);
			}
		}
		else
		if (type == NOTIFICATION_TYPE.ADUIState)
		{
			// Recomputes the side buttons. Help shows only in a game or tutorial game with the
			// derby tab (0) selected. The time reward shows in the game or the lobby. The login
			// alarm shows in the game while FB.IsLoggedIn is false, with the reward ticket count
			// as its text.
			GameObject helpButton = transform.FindChild("CommonView/Help").gameObject;
			helpButton.SetActive ((RootData.instance.m_currentScene == Scene.GAME || RootData.instance.m_currentScene == Scene.TUTORIAL_GAME) && m_currentGameButtonType == 0);
			
			GameObject timeReward = transform.FindChild("CommonView/time_reward").gameObject;
			timeReward.SetActive(RootData.instance.m_currentScene == Scene.GAME || RootData.instance.m_currentScene == Scene.LOBBY);
			
			DailyTableData data = MgrTable.GetValue<DailyTableData>("uid", "17");
			m_AdPlayer.SetActive(RootData.instance.m_currentScene == Scene.GAME && data != null && data.active == 1);

			Transform facebookAlarm = transform.FindChild ("CommonView/FacebookLoginAlarm"); 
			if(RootData.instance.m_currentScene == Scene.GAME && !FB.IsLoggedIn)
			{				
				facebookAlarm.gameObject.SetActive(true);
				facebookAlarm.FindChild("label_reward").GetComponent<UILabel>().text = GameDefine.FACEBOOK_LINK_REWARD_TICKET.ToString();
			}
			else
			{				
				facebookAlarm.gameObject.SetActive(false);
			}
						
			List<GameObject> activeObjs = new List<GameObject>();
			if (helpButton.activeSelf) {
				activeObjs.Add(helpButton);
			}
			if (facebookAlarm.gameObject.activeSelf) {
				activeObjs.Add(facebookAlarm.gameObject);
			}
			if (m_AdPlayer.activeSelf) {
				activeObjs.Add(m_AdPlayer);
			}
			
			// The visible buttons stack down from (-870, 0) in steps of 180, in the order Help,
			// login alarm, ad. With all three shown they sit at y 0, -180 and -360; with only the
			// ad shown it takes y 0. The time reward is not moved.
			Vector3 firstPos = new Vector3(-870, 0, 0);
			for (int i = 0; i < activeObjs.Count; i++) {
				activeObjs[i].transform.localPosition = firstPos + i * new Vector3(0, -180, 0);
			}
		}
		else
		if (type == NOTIFICATION_TYPE.RoulletMenuAni)
		{
			UpdateRoulletBtn();
		}
		else if(type == NOTIFICATION_TYPE.EffectCouponReward)
		{
			// Started by name, with value1 as the number of tickets rewarded.
			StartCoroutine("StartCouponEffect", (int)value1);
		}
		else
		if(type == NOTIFICATION_TYPE.EffectClassUp)
		{
			// Returns early while a login runs or the roulette modal is open. isChangedClass stays
			// set in that case, so a later EffectClassUp still shows the class-up.
			if(RootData.instance.m_isFacebookLoginProcess || RootData.instance.m_isServerLoginProcess)
			{
				return;
			}
			FrameBase modalRoullet = GetFrame(FRAME_NAME.ModalRoullet);
			if(modalRoullet != null && modalRoullet.gameObject.activeSelf)
			{
				return;	
			}
			
			if(UserData.instance.isChangedClass)
			{
				// While a menu popup is selected the class-up waits, with the flag kept, but the
				// lock panels below are still refreshed.
				if(m_currentMenuButtonType < 0)
				{			
					BaseSingleton<MgrSound>.Instance.PlaySound(CommonSound.COMMON_CLASS_UP);
					// 0: Bronze
					// 1: Silver
					// 2: Gold                      
					
					ClassTableData classData = MgrTable.GetValue<ClassTableData>("uid", UserData.instance.classIndex.ToString());
					// Cleared before the popup opens, so a repeated notification does not open it
					// twice.
					UserData.instance.isChangedClass = false;
					FrameBase modalClassUp = AttachFrame(FRAME_NAME.ModalClassUp);
					
					switch(UserData.instance.classIndex)
					{
						case 0:	SwayEventLogManager.instance.class_unlock("bronze");	break;
						case 1:	SwayEventLogManager.instance.class_unlock("silver");	break;
						case 2:	SwayEventLogManager.instance.class_unlock("gold");	break;
						case 3:	SwayEventLogManager.instance.class_unlock("platinum");	break;
						case 4:	SwayEventLogManager.instance.class_unlock("diamond");	break;
					}
					
					if(RootData.instance.m_currentScene == Scene.LOBBY)
					{
						FrameMainLobbyRoom lobbyRoom = GetFrame(FRAME_NAME.MainLobbyRoom) as FrameMainLobbyRoom;	
						lobbyRoom.SetClassItems();
					}
				}
			}
			
			LockGames();
		}
		else
		if (type == NOTIFICATION_TYPE.ShowIAMPopup) {	
			// value1 is the position keyword. The IAM step is queued, and the queue starts only
			// when idle; otherwise the step runs after those already queued.
			BaseSingleton<IAMData>.Instance.checkIAM();	
			BaseSingleton<IAMData>.Instance.checkAvailablePopup((string)value1);			
			m_listProcess.Add(showSwayIAMPopupProcess);
			
			if(m_processing == false){
				nextProcess();
			}
		}
		else
		if(type == NOTIFICATION_TYPE.NeedMoney)
		{
			// Queues three steps: the free refill while refills remain, then an IAM popup for
			// NEED_MONEY, then the alert that offers the shop. value2 may be any object; only its
			// ToString goes to the event log.
			string currentScene = ((string)value1);
			string msg = value2.ToString();
			
			SwayEventLogManager.instance.coin_lack(currentScene, msg);
				
			BaseSingleton<IAMData>.Instance.checkIAM();
			BaseSingleton<IAMData>.Instance.checkAvailablePopup(POSITION_KEYWORD.NEED_MONEY);
			m_listProcess.Add(showRefillPopupProcess);
			m_listProcess.Add(showSwayIAMPopupProcess);
			m_listProcess.Add(showNeedMoneyPopupProcess);
			
			if(m_processing == false){
				nextProcess();
			}
		}
		else
		if (type == NOTIFICATION_TYPE.NeedMoneyClassEnter) {
			// Same chain as NeedMoney without the event log entry and without the refill step.
			BaseSingleton<IAMData>.Instance.checkIAM();
			BaseSingleton<IAMData>.Instance.checkAvailablePopup(POSITION_KEYWORD.NEED_MONEY);
			m_listProcess.Add(showSwayIAMPopupProcess);
			m_listProcess.Add(showNeedMoneyPopupProcess);
			
			if(m_processing == false){
				nextProcess();
			}
		}
	}
	
	/// <summary>
	/// Picks the roulette button look from the cash and ticket balances. With both above zero the
	/// background alternates. With only one above zero a fixed sprite is set and the icon still
	/// animates. With neither, the cash sprite is set and the icon animation stops.
	/// </summary>
	protected void UpdateRoulletBtn() {
		UISprite spr = transform.FindChild("CommonView/RoulletMenu/BtnRoullet/Background1").GetComponent<UISprite>();
		Animation animation = transform.FindChild("CommonView/RoulletMenu/BtnRoullet/Icon").GetComponent<Animation>();
		
		if(UserData.instance.mCash > 0 && UserData.instance.m_ticket > 0)
		{
			// Started by name so that StopCoroutine with the same string can stop it. A copy still
			// running from an earlier call is stopped first.
			StopCoroutine("SwitchRoulletBtn");
			StartCoroutine("SwitchRoulletBtn");
			animation.Play();
		}
		else if(UserData.instance.mCash > 0)
		{
			spr.spriteName = "[DV]menu_btn(3)-1[btn]roullet_3-on_nomal";
			StopCoroutine("SwitchRoulletBtn");
			animation.Play();
		}
		else if(UserData.instance.m_ticket > 0)
		{
			spr.spriteName = "[DV]menu_btn(3)-1[btn]roullet_4-on_nomal";
			StopCoroutine("SwitchRoulletBtn");
			animation.Play();
		}
		else
		{
			spr.spriteName = "[DV]menu_btn(3)-1[btn]roullet_3-on_nomal";
			StopCoroutine("SwitchRoulletBtn");
			animation.Stop();
		}
	}
	/// <summary>
	/// Every 0.5 s flips the background between the two sprites used by UpdateRoulletBtn, starting
	/// with the tickets-only sprite. It loops until stopped by name.
	/// </summary>
	IEnumerator	SwitchRoulletBtn() {
		UISprite spr = transform.FindChild("CommonView/RoulletMenu/BtnRoullet/Background1").GetComponent<UISprite>();		
		bool showCash = false;
		while(true)
		{
			yield return new WaitForSeconds(0.5f);
			if(showCash)
				spr.spriteName = "[DV]menu_btn(3)-1[btn]roullet_3-on_nomal";
			else
				spr.spriteName = "[DV]menu_btn(3)-1[btn]roullet_4-on_nomal";
			showCash = !showCash;
		}
	}
	
	/// <summary>
	/// Scans the class table from the last row down and takes the first row whose limit the money
	/// reaches, which is the highest such index. Example: limits 0, 1000 and 5000 with money 3000
	/// give class 1. Money below every limit, or an empty table, leaves class 0.
	/// </summary>
	public void DeciedClassType()
	{
		List<ClassTableData> classList = MgrTable.GetList<ClassTableData>();
		
		int classType = 0;
		for(int i = classList.Count - 1; i >= 0; i--)
		{
			if(UserData.instance.mMoney >= classList[i].limit)
			{
				classType = i;
				break;
			}
		}
		
		RootData.instance.m_currentClassType = classType;
	}
	
	/// <summary>
	/// A rise in money counts up from the shown value to the new one over 0.5 s. A drop or no
	/// change goes through SetUpdateAnimationValue instead.
	/// </summary>
	protected void UpdateUserInfo()
	{		
		if(UserData.instance.mMoney > LabelMoney.currentValue)
		{	
			LabelMoney.SetValue(LabelMoney.currentValue, UserData.instance.mMoney, 0.5f);	
		}
		else
		{	
			LabelMoney.SetUpdateAnimationValue(UserData.instance.mMoney);
		}
		
		LabelCash.text = UserData.instance.mCash.ToString();
		LabelTicket.text = UserData.instance.m_ticket.ToString();
		
		// MyLevelTableData.exp is the total at which ApplyExp levels up, and exp minus requireExp
		// is where this level started, so the fill is progress within the level. Example: exp
		// 1500, requireExp 500 and mExp 1200 give (1200 - 1000) / 500 = 0.4.
		float exp = (float)(UserData.instance.mExp - (UserData.instance.MyLevelTableData.exp - UserData.instance.MyLevelTableData.requireExp));
		
		SpriteLevel.fillAmount = exp / UserData.instance.MyLevelTableData.requireExp;		
		LabelLevel.text = UserData.instance.MyLevelTableData.level.ToString();
	}
	
	/// <summary>
	/// New badges show only while the bars are open. The package and refill badges are fixed off,
	/// so only mail and daily can light.
	/// </summary>
	protected void UpdateMenuInfo()
	{		
		bool isNewMail = UserData.instance.newMailCount != 0;
		bool isNewDaily = UserData.instance.GetDailyRewardStateListCount() > 0;
		bool isNewPackage = false;
		bool isNewRefill = false;
			
		MenuButton[0].transform.FindChild("new").gameObject.SetActive(m_isMenu && isNewMail);			
		MenuButton[1].transform.FindChild("new").gameObject.SetActive(m_isMenu && isNewDaily);	
		MenuButton[2].transform.FindChild("new").gameObject.SetActive(m_isMenu && isNewPackage);	
		MenuButton[3].transform.FindChild("new").gameObject.SetActive(m_isMenu && isNewRefill);
	}
	
	/// <summary>
	/// Awards exp only in the LOBBY and GAME scenes. The exp per play comes from the row that
	/// matches the game index and the class uid, times count. Example: threshold 1000, mExp 950,
	/// row exp 30 and count 2 add 60, and 1010 &gt;= 1000 sends the level-up request.
	/// </summary>
	public void ApplyExp(GameType gameType, int count = 1)
	{
		if(RootData.instance.m_currentScene == Scene.LOBBY || RootData.instance.m_currentScene == Scene.GAME)
		{
			int gameIndex = (int)gameType;
			ExpTableData expData = 
				MgrTable.GetValueByFields<ExpTableData>(
					new string[]{"gameIndex", "classIndex"}, 
					new string[]{gameIndex.ToString(), UserData.instance.MyClassTableData.uid.ToString()}
				);
			
			float addExp = expData.exp * count;
			
			if(UserData.instance.MyLevelTableData.exp <= UserData.instance.mExp + addExp)
			{
				UserData.instance.SetExp(addExp);			
				UpdateUserInfo();
				
				// The server callback passes the reward amount, which showLevelup turns into
				// either a popup or a direct credit.
				System.Action<int> callback = delegate(int amount) {
					showLevelup(amount);
				};				
				UserData.instance.SendLevelUp(UserData.instance.MyLevelTableData.level, callback);
			}
			else
			{
				UserData.instance.SetExp(addExp);
				UpdateUserInfo();
			}
		}
	}
	
	/// <summary>
	/// index is appended to the class sprite name.
	/// </summary>
	public void UpdateClassView(int index)
	{
		if(isAnimationSpriteClass)
		{
			SpriteClass.spriteName = "[DV]menu_btn(2)-2class_" + index;
		}
		else
		{
			StartCoroutine(delayUpdateClassView(index));
		}
	}
	
	/// <summary>
	/// Slides the class sprite up to y 580 in 0.15 s, swaps it out of sight, slides it back to y
	/// 497 in 0.25 s and resets the sprite animation. The flag covers the whole 0.4 s.
	/// </summary>
	protected IEnumerator delayUpdateClassView(int index)
	{
		isAnimationSpriteClass = true;
		
		TweenPosition.Begin(SpriteClass.gameObject, 0.15f, new Vector3(SpriteClass.transform.localPosition.x, 580, SpriteClass.transform.localPosition.z)).method = UITweener.Method.EaseIn;
		
		yield return new WaitForSeconds(0.15f);
		
		SpriteClass.spriteName = "[DV]menu_btn(2)-2class_" + index;
		
		TweenPosition.Begin(SpriteClass.gameObject, 0.25f, new Vector3(SpriteClass.transform.localPosition.x, 497, SpriteClass.transform.localPosition.z)).method = UITweener.Method.EaseIn;
		
		yield return new WaitForSeconds(0.25f);
		
		AnimationClass.Reset();
		
		isAnimationSpriteClass = false;
	}
	
	/// <summary>
	/// Stops all sound and detaches every game tab frame. It then prepares the lobby either at once
	/// or, with isFade, through the ReadyLobbyRoom name passed as the fade-out callback.
	/// </summary>
	protected virtual void ShowLobbyRoom(bool isFade = false)
	{
		BaseSingleton<MgrSound>.Instance.StopAllSound();
		
		for(int i=0; i<TabFrameName.Count; i++)
		{
			DetachFrame(TabFrameName[i]);
		}
		
		if(isFade)
		{
			StartFadeOutScreen("ReadyLobbyRoom");
		}
		else
		{
			ReadyLobbyRoom();
		}
	}
	
	/// <summary>
	/// SetRaceMode(None) detaches the show and racing frames and ends both controllers.
	/// SetGameType(-1) deselects the tabs without sliding any frame, since the tab frames are
	/// already detached.
	/// </summary>
	protected void ReadyLobbyRoom()
	{
		AttachFrame(FRAME_NAME.MainLobbyRoom);
		SetRaceMode(SimulationState.None);
		SetGameType(-1);
		ShowMeneBar(true, false);
		
		RootData.instance.isLobbyRoom = true;
		
		// Runs after isLobbyRoom is set, so the IAM queue and the side buttons see the lobby state
		// and the -1 tab.
		Notify(NOTIFICATION_TYPE.ShowIAMPopup, POSITION_KEYWORD.LOBBY_ROOM);
		Notify(NOTIFICATION_TYPE.ADUIState, true);
		
		transform.FindChild("CommonView/button_games").gameObject.SetActive(false);
		transform.FindChild("CommonView/button_open").gameObject.SetActive(false);
		transform.FindChild("CommonView/button_exit").gameObject.SetActive(true);
		transform.FindChild("CommonView/button_home").gameObject.SetActive(false);
		transform.FindChild("CommonView/CouponEffect").gameObject.SetActive(false);
		for(int i = 0; i < TabButton.Count; i++)
		{
			TabButton[i].transform.FindChild("gold").gameObject.SetActive(false);	
			TabButton[i].transform.FindChild("animation_particle").gameObject.SetActive(false);			
			TabButton[i].transform.FindChild("playing").gameObject.SetActive(false);
			// Reward flags are cleared along with the tab effects, so no effect state carries over
			// into the next room.
			m_TabEffectRewardPlaying[i] = false;
		}
		// The per-second tab check is stopped by the same name it was started with, so no tab
		// checks run in the lobby.
		StopCoroutine("CheckGamePlaying");
		StartFadeInScreen();
	}
	
	/// <summary>
	/// Fades in over 0.3 s on this object. callback names the method to run at the end, and an
	/// empty string runs none.
	/// </summary>
	protected void StartFadeInScreen(string callback = "")
	{
		FadeScreen(true, 0.3f, gameObject, callback);
	}
	
	protected void StartFadeOutScreen(string callback = "")
	{		
		FadeScreen(false, 0.3f, gameObject, callback);		
	}
	
	/// <summary>
	/// gameType is stored because the fade path calls ReadyGameRoom by name without arguments.
	/// </summary>
	protected virtual void ShowGameRoom(bool isFade = false, int gameType = 0)
	{
		m_readyGameType = gameType;
		
		if(isFade)
		{
			StartFadeOutScreen("ReadyGameRoom");
		}
		else
		{
			ReadyGameRoom();
		}
	}
	
	protected void ReadyGameRoom()
	{		
		AttachFrame(FRAME_NAME.MainGameRoom);
		
		// On entry the show controller is on and the racing one off; SetRaceMode swaps them later.
		m_ShowMain.gameObject.SetActive(true);
		m_RacingMain.gameObject.SetActive(false);
		
		// The lock panels follow the class of the room entered.
		LockGames();
		// Coming from the lobby the selected tab is -1, so this call always slides the chosen tab
		// in.
		SetGameType(m_readyGameType);
		
		ShowMeneBar(true, false);
		RootData.instance.isLobbyRoom = false;
		
		Notify(NOTIFICATION_TYPE.ADUIState, false);
		
		transform.FindChild("CommonView/button_games").gameObject.SetActive(true);
		transform.FindChild("CommonView/button_open").gameObject.SetActive(true);
		transform.FindChild("CommonView/button_exit").gameObject.SetActive(false);
		transform.FindChild("CommonView/button_home").gameObject.SetActive(true);
		transform.FindChild("CommonView/CouponEffect").gameObject.SetActive(false);
		for(int i = 0; i < TabButton.Count; i++)
		{
			TabButton[i].transform.FindChild("gold").gameObject.SetActive(false);	
			TabButton[i].transform.FindChild("animation_particle").gameObject.SetActive(false);		
			TabButton[i].transform.FindChild("playing").gameObject.SetActive(false);
			m_TabEffectRewardPlaying[i] = false;
		}
		// Started by name so that ReadyLobbyRoom can stop it.
		StartCoroutine("CheckGamePlaying");
		
		StartFadeInScreen();
	}
	
	
	/// <summary>
	/// Removes the head before running it. A step with nothing to show calls nextProcess at once
	/// and moves to the following step. An empty queue ends the chain.
	/// </summary>
	protected void nextProcess(){
		if(m_listProcess.Count > 0){
			m_processing = true;
			System.Action action = m_listProcess[0];
			m_listProcess.RemoveAt(0);
			action();
		}
		else{
			finishProcess();
		}
	}
	
	/// <summary>
	/// Also drops steps not yet run, so a confirm that calls this ends the whole chain.
	/// </summary>
	protected void finishProcess(){
		m_listProcess.Clear();
		m_processing = false;
	}
	
	/// <summary>
	/// Shows the weekly attendance popup when there is a new entry and continues the chain when it
	/// closes; otherwise it continues at once.
	/// </summary>
	protected void showAttendWeekPopupProcess(){
		if(UserData.instance.hasNewAttendWeek)
		{
			FrameModalAttendWeek attendPopup = AttachFrame(FRAME_NAME.ModalAttendWeek) as FrameModalAttendWeek;
			attendPopup.setCloseCallback(nextProcess);	
		}
		else
		{
			nextProcess();
		}
	}
	
	/// <summary>
	/// Same pattern as the weekly step, for the monthly attendance popup.
	/// </summary>
	protected void showAttendMonthPopupProcess(){
		if(UserData.instance.hasNewAttendMonth)
		{
			FrameModalAttendMonth attendPopup = AttachFrame(FRAME_NAME.ModalAttendMonth) as FrameModalAttendMonth;
			attendPopup.setCloseCallback(nextProcess);	
		}
		else
		{
			nextProcess();
		}
	}
	
	/// <summary>
	/// The warning shows only while FB.IsLoggedIn is false, a new monthly attendance exists and the
	/// level is 5 or more. OK goes to the lobby and ends the chain; Cancel continues it.
	/// </summary>
	protected void showFacebookLoginWarningProcess(){
		if(FB.IsLoggedIn == false && UserData.instance.hasNewAttendMonth && UserData.instance.MyLevelTableData.level >= 5)
		{
			System.Action confirm = new System.Action(delegate() {
				EnterView(ENTER_VIEW_TYPE.LOBBY_ROOM);
				finishProcess();
			});
			
			ShowAlert(StringTable.ALERT_TITLE_NOTICE, StringTable.ALERT_FACEBOOK_LOGIN_WARNING, AlertButtonType.OK_CANCEL, confirm, nextProcess);
		}
		else
		{
			nextProcess();
		}
	}
	
	/// <summary>
	/// Runs only while refills used stay below REFILL_MONEY_COUNT. The server count update comes
	/// first under a loading indicator, then the refill popup opens. Closing it passes
	/// REFILL_MONEY_AMOUNT to SetMoney, refreshes the display and continues the chain.
	/// </summary>
	protected void showRefillPopupProcess(){
		if(UserData.instance.refillCount < GameDefine.REFILL_MONEY_COUNT)
		{
			System.Action popupClose = new System.Action(delegate() {
				UserData.instance.SetMoney(GameDefine.REFILL_MONEY_AMOUNT);
				UpdateUserInfo();				
				nextProcess();
			});			
			
			System.Action serverCallback = new System.Action(delegate() {
				ShowLoading(false);
				FrameModalRefill refillPopup = AttachFrame(FRAME_NAME.ModalRefill) as FrameModalRefill;
				refillPopup.setCloseCallback(popupClose);
			});
			
			ShowLoading(true);
			UserData.instance.SendUpdateRefillCount(serverCallback);
		}
		else
		{
			nextProcess();
		}
	}
	
	/// <summary>
	/// OK opens the shop on the gold tab when the user holds any cash, otherwise on the cash tab,
	/// and ends the chain. Cancel continues it.
	/// </summary>
	protected void showNeedMoneyPopupProcess(){
		System.Action confirm = new System.Action(delegate() {
			if(UserData.instance.mCash > 0){
				EnterView(ENTER_VIEW_TYPE.SHOP_GOLD_POPUP);	
			}
			else{
				EnterView(ENTER_VIEW_TYPE.SHOP_CASH_POPUP);	
			}
			finishProcess();			
		});
		
		RootData.instance.m_RootView.ShowAlert(StringTable.ALERT_TITLE_NOTICE, StringTable.ALERT_NOTENOUGH_MONEY_DECIDE, AlertButtonType.OK_CANCEL, confirm, nextProcess);
	}
	
	/// <summary>
	/// Takes the available IAM entry and shows it by its action field: alarm, popup, or product. A
	/// product needs its sku_id to match a shop package uid. An unmatched product or an unknown
	/// action calls this method again, which reads putAvailablePopupData anew. Each frame gets
	/// nextProcess to continue and this method to show another entry; the product frame also gets
	/// finishProcess.
	/// </summary>
	protected void showSwayIAMPopupProcess(){
		
		JsonData availableIAMData = BaseSingleton<IAMData>.Instance.putAvailablePopupData();
		
		if(GameDebug.SWAY_LOG){	
			Debug.Log("#showSwayIAMPopup: "+availableIAMData);
		}
		
		if(availableIAMData != null){
			
			string actionType = (string)availableIAMData["action"];
			
			if(actionType.Equals("alarm")){
				FrameModalIAMAlarm swayAlarm = (FrameModalIAMAlarm)AttachFrame(FRAME_NAME.ModalIAMAlarm);
				swayAlarm.SetData(availableIAMData, nextProcess, showSwayIAMPopupProcess);
			}
			else if(actionType.Equals("popup")){				
				FrameModalIAMPopup swayPopup = (FrameModalIAMPopup)AttachFrame(FRAME_NAME.ModalIAMPopup);
				swayPopup.SetData(availableIAMData, nextProcess, showSwayIAMPopupProcess);				
			}
			else if(actionType.Equals("product")){
				for(int i = 0; i < BaseSingleton<IAMData>.Instance.shopPackageDataList.Count; i++){
					ShopPackageData iapData = BaseSingleton<IAMData>.Instance.shopPackageDataList[i];
					string inAppID = (string)availableIAMData["sku_id"];
					if(iapData.uid.Equals(inAppID)){						
						FrameModalIAMProduct swayProduct = (FrameModalIAMProduct)AttachFrame(FRAME_NAME.ModalIAMProduct);
						swayProduct.SetData(iapData, availableIAMData, nextProcess, showSwayIAMPopupProcess, finishProcess);
						return;
					}
				}
				showSwayIAMPopupProcess();
			}
			else{
				showSwayIAMPopupProcess();
			}
		}
		else{
			nextProcess();
		}
	}
	
	protected void showNoticePopup(){
		StartCoroutine(delayShowNotice());
	}
	
	/// <summary>
	/// Pops the first notice. One whose image URL is already a PlayerPrefs key, or whose texture is
	/// null, is skipped by starting a fresh run. Otherwise the notice modal opens after 0.2 s, and
	/// its confirm restarts this coroutine for the next notice. An empty list hides the loading and
	/// continues the chain.
	/// </summary>
	protected IEnumerator delayShowNotice()
	{
		ShowLoading(true);
		
		if(RootData.instance.m_listNoticeData.Count > 0)
		{
			NoticeData data = RootData.instance.m_listNoticeData[0];	RootData.instance.m_listNoticeData.RemoveAt(0);
			
			if(PlayerPrefs.HasKey(data.imageUrl) || data.texture == null)
			{
				showNoticePopup();
			}
			else
			{
				yield return new WaitForSeconds(0.2f);
				
				System.Action confirm = new System.Action(delegate() {
					StartCoroutine(delayShowNotice());
				});
				
				ShowLoading(false);
				AttachFrame(FRAME_NAME.ModalNotice).SetData(data, confirm);
			}
		}
		else
		{
			ShowLoading(false);
			nextProcess();
		}
	}
	
	public void OnClickShop()
	{
		BaseSingleton<MgrSound>.Instance.PlaySound(CommonSound.COMMON_CLICK_1);
		SetMenuType(2);
	}	
	
	/// <summary>
	/// In the lobby it offers to quit the application. In a game room it returns to the lobby, and
	/// asks first only while isPlayGame reports a game in progress.
	/// </summary>
	public virtual void OnClickHome()
	{
		BaseSingleton<MgrSound>.Instance.PlaySound(CommonSound.COMMON_CLICK_2);
		
		if(RootData.instance.isLobbyRoom == true)
		{
			ShowAlert(StringTable.ALERT_TITLE_NOTICE, StringTable.ALERT_GAME_QUIT, AlertButtonType.OK_CANCEL, new System.Action(delegate(){ Application.Quit(); }), null);
		}
		else
		{
			System.Action confirm = new System.Action(delegate(){ 
				ShowLobbyRoom(true); 
			});
					
			if(isPlayGame()){
				ShowAlert(StringTable.ALERT_TITLE_NOTICE, StringTable.ALERT_BACK_LOBBY_DECIDE, AlertButtonType.OK_CANCEL, confirm, null);
			}
			else{
				confirm();
			}
		}
	}

	/// <summary>
	/// Ignored in the lobby and while the current tab frame is still sliding, so a new slide never
	/// starts over a running one. The index is the clicked object's place in TabButton; an object
	/// not in the list gives -1, which deselects every tab.
	/// </summary>
	public void OnClickGame(GameObject obj)
	{
		if(RootData.instance.isLobbyRoom == false)
		{
			Debug.Log("slide acting ==== "+GetFrame(TabFrameName[m_currentGameButtonType]).IsSlideActing());
			if(GetFrame(TabFrameName[m_currentGameButtonType]).IsSlideActing() == false)
			{
				int index = TabButton.IndexOf(obj);
				SetGameType(index);
				
				BaseSingleton<MgrSound>.Instance.PlaySound(CommonSound.COMMON_CLICK_0);
			}
		}
	}
	
	/// <summary>
	/// Selecting the menu that is already open does nothing, because of the same-type check in
	/// SetMenuType.
	/// </summary>
	public void OnClickMenu(GameObject obj)
	{
		int index = MenuButton.IndexOf(obj);
		SetMenuType(index);
		
		BaseSingleton<MgrSound>.Instance.PlaySound(CommonSound.COMMON_CLICK_1);
	}

	/// <summary>
	/// Toggles the bars only in a game room. UpdateMenuInfo runs afterwards so the badges follow
	/// the new open state.
	/// </summary>
	public void OnClickOpen()
	{
		if(RootData.instance.isLobbyRoom == false)
		{
			ShowMeneBar(!m_isMenu, true);	UpdateMenuInfo();
		}
	}

	/// <summary>
	/// Slides every bar piece open (open true) or closed over 0.25 s, with the selected menu's button
	/// and popup background when a menu is selected.
	/// </summary>
	public void ShowMeneBar(bool open, bool playSound = true)
	{
		Transform UpMenu = transform.FindChild("CommonView/UpMenu");
		// Open moves the side bars outward: the left one to x -950 and the right one to 952,
		// against -805 and 805 when closed.
		int UpMenuXPosition = open == true ? -950 : -805;
		
		Transform UpMenuLeft = UpMenu.FindChild("Left");
		Vector3 UpMenuLeftPosition = new Vector3(UpMenuXPosition, 495, 0);
		TweenPosition.Begin(UpMenuLeft.gameObject, 0.25f, UpMenuLeftPosition).method = UITweener.Method.EaseOut;
		
		Transform UpMenuRight = UpMenu.FindChild("Right");
		Vector3 UpMenuRightPosition = new Vector3(open == true ? 952 : 805, 495, 0);
		TweenPosition.Begin(UpMenuRight.gameObject, 0.25f, UpMenuRightPosition).method = UITweener.Method.EaseOut;
		
		Transform UpMenuReserveClass = UpMenu.FindChild("ReserveClass");
		// The reserve class piece depends only on lobby versus game room, not on open.
		Vector3 UpMenuReserveClassPosition = new Vector3(RootData.instance.isLobbyRoom == true ? 735 : 1070, 480, 0);
		TweenPosition.Begin(UpMenuReserveClass.gameObject, 0.25f, UpMenuReserveClassPosition).method = UITweener.Method.EaseOut;
		
		Transform LowerMenu = transform.FindChild("CommonView/LowerMenu");
		// The lower bars sit at y -250 when open. Closed, they drop to -280 in the lobby or -380
		// in a game room.
		int LowerMenuYPosition = open == true ? -250 : (RootData.instance.isLobbyRoom == true ? -280 : -380);
		
		Transform LowerMenuLeft = LowerMenu.FindChild("Left");
		Vector3 LowerMenuLeftPosition = new Vector3(-950, LowerMenuYPosition, 0);
		TweenPosition.Begin(LowerMenuLeft.gameObject, 0.25f, LowerMenuLeftPosition).method = UITweener.Method.EaseOut;
		
		Transform LowerMenuRight = LowerMenu.FindChild("Right");
		Vector3 LowerMenuRightPosition = new Vector3(950, LowerMenuYPosition, 0);
		TweenPosition.Begin(LowerMenuRight.gameObject, 0.25f, LowerMenuRightPosition).method = UITweener.Method.EaseOut;
		
		Transform banner = transform.FindChild("CommonView/AD");
		Vector3 bannerPosition = new Vector3(810, open == true ? -400 : -510, 0);
		TweenPosition.Begin(banner.gameObject, 0.25f, bannerPosition).method = UITweener.Method.EaseOut;
		
		Transform menu = transform.FindChild("CommonView/Menu");
		Vector3 menuPosition = new Vector3(0, open == true ? -250 : -352, 0);
		TweenPosition.Begin(menu.gameObject, 0.25f, menuPosition).method = UITweener.Method.EaseOut;
		
		Transform openButton = transform.FindChild("CommonView/button_open");
		Vector3 openButtonPosition = new Vector3(-960, open == true ? 300 : -135, 0);
		// The open button turns 180 degrees when closed. The hide sound is tied to the end of this
		// rotation, so it plays after the slide.
		TweenRotation tweenRotation = TweenRotation.Begin(openButton.gameObject, 0.25f, Quaternion.Euler(0, 0, open == true ? 0 : 180));
		tweenRotation.method = UITweener.Method.EaseOut;
		if(playSound)tweenRotation.AddOnFinished(delegate(){
			BaseSingleton<MgrSound>.Instance.PlaySound(CommonSound.COMMON_HIDE);
		});
		
		TweenPosition.Begin(openButton.gameObject, 0.25f, openButtonPosition).method = UITweener.Method.EaseOut;
		
		// With a menu selected, that popup's btn_background and its bar button move with the bar,
		// and relativePosition is copied from the button's new position.
		if(m_currentMenuButtonType >= 0)
		{
			Vector3 frameMenuButtonPosition = new Vector3(0, open == true ? 99 : -115, 0);
			FRAME_NAME frameName = MenuFrameName[m_currentMenuButtonType];
			GameObject frameMenuButton = GetFrame(frameName).transform.FindChild("btn_background").gameObject;
			TweenPosition.Begin(frameMenuButton, 0.25f, frameMenuButtonPosition).method = UITweener.Method.EaseOut;
		
			MenuButton[m_currentMenuButtonType].transform.localPosition = new Vector2(MenuButton[m_currentMenuButtonType].transform.localPosition.x, open == true ? -202 : 8);
			MenuButton[m_currentMenuButtonType].GetComponent<ButtonEvent>().relativePosition = MenuButton[m_currentMenuButtonType].transform.localPosition;
		}
		
		// Set after the tweens start, so callers see the new state as soon as this returns.
		m_isMenu = open;
	}
	
	public void OnRoulletShow() {
		AttachFrame(FRAME_NAME.ModalRoullet);
	}
	
	/// <summary>
	/// Re-selecting the open menu is ignored, but -1 always runs and so closes everything. Each
	/// call clears every highlight, drops m_activeMenuPopup and detaches all modal frames before
	/// opening the new popup.
	/// </summary>
	public void SetMenuType(int type)
	{
		if(type != -1 && m_currentMenuButtonType == type)
		{
			return;
		}
		
		foreach(GameObject obj in MenuButton)
		{
			obj.transform.FindChild("on").gameObject.SetActive(false);
			obj.transform.FindChild("off").gameObject.SetActive(true);
		}
		
		m_activeMenuPopup = null;
		
		DetachAllModalFrame();	
		
		// Mail with unread items loads its data first under a loading indicator and opens the
		// frame in the callback, so m_activeMenuPopup stays null until the load ends.
		if(type == 0 && UserData.instance.newMailCount > 0)
		{
			System.Action confirm = new System.Action(delegate() {
				
				ShowLoading(false);
			
				MenuButton[type].transform.FindChild("on").gameObject.SetActive(true);
				MenuButton[type].transform.FindChild("off").gameObject.SetActive(false);
				
				m_activeMenuPopup = AttachFrame(MenuFrameName[type]);
			});
			
			ShowLoading(true);
			UserData.instance.LoadNewMailData(confirm);
		}
		else if(type >= 0)
		{
			MenuButton[type].transform.FindChild("on").gameObject.SetActive(true);
			MenuButton[type].transform.FindChild("off").gameObject.SetActive(false);
			
			m_activeMenuPopup = AttachFrame(MenuFrameName[type]);
		}
		
		// Recorded before the mail callback fires, so a second mail request during the load is
		// ignored.
		m_currentMenuButtonType = type;
	}
	
	/// <summary>
	/// Re-selecting the current tab is ignored. -1 only clears the highlights. A tab index slides
	/// the old frame out and the new one in, attaching it first when it is missing or inactive.
	/// </summary>
	public void SetGameType(int type)
	{
		if(m_currentGameButtonType == type)
		{
			return;
		}		
		
		foreach(GameObject obj in TabButton)
		{
			obj.transform.FindChild("on").gameObject.SetActive(false);
			obj.transform.FindChild("off").gameObject.SetActive(true);
		}
		if(type >= 0)
		{
			TabButton[type].transform.FindChild("on").gameObject.SetActive(true);
			TabButton[type].transform.FindChild("off").gameObject.SetActive(false);
			
			
			if(m_currentGameButtonType >= 0)
			{
				GetFrame(TabFrameName[m_currentGameButtonType]).SlideInOut(false);
			}
			if(GetFrame(TabFrameName[type]) != null && GetFrame(TabFrameName[type]).IsActive()== true)
			{
				GetFrame(TabFrameName[type]).SlideInOut(true);
			}
			else
			{
				AttachFrame(TabFrameName[type]);
				GetFrame(TabFrameName[type]).SlideInOut(true);
			}
		}
		
		m_currentGameButtonType = type;	
		
		// Raised after the index is stored, so the Help button follows the new tab.
		Notify(NOTIFICATION_TYPE.ADUIState);
	}
	
	/// <summary>
	/// Nothing happens when the state is unchanged. None detaches and ends both show and racing.
	/// Racing ends show, attaches racing and removes the betting modal. Any other state ends racing
	/// and starts show.
	/// </summary>
	public void SetRaceMode(SimulationState state)
	{
		if(RootData.instance.m_SimulationState == state)
		{
			return;
		}
		
		RootData.instance.m_SimulationState = state;
		
		if(RootData.instance.m_SimulationState == SimulationState.None)
		{			
			DetachFrame(FRAME_NAME.SubShow);
			m_ShowMain.End();
			
			
			DetachFrame(FRAME_NAME.SubRacing);
			m_RacingMain.End();
		}
		else if(RootData.instance.m_SimulationState == SimulationState.Racing)
		{
			DetachFrame(FRAME_NAME.SubShow);
			m_ShowMain.End();
			
			AttachFrame(FRAME_NAME.SubRacing);		
			m_RacingMain.Show();	
			
			DetachFrame(FRAME_NAME.ModalBetting);	
		}
		else
		{	
			DetachFrame(FRAME_NAME.SubRacing);		
			m_RacingMain.End();
			
			AttachFrame(FRAME_NAME.SubShow);
			m_ShowMain.Show();
		}
	}	
	
	
	
	/// <summary>
	/// Scales the coupon panel in with a bounce and first shows the ticket count from before the
	/// reward, floored at 0. Example: 7 tickets and a reward of 3 show 4. After 1 s it shows the
	/// real count, refreshes the user info and plays the +count label and the particles. After 2 s
	/// more it scales the panel back out linearly.
	/// </summary>
	private IEnumerator StartCouponEffect(int count)
	{
		Transform EffectRoot = transform.FindChild("CommonView/CouponEffect");
		EffectRoot.gameObject.SetActive(true);
		EffectRoot.GetComponent<TweenScale>().enabled = true;
		EffectRoot.GetComponent<TweenScale>().PlayForward();
		EffectRoot.GetComponent<TweenScale>().method = UITweener.Method.BounceIn;
		
		UISpriteAnimation AniParticle = EffectRoot.FindChild("animation_particle").GetComponent<UISpriteAnimation>();
		AniParticle.gameObject.SetActive(false);
		UILabel RewardCount = EffectRoot.FindChild("label_reward").GetComponent<UILabel>();
		RewardCount.text = "+" + count;
		RewardCount.gameObject.SetActive(false);
		UILabel CouponCount = EffectRoot.FindChild("label_count").GetComponent<UILabel>();
		CouponCount.text = Mathf.Max(0, UserData.instance.m_ticket - count).ToString();
		
		BaseSingleton<MgrSound>.Instance.PlaySound(CommonSound.COMMON_CLICK_3);
		
		yield return new WaitForSeconds(1f);
		
		CouponCount.text = UserData.instance.m_ticket.ToString();
		BaseSingleton<MgrSound>.Instance.PlaySound(CommonSound.BINGO_SUCCESS);
		Notify(NOTIFICATION_TYPE.UpdateUserInfo);
		
		RewardCount.gameObject.SetActive(true);
		RewardCount.GetComponent<TweenPosition>().enabled = true;
		RewardCount.GetComponent<TweenPosition>().ResetToBeginning();
		RewardCount.GetComponent<TweenAlpha>().enabled = true;
		RewardCount.GetComponent<TweenAlpha>().ResetToBeginning();
		
		AniParticle.gameObject.SetActive(true);
		AniParticle.Reset();
		

		yield return new WaitForSeconds(2f);
		
		EffectRoot.GetComponent<TweenScale>().enabled = true;
		EffectRoot.GetComponent<TweenScale>().PlayReverse();
		EffectRoot.GetComponent<TweenScale>().method = UITweener.Method.Linear;
	}
	
	
	/// <summary>
	/// While a level-up popup is open, this reward is credited at once with the sound, a reward
	/// effect and a refresh instead of a second popup.
	/// </summary>
	private void showLevelup(int reward)
	{
        if (isShowLvPopup) {
            UserData.instance.SetMoney(reward);
            BaseSingleton<MgrSound>.Instance.PlaySound(CommonSound.COMMON_CLICK_3, SoundLayer.Popup);
			Notify(NOTIFICATION_TYPE.EffectReward, EffectGoldType.NONE);
			Notify(NOTIFICATION_TYPE.UpdateUserInfo);
            return;
        }
        isShowLvPopup = true;
		//////////////level up/////////////
		SwayEventLogManager.instance.level_up(reward);
		
		// The popup's callback clears the flag. At level 2 or above it also opens the evaluate
		// modal when no evaluate index is stored, which is when GetInt returns its -1 default or
		// the stored value is negative.
		System.Action callback = delegate() {
            isShowLvPopup = false;
			if(PlayerPrefs.GetInt(UserData.LOCAL_EVALUATE_INDEX, -1) < 0 && UserData.instance.MyLevelTableData.level >= 2)
				AttachFrame(FRAME_NAME.ModalEvaluate);	
		};
		
		FrameModalLevelUp levelupPopup = AttachFrame(FRAME_NAME.ModalLevelUp) as FrameModalLevelUp;
		levelupPopup.SetReward(reward);
		levelupPopup.SetCallback(callback);
	}
	
	
	
	public void showTimeReward(int reward)
	{
		// The time reward popup's callback does nothing when it closes.
		System.Action callback = delegate() {
		};
		
		FrameModalTimeReward timeRewardPopup = AttachFrame(FRAME_NAME.ModalTimeReward) as FrameModalTimeReward;
		timeRewardPopup.SetReward(reward);
		timeRewardPopup.SetCallback(callback);
		

	}
	
	/// <summary>
	/// Once per second, for each game tab, turns its playing marker on while the frame is active
	/// and either playing or showing a reward effect. For slot, baccarat, bingo and video poker it
	/// also sets RootData's per-game playing flag from whether the frame is active, not from
	/// isPlaying; derby sets no such flag.
	/// </summary>
	IEnumerator CheckGamePlaying() {
		while(true)
		{
			yield return new WaitForSeconds(1f);
			FrameSubDerby derby = (FrameSubDerby)GetFrame(FRAME_NAME.SubDerby);
			if(derby != null && derby.IsActive())
			{
				if(derby.isPlaying || m_TabEffectRewardPlaying[0])
				{
					TabButton[0].transform.FindChild("playing").gameObject.SetActive(true);	
				}
				else
				{
					TabButton[0].transform.FindChild("playing").gameObject.SetActive(false);
				}
			}
			else
			{
				TabButton[0].transform.FindChild("playing").gameObject.SetActive(false);
			}
			
			FrameSubSlot slot = (FrameSubSlot)GetFrame(FRAME_NAME.SubSlot);
			if(slot != null && slot.IsActive())
			{
				RootData.instance.m_slotIsPlaying = true;
				if(slot.isPlaying || m_TabEffectRewardPlaying[1])
				{
					TabButton[1].transform.FindChild("playing").gameObject.SetActive(true);	
				}
				else
				{
					TabButton[1].transform.FindChild("playing").gameObject.SetActive(false);
				}
			}
			else
			{
				TabButton[1].transform.FindChild("playing").gameObject.SetActive(false);
				RootData.instance.m_slotIsPlaying = false;
			}
			
			FrameSubBaccaract baccaract = (FrameSubBaccaract)GetFrame(FRAME_NAME.SubBaccarat);
			if(baccaract != null && baccaract.IsActive())
			{
				RootData.instance.m_baccaratIsPlaying = true;
				if(baccaract.isPlaying || m_TabEffectRewardPlaying[2])
				{
					TabButton[2].transform.FindChild("playing").gameObject.SetActive(true);	
				}
				else
				{
					TabButton[2].transform.FindChild("playing").gameObject.SetActive(false);
				}
			}
			else
			{
				RootData.instance.m_baccaratIsPlaying = false;
				TabButton[2].transform.FindChild("playing").gameObject.SetActive(false);
			}
			
			FrameSubBingo bingo = (FrameSubBingo)GetFrame(FRAME_NAME.SubBingo);
			if(bingo != null && bingo.IsActive())
			{
				RootData.instance.m_bingoIsPlaying = true;
				if(bingo.isPlaying || m_TabEffectRewardPlaying[3])
				{
					TabButton[3].transform.FindChild("playing").gameObject.SetActive(true);	
				}
				else
				{
					TabButton[3].transform.FindChild("playing").gameObject.SetActive(false);
				}
			}
			else
			{
				RootData.instance.m_bingoIsPlaying = false;
				TabButton[3].transform.FindChild("playing").gameObject.SetActive(false);
			}
			
			FrameSubVideopoker videopoker = (FrameSubVideopoker)GetFrame(FRAME_NAME.SubVideopoker);
			if(videopoker != null && videopoker.IsActive())
			{
				RootData.instance.m_videopokerIsPlaying = true;
				if(videopoker.isPlaying || m_TabEffectRewardPlaying[4])
				{
					TabButton[4].transform.FindChild("playing").gameObject.SetActive(true);	
				}
				else
				{
					TabButton[4].transform.FindChild("playing").gameObject.SetActive(false);
				}
			}
			else
			{
				RootData.instance.m_videopokerIsPlaying = false;
				TabButton[4].transform.FindChild("playing").gameObject.SetActive(false);

			}
		}
	}
	
	public void OnClickPlayAd() {		
		m_AdPlayer.SendMessage("PlayAD");
		BaseSingleton<MgrSound>.Instance.PlaySound(CommonSound.COMMON_CLICK_0);
	}
	
	/// <summary>
	/// Goes to the lobby, asking first while isPlayGame reports a game in progress.
	/// </summary>
	public void OnClickFacebookLoginAlarm()
	{
		BaseSingleton<MgrSound>.Instance.PlaySound(CommonSound.COMMON_CLICK_0);
		
		System.Action confirm = new System.Action(delegate() {	
			EnterView(ENTER_VIEW_TYPE.LOBBY_ROOM);	
		});
		
		if(isPlayGame()){
			ShowAlert(StringTable.ALERT_TITLE_NOTICE, StringTable.ALERT_BACK_LOBBY_DECIDE, AlertButtonType.OK_CANCEL, confirm, null);
		}
		else{
			confirm();
		}		
	}
	
	public void OnClickHelp() {
		BaseSingleton<MgrSound>.Instance.PlaySound(CommonSound.COMMON_CLICK_0);
		AttachFrame(FRAME_NAME.ModalHelp);			
	}
	
	public bool isPlayGame () {
		// Checks derby, slot, baccarat and bingo through RootData; video poker is not part of this
		// test.
		return RootData.instance.IsPlayingDerby() || RootData.instance.IsPlayingSlot() || RootData.instance.IsPlayingBaccarat() || RootData.instance.IsPlayingBingo();
	}
	
	/// <summary>
	/// Class 4 is used in the tutorial scenes so that every game unlocks; otherwise the class comes
	/// from RootData. Slot is never locked, and each class unlocks one more game: video poker from
	/// class 1, baccarat from 2 and bingo from 3. A class outside 0 to 4 leaves the panels as they
	/// were.
	/// </summary>
	public void LockGames(int raceType = 0)
	{	
		transform.FindChild("FrameSubVideopoker/panel_lock/label_descript").gameObject.GetComponent<UILabel>().text = StringTable.CLASS_LOCK_SILVER_VIDEOPOKER;
		transform.FindChild("FrameSubBaccarat/panel_lock/label_descript").gameObject.GetComponent<UILabel>().text = StringTable.CLASS_LOCK_GOLD_BACCARAT;
		transform.FindChild("FrameSubBingo/panel_lock/label_descript").gameObject.GetComponent<UILabel>().text = StringTable.CLASS_LOCK_PLATINUM_BINGO;
		
		int classIndex = (RootData.instance.m_currentScene == Scene.TUTORIAL_GAME || RootData.instance.m_currentScene == Scene.TUTORIAL_LOBBY ?  4 : RootData.instance.m_currentClassType);
		
		LockHorseRace(raceType, classIndex);
		
		switch(classIndex)
		{
		case 0:
			transform.FindChild("FrameSubSlot/panel_lock").gameObject.SetActive(false);
			transform.FindChild("FrameSubVideopoker/panel_lock").gameObject.SetActive(true);
			transform.FindChild("FrameSubBaccarat/panel_lock").gameObject.SetActive(true);
			transform.FindChild("FrameSubBingo/panel_lock").gameObject.SetActive(true);
			break;
		case 1:
			transform.FindChild("FrameSubSlot/panel_lock").gameObject.SetActive(false);
			transform.FindChild("FrameSubVideopoker/panel_lock").gameObject.SetActive(false);
			transform.FindChild("FrameSubBaccarat/panel_lock").gameObject.SetActive(true);
			transform.FindChild("FrameSubBingo/panel_lock").gameObject.SetActive(true);
			break;
		case 2:
			transform.FindChild("FrameSubSlot/panel_lock").gameObject.SetActive(false);
			transform.FindChild("FrameSubVideopoker/panel_lock").gameObject.SetActive(false);
			transform.FindChild("FrameSubBaccarat/panel_lock").gameObject.SetActive(false);
			transform.FindChild("FrameSubBingo/panel_lock").gameObject.SetActive(true);
			break;
		case 3:
		case 4:
			transform.FindChild("FrameSubSlot/panel_lock").gameObject.SetActive(false);
			transform.FindChild("FrameSubVideopoker/panel_lock").gameObject.SetActive(false);
			transform.FindChild("FrameSubBaccarat/panel_lock").gameObject.SetActive(false);
			transform.FindChild("FrameSubBingo/panel_lock").gameObject.SetActive(false);
			break;
		}
	}
	
	/// <summary>
	/// Race type 0 never locks the derby panel. Type 1 locks it below class 1 and type 2 below
	/// class 2, setting the matching text first. Any other race type leaves the panel unchanged.
	/// </summary>
	void LockHorseRace(int raceType, int classIndex)
	{
		switch(raceType)
		{
		case 0:
			transform.FindChild("FrameSubDerby/panel_lock").gameObject.SetActive(false);
			break;
		case 1:
			if(classIndex < 1)
			{
				transform.FindChild("FrameSubDerby/panel_lock/label_descript").gameObject.GetComponent<UILabel>().text = StringTable.CLASS_LOCK_SILVER_QUINELLA;
				transform.FindChild("FrameSubDerby/panel_lock").gameObject.SetActive(true);
			}
			else
			{
				transform.FindChild("FrameSubDerby/panel_lock").gameObject.SetActive(false);
			}
			break;
		case 2:
			if(classIndex < 2)
			{
				transform.FindChild("FrameSubDerby/panel_lock/label_descript").gameObject.GetComponent<UILabel>().text = StringTable.CLASS_LOCK_GOLD_TRIO;
				transform.FindChild("FrameSubDerby/panel_lock").gameObject.SetActive(true);
			}
			else
			{
				transform.FindChild("FrameSubDerby/panel_lock").gameObject.SetActive(false);
			}
			break;
		}
	}
}
