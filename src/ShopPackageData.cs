/*
 * Holds shop package values and two sets of string keywords, and turns a destination keyword into
 * the ENTER_VIEW_TYPE that picks which view to open. POSITION_KEYWORD names the place an in-app
 * view was shown from, while DESTINATION_KEYWORD names where to send the player; getEnterViewType
 * checks its input against the destination keywords in turn and falls back to None.
 */
using UnityEngine;
	public class ShopPackageData {
		public string uid;
		public int cashAmount;
		public int dollorAmount;
		public int couponAmount;
		public float price;
	}	
	//인앱뷰를 띄운 상황(장소)
	public class POSITION_KEYWORD{
		/// <summary>
		/// Several of these strings match DESTINATION_KEYWORD values for shop, roulette and game
		/// names. The fields are static but not readonly, so any code can reassign them.
		/// </summary>
		public static string LOBBY_ROOM = "lobby";
		public static string GAME_ROOM = "game";
		public static string NEED_MONEY = "need_money";
		public static string NEED_MONEY_DERBY = "need_money_derby";
		public static string LOGON_FACEBOOK = "logon_facebook";
		public static string ROULLETTE_POPUP = "roullette";
		public static string SHOP_POPUP = "shop";

		public static string DERBY_GAME = "derby";
		public static string SLOT_GAME = "slot";
		public static string BACCARAT_GAME = "baccarat";
		public static string BINGO_GAME = "bingo";
		
		public static string VIDEOPOKER_GAME = "videopoker";

	}
	//입장시킬 영역
    public class DESTINATION_KEYWORD{
		public static string MAIL_POPUP = "mail";
		public static string MISSION_POPUP = "mission";
		public static string SHOP_POPUP = "shop";
		public static string ROULLETTE_POPUP = "roullette";

		public static string DERBY_GAME = "derby";
		public static string SLOT_GAME = "slot";
		public static string BACCARAT_GAME = "baccarat";
		public static string BINGO_GAME = "bingo";


		public static string LOBBY = "lobby";   
        
        public static string PACKAGE = "package";
        public static string CASH = "cash";
        public static string GOLD = "gold";
        
        /// <summary>
        /// The match uses string.Equals, so it is exact and case-sensitive: "Shop" gives None. A
        /// null type throws NullReferenceException at the first check, because Equals is called on
        /// it. Both "shop" and "cash" lead to SHOP_CASH_POPUP, and "mission" maps to DAILY_POPUP.
        /// </summary>
        public static ENTER_VIEW_TYPE getEnterViewType(string type){
        	if(type.Equals(MAIL_POPUP)){
        		return ENTER_VIEW_TYPE.MAIL_POPUP;
        	}else if(type.Equals(MISSION_POPUP)){
        		return ENTER_VIEW_TYPE.DAILY_POPUP;
        	}else if(type.Equals(SHOP_POPUP) || type.Equals(CASH)){
        		return ENTER_VIEW_TYPE.SHOP_CASH_POPUP;
        	}else if(type.Equals(PACKAGE)){
        		return ENTER_VIEW_TYPE.SHOP_PACKAGE_POPUP;
        	}else if(type.Equals(GOLD)){
        		return ENTER_VIEW_TYPE.SHOP_GOLD_POPUP;
        	}else if(type.Equals(ROULLETTE_POPUP)){
        		return ENTER_VIEW_TYPE.ROULETTE_POPUP;
        	}else if(type.Equals(DERBY_GAME)){
        		return ENTER_VIEW_TYPE.DERBY_GAME;
        	}else if(type.Equals(SLOT_GAME)){
        		return ENTER_VIEW_TYPE.SLOT_GAME;
        	}else if(type.Equals(BACCARAT_GAME)){
        		return ENTER_VIEW_TYPE.BACCARAT_GAME;
        	}else if(type.Equals(BINGO_GAME)){
        		return ENTER_VIEW_TYPE.BINGO_GAME;
        	}else if(type.Equals(LOBBY)){
        		return ENTER_VIEW_TYPE.LOBBY_ROOM;
        	}else{
        		return ENTER_VIEW_TYPE.None;
        	}
        }
        
	}
