/*
 * Sends analytics events to Sway, one public method per event, and each method builds a fresh
 * parameter dictionary before calling Sway.trackEvent. That dictionary is started either by
 * _allLogging, which records version, device id, platform id, level, experience, balances and
 * class, or by ResourceChangedAttrs, which does the same and then adds any non-zero change in
 * cash, dollars or coupons. Any event-specific keys are added after that, so the base snapshot
 * must be built first in each method. Most methods then call IAMData.checkIAM, but slot_bet and
 * slot_result do not. A single component is reached through instance.
 */
using UnityEngine;
using System.Collections.Generic;

public class SwayEventLogManager : MonoBehaviour {
    /// <summary>
    /// _allLogging rebuilds this on each event, so keys from earlier events never carry over; it
    /// starts null until an event method runs. Entries go in through Dictionary.Add, so adding a
    /// key that is already present throws ArgumentException.
    /// </summary>
    public Dictionary<string,string> swayParameters ;

    /// <summary>
    /// These are bet types, class tiers and shop sources for callers to pass in. Only IAM_POPUP and
    /// IAM_SHOP are read by this class, inside iap.
    /// </summary>
    public static string WIN_BETTING = "win";
    public static string QUINELLA_BETTING = "qui";

    public static string SILVER = "silver";
    public static string GOLD = "gold";
    public static string PLATINUM = "platinum";
    public static string DIAMOND = "diamond";

    public static string SHOP = "shop";
    public static string POPUP = "popup";

    public static string IAM_POPUP = "iam_popup";
    public static string IAM_SHOP = "iam_shop";
    private static SwayEventLogManager s_Instance;

    /// <summary>
    /// Returns the component found in the scene or, if there is none, creates a GameObject named
    /// SwayEventLogManager that holds a new one. The result is cached in s_Instance, so the search
    /// runs only while it is null.
    /// </summary>
    public static SwayEventLogManager instance {
        get {
            if( s_Instance == null )
            {
                s_Instance = FindObjectOfType(typeof(SwayEventLogManager)) as SwayEventLogManager;
            }
            
            if( s_Instance == null )
            {
                GameObject container = new GameObject("SwayEventLogManager");
                s_Instance = container.AddComponent(typeof(SwayEventLogManager)) as SwayEventLogManager;
            }
            return s_Instance;
        }
    }
    
    public void Init(){ 

    }

    /// <summary>
    /// An isFirst of exactly 1 adds first=1, and any other value leaves it out. postback=1 is sent
    /// on every app_start.
    /// </summary>
    public void app_start(int isFirst){//최초 진입 여부
        _allLogging();
        if(isFirst == 1){
            swayParameters.Add("first" , "1");
        }
        swayParameters.Add("postback" , "1");//대부분이 최초 실행 시에 개인화 제대로 되도록 하기 위해서

        Sway.trackEvent ("app_start", swayParameters);
        BaseSingleton<IAMData>.Instance.checkIAM();
    }
    /// <summary>
    /// platform is "none" when FacebookId is empty and "facebook" otherwise, the same test
    /// _allLogging uses to choose user_platform_id.
    /// </summary>
    public void reg_new_user(){
        _allLogging();
        string facebook_id = UserData.instance.FacebookId;
        if(facebook_id.Equals (string.Empty)){
            swayParameters.Add("platform" , "none");
        }else{
            swayParameters.Add("platform" , "facebook");
        }
        Sway.trackEvent("reg_new_user", swayParameters);
        BaseSingleton<IAMData>.Instance.checkIAM();
        
    }
    public void reg_returning_user(){
        _allLogging();
        string facebook_id = UserData.instance.FacebookId;
        if(facebook_id.Equals (string.Empty)){
            swayParameters.Add("platform" , "none");
        }else{
            swayParameters.Add("platform" , "facebook");
        }
        Sway.trackEvent("reg_returning_user", swayParameters);
        BaseSingleton<IAMData>.Instance.checkIAM();
    }
    public void login(){
        _allLogging();

        Sway.trackEvent ("login", swayParameters);
        BaseSingleton<IAMData>.Instance.checkIAM();
    }

    public void reg_platform(){//facebook 연동 시점에 하는 것이라면.. 의미가 퇴색되는 것 같다. 
        _allLogging();

        string facebook_id = UserData.instance.FacebookId;

        Sway.trackEvent("reg_platform", swayParameters);
        BaseSingleton<IAMData>.Instance.checkIAM();
    }

    /**
     * game
     * **/
    public void race_bet(string gameUid , string betType , int betDollor){
        // The bet leaves the balance, so the dollar change is negated: a betDollor of 500 is
        // logged as ch_rs1 "-500". A zero bet adds no ch_rs1 key.
        ResourceChangedAttrs(0 , -betDollor , 0);
        swayParameters.Add("game_id" , gameUid);
        swayParameters.Add("bet_type" , betType);
        swayParameters.Add("room" , RootData.instance.m_currentClassType.ToString());
        Sway.trackEvent("race_bet", swayParameters);
        BaseSingleton<IAMData>.Instance.checkIAM();
    }
    /// <summary>
    /// getDollor is logged as a positive change. A loss with getDollor 0 sends no ch_rs1, while
    /// bet_total is always sent.
    /// </summary>
    public void race_result(string gameUid , int betTotalDollor , int getDollor){
        ResourceChangedAttrs(0 , getDollor , 0);
        swayParameters.Add("game_id" , gameUid);
        swayParameters.Add("bet_total" , betTotalDollor.ToString());
        swayParameters.Add("room" , RootData.instance.m_currentClassType.ToString());
        Sway.trackEvent("race_result", swayParameters);
        BaseSingleton<IAMData>.Instance.checkIAM();
    }
    /// <summary>
    /// Unlike the other game events, slot_bet and slot_result end without calling checkIAM.
    /// </summary>
    public void slot_bet(string gameUid , int betDollor){
        ResourceChangedAttrs(0 , -betDollor , 0);
        swayParameters.Add("game_id" , gameUid);
        swayParameters.Add("room" , RootData.instance.m_currentClassType.ToString());
        Sway.trackEvent("slot_bet", swayParameters);
    }
    public void slot_result(string gameUid , int betTotalDollor , int getDollor){
        ResourceChangedAttrs(0 , getDollor , 0);
        swayParameters.Add("game_id" , gameUid);
        swayParameters.Add("bet_total" , betTotalDollor.ToString());
        swayParameters.Add("room" , RootData.instance.m_currentClassType.ToString());
        Sway.trackEvent("slot_result", swayParameters);
    }
    public void bacca_bet(string gameUid , int betDollor){
        ResourceChangedAttrs(0 , -betDollor , 0);
        swayParameters.Add("game_id" , gameUid);
        swayParameters.Add("room" , RootData.instance.m_currentClassType.ToString());
        Sway.trackEvent("bacca_bet", swayParameters);
        BaseSingleton<IAMData>.Instance.checkIAM();
    }
    /// <summary>
    /// A cancelled bet returns money, so cancelDollor is logged with its sign unchanged.
    /// </summary>
    public void bacca_bet_cancel(string gameUid , int cancelDollor){
        ResourceChangedAttrs(0 , cancelDollor , 0);
        swayParameters.Add("game_id" , gameUid);
        swayParameters.Add("room" , RootData.instance.m_currentClassType.ToString());
        Sway.trackEvent("bacca_bet_cancel", swayParameters);
        BaseSingleton<IAMData>.Instance.checkIAM();
    }
    public void bacca_result(string gameUid , int betTotalDollor , int getDollor){
        ResourceChangedAttrs(0 , getDollor , 0);
        swayParameters.Add("game_id" , gameUid);
        swayParameters.Add("bet_total" , betTotalDollor.ToString());
        swayParameters.Add("room" , RootData.instance.m_currentClassType.ToString());
        Sway.trackEvent("bacca_result", swayParameters);
        BaseSingleton<IAMData>.Instance.checkIAM();
    }
    public void bingo_bet(string gameUid , int betDollor){
        ResourceChangedAttrs(0 , -betDollor , 0);
        swayParameters.Add("game_id" , gameUid);
        swayParameters.Add("room" , RootData.instance.m_currentClassType.ToString());
        Sway.trackEvent("bingo_bet", swayParameters);
        BaseSingleton<IAMData>.Instance.checkIAM();
    }
    public void bingo_result(string gameUid , int betTotalDollor , int getDollor){
        ResourceChangedAttrs(0 , getDollor , 0);
        swayParameters.Add("game_id" , gameUid);
        swayParameters.Add("bet_total" , betTotalDollor.ToString());
        swayParameters.Add("room" , RootData.instance.m_currentClassType.ToString());
        Sway.trackEvent("bingo_result", swayParameters);
        BaseSingleton<IAMData>.Instance.checkIAM();
    }
    /// <summary>
    /// bet_coin arrives as a string and is passed through unchanged; no resource change is recorded
    /// here.
    /// </summary>
    public void coin_lack(string gameType , string bet_coin){
        _allLogging();

        swayParameters.Add("room" , RootData.instance.m_currentClassType.ToString());
        swayParameters.Add("game" , gameType);
        swayParameters.Add("bet_coin" , bet_coin);
        Sway.trackEvent("coin_lack", swayParameters);
        BaseSingleton<IAMData>.Instance.checkIAM();
    }

    /**
     * game end
     * **/

    public void spin(int useCoupon , int useCash , int getDoller){
        ResourceChangedAttrs(useCash , getDoller , useCoupon);
        Sway.trackEvent("spin", swayParameters);
        BaseSingleton<IAMData>.Instance.checkIAM();
    }
    
    public void ad_view(int getCoupon){
        ResourceChangedAttrs(0 , 0 , getCoupon);
        Sway.trackEvent("ad_view", swayParameters);
        BaseSingleton<IAMData>.Instance.checkIAM();
    }
    public void level_up(int getDollor){
        ResourceChangedAttrs(0 , getDollor , 0);
        Sway.trackEvent("level_up", swayParameters);
        BaseSingleton<IAMData>.Instance.checkIAM();
    }
    public void class_unlock(string classType){
        _allLogging();
        swayParameters.Add("class" , classType);
        Sway.trackEvent("class_unlock", swayParameters);
        BaseSingleton<IAMData>.Instance.checkIAM();
    }
    public void mission_reward(string missionTypeString , int getCash , int getDollor , int getCoupon){
        ResourceChangedAttrs(getCash , getDollor , getCoupon);
        swayParameters.Add("mission" , missionTypeString);
        Sway.trackEvent("mission_reward", swayParameters);
        BaseSingleton<IAMData>.Instance.checkIAM();
    }

    public void gift(string giftType , int getCash , int getDollor , int getCoupon){
        ResourceChangedAttrs(getCash , getDollor , getCoupon);
        swayParameters.Add("gift_type" , giftType);
        Sway.trackEvent("gift", swayParameters);
        BaseSingleton<IAMData>.Instance.checkIAM();
    }

    /// <summary>
    /// Cash is spent for dollars: buy_dollar(100, 5000) logs ch_cash1 "-100" and ch_rs1 "5000".
    /// </summary>
    public void buy_dollar(int cash , int getDollor){
        ResourceChangedAttrs(-cash , getDollor , 0);
        Sway.trackEvent("buy_dollar", swayParameters);
        BaseSingleton<IAMData>.Instance.checkIAM();
    }

    /**
     * 
     * shopType : 
     * iam_popup : iam팝업인앱
     * iam_shop : iam락다이아샵인앱
     * 
     * **/

    public void iap(int cash , int dollor , int coupon , float price , string skuId , string transId , string shopType , string iam_message_uid,string iam_message_group_uid , int first){
        // Purchased amounts are logged as positive changes, and zero amounts are left out.
        ResourceChangedAttrs(cash , dollor , coupon);

        // price is written with a decimal point, whatever the device's culture.
        swayParameters.Add("revenue" , price.ToString(System.Globalization.CultureInfo.InvariantCulture));
        swayParameters.Add("product" , skuId);
        swayParameters.Add("trans_id" , transId);
        swayParameters.Add("attempt_from" , shopType);
        // serial and serial_grp are sent only when the purchase came from an IAM popup or the IAM
        // shop. shopType must not be null, because Equals is called on it.
        if(shopType.Equals(IAM_POPUP) || shopType.Equals(IAM_SHOP))
        {
            swayParameters.Add("serial" , iam_message_uid);
            swayParameters.Add("serial_grp" , iam_message_group_uid);
        }
        if(first == 1){
            swayParameters.Add("first" , "1");
        }
        Sway.trackEvent("iap", swayParameters);
        BaseSingleton<IAMData>.Instance.checkIAM();
        
    }

    public void iam_imp(string posType , string impType , string iam_message_uid,string iam_message_group_uid){
        _allLogging();
        swayParameters.Add("position" , posType);
        swayParameters.Add("imp" , impType);
        swayParameters.Add("serial" , iam_message_uid);
        swayParameters.Add("serial_grp" , iam_message_group_uid);
        Sway.trackEvent("iam_imp", swayParameters);
        BaseSingleton<IAMData>.Instance.checkIAM();
    }

    public void iam_act(string iam_message_uid,string iam_message_group_uid){
        _allLogging();
        swayParameters.Add("serial" , iam_message_uid);
        swayParameters.Add("serial_grp" , iam_message_group_uid);
        Sway.trackEvent("iam_act", swayParameters);
        BaseSingleton<IAMData>.Instance.checkIAM();
    }
    //local area로 들어가면 1 이고, global로 들어가면 0 입니다.
    public void push_click(string pushUid , string title , int isLocal = 0){
        _allLogging();
        swayParameters.Add("key" , pushUid);
        swayParameters.Add("title" , title);
        swayParameters.Add("local" , isLocal.ToString());
        Sway.trackEvent("push_click", swayParameters);
        BaseSingleton<IAMData>.Instance.checkIAM();
    }


    /**
     * internal
     * **/

    private void _allLogging(){//log에 매번 들어갈 정보들
        swayParameters = new Dictionary<string,string>();
        swayParameters.Add("ver" , GameDebug.SWAY_LOG_VERSION);
        swayParameters.Add("user_id" , SystemInfo.deviceUniqueIdentifier);
        string facebook_id = UserData.instance.FacebookId;
        // When FacebookId is empty, the guest id becomes user_platform_id. FacebookId must not be
        // null, because Equals is called on it.
        if(facebook_id.Equals(string.Empty)){
            swayParameters.Add("user_platform_id" , UserData.instance.GuestId);
        }else{
            swayParameters.Add("user_platform_id" , facebook_id);
        }
        swayParameters.Add("lv" , UserData.instance.MyLevelTableData.level.ToString());
        // If mExp holds a fraction, the int cast drops it, so 12.7 is sent as "12".
        swayParameters.Add("exp" , ((int)UserData.instance.mExp).ToString());
        swayParameters.Add("cash1" , UserData.instance.mCash.ToString());
        swayParameters.Add("rs1" , UserData.instance.mMoney.ToString());
        swayParameters.Add("rs2" , UserData.instance.m_ticket.ToString());
        swayParameters.Add("clr1" , UserData.instance.classIndex.ToString());
    }

    /// <summary>
    /// Builds the snapshot through _allLogging, then adds a ch_ key for each non-zero delta only,
    /// keeping the sign the caller passed. The base snapshot never holds ch_ keys, and callers add
    /// only their own keys afterwards, so no key is added twice.
    /// </summary>
    private void ResourceChangedAttrs(int cash = 0 , int dollor = 0 , int coupon = 0){
        _allLogging();
        if(cash != 0){
            swayParameters.Add("ch_cash1" , cash.ToString());
        }
        if(dollor != 0){
            swayParameters.Add("ch_rs1" , dollor.ToString());
        }
        if(coupon != 0){
            swayParameters.Add("ch_rs2" , coupon.ToString());
        }
    }

}
