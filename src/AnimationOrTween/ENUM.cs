/*
 * Declares the program's shared types: enums for alerts, frames, games, betting, racing, rewards,
 * sound and notifications, one delegate, one event-listener interface, and two static classes of
 * packet constants. None of it has a method body, so what matters is the integer behind each
 * member wherever values are stored, compared or cast. Most enums number their members implicitly
 * from 0, or from -1 where a None member comes first. Inserting or reordering a member therefore
 * renumbers everything after it. A few enums pin explicit values, and several near-duplicate enums
 * number the same ideas differently.
 */
using UnityEngine;
using FyberLitJson;
using Facebook.MiniJSON;
using System;

//--------------------------------------------------------------------------
//	ALert
//--------------------------------------------------------------------------
public enum ALERT_TYPE
{
	/// <summary>
	/// Disappear takes 0 and None takes 1, so a default-initialised ALERT_TYPE reads as Disappear,
	/// not None.
	/// </summary>
	Disappear,
	None,
	NetDisconnect,
	AppQuit,
	EnterGame,
	StopSimul,
	PurchasePoint,
	PurchaseCash,
	RequestManito,
}
public enum AlertType
{
	/// <summary>
	/// NOTICE is 0, so an uninitialised AlertType reads as NOTICE.
	/// </summary>
	NOTICE,
	ERROR,
	SHOP,
	REWARD,
	LEVEL_UP,
}
//--------------------------------------------------------------------------
//	AlertButton
//--------------------------------------------------------------------------
public enum AlertButtonType
{
	OK,
	OK_CANCEL,
	REWARD,
}
//--------------------------------------------------------------------------
//	Baccarat
//--------------------------------------------------------------------------
public enum BaccaratBetType
{
	/// <summary>
	/// NONE is 0, so an unset bet reads NONE; the sides follow as BANKER 1, PLAYER 2, TIE 3.
	/// </summary>
	NONE,
	BANKER,
	PLAYER,
	TIE,
}
public enum BaccaratGameMsg
{
	BETTING_START, GAME_START, TIME_OVER
};
public enum BaccaratWinSide
{
	/// <summary>
	/// Numbered PLAYER 0, BANKER 1, TIE 2, unlike BaccaratBetType where BANKER is 1 and PLAYER 2,
	/// so converting between the two by integer value swaps the sides.
	/// </summary>
	PLAYER,
	BANKER,
	TIE,
};
//--------------------------------------------------------------------------
//	Betting
//--------------------------------------------------------------------------
public enum BettingState
{
	None,
	Betting,
	Racing,
	Initializing,
}
public enum BettingTYPE
{
	/// <summary>
	/// WIN 0, QUINELLA 1, TRIO 2 sit one below BettingType's explicit 1, 2, 3 just after; the two
	/// enum names differ only in case.
	/// </summary>
	WIN,
	QUINELLA,
	TRIO,
}
public enum BettingType
{
	TICKETTYPE_SINGLE = 1,
	TICKETTYPE_DOUBLE = 2,
	TICKETTYPE_TRIPLE = 3,
}
//--------------------------------------------------------------------------
//	Bgm
//--------------------------------------------------------------------------
public enum BgmOption
{
	None,
	Play,
	Mute,
}
//--------------------------------------------------------------------------
//	Card
//--------------------------------------------------------------------------
public delegate void CardOpenCallback();
//--------------------------------------------------------------------------
//	Daily
//--------------------------------------------------------------------------
public enum DailyState
{
	/// <summary>
	/// NORMAL is 0 and so is the default; COMPLETED is 2.
	/// </summary>
	NORMAL,
	REWARD,
	COMPLETED
}
/// <summary>
/// The uids of the daily table (StringTable.DAILY_TABLE_n). The derby trio count has no row there.
/// </summary>
public enum DailyMissionType
{
	/// <summary>
	/// Values are explicit and sparse (0, 2, 9 to 11, 13, 14, 17, 18), so member order does not
	/// matter, but casting any other integer still yields an enum value with no name.
	/// </summary>
	DAILY_MISSION_TYPE_DERBY_SINGLE = 0,
	Derby = 2,
	E_BINGO_GAME_PLAY_1_MISSION = 9,
	E_BINGO_GAME_PLAY_2_MISSION = 10,
	E_BINGO_GAME_PLAY_3_MISSION = 11,
	CASH_GACHA = 13,
	HORSE_SHOP_TAP_2_TIMES = 14,
	WATCH_AD = 17,
	DAILY_MISSION_TYPE_DERBY_TRIO = 18,
}
//--------------------------------------------------------------------------
//	Derby
//--------------------------------------------------------------------------
public enum DerbyBettingType
{
	/// <summary>
	/// Single 0 and Double 1 sit one below TICKETTYPE_SINGLE and TICKETTYPE_DOUBLE in BettingType.
	/// </summary>
	Single,
	Double,
}
//--------------------------------------------------------------------------
//	Enter
//--------------------------------------------------------------------------
public enum ENTER_VIEW_TYPE
{
	/// <summary>
	/// None is -1, so LOBBY_ROOM starts at 0 and COUNT lands at 14, the number of real views; that
	/// holds only while new members go before COUNT.
	/// </summary>
	None = -1,
	
	LOBBY_ROOM,
	GAME_ROOM,
	DERBY_GAME,
	SLOT_GAME,
	BACCARAT_GAME,
	BINGO_GAME,
	
	MAIL_POPUP,
	DAILY_POPUP,
	SHOP_PACKAGE_POPUP,
	SHOP_CASH_POPUP,
	SHOP_GOLD_POPUP,
	OPTION_POPUP,
	
	ROULETTE_POPUP,
	
	AD,

	COUNT,
}
//--------------------------------------------------------------------------
//	Effect
//--------------------------------------------------------------------------
public enum EffectGoldType
{
	/// <summary>
	/// NONE is 0 and the games follow in their own order, so GET_DERBY_MONEY is 3 here while
	/// GameType.Derby is 0.
	/// </summary>
	NONE,
	GET_SLOT_MONEY,
	GET_BACCARAT_MONEY,
	GET_DERBY_MONEY,
	GET_BINGO_MONEY,
	GET_VIDEOPOKER_MONEY,
}
//--------------------------------------------------------------------------
//	Frame
//--------------------------------------------------------------------------
public enum FRAME_NAME
{
	/// <summary>
	/// None is -1, so MainIntro is 0; the Main, Modal and Sub name prefixes match the three
	/// non-None members of FRAME_TYPE.
	/// </summary>
	None = -1,

	MainIntro,
	MainGameRoom,
	MainLobbyRoom,
	
	ModalAlert,
	ModalBetting,
	ModalOption,
	ModalShop,
	ModalNotice,
	ModalClassUp,
	ModalLevelUp,
	ModalTimeReward,
	ModalEvaluate,
	ModalRefill,
	ModalAttendMonth,
	ModalAttendWeek,
	ModalHelp,
	ModalMail,
	ModalInvite,
	ModalGotcha,
	ModalDaily,
	ModalRoullet,
	ModalRaceDetail,
    ModalIAMAlarm,
    ModalIAMPopup,
    ModalIAMProduct,
    
	SubGame3D,
	SubRacing,
	SubShow,
	SubDerby,
	SubRank,
	SubSlot,
	SubBaccarat,
	SubBingo,
	SubVideopoker,
}

public enum FRAME_TYPE
{
	/// <summary>
	/// None is -1, leaving Main 0, Sub 1, Modal 2.
	/// </summary>
	None = -1,
	Main,
	Sub,
	Modal
}
//--------------------------------------------------------------------------
//	Game
//--------------------------------------------------------------------------
public enum GameType
{
	/// <summary>
	/// Derby 0 through Videopoker 4; SoundTag lists the same games after a None, so each is one
	/// higher there.
	/// </summary>
	Derby,
	Slot,
	Baccarat,
	Bingo,
	Videopoker,
}
//--------------------------------------------------------------------------
//	Interface
//--------------------------------------------------------------------------
public interface IEventListener
{
	bool HandleEvent( IEvent evt );
}
//--------------------------------------------------------------------------
//	Light
//--------------------------------------------------------------------------
public enum LightState
{
	Off,
	OffOnSingle,
	OnRound,
	OffOnWhole,
}
//--------------------------------------------------------------------------
//	Market
//--------------------------------------------------------------------------
public enum Market
{
	Android,
	IOS,
}
//--------------------------------------------------------------------------
//	Menu
//--------------------------------------------------------------------------
public enum MenuType
{
	/// <summary>
	/// None is -1, leaving Mail 0 through Roulette 4.
	/// </summary>
	None = -1,

	Mail,
	Daily,
	Shop,
	Option,
	Roulette,
	
}
//--------------------------------------------------------------------------
//	Mission
//--------------------------------------------------------------------------
public enum	MissionResultType
{	
	MOVE,
	ACCEPT,
	DONE
}
//--------------------------------------------------------------------------
//	Notification
//--------------------------------------------------------------------------
public enum NOTIFICATION_TYPE
{
	/// <summary>
	/// None is -1, so UpdateUserInfo is 0; since members are numbered by position, adding one
	/// anywhere but the end shifts every later value.
	/// </summary>
	None = -1,
	
	UpdateUserInfo,
	RaceDataUpdate,
	RacingStateUpdate,
	BettingStateUpdate,
	BettingComplete,
	UpdateMenuInfo,
	RankUpdate,
	RankMe,
	RankDetail,
	AcceptMail,
	EnterGameRoom,
	EnterLobbyRoom,
	ChangeCurrentClassView,
	SetLobbyClassView,
	EffectReward,
	ShowMenu,
	BettingUpdate,
	PlayDerbyRewardAnimation,
	FrameSubShowActive,
	BgmPlaySetting,
	ADUIState,
	RoulletMenuAni,
	EffectCouponReward,
	EffectClassUp,
	ShowIAMPopup,
	NeedMoney,
    NeedMoneyDerby,
    NeedMoneyClassEnter,
    UpdateRaceHint,
}

//--------------------------------------------------------------------------
//	Net
//--------------------------------------------------------------------------
/// <summary>
/// SESSION RETCODE
/// REQUEST RESULT
/// </summary>
public enum NRetCode
{
	//----------------------------------	
	// SESSION RETCODE REQUEST RESULT
	//----------------------------------
	n_OK = 0,
	/// <summary>
	/// After n_OK = 0 the codes count up by position (n_Fail 1, n_RoomClosed 17,
	/// n_LOGIN_CHANGE_FLAG 25), so inserting a member renumbers every later code and breaks
	/// comparison with numbers produced outside this enum.
	/// </summary>
	n_Fail,
	n_UnknowError,
	n_DBError,
	n_IncorrectVersion,
	n_InvalidID,
	n_InvalidPW,
	n_InvalidSN,
	n_IDDuplicate,
	n_LoginBlocked,
	n_Register,
	n_AlreaderExist,
	n_StrEmpty,

	n_NoDefaultChannel,
	n_RoomPointerNull,
	n_NoMoreRoom,
	n_NoWaitRoom,
	n_RoomClosed,   // 방이 닫힘    
	n_RoomFull,     // 모집 필 + 방장 생성시    
	n_RoomPlay,     // 방 게임중    
	n_RoomLock,     // 락    
	n_StartNotAllReady,
	n_NotRecvSessionIn, // 로딩시 클라의 아직 게임 씬 로딩이 완료되지 않음    
	n_NotRecvPlay,  // 카운트 끝낫는데 아직 클라의 컨텐츠 씬 로딩이 완료되지 않음       
	n_NotRecvResume, // 클라이언트가 게임레이스 재시작 요청을 하지 않음
	
	n_LOGIN_CHANGE_FLAG,
};
//--------------------------------------------------------------------------
//	Nation
//--------------------------------------------------------------------------
public enum Nation
{
	KOREA, USA, JAPAN, HONGKONG, CHINA
}
//--------------------------------------------------------------------------
//	Packet Static
//--------------------------------------------------------------------------
static class PacketDefine
{
	//Version
	public const uint					PACKET_VERSION = 1403240;
	/// <summary>
	/// Const fields are compiled into each use site, so a change here takes effect only in code
	/// rebuilt against it.
	/// </summary>
	public const ushort					PACKET_HEADER_LEN = 4;
	public const ushort					MAX_PACKET_SIZE = 1024;
	public const int					LEN_USER_ID = 12;
	public const int					LEN_USER_PW = 10;
	public const int					LEN_USER_NICK = 20;
	public const float					WAITACKTIME = 10.0f;
	//　無効な値
	public const int					INVALID_INT = 0x7FFFFFFF;
	/// <summary>
	/// Like INVALID_INT (2147483647), each invalid marker is its type's maximum: uint 4294967295,
	/// short 32767, ushort 65535, so a genuine value equal to that maximum cannot be told from
	/// invalid.
	/// </summary>
	public const uint					INVALID_UINT = 0xFFFFFFFF;
	public const short					INVALID_SINT = 0x7FFF;
	public const ushort 				INVALID_USINT = 0xFFFF;
}

static class PacketProtcol
{
	/// <summary>
	/// C2S_TEST and S2C_TEST share 0x5001, so the number alone cannot tell these two apart; the
	/// login pairs put the reply one above the request (0x6550 to 0x6551), with 0x6552 as a second
	/// reply for user info.
	/// </summary>
	public const ushort					C2S_TEST								= 0x5001;
	public const ushort					S2C_TEST								= 0x5001;

	public const ushort					S2C_SESSION_READY						= 0x6001;

	public const ushort					C2S_LOGIN_USER_INFO						= 0x6550;
	public const ushort					S2C_LOGIN_USER_INFO_OK					= 0x6551;
	public const ushort					S2C_LOGIN_USER_INFO_FAIL				= 0x6552;

	public const ushort					C2S_LOGIN_CREATE						= 0x6560;
	public const ushort					S2C_LOGIN_CREATE_RESULT					= 0x6561;

	public const ushort					C2S_LOGIN_GAME							= 0x6570;
	public const ushort					S2C_LOGIN_GAME							= 0x6571;

	public const ushort					C2S_UPDATE_USER_INFO					= 0x6580;
	public const ushort					S2C_UPDATE_USER_INFO					= 0x6581;

	public const ushort					C2S_LOGIN_GUEST_CREATE					= 0x6590;
	public const ushort					S2C_LOGIN_GUEST_CREATE					= 0x6591;
}
//--------------------------------------------------------------------------
//	Racing
//--------------------------------------------------------------------------
public enum RacingHorseState
{
	/// <summary>
	/// Unlike RacingState, this has ReplayGoal between Replay and Result, so Result is 5 here but 4
	/// there, and casting between the two by value misaligns from ReplayGoal on.
	/// </summary>
	Waiting,
	Run,
	Goal,
	Replay,
	ReplayGoal,
	Result,
}

public enum RacingState
{
	Wait,
	Run,
	Goal,
	Replay,
	Result,
}
//--------------------------------------------------------------------------
//	Reward
//--------------------------------------------------------------------------
public enum RewardType
{
	/// <summary>
	/// NONE is -1, so CASH starts at 0 and COUNT is 3, the number of real reward kinds.
	/// </summary>
	NONE = -1,
	CASH,
	GOLD,
	TICKET,
	COUNT,
}
//--------------------------------------------------------------------------
//	Scene
//--------------------------------------------------------------------------
public enum Scene
{
	ENTRY, LOBBY, GAME, TUTORIAL_LOBBY, TUTORIAL_GAME
}
//--------------------------------------------------------------------------
//	Shop
//--------------------------------------------------------------------------
public enum ShopBuyType
{
	/// <summary>
	/// PAY is pinned to 3 and CASH reset to 0, so implicit numbering continues from CASH: GOLD 1,
	/// TICKET 2, and no two members collide.
	/// </summary>
	PAY = 3,
	CASH = 0,
	GOLD,
	TICKET,
}
//--------------------------------------------------------------------------
//	Simulation
//--------------------------------------------------------------------------
public enum SimulationState
{
	/// <summary>
	/// None, Betting and Racing are 0, 1 and 2, the same values as the first three BettingState
	/// members.
	/// </summary>
	None, Betting, Racing
}
//--------------------------------------------------------------------------
//	Slot
//--------------------------------------------------------------------------
public enum SlotState
{
	/// <summary>
	/// SLOT_ states run 0 to 2 and HIGHLOW_ states 3 to 7 in one shared numbering.
	/// </summary>
	SLOT_READY,
	SLOT_PLAYING,
	SLOT_WIN,
	
	HIGHLOW_READY,
	HIGHLOW_PLAYING,
	HIGHLOW_WIN,
	HIGHLOW_LOSE,
	HIGHLOW_DRAW,
}
//--------------------------------------------------------------------------
//	Sound
//--------------------------------------------------------------------------
public enum SoundLayer
{
	/// <summary>
	/// None is 0 in both SoundLayer and SoundTag, so a default value of either is None.
	/// </summary>
	None, Popup, Simulation, Game, Bgm
}
public enum SoundTag
{
	/// <summary>
	/// Derby is 1 here against 0 in GameType, so each game sits one above its GameType value.
	/// </summary>
	None, Derby, Slot, Baccarat, Bingo, Videopoker
}
//--------------------------------------------------------------------------
//	Sway 2.0
//--------------------------------------------------------------------------
public enum Build
{
	/// <summary>
	/// LIVE is 0, so an unset Build value reads as LIVE.
	/// </summary>
	LIVE, TEST
}
//--------------------------------------------------------------------------
//	Videopoker
//--------------------------------------------------------------------------
public enum VideopokerState
{
	/// <summary>
	/// POKER_ states run 0 to 5 and DOUBLE_ states 6 to 9.
	/// </summary>
	POKER_READY,
	POKER_DEAL,
	POKER_DRAW,
	POKER_CHECK,
	POKER_WIN,
	POKER_LOSE,
	
	DOUBLE_READY,
	DOUBLE_CHECK,
	DOUBLE_WIN,
	DOUBLE_LOSE,
}
//--------------------------------------------------------------------------
//	iTween
//--------------------------------------------------------------------------
public enum iTweenFSMType
{
	/// <summary>
	/// all is 0, followed by move 1 through look 7.
	/// </summary>
	all,move,rotate,scale,shake,position,value,look
}

namespace AnimationOrTween
{
	/// <summary>
	/// When and how animations will play.
	/// </summary>

	public enum EnableCondition { DoNothing, EnableThenPlay, }
	/// <summary>
	/// DisableCondition uses -1 and 1 for reverse and forward, the same values Direction gives
	/// Reverse and Forward, with 0 meaning no disabling.
	/// </summary>
	public enum DisableCondition { DisableAfterReverse = -1, DoNotDisable = 0, DisableAfterForward = 1, }

	/// <summary>
	/// How forward-playing animations operate.
	/// </summary>

	public enum Direction { Reverse = -1, Toggle = 0, Forward = 1, }

	/// <summary>
	/// Type of action that triggers the UI element.
	/// </summary>

	public enum Trigger
	{
		/// <summary>
		/// Hover, press, activate and select each have a general trigger plus True and False
		/// variants; OnClick is 0 and OnSelectFalse 13.
		/// </summary>
		OnClick,
		OnHover,
		OnPress,
		OnHoverTrue,
		OnHoverFalse,
		OnPressTrue,
		OnPressFalse,
		OnActivate,
		OnActivateTrue,
		OnActivateFalse,
		OnDoubleClick,
		OnSelect,
		OnSelectTrue,
		OnSelectFalse,
	}
}
//--------------------------------------------------------------------------
//	FyberPlugin UserInfo
//--------------------------------------------------------------------------
namespace FyberPlugin
{
	/// <summary>
	/// wifi is 0 and three_g 1, set explicitly like UserGender's 0 to 2.
	/// </summary>
	public enum UserConnection {
			wifi 		= 0,
			three_g     = 1
	}
	public enum UserGender {male=0 ,  female=1 ,  other=2 } 

	/// <summary>
	/// Here other comes first at 0 and doctorate is 8, while UserEthnicity puts other last, also at
	/// 8.
	/// </summary>
	public enum UserEducation { 
			other,
			none,
			high_school,
			in_college,
			some_college,
			associates,
			bachelors,
			masters,
			doctorate
	}
	public enum UserEthnicity { 
			asian,
			black,
			hispanic,
			indian,
			middle_eastern,
			native_american,
			pacific_islander,
			white,
			other
	}
	public enum UserMaritalStatus { 
			single,
			relationship,
			married,
			divorced,
			engaged
	}
	/// <summary>
	/// unknown is last at 3, so a default value is straight (0), not unknown.
	/// </summary>
	public enum UserSexualOrientation  { 
			straight,
			bisexual,
			gay,
			unknown
	}
}
//--------------------------------------------------------------------------
//	DeNative WebView
//--------------------------------------------------------------------------
namespace NativeDialogModes
{
	public enum eModes
	{
		/// <summary>
		/// Both modes carry explicit values, 0 and 1.
		/// </summary>
		WEBVIEW_DIALOG_MODE = 0, 
		FAST_APP_SWITCH_SHARE_DIALOG=1
	}
}
