/*
 * Holds the game's user-facing texts as public static string fields, and can replace them at run
 * time from a tab-separated table. The literal values below are defaults. Setting reads the table
 * and finds the key column and the column for the chosen language in its header row. It then
 * writes each row's text into the static field whose name equals that row's key, using reflection.
 * GetTableString reads a field back by name, and GetVaildLanguageCode narrows a language code to
 * one of three supported codes. Until Setting has run, every caller sees the literals.
 */
using UnityEngine;
using System;
using System.Reflection;

public class StringTable
{
    /// <summary>
    /// The field names are the keys that table rows are matched against, case-sensitively through
    /// GetField. Renaming a field detaches it from its row, and the literal stays in place. The
    /// fields are not readonly because Setting overwrites them.
    /// </summary>
    public static string ENTRY_STATE_START = "Loading";
    public static string ENTRY_VERSION_CHECK = "Checking application version";
    public static string ENTRY_NOTICE_DATA = "Loading notice data";
    public static string ENTRY_EVENT_CHECK = "Checking event info";
    public static string ENTRY_FACEBOOK_INIT = "Checking Facebook connection";
    public static string ENTRY_FACEBOOK_DATA = "Loading Facebook data";
    public static string ENTRY_USER_DATA = "Loading user data";
    /// <summary>
    /// Template with two placeholders. With 3 and 10 it reads "Loading server data (3/10)". A table
    /// text that replaces it should keep both {0} and {1}, because string.Format throws
    /// FormatException when a placeholder index has no matching argument.
    /// </summary>
    public static string ENTRY_SERVER_DATA = "Loading server data ({0}/{1})";
    /// <summary>
    /// The placeholder is followed by a literal percent sign, so 45 gives "scene loading 45%".
    /// </summary>
    public static string ENTRY_STATE_SCENE_LOADING = "scene loading {0}%";

    public static string ALERT_TITLE_NOTICE = "NOTICE";
    public static string ALERT_TITLE_ERROR = "ERROR";
    public static string ALERT_TITLE_NETWORK_ERROR = "NETWORK ERROR";
    public static string ALERT_TITLE_RETRY = "RETRY";
    public static string ALERT_TITLE_REWARD = "REWARD";
    public static string ALERT_TITLE_SHOP  = "SHOP";
    public static string ALERT_TITLE_MAIL = "MAIL";
    public static string ALERT_TITLE_DAILY_MISSION = "DAILY MISSION";

	/// <summary>
	/// The defaults mix Korean and English. Setting replaces only the fields whose names appear as
	/// keys in the table. Any field with no row keeps its literal whatever language is loaded.
	/// </summary>
	public static string ALERT_MAJOR_UPDATE = "최신버전이 존재합니다\n마켓으로 이동합니다..";
	public static string ALERT_MINOR_UPDATE = "최신버전이 존재합니다\n업데이트를 하시겠습니까?";
 	public static string ALERT_FACEBOOK_LOGIN_FAILED = "Facebook login has been failed";
	public static string ALERT_RETRY = "서버 연결에 실패 하였습니다\n다시 시도해 주세요.";
    public static string ALERT_NOTENOUGH_MONEY = "Not enough money.\nRecharge then try again";
    public static string ALERT_NOTENOUGH_MONEY_DECIDE = "Not enough money!! \nWould you like to get some money?";
    public static string ALERT_NOTENOUGH_CASH = "Not enough cash.\nRecharge then try again";
    public static string ALERT_NOTENOUGH_CASH_DECIDE = "Not enough cash.\nWould you like to get some cash";
    public static string ALERT_NOTENOUGH_TICKET = "Not enough ticket.\nRecharge then try again";
	/// <summary>
	/// Template with one placeholder at its start. Any replacement text must keep {0} for the
	/// formatted value to appear.
	/// </summary>
	public static string ALERT_SEND_TICKET_MESSAGE = "{0}님이 당신에게 티켓을 보냈습니다.";
	public static string ALERT_SEND_TICKET_COMPLETE = "Ticket has been\n send to friend";
    public static string ALERT_SEND_TICKET_FAILED = "티켓 전송 실패!";
	public static string ALERT_SEND_INVITE_MESSAGE = "{0}님이 당신을 DerbyVegas에 초대 하였습니다.";
	public static string ALERT_SEND_INVITE_COMPLETE = "친구 초대 완료!";
	public static string ALERT_SEND_INVITE_FAILED = "친구 초대 실패!";
    public static string ALERT_SHOP_PURCHASE_SUCCESS = "구매를 완료하였습니다.";
	public static string ALERT_SHOP_PURCHASE_VERIFY_EORR = "인앱 결제\n서버 검증 오류.";
	public static string ALERT_SHOP_PURCHASE_FAIL = "구매를 실패하였습니다.";
    public static string ALERT_NOT_ENOUGH_BINGOADD_MONEY = "Not enough money to add ball!";
	public static string ALERT_GAME_QUIT = "Are you sure end this game?";
	public static string ALERT_DAILY_REWARD = "보상을 받았습니다.";
	public static string ALERT_BACK_LOBBY_DECIDE ="게임이 진행중 입니다.\n그래도 로비로 돌아가겠습니까?";
	public static string ALERT_NONE_ACCOUNT = "계정 정보를 찾지 못하였습니다.\n게임을 다시 실행 하십시오";
	public static string ALERT_CREATE_ACCUNT_ERROR = "게스트 계정을 생성하는데 오류가 발생했습니다.\n게임을 다시 실행 하십시오";
    public static string ALERT_EXPIRE_USERKEY = "키 인증이 만료 되었습니다.\n다시 발급 하시겠습니까?";
	public static string ALERT_FAILED_LOAD_USERKEY = "키 발급에 실패 하였습니다.\n다시 발급 하시겠습니까?";
	public static string ALERT_SYNC_ERROR	 = "local data sync error";
	public static string ALERT_NOT_READY_ROULLET = "가챠 준비가 되지 않았습니다";
	public static string ALERT_ALREADY_DAILY_REWARD = "이미 받은 일일보상 입니다";
	public static string ALERT_CANT_BETTING_RACING_STATE = "경기중에는 배팅을 할 수 없습니다.";
	public static string ALERT_BACK_LOBBY_ESC = "로비로 돌아가겠습니까?";
	public static string ALERT_NOT_BUY_PRODUCT_CLOSE = "지금 팝업을 닫으면 \n더 이상 구매가 불가능 합니다.\n그래도 닫으시겠습니까?";
    public static string ALERT_NOT_BUY_PRODUCT_EXPIRE = "The purchase deadline is expired that you're unable to purchase now. ";

	/////////////////
	//DailyMission//
	////////////////
    public static string DAILY_TABLE_0 = "더비 경기에 싱글 배팅으로 참여하세요!";
    public static string DAILY_TABLE_1 = "더비 경기에 더블 배팅으로 참여하세요!";
    public static string DAILY_TABLE_2 = "더비 경기에 참여하여 우승하세요!!";
    public static string DAILY_TABLE_3 = "슬롯 게임에 참여하세요!";
    public static string DAILY_TABLE_4 = "슬롯 게임에서 승리하세요!";
    public static string DAILY_TABLE_5 = "슬롯 게임의 더블 찬스에서 승리하세요!";
    public static string DAILY_TABLE_6 = "바카라 게임의 플레이어에 배팅하여 승리하세요!";
    public static string DAILY_TABLE_7 = "바카라 게임의 뱅커에 배팅하여 승리하세요!";
    public static string DAILY_TABLE_8 = "바카라 게임의 타이에 배팅하여 승리하세요!";
    public static string DAILY_TABLE_9 = "빙고 게임을 1장의 카드로 참여하세요!";
    public static string DAILY_TABLE_10 = "빙고 게임을 2장의 카드로 참여하세요!";
    public static string DAILY_TABLE_11 = "빙고 게임을 3장의 카드로 참여하세요!";
    public static string DAILY_TABLE_12 = "빙고 게임에서 승리하세요!";
    public static string DAILY_TABLE_13 = "보석을 사용하여 룰렛을 이용하세요!";
    public static string DAILY_TABLE_14 = "상점에서 보석을 구매하세요!";
    public static string DAILY_TABLE_15 = "게임 친구에게 티켓 전송을 해보세요!";
    public static string DAILY_TABLE_16 = "페이스북 친구를 초대 해보세요!";
    /// <summary>
    /// The DAILY_TABLE suffixes run from 0 to 17 without gaps. A name built from that prefix and an
    /// index in this range finds a field through GetTableString, and an index of 18 or more does
    /// not.
    /// </summary>
    public static string DAILY_TABLE_17 = "광고를 감상하고 보상을 받으세요!";


    ////////Notice////////
    public static string TODAY_NOT_SHOW_POPUP = "오늘 하루 보이지 않기";


    //Lobby
    public static string LOBBY_ROOM_ENTER_DESCRIPT ="Please select a room to enter.";
    public static string ALERT_FACEBOOK_LOGIN_WARNING = "You are currently logged in as a Guest account. Your progress will be DELETED if you uninstall the app from your device. We highly recommend you to login via Facebook in-game to save your progress onto the cloud.";

    //class alert
    public static string CLASS_UP_DESCRIPT_0 = "축하합니다.";
    /// <summary>
    /// One-placeholder template. Like the other {0} fields, it must keep the placeholder when
    /// replaced from the table.
    /// </summary>
    public static string CLASS_UP_DESCRIPT_1 = "{0} ROOM에 입장이 가능합니다.";
    public static string CLASS_UP_DESCRIPT_2 = "{0}에 입장하시면 더 높은\n배팅으로 게임을 플레이 할 수 있습니다.";

    //tutorial
    public static string TUTORIAL_STEP_1_1 = "Hi there, welcome to Derby Vegas!";
    public static string TUTORIAL_STEP_1_2 = "I'm Melissa, and I'll quickly guide you through the casino.";
    public static string TUTORIAL_STEP_1_3 = "There's a special little treat waiting for you, so please stick around to the end!";
    public static string TUTORIAL_STEP_1_4 = "First, let's tap on the Home button.";
    public static string TUTORIAL_STEP_2_1 = "Here you can choose between Bronze, Silver, Gold, Platinum and Diamond Room to enter.";
    public static string TUTORIAL_STEP_2_2 = "The higher status Room you enter, the more Coins you can bet for greater wins.";
    public static string TUTORIAL_STEP_2_3 = "However, you will need to achieve a certain amount of total Coins to unlock anything higher than Bronze.";
    public static string TUTORIAL_STEP_2_4 = "Let's enter the Bronze Room to start off with.";
    public static string TUTORIAL_STEP_3_1 = "During preparation, you can swipe the top screen to view the horses participating in the race.";
    public static string TUTORIAL_STEP_4_1 = "Tap on the information panel to view further details about all the racing horses.";
    public static string TUTORIAL_STEP_4_2 = "This information can help you make your betting decisions for each race.";
    public static string TUTORIAL_STEP_4_3 = "Let's go back to the Betting screen.";
    public static string TUTORIAL_STEP_5_1 = "There are 2 betting types, Win and Quinella Betting.";
    public static string TUTORIAL_STEP_5_2 = "This is the Win Betting screen, and here you bet on the horse that will be in 1st place.";
    public static string TUTORIAL_STEP_5_3 = "The meter under the horse's name indicates the overall ability of the horse.";
    public static string TUTORIAL_STEP_5_4 = "And next to it is the odds on the horse for that race.";
    public static string TUTORIAL_STEP_5_5 = "Let's try betting on horse number 8.";
    public static string TUTORIAL_STEP_5_6 = "Select the amount of Coins to bet.\nDon't worry, it's on the house.";
    public static string TUTORIAL_STEP_5_7 = "And your betting amount will display here.";
    public static string TUTORIAL_STEP_6_1 = "Let me show you how to bet for Quinella.";
    public static string TUTORIAL_STEP_6_2 = "'QUINELLA BETTING' Click";
    public static string TUTORIAL_STEP_6_3 = "In Quinella Betting, you bet on a pair of horses that will be in 1st and 2nd place.";
    public static string TUTORIAL_STEP_6_4 = "The number on each column and row indicates the respective horse number.";
    public static string TUTORIAL_STEP_6_5 = "So, if we want to bet on horses 7 and 8 as a pair for the top 2 horses,";
    public static string TUTORIAL_STEP_6_6 = "simply locate column number 7,";
    public static string TUTORIAL_STEP_6_7 = "find number 8,";
    public static string TUTORIAL_STEP_6_8 = "and tap on Bet.";
    public static string TUTORIAL_STEP_6_9 = "Select the amount of Coins to bet,";
    public static string TUTORIAL_STEP_6_10 = "and your betting amount will display, similar to Win Betting.";
    public static string TUTORIAL_STEP_7_1 = "Let me show you how to bet for Trio.";
    public static string TUTORIAL_STEP_7_2 = "Tap on Trio Betting button to enter Trio Betting screen.";
    public static string TUTORIAL_STEP_7_3 = "In Trio Betting, you bet on a tres of horses that will be in 1st and 2nd and 3rd place.";
    public static string TUTORIAL_STEP_7_4 = "The number on each top and column and row indicates the respective horse number.";
    public static string TUTORIAL_STEP_7_5 = "If we want to bet on horses 5 and 7 and 8 as a tres for the top 3 horses,";
    public static string TUTORIAL_STEP_7_6 = "you have to find the lowest number 5 on top.";
    public static string TUTORIAL_STEP_7_7 = "and locate column number 7,";
    public static string TUTORIAL_STEP_7_8 = "and locate row number 8.";
    public static string TUTORIAL_STEP_7_9 = "tap on Bet.";
    public static string TUTORIAL_STEP_7_10 = "Select the amount of Coins to bet.";
    public static string TUTORIAL_STEP_8_1 = "The Betting Board will update as you place your bets, and display your betting information.";
    public static string TUTORIAL_STEP_8_2 = "The time remaining until the race starts is displayed here.";
    public static string TUTORIAL_STEP_9_1 = "Once the race starts, you cannot make further bets on the horses.";
    /// <summary>
    /// The step 9 names skip 9_2, 9_5, 9_7 and 9_9, so those names match no field. A table row with
    /// such a key is skipped by Setting, and GetTableString cannot look it up.
    /// </summary>
    public static string TUTORIAL_STEP_9_3 = "On the top right it displays the current horse number placements. 1st place on the left, down to the last place on the right.";
    public static string TUTORIAL_STEP_9_4 = "The 'W' and 'Q' labels your Win and Quinella Betting horses.";
    public static string TUTORIAL_STEP_9_6 = "As soon as the race ends, you will receive the respective amount of Coins based on the result and odds.";
    public static string TUTORIAL_STEP_9_8 = "As soon as the race ends, you will receive the respective amount of Coins based on the result and odds.";
    public static string TUTORIAL_STEP_9_10 = "Congratulations! Horse number 3 placed in 1st, so you won your Win Betting!";
    public static string TUTORIAL_STEP_9_11 = "...Normally, I would take the Coins back since it was just a trial, but I did promise you a special treat, so you can keep it all!";
    public static string TUTORIAL_STEP_9_12 = "Well that's it from me.";
    public static string TUTORIAL_STEP_9_13 = "Click 'NEXT MACH', and you can continue next race.";
    public static string TUTORIAL_STEP_10_1 = "If you need help, tap on the Help icon to view additional information anytime you want.";
    public static string TUTORIAL_STEP_10_2 = "Finally, don't forget about the Slot Machines, Videopoker, Baccarat and Bingo, as they can be as enjoyable too!";
    public static string TUTORIAL_STEP_10_3 = "Tutorial Reward!";

    // Class Lock Dialog
    public static string CLASS_LOCK_SILVER = "This game is can play it from at least 'Silver Class'.";
    public static string CLASS_LOCK_GOLD = "This game is can play it from at least 'Silver Class'.";
    public static string CLASS_LOCK_PLATINUM = "This game is can play it from at least 'Silver Class'.";
    public static string CLASS_LOCK_SILVER_QUINELLA = "If you enter the Silver Class, you can bet in quinella betting.";
    public static string CLASS_LOCK_GOLD_TRIO = "If you enter the Gold Class, you can bet in trio betting.";
    public static string CLASS_LOCK_SILVER_VIDEOPOKER = "If you enter the Silver Class, you can play the video poker.";
    public static string CLASS_LOCK_GOLD_BACCARAT = "If you enter the Gold Class, you can play the baccarat.";
    public static string CLASS_LOCK_PLATINUM_BINGO = "If you enter the Platinum Class, you can play the Bingo.";

    /// <summary>
    /// Instance of this class that the reflection calls go through. The text fields are static, so
    /// FieldInfo.GetValue and SetValue ignore the instance for them. The object is needed only as
    /// the source of GetType(), which yields StringTable.
    /// </summary>
    private static object _classObject = null;
    public static object classObject
    {
        get
        {
            if (_classObject == null)
            {
                // Created on first access through the implicit public parameterless constructor.
                // Every later access returns the same object.
                _classObject = System.Activator.CreateInstance(typeof(StringTable));
            }

            return _classObject;
        }
    }

    /// <summary>
    /// Returns the argument only when it equals Language.KOREAN, Language.ENGLISH or Language.CHINA
    /// by ordinal, case-sensitive string equality. Anything else falls back to Language.ENGLISH,
    /// including null and a code that differs only in letter case.
    /// </summary>
    public static string GetVaildLanguageCode(string language)
    {
        if (Language.KOREAN == language)
            return Language.KOREAN;
        else if (Language.ENGLISH == language)
            return Language.ENGLISH;
        else if (Language.CHINA == language)
            return Language.CHINA;

        return Language.ENGLISH;
    }

	/// <summary>
	/// var is the header text of the key column, language is the header text of the column to load,
	/// and path is handed to MgrTable.ReadTextAsset. Row 0 is always treated as the header and
	/// never as data.
	/// </summary>
	public static void Setting(string var, string language, string path)
	{
        Debug.LogWarning("Local language: "+language);
        string  tableText = MgrTable.ReadTextAsset(path);
        // Converting CRLF to LF before splitting matters because the last cell of each row would
        // otherwise keep a trailing '\r'. That '\r' would end up in the stored text, or break the
        // field lookup when the key column is the last column.
        string[] lines = tableText.Replace ("\r\n", "\n").Split ("\n"[0]);
        string[] head = lines [0].Split ("\t"[0]);
        // Column 1 for keys and column 2 for text are used when no header cell matches var or
        // language.
        int infoCol = 1;
        int langCol = 2;
        // The loop does not stop at a match, so a repeated header resolves to its last column. For
        // example, the header "NO\tKEY\tENGLISH\tKOREAN" with var "KEY" and language "KOREAN"
        // gives infoCol 1 and langCol 3.
        for (int i = 0; i < head.Length; ++i)
        {
            if ( head[i].Equals(var) )
            {
                infoCol = i;
            }

            if ( head[i].Equals(language) )
            {
                langCol = i;
            }
        }

        // A row with fewer columns, for example an empty trailing line, and a name that matches no
        // field are skipped.
        for (int i = 1; i < lines.Length; ++i)
        {
            string[] col = lines [i].Split ("\t"[0]);
            // A row needs more cells than the larger of the two indexes. In the example above, a
            // row needs at least 4 cells, so "12\tALERT_RETRY\tRetry" is skipped. GetField with
            // default binding only finds public fields, so a key cannot reach the private
            // _classObject.
            FieldInfo info = col.Length > Math.Max(infoCol, langCol) ? classObject.GetType().GetField(col[infoCol]) : null;
            if (info == null)
            {
                continue;
            }
            // The cell passes through UtilString.LineAlignmentFormat before it is stored. If a key
            // repeats in the table, the later row overwrites the earlier one.
            info.SetValue(classObject, UtilString.LineAlignmentFormat(col[langCol]));
        }
	}

    /// <summary>
    /// varName must be the exact, case-sensitive name of a public field. For an unknown name
    /// GetField returns null, and the next line throws NullReferenceException. The value returned
    /// is the table text if Setting has loaded one, otherwise the literal default.
    /// </summary>
    public static string GetTableString(string varName)
    {
        FieldInfo info = classObject.GetType().GetField(varName);
        return (string)info.GetValue(classObject);
    }


}
