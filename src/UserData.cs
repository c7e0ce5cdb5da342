/*
 * Keeps the player's profile in one persistent Unity component: money, cash, tickets, exp, class,
 * mail, friends, bets, daily quests and pending race rewards, with parts mirrored to encrypted and
 * plain player prefs. Most server calls go through ServerProcess.instance with a success delegate
 * that writes response fields back here and then runs the caller's completion action. Money and
 * exp gains build up as pending sync deltas in SetMoney and SetExp. SyncMoneyData first adds due
 * race rewards to them, then sends them and subtracts only what it sent. Many writes happen only
 * while RootData's current scene is LOBBY or GAME.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using LitJson;
using Facebook;


public class UserData : MonoBehaviour
{
    public string mUserKey = string.Empty;
    public string mNickname =	"guest";
	public string mLocale =	"editor";
	public string mLanguage =	GameDebug.LOCAL_LANGUAGE;
	
	public int mCash;
	public long mMoney;
	public double mExp;
	/// <summary>
	/// Stays -1 until a server response assigns it, through SetUserData, a purchase, an invite, a
	/// mail accept or a gacha.
	/// </summary>
	public int m_ticket = -1;

    /// <summary>
    /// Mirrors the server's "rechargeCount". raceHintCount mirrors "raceHintCount", and both
    /// purchase paths reset it to 0 after their money sync completes.
    /// </summary>
    public int refillCount;
    public int raceHintCount = 0;

    public int attendWeekIndex;
    public int attendWeekTime;
    public int attendMonthIndex;
    public int attendMonthTime;

	public bool hasNewAttendWeek;
	public bool hasNewAttendMonth;

    public int megaRewardTime;
    public int coinRewardTime;

    /// <summary>
    /// Each key is a race end time formatted with double.ToString(), and each value is the reward
    /// summed for that time. RemoveRaceReward and GetRaceRewardMoney read the keys back with
    /// double.Parse, so a key must parse as a double.
    /// </summary>
    public Dictionary<string, long> m_raceRewardMoney = new Dictionary<string, long>();

    /// <summary>
    /// Storage keys for the player prefs. Most are used with EncryptedPlayerPrefs. The hint-race,
    /// evaluate-index and slot-bet keys are deleted through plain PlayerPrefs.
    /// </summary>
    public static string	LOCAL_GUEST_ID 			= "gt_id";
	public static string	LOCAL_FB_ID 			= "fb_id";
	public static string	LOCAL_FRIENDS_UID 		= "fri_uid";
    public static string    LOCAL_INVITE_TIME       = "invite_t";
	
	public static string	LOCAL_TICKET_COUNT 		= "ticket_c";
	public static string	LOCAL_IS_CHANGED_CLASS	= "is_chan_c";
	public static string	LOCAL_CLASS_INDEX		= "c_idx";
	
	public static string    LOCAL_RACE_REWARD_MONEY = "race_re_m";
	public static string    LOCAL_SYNC_MONEY        = "sync_m";
	public static string    LOCAL_SYNC_ADD_MONEY    = "sync_add_m";
	public static string    LOCAL_SYNC_ADD_EXP      = "sync_add_ex";
	public static string    LOCAL_BETTING_DATAS     = "bet_dat";
	public static string    LOCAL_GAME_LOG          = "game_log";
	public static string    LOCAL_DAILY_DATAS       = "daily_dat";
	public static string    LOCAL_NEW_MAIL_COUNT    = "new_mail_c";
	public static string    LOCAL_AD_WATCHING_TIME  = "ad_w_t";
	

	public static string    LOCAL_EVALUATE_INDEX    = "eval_idx";
    public static string    LOCAL_TUTORIAL_RACE     = "tuto_race";
    public static string    LOCAL_HINT_RACE         = "hint_race";

    public static string    LOCAL_SLOT_BET_INDEX    = "slot_bet_idx";
    
    /// <summary>
    /// The outer key is a bet's endDate.ToString(). The inner key is built from the bet's first
    /// number row: "a" for type 1, "a_b" for type 2, and "a_b_c" for any other type. For example,
    /// type 2 with number[0] = {3, 7} gives "3_7". The GetBettingData overloads rebuild the same
    /// string to find a bet.
    /// </summary>
    public Dictionary<string, Dictionary<string, BettingData>> m_dicBettingData = new Dictionary<string, Dictionary<string, BettingData>>();

    public List<MailData> m_listMailData = new List<MailData>();
    public List<FacebookUserData> m_listFriendDatas = new List<FacebookUserData>();
    public List<FacebookUserData> m_listInviteDatas = new List<FacebookUserData>();

    /// <summary>
    /// Facebook ids that SendAddFriends has already reported to the server. They are stored as a
    /// JSON list so the same ids are not sent again.
    /// </summary>
    private List<string> m_listFriendUid = new List<string>();
    /// <summary>
    /// Maps an invite key to the server time of the first invite. CanInvite refuses any key found
    /// here. SendLogin clears it when the server resets day quests.
    /// </summary>
    private Dictionary<string, double> m_dicInviteTime = new Dictionary<string, double>();
    /// <summary>
    /// Maps a quest uid to its DailyData. GetDailyData fills it lazily, so a lookup alone adds an
    /// entry.
    /// </summary>
    private Dictionary<int, DailyData> m_dailyData = new Dictionary<int, DailyData>();

    private static UserData s_Instance = null;

	private double m_adWatchingTime = 0;


    private ClassTableData m_myClassTableData;
    /// <summary>
    /// Looks the class table up again by its "uid" column when nothing is cached or when RootData's
    /// current class type no longer matches the cached uid.
    /// </summary>
    public ClassTableData MyClassTableData
    {
        get
        {
            if (m_myClassTableData == null || m_myClassTableData.uid != RootData.instance.m_currentClassType)
            {
                m_myClassTableData = MgrTable.GetValue<ClassTableData>("uid", RootData.instance.m_currentClassType.ToString());

            }
            return m_myClassTableData;
        }
    }

    private LevelTableData m_myLevelTableData;
    /// <summary>
    /// Returns RootData.instance.GetLevelTable(mExp) when m_myLevelTableData is null or mExp has
    /// reached that entry's exp. Otherwise it returns the stored entry.
    /// </summary>
    public LevelTableData MyLevelTableData
    {
        get
        {
            if (m_myLevelTableData == null || mExp >= m_myLevelTableData.exp)
            {
                return RootData.instance.GetLevelTable(mExp);
            }
            return m_myLevelTableData;
        }
    }

    private ExpTableData m_myExpTableData;
    /// <summary>
    /// Fetches the exp table by its "classIndex" column, keyed on the current class uid. Reading
    /// MyClassTableData here can itself trigger a class-table lookup.
    /// </summary>
    public ExpTableData MyExpTableData
    {
        get
        {
            if (m_myExpTableData == null || m_myExpTableData.classIndex != MyClassTableData.uid)
            {
                m_myExpTableData = MgrTable.GetValue<ExpTableData>("classIndex", MyClassTableData.uid.ToString());
            }
            return m_myExpTableData;
        }
    }

    /// <summary>
    /// Reuses any UserData already in the scene. If there is none, it creates a GameObject named
    /// "UserData" and adds this component. Start then marks it DontDestroyOnLoad so the same
    /// instance lasts across scene loads.
    /// </summary>
    public static UserData instance
    {
        get
        {
            if (s_Instance == null)
                s_Instance = FindObjectOfType(typeof(UserData)) as UserData;
           
            if (s_Instance == null)
            {
                GameObject obj = new GameObject("UserData");
                s_Instance = obj.AddComponent(typeof(UserData)) as UserData;
            }

            return s_Instance;
        }
    }

	void Start () 
	{
		GameObject.DontDestroyOnLoad (this);

	}
	
	// Update is called once per frame
	void Update () 
	{	
		// Pressing Delete wipes every local pref and the "tutorial" file stream through RootData.
		if(Input.GetKeyDown(KeyCode.Delete))
		{
            RemoveAllLocalData();
            RootData.instance.deleteFileStream("tutorial");
		}
	}

    /// <summary>
    /// Deletes the encrypted keys one by one. The two Remove helpers also clear the in-memory race
    /// rewards, bets, daily data and sync counters, so memory matches storage.
    /// </summary>
    public void RemoveAllLocalData()
    {
		EncryptedPlayerPrefs.DeleteKey(LOCAL_GUEST_ID);
		EncryptedPlayerPrefs.DeleteKey(LOCAL_FB_ID);
		EncryptedPlayerPrefs.DeleteKey(LOCAL_FRIENDS_UID);
        EncryptedPlayerPrefs.DeleteKey(LOCAL_INVITE_TIME);

		EncryptedPlayerPrefs.DeleteKey(LOCAL_GAME_LOG);
		EncryptedPlayerPrefs.DeleteKey(LOCAL_NEW_MAIL_COUNT);
		EncryptedPlayerPrefs.DeleteKey(LOCAL_IS_CHANGED_CLASS);
		EncryptedPlayerPrefs.DeleteKey(LOCAL_AD_WATCHING_TIME);

		PlayerPrefs.DeleteKey(LOCAL_HINT_RACE);
		PlayerPrefs.DeleteKey(LOCAL_EVALUATE_INDEX);

		PlayerPrefs.DeleteKey(LOCAL_SLOT_BET_INDEX);


		RemoveEncryptLocalData();
		RemoveEncryptSyncData();


		PlayerPrefs.DeleteKey("swsay_session_time");
		PlayerPrefs.DeleteKey("sway_today_not_show_time");
		PlayerPrefs.DeleteKey("sway_live_seconds_time");

		// PlayerPrefs.DeleteAll removes every plain pref key, including ones not named above, and
		// Save writes that to disk.
		PlayerPrefs.DeleteAll();
		PlayerPrefs.Save();
    }

	/// <summary>
	/// Clears the collections and their stored JSON together, so a later LoadLocalData cannot bring
	/// them back. SendLinkFacebook calls this when the linked account already exists.
	/// </summary>
	public void RemoveEncryptLocalData()
	{
		m_raceRewardMoney.Clear();
		m_dicBettingData.Clear();
		
		m_dailyData.Clear();

		EncryptedPlayerPrefs.DeleteKey(LOCAL_RACE_REWARD_MONEY);
		EncryptedPlayerPrefs.DeleteKey(LOCAL_BETTING_DATAS);
		EncryptedPlayerPrefs.DeleteKey(LOCAL_DAILY_DATAS);
	}

	/// <summary>
	/// Zeroes the backing fields directly instead of the properties, so no new pref values are
	/// written before the keys are deleted. Deleting LOCAL_CLASS_INDEX makes classIndex read 0
	/// again.
	/// </summary>
	public void RemoveEncryptSyncData()
	{
		m_syncMoney = 0;
		m_syncAddMoney = 0;
		m_syncAddExp = 0;
		
		EncryptedPlayerPrefs.DeleteKey(LOCAL_SYNC_MONEY);
		EncryptedPlayerPrefs.DeleteKey(LOCAL_SYNC_ADD_MONEY);
		EncryptedPlayerPrefs.DeleteKey(LOCAL_SYNC_ADD_EXP);

		EncryptedPlayerPrefs.DeleteKey(LOCAL_CLASS_INDEX);
	}

	/// <summary>
	/// Has no backing field: every read and write goes to the encrypted prefs, with a default of 0.
	/// </summary>
	public int classIndex
	{
		get { return EncryptedPlayerPrefs.GetInt(LOCAL_CLASS_INDEX, 0); }
		set { EncryptedPlayerPrefs.SetInt(LOCAL_CLASS_INDEX, value); }
	}

	public bool isChangedClass
	{
		// The setter stores "True" or "False" through bool.ToString(). bool.Parse ignores case, so
		// both read back correctly, and a missing key reads as "false".
		get { return bool.Parse(EncryptedPlayerPrefs.GetString(LOCAL_IS_CHANGED_CLASS, "false")); }
		set { EncryptedPlayerPrefs.SetString(LOCAL_IS_CHANGED_CLASS, value.ToString()); }
	}

	public int newMailCount
	{
		get { return EncryptedPlayerPrefs.GetInt(LOCAL_NEW_MAIL_COUNT, 0); }
		set { EncryptedPlayerPrefs.SetInt(LOCAL_NEW_MAIL_COUNT, value); }
	}

	public double adWatchingTime
	{
		get { return m_adWatchingTime; }
		// The value lives in the field and is also written out as a string. LoadLocalData parses
		// it back on startup.
		set { m_adWatchingTime = value; EncryptedPlayerPrefs.SetString(LOCAL_AD_WATCHING_TIME, value.ToString()); }
	}

	public string GuestId
	{
		get { return EncryptedPlayerPrefs.GetString(LOCAL_GUEST_ID, string.Empty); }
		set { EncryptedPlayerPrefs.SetString(LOCAL_GUEST_ID, value); }
	}

	public string FacebookId
	{
        // Returns the live FB.UserId while logged in, otherwise the id last stored through the
        // setter.
        get { return FB.IsLoggedIn ? FB.UserId : EncryptedPlayerPrefs.GetString(LOCAL_FB_ID, string.Empty); }
		set { EncryptedPlayerPrefs.SetString(LOCAL_FB_ID, value); }
	}

	/// <summary>
	/// Sums every reward whose end time is at or before the server time, adds it as money, and then
	/// removes the same entries using the same time. Example: entries {"100": 50, "200": 30} with
	/// ServerTime 150 add 50 and leave only "200".
	/// </summary>
	public void ApplyRaceReward()
	{
		long applyMoney = GetRaceRewardMoney(RootData.instance.ServerTime);

        SetMoney(applyMoney);
        
        RemoveRaceReward(RootData.instance.ServerTime);
	}

	public void AddRaceReward(double endTime, long reward)
	{  
		// Rewards for the same end time are added together rather than replaced. The JSON is saved
		// only in LOBBY or GAME.
		if(m_raceRewardMoney.ContainsKey(endTime.ToString()))
		{
			m_raceRewardMoney[endTime.ToString()] += reward;
		}
		else
		{
			m_raceRewardMoney.Add(endTime.ToString(), reward);
		}
		
		if(RootData.instance.m_currentScene == Scene.LOBBY || RootData.instance.m_currentScene == Scene.GAME)
		{
			string json = JsonMapper.ToJson(m_raceRewardMoney);
			EncryptedPlayerPrefs.SetString(LOCAL_RACE_REWARD_MONEY, json);
		}
	}
	
	
	/// <summary>
	/// An endTime of 0 or less clears every reward. Otherwise it removes the keys at or before
	/// endTime.
	/// </summary>
	public void RemoveRaceReward(double endTime = 0) 
	{	
		if(endTime <= 0)
		{
			m_raceRewardMoney.Clear();
			
			if(RootData.instance.m_currentScene == Scene.LOBBY || RootData.instance.m_currentScene == Scene.GAME)
			{
				EncryptedPlayerPrefs.DeleteKey(LOCAL_RACE_REWARD_MONEY);
			}
		}
		else
		{
			// Keys are collected first because a Dictionary cannot be changed while it is being
			// enumerated.
			List<string> tempRemoveKeys = new List<string>();
			
			foreach(KeyValuePair<string, long> data in m_raceRewardMoney)
			{
				if(endTime >= double.Parse(data.Key))
				{
					tempRemoveKeys.Add(data.Key);
				}
			}
			
			foreach(string data in tempRemoveKeys)
			{
				m_raceRewardMoney.Remove(data);
			}
			
			if(RootData.instance.m_currentScene == Scene.LOBBY || RootData.instance.m_currentScene == Scene.GAME)
			{
				string json = JsonMapper.ToJson(m_raceRewardMoney);
				EncryptedPlayerPrefs.SetString(LOCAL_RACE_REWARD_MONEY, json);
			}
		}
	}
	
	/// <summary>
	/// With endTime of 0 or less it sums every stored reward. Otherwise it sums only those whose
	/// end time is at or before endTime, matching the test in RemoveRaceReward.
	/// </summary>
	public long GetRaceRewardMoney(double endTime = 0)
	{
		long money = 0;
		
		if(endTime <= 0)
		{
			foreach(KeyValuePair<string, long> data in m_raceRewardMoney)
			{
				money += data.Value;
			}
		}
		else
		{
			foreach(KeyValuePair<string, long> data in m_raceRewardMoney)
			{
				if(endTime >= double.Parse(data.Key))
				{
					money += data.Value;
				}
			}
		}
		return money;
	}
    	
	/// <summary>
	/// Each setter writes straight through to the encrypted prefs, so unsent amounts survive a
	/// restart and LoadLocalData can restore them.
	/// </summary>
	public long SyncMoney
	{
        get { return m_syncMoney; }
		set { m_syncMoney = value; EncryptedPlayerPrefs.SetString(LOCAL_SYNC_MONEY, m_syncMoney.ToString()); }
	}
    
	public long SyncAddMoney
	{
        get { return m_syncAddMoney; }
        set { m_syncAddMoney = value; EncryptedPlayerPrefs.SetString(LOCAL_SYNC_ADD_MONEY, m_syncAddMoney.ToString()); }
	}
	
	/// <summary>
	/// The exp delta is kept as a float even though mExp is a double.
	/// </summary>
	public float SyncAddExp
	{
        get { return m_syncAddExp; }
		set { m_syncAddExp = value; EncryptedPlayerPrefs.SetString(LOCAL_SYNC_ADD_EXP, value.ToString()); }
	}
	
	private long m_syncMoney = 0;
    private long m_syncAddMoney = 0;
    private float m_syncAddExp = 0;
	
	/// <summary>
	/// mMoney changes in any scene. The sync delta, the synced total and the class check run only
	/// in LOBBY or GAME.
	/// </summary>
	public void SetMoney(long addMoney)
	{
		mMoney += addMoney;
        if (RootData.instance.m_currentScene == Scene.LOBBY || RootData.instance.m_currentScene == Scene.GAME)
        {
            SyncAddMoney += addMoney;
		    SyncMoney = mMoney;
		
            List<ClassTableData> classTableDatas = MgrTable.GetList<ClassTableData>();
		
		    // Scans the class table from the last entry down to the entry just above list index
		    // classIndex, and stops at the first limit that mMoney reaches. This lets one gain
		    // skip several classes. Example: with 5 entries, classIndex 1 and enough money for
		    // entries 2 and 3, entry 4 fails, entry 3 matches, and classIndex takes entry 3's uid.
		    for(int i = classTableDatas.Count - 1 ; i > classIndex ; i--)
		    {
			    if(mMoney >= classTableDatas[i].limit)
			    {
				    classIndex = classTableDatas[i].uid;
				    isChangedClass = true;
				    RootData.instance.m_RootView.Notify(NOTIFICATION_TYPE.EffectClassUp);
				    break;
			    }
		    }
        }
	}

	/// <summary>
	/// Outside LOBBY and GAME the exp is not added at all, and it is not recorded for sync either.
	/// </summary>
	public void SetExp(float addExp)
	{
        if (RootData.instance.m_currentScene == Scene.LOBBY || RootData.instance.m_currentScene == Scene.GAME)
        {
            mExp += addExp;
            SyncAddExp += addExp;
        }
	}
	
	public void LoadLocalData()
	{
        // mMoney starts from the last synced total, which is the same stored value as m_syncMoney.
        mMoney = long.Parse(EncryptedPlayerPrefs.GetString(LOCAL_SYNC_MONEY, "0"));
        m_syncMoney = long.Parse(EncryptedPlayerPrefs.GetString(LOCAL_SYNC_MONEY, "0"));
        m_syncAddMoney = long.Parse(EncryptedPlayerPrefs.GetString(LOCAL_SYNC_ADD_MONEY, "0"));
        m_syncAddExp = float.Parse(EncryptedPlayerPrefs.GetString(LOCAL_SYNC_ADD_EXP, "0"));
        m_adWatchingTime = double.Parse(EncryptedPlayerPrefs.GetString(LOCAL_AD_WATCHING_TIME, "0"));

		// For each stored JSON collection, a missing or empty string gives a new empty container.
		// Daily counts are loaded separately by LoadDailyCountData.
		string race_re_m_string = EncryptedPlayerPrefs.GetString(LOCAL_RACE_REWARD_MONEY, string.Empty);
		if(string.IsNullOrEmpty(race_re_m_string))
		{
			m_raceRewardMoney = new Dictionary<string, long>();
		}
		else
		{
			m_raceRewardMoney = JsonMapper.ToObject<Dictionary<string, long>>(race_re_m_string);
		}

		string fri_uid_string = EncryptedPlayerPrefs.GetString(LOCAL_FRIENDS_UID, string.Empty);
		if(string.IsNullOrEmpty(fri_uid_string))
		{
			m_listFriendUid = new List<string>();
		}
		else
		{
			m_listFriendUid = JsonMapper.ToObject<List<string>>(fri_uid_string);
		}

		string invite_t_string = EncryptedPlayerPrefs.GetString(LOCAL_INVITE_TIME, string.Empty);
		if (string.IsNullOrEmpty(invite_t_string))
		{
			m_dicInviteTime = new Dictionary<string, double>();
		}
		else
		{
			m_dicInviteTime = JsonMapper.ToObject<Dictionary<string, double>>(invite_t_string);
		}

		string bet_dat_string = EncryptedPlayerPrefs.GetString(LOCAL_BETTING_DATAS, string.Empty);

		if(string.IsNullOrEmpty(bet_dat_string))
		{
			m_dicBettingData = new Dictionary<string, Dictionary<string, BettingData>>();
		}
		else
		{
            m_dicBettingData = JsonMapper.ToObject<Dictionary<string, Dictionary<string, BettingData>>>(bet_dat_string);
		}
	}

    /// <summary>
    /// Only the first time stored for a key is kept; later calls do not overwrite it. The JSON is
    /// saved on every call.
    /// </summary>
    public void SetInviteTime(string key, double value)
    {
		if(!m_dicInviteTime.ContainsKey(key))
		{
            m_dicInviteTime.Add(key, value);
		}
		
		string json = JsonMapper.ToJson(m_dicInviteTime);
		EncryptedPlayerPrefs.SetString(LOCAL_INVITE_TIME, json);
    }

	public bool CanInvite(string key)
	{
		return !m_dicInviteTime.ContainsKey(key);
	}

	/// <summary>
	/// Returns the seconds of server time since the stored invite, or 0 if the key was never
	/// invited.
	/// </summary>
	public double GetInviteTime(string key)
	{
		if(m_dicInviteTime.ContainsKey(key))
		{
			return RootData.instance.ServerTime - m_dicInviteTime[key];
		}
		return 0;
	}

	/// <summary>
	/// A checkTime of 0 or less clears every bet. Otherwise it drops end dates strictly earlier
	/// than checkTime. Unlike AddBettingData, it saves in any scene.
	/// </summary>
	public void RemoveBettingData(double checkTime = 0)
	{
		if(checkTime <= 0)
		{
			m_dicBettingData.Clear();
		}
		else
		{
			List<string> tempUids = new List<string>();
			foreach(KeyValuePair<string, Dictionary<string, BettingData>> endDateUidBettingDatas in m_dicBettingData)
			{
				double sendDateTime = double.Parse(endDateUidBettingDatas.Key);
				if(sendDateTime < checkTime)
				{
					tempUids.Add(endDateUidBettingDatas.Key);
				}
			}
			foreach(string uid in tempUids)
			{
				m_dicBettingData[uid] = null;
				m_dicBettingData.Remove(uid);
			}
		}
		
		EncryptedPlayerPrefs.SetString(LOCAL_BETTING_DATAS, JsonMapper.ToJson(m_dicBettingData));
	}
	
	/// <summary>
	/// A new bet with the same end date and number key replaces the old one. Bet types other than 1
	/// and 2 read three numbers from number[0].
	/// </summary>
	public void AddBettingData(BettingData bettingData)
	{
		string endDateUid = bettingData.endDate.ToString();
        string type = string.Empty;
		if(!m_dicBettingData.ContainsKey(endDateUid))
		{
			m_dicBettingData[endDateUid] = new Dictionary<string, BettingData>();
		}

        if (bettingData.type == 1)
            type = bettingData.number[0][0].ToString();
        else if (bettingData.type == 2)
            type = bettingData.number[0][0] + "_" + bettingData.number[0][1];
        else
            type = bettingData.number[0][0] + "_" + bettingData.number[0][1] + "_" + bettingData.number[0][2];
		
		m_dicBettingData[endDateUid][type] = bettingData;

		if(RootData.instance.m_currentScene == Scene.LOBBY || RootData.instance.m_currentScene == Scene.GAME)
		{
			EncryptedPlayerPrefs.SetString(LOCAL_BETTING_DATAS, JsonMapper.ToJson(m_dicBettingData));
		}
	}
	
	/// <summary>
	/// True when the end date has an entry, even if that entry holds no bets.
	/// </summary>
	public bool isHaveBettingData(double endDate)
	{
		string endDateUid = endDate.ToString();
		if(m_dicBettingData.ContainsKey(endDateUid) && m_dicBettingData[endDateUid] != null)
		{
			return true;
		}
		return false;
	}

	/// <summary>
	/// The number is formatted into the type-1 key, for example 5 gives "5".
	/// </summary>
	public BettingData GetBettingData(double endDate, int number)
	{
		string endDateUid = endDate.ToString();
		string type = number.ToString();
		if(m_dicBettingData.ContainsKey(endDateUid) && m_dicBettingData[endDateUid] != null && m_dicBettingData[endDateUid].ContainsKey(type))
		{
			return m_dicBettingData[endDateUid][type];
		}
		return null;
	}

    public BettingData GetBettingData(double endDate, int number1, int number2)
    {
        string endDateUid = endDate.ToString();
        string type = number1 + "_" + number2;
        if (m_dicBettingData.ContainsKey(endDateUid) && m_dicBettingData[endDateUid] != null && m_dicBettingData[endDateUid].ContainsKey(type))
        {
            return m_dicBettingData[endDateUid][type];
        }
        return null;
    }

    public BettingData GetBettingData(double endDate, int number1, int number2, int number3)
    {
        string endDateUid = endDate.ToString();
        string type = number1 + "_" + number2 + "_" + number3;
        if (m_dicBettingData.ContainsKey(endDateUid) && m_dicBettingData[endDateUid] != null && m_dicBettingData[endDateUid].ContainsKey(type))
        {
            return m_dicBettingData[endDateUid][type];
        }
        return null;
    }
    
	/// <summary>
	/// Marks each quest uid in the response's "uids" array as completed, creating the entry if
	/// needed. Quests not in the list keep their current state.
	/// </summary>
	public void LoadDailyStateData(Action complete)
	{
		Action<JsonData> success = delegate(JsonData data)
		{
			for(int i = 0 ; i < data["uids"].Count ; i++)
			{
				int questUid = (int)data["uids"][i];
				
				DailyData dailyData = GetDailyData(questUid);
				dailyData.completed = true;
			}

			complete();
		};

		ServerProcess.instance.LoadDailyStateData(success);
	}

	/// <summary>
	/// The server grants "addGold" and returns the new cash and ticket totals. complete runs only
	/// after SyncMoneyData finishes, while the menu notification fires as soon as the sync starts.
	/// </summary>
	public void SendDailyReward(int uid, Action complete)
	{
		Action successSyncMoney = delegate()
        {
            complete();
		};

		Action<JsonData> success = delegate(JsonData data)
		{
			int addMoney = (int)data["addGold"];
			
			SetMoney(addMoney);

			mCash = (int)data["cash"];
			m_ticket = (int)data["ticket"];
			
			GetDailyData(uid).completed = true;
			
			SyncMoneyData(successSyncMoney);
            RootBase.GetRoot.Notify(NOTIFICATION_TYPE.RoulletMenuAni);
		};
		
		ServerProcess.instance.SendDailyReward(uid, success);
	}

	/// <summary>
	/// Reads a JSON object of quest uid strings mapped to counts. If parsing fails partway, the
	/// counts already applied stay and only a warning is logged.
	/// </summary>
	public void LoadDailyCountData()
	{
		string countDataString  = EncryptedPlayerPrefs.GetString(LOCAL_DAILY_DATAS, string.Empty);
		
		if(!string.IsNullOrEmpty(countDataString))
		{
            try
            {
                JsonData countDatas = JsonMapper.ToObject(countDataString);

                foreach (string key in countDatas.Keys)
                {
                    int questUid = int.Parse(key);

                    DailyData dailyData = GetDailyData(questUid);
                    dailyData.count = (int)countDatas[key];
                }
            }
            catch (Exception)
            {
                UnityEngine.Debug.LogWarning(LOCAL_DAILY_DATAS + "JsonMapper Error");
            }
		}
	}
	
	public void AddDailyMissionCount(int uid, int addCount = 1)
	{
        if (RootData.instance.m_currentScene == Scene.LOBBY || RootData.instance.m_currentScene == Scene.GAME)
        {
		    GetDailyData(uid).count += addCount;
		
	    	SaveDailyCountData();
        }
	}

	/// <summary>
	/// Saves only counts above zero. The completed flag is never stored locally; it comes from the
	/// server through LoadDailyStateData.
	/// </summary>
	public void SaveDailyCountData()
	{
        if (RootData.instance.m_currentScene == Scene.LOBBY || RootData.instance.m_currentScene == Scene.GAME)
        {
		    JsonData countDatas = new JsonData();
		    foreach(KeyValuePair<int, DailyData> data in m_dailyData)
		    {
			    if(data.Value.count > 0)
			    {
				    countDatas[data.Key.ToString()] = data.Value.count;
			    }
		    }

		    EncryptedPlayerPrefs.SetString(LOCAL_DAILY_DATAS, JsonMapper.ToJson(countDatas));
        }
	}
	
	/// <summary>
	/// Creates an entry with count 0 and completed false on first lookup, so it never returns null.
	/// </summary>
	public DailyData GetDailyData(int uid)
	{
		if(!m_dailyData.ContainsKey(uid))
		{
			DailyData dailyData = new DailyData(uid, 0, false);
			
			m_dailyData.Add(uid, dailyData);

			return dailyData;
		}
		
		return m_dailyData[uid];
	}
	
	public int GetDailyListCount()
	{
		return m_dailyData.Count;
	}

	/// <summary>
	/// Counts the quests that can be claimed: active == 1, count reached and not yet completed.
	/// Calling GetDailyData here adds an entry for every table row.
	/// </summary>
	public int GetDailyRewardStateListCount()
	{
		int returnValue = 0;
		List<DailyTableData> dailyTableDatas = MgrTable.GetList<DailyTableData>();
		foreach(DailyTableData dailyTableData in dailyTableDatas)
		{
			DailyData dailyData = GetDailyData(dailyTableData.uid);
			
			if(!dailyData.completed && dailyData.count >= dailyTableData.count && dailyTableData.active == 1)
			{
				returnValue++;
			}
		}
		return returnValue;
	}

	public void SendTicket(string targetFacebookId, Action complete)
    {
        Action<JsonData> success = delegate(JsonData data)
        {
            complete();
        };

		ServerProcess.instance.SendTicket(targetFacebookId, success);
    }

	public void SendInvite(string targetFacebookId, Action complete)
	{
        Action<JsonData> success = delegate(JsonData data)
        {
		    // The server returns the new ticket total after an invite.
		    m_ticket = (int)data["ticket"];
		    complete();
        };

		ServerProcess.instance.SendInvite(targetFacebookId, success);
	}

	/// <summary>
	/// Hands the server's "rewardGold" to the caller without changing any local money.
	/// </summary>
	public void SendLevelUp(int level, Action<int> complete)
	{
		Action<JsonData> success = delegate(JsonData data)
		{
			int addCash = (int)data["rewardGold"];
			complete(addCash);
		};
		
		ServerProcess.instance.SendLevelUp(level, success);
	}

	/// <summary>
	/// Picks a route in order. With billing ignored or a TEST build, or on the Windows editor or
	/// web player, it uses the editor endpoint. On Android and iPhone it runs a native purchase
	/// first and has the server check the result. On any other platform nothing is sent and no
	/// callback runs.
	/// </summary>
	public void SendPurchasePackage(string serial, string serial_grp, float price, int addCash, int addDollor, int addCoupon, string sku, Action complete, Action fail, int isPopup)
	{

        Action successSyncMoney = delegate()
		{
            raceHintCount = 0;
			complete();
		};

        Action<JsonData> success = delegate(JsonData data)
        {
            // "addPoint" is optional in the response. Cash and ticket totals are always read from
            // it.
            if (data.Keys.Contains("addPoint"))
			{
                long addMoney = long.Parse(data["addPoint"].ToString());
                SetMoney(addMoney);
            }

            mCash = (int)data["cash"];
            m_ticket = (int)data["ticket"];

            SyncMoneyData(successSyncMoney);
            RootBase.GetRoot.Notify(NOTIFICATION_TYPE.RoulletMenuAni);
            
        };

        Action<string> successGoogleplayPurchase = delegate(string data)
        {
            if(GameDebug.BILLING_LOG) { Debug.Log("########## SendPurchasePackage successGoogleplayPurchase: " + data); }
            // The native result is split on a fixed separator, and parts 1 and 2 go to the server,
            // so it must have at least three parts. Part 1 is split again on "," and then ":" to
            // get the value passed to the event log.
            string[] strs_data = data.Split(new string[] { "!@#$^^!@#$" }, StringSplitOptions.None);

            ServerProcess.instance.SendPurchasePackageGooglePlay(sku, strs_data[1], strs_data[2], success);

			// Counts successful Android purchases in plain prefs; the count goes to the event log.
			int iapCount = PlayerPrefs.GetInt("iap");
			iapCount++;
			PlayerPrefs.SetInt("iap", iapCount);

			string spot = string.Empty;
			if(isPopup == 1)
			{
				spot = "iam_popup";
			}
			else
			{
				spot = "iam_shop";
			}
			
			string[] strs_1 = strs_data[1].Split(new string[]{","}, StringSplitOptions.None);
			string[] strs_2 = strs_1[0].Split(new string[]{":"}, StringSplitOptions.None);
			
			SwayEventLogManager.instance.iap(addCash, addDollor, addCoupon, price, sku, strs_2[1], spot, serial, serial_grp, iapCount);
        };

		Action<string> successIphonePurchase = delegate(string data)
        {
            if(GameDebug.BILLING_LOG) { Debug.Log("########## SendPurchasePackage successIphonePurchase: " + data); }
			ServerProcess.instance.SendPurchasePackageIPhone(sku, data, success);
        };

        if (GameDebug.IGNORE_BILLING || GameDebug.BUILD == Build.TEST)
        {
            ServerProcess.instance.SendPurchasePackageEditor(sku, success);
        }
        else if (Application.platform == RuntimePlatform.WindowsEditor || Application.platform == RuntimePlatform.WindowsWebPlayer)
        {
            ServerProcess.instance.SendPurchasePackageEditor(sku, success);
        }
		else if(Application.platform == RuntimePlatform.Android)
		{

			PurchaseAndroidInApp(sku, successGoogleplayPurchase, fail);
		}
		else if(Application.platform == RuntimePlatform.IPhonePlayer)
		{
            PurchaseIPhoneInApp(sku, successIphonePurchase, fail);
		}


	}

	/// <summary>
	/// productType 1 goes straight to SendPurchasePoint on every platform, and its response adds
	/// "addPoint" money and sets cash. productType 0 follows the same billing route as
	/// SendPurchasePackage. Other product types send nothing.
	/// </summary>
	public void SendPurchase(ShopTableData shopTableData, Action complete, Action fail)
	{
        Action successSyncMoney = delegate()
        {
            raceHintCount = 0;
            complete();
		};
        
        Action<JsonData> success = delegate(JsonData data)
		{
            if (shopTableData.productType == 1)
            {
                long addMoney = long.Parse(data["addPoint"].ToString());
                SetMoney(addMoney);
                mCash = (int)data["cash"];
            }
            else if (shopTableData.productType == 0)
            {
                mCash = (int)data["cash"];
            }
            SyncMoneyData(successSyncMoney);
            RootBase.GetRoot.Notify(NOTIFICATION_TYPE.RoulletMenuAni);
		};
		
		Action<string> successGoogleplayPurchase = delegate(string data)
		{
            if(GameDebug.BILLING_LOG) { Debug.Log("########## SendPurchase successGoogleplayPurchase: " + data); }
			string[] strs_data = data.Split(new string[]{"!@#$^^!@#$"}, StringSplitOptions.None);

			ServerProcess.instance.SendPurchaseCashGooglePlay(shopTableData.uid, strs_data[1], strs_data[2], success);

			string[] strs_1 = strs_data[1].Split(new string[]{","}, StringSplitOptions.None);
			string[] strs_2 = strs_1[0].Split(new string[]{":"}, StringSplitOptions.None);

			int iapCount = PlayerPrefs.GetInt("iap");
			iapCount++;
			PlayerPrefs.SetInt("iap", iapCount);
			
			SwayEventLogManager.instance.iap(shopTableData.productAmount, 0, 0, shopTableData.price, shopTableData.googlePlayProduct, strs_2[1], "shop", string.Empty, string.Empty, iapCount);

		};

		Action<string> successIPhonePurchase = delegate(string data)
		{
            if(GameDebug.BILLING_LOG) { Debug.Log("########## SendPurchase successIphonePurchase: " + data); }
			ServerProcess.instance.SendPurchaseCashIPhone(shopTableData.uid, data, success);
		};

		
		if(shopTableData.productType == 1)
		{
			ServerProcess.instance.SendPurchasePoint(shopTableData.uid, success);
		}
		else if(shopTableData.productType == 0)
		{
			if(GameDebug.IGNORE_BILLING || GameDebug.BUILD == Build.TEST)
			{
				ServerProcess.instance.SendPurchaseCashIEditor(shopTableData.uid, success);
			}
			else if(Application.platform == RuntimePlatform.WindowsEditor || Application.platform == RuntimePlatform.WindowsWebPlayer)
            {
                ServerProcess.instance.SendPurchaseCashIEditor(shopTableData.uid, success);
            }
			else if(Application.platform == RuntimePlatform.Android)
			{
                PurchaseAndroidInApp(shopTableData.googlePlayProduct, successGoogleplayPurchase, fail);
			}
			else if(Application.platform == RuntimePlatform.IPhonePlayer)
			{
                PurchaseIPhoneInApp(shopTableData.iphoneProduct, successIPhonePurchase, fail);		
			}
		}
	}

    /// <summary>
    /// Wraps fail so the native error text is only logged before the caller's fail runs.
    /// </summary>
    public void PurchaseAndroidInApp(string sku, Action<string> complete, Action fail)
    {
        Action<string> errorPurchase = delegate(string error)
        {
            if (GameDebug.BILLING_LOG) { Debug.Log("########## PurchaseAndroidInApp errorPurchase: " + error); }
            fail();
        };

        if (GameDebug.BILLING_LOG) { Debug.Log("########## PurchaseAndroidInApp Start: " + sku); }

        NativeManager.Instance.Purchase(sku, complete, errorPurchase);
    }

    public void PurchaseIPhoneInApp(string sku, Action<string> complete, Action fail)
    {
        Action<string> errorPurchase = delegate(string error)
        {
            if (GameDebug.BILLING_LOG) { Debug.Log("########## PurchaseIPhoneInApp errorPurchase: " + error); }
            fail();
        };

        if (GameDebug.BILLING_LOG) { Debug.Log("########## PurchaseAndroidInAPP Start: " + sku); }

        NativeManager.Instance.Purchase(sku, complete, errorPurchase);
    }
	
	/// <summary>
	/// Applies due race rewards first, which can add to SyncAddMoney through SetMoney. A request is
	/// sent when essential is true, the money delta is nonzero or the exp delta is above zero.
	/// </summary>
	public void SyncMoneyData(Action complete, bool essential = false)
	{
        ApplyRaceReward();

        if (essential || SyncAddMoney != 0 || SyncAddExp > 0)
		{
			// The values are copied before sending. On success the sent amounts are subtracted
			// rather than zeroed, so gains made while the request is pending stay queued. Example:
			// 100 is sent, SetMoney(20) runs meanwhile, giving 120, and 20 remains after success.
			long sendSyncMoney = SyncMoney;
			long sendSyncAddMoney = SyncAddMoney;
			float sendSyncAddExp = SyncAddExp;
			
			Action<JsonData> success = delegate(JsonData data)
			{
				SyncGameLog(null);
				
				SyncAddMoney += sendSyncAddMoney * -1;
				SyncAddExp += sendSyncAddExp * -1;
                
                if (complete != null)
				    complete();
			};
			
			ServerProcess.instance.SyncMoneyData(sendSyncAddMoney, sendSyncMoney, sendSyncAddExp,classIndex, success);
		}
        else
        {

            // With nothing to send, complete runs at once without a request.
            if (complete != null)
                complete();
        }
	}

	/// <summary>
	/// The count is stored only when the server reports more than zero. Outside LOBBY and GAME no
	/// request is made and complete never runs.
	/// </summary>
	public void SyncNewMailCount(Action complete = null)
	{
		Action<JsonData> success = delegate(JsonData data)
		{
			int newCount = (int)data["new"];
			
			if(newCount > 0)
			{
				newMailCount = newCount;
			}

            RootData.instance.m_RootView.Notify(NOTIFICATION_TYPE.UpdateMenuInfo);

            if (complete != null)
                complete();
            
		};

        if (RootData.instance.m_currentScene == Scene.LOBBY || RootData.instance.m_currentScene == Scene.GAME)
        {
		    ServerProcess.instance.SyncNewMailCount(success);
        }
	}

	/// <summary>
	/// Sends the game log with mode 0, while the tutorial variant below sends mode 1. The log is
	/// deleted only after the server confirms.
	/// </summary>
	public void SyncGameLog(Action complete)
	{		
		Action<JsonData> success = delegate(JsonData data)
		{
			GameLogManager.instance.deleteGameLog();

            if (complete != null)
				complete();
        };

		ServerProcess.instance.SendGameLog(GameLogManager.instance.data, success, 0);
	}

    public void SyncGameLogToutorial(Action complete)
    {
        Action<JsonData> success = delegate(JsonData data)
        {
            GameLogManager.instance.deleteGameLog();

            if (complete != null)
                complete();
        };

        ServerProcess.instance.SendGameLog(GameLogManager.instance.data, success, 1);
    }

	/// <summary>
	/// Replaces the whole mail list. Any unread mail sets newMailCount to -1, and a null response
	/// leaves the list empty.
	/// </summary>
	public void LoadAllMailData(Action complete)
	{
		Action<JsonData> success = delegate(JsonData data)
		{
			m_listMailData.Clear();

            if (data != null)
            {
                for (int i = 0; i < data.Count; i++)
                {
                    JsonData mailData = data[i];

                    MailData newData = new MailData();
                    newData.SetJson(mailData);

                    if (newData.read == 0)
                    {
                        newMailCount = -1;
                    }

                    m_listMailData.Add(newData);
                }
            }

			complete();
		};
		
		ServerProcess.instance.LoadAllMailData(success);
	}
	
	/// <summary>
	/// Adds new mail to the current list and resets the unread count to 0.
	/// </summary>
	public void LoadNewMailData(Action complete)
	{
		Action<JsonData> success = delegate(JsonData data)
		{
            if (data != null)
            {
                for (int i = 0; i < data.Count; i++)
                {
                    JsonData mailData = data[i];

                    MailData newData = new MailData();
                    newData.SetJson(mailData);

                    m_listMailData.Add(newData);
                }
            }
			
			newMailCount = 0;
			
			complete();
		};
		
		ServerProcess.instance.LoadNewMailData(success);
	}
	
	public void SendAcceptMail(long mailIndex, Action complete)
	{
		Action successSyncMoney = delegate()
		{
			complete();
		};
		
		Action<JsonData> success = delegate(JsonData data)
		{
			MailData acceptedMail = null;
			// Finds the last mail whose idx matches, removes it, and then applies the returned
			// gold, cash and tickets before syncing.
			foreach(MailData mailData in m_listMailData)
			{
				if(mailData.idx == mailIndex)
				{
					acceptedMail = mailData;
				}
			}
			m_listMailData.Remove(acceptedMail);
			
			int addMoney = (int)data["addGold"];
			
			SetMoney(addMoney);
			
			mCash = (int)data["cash"];
			m_ticket = (int)data["ticket"];

			SyncMoneyData(successSyncMoney);
            RootBase.GetRoot.Notify(NOTIFICATION_TYPE.RoulletMenuAni);
			
		};
		
		ServerProcess.instance.SendAcceptMail(mailIndex, success);
	}

	private static Action<JsonData> ix;

    private Action m_delLoginFacebook;
    private Action m_delLoadFacebook;
    private Action m_delErrorFacebook;
    /// <summary>
    /// The error callback is stored first. The first call initialises the SDK and keeps complete
    /// for FacebookInitFinished; later calls go straight to login.
    /// </summary>
    public void StartLoginFacebook(Action complete, Action error)
    {
        if(GameDebug.LOG) { Debug.Log("#FACEBOOK UserData StartLoginFacebook"); }
        m_delErrorFacebook = error;

        if (!m_isFacebookInitialized)
        {
            m_delLoginFacebook = complete;
            FB.Init(FacebookInitFinished);
        }
        else
        {
            LoginFacebook(complete, error);
        }
    }

    private bool m_isFacebookInitialized = false;
    private void FacebookInitFinished()
    {
        if(GameDebug.LOG) { Debug.Log("#FACEBOOK UserData FacebookInitFinished"); }

        m_isFacebookInitialized = true;
        LoginFacebook(m_delLoginFacebook, m_delErrorFacebook);
    }

    /// <summary>
    /// Asks for email, publish and friends permissions when not logged in. A failure calls the
    /// stored m_delErrorFacebook.
    /// </summary>
    private void LoginFacebook(Action complete, Action error)
    {
        if(GameDebug.LOG) { Debug.Log("#FACEBOOK UserData LoginFacebook"); }

        if (!FB.IsLoggedIn)
        {
            FB.Login("email,publish_actions,user_friends", delegate(FBResult result)
            {
                if (!FB.IsLoggedIn || !string.IsNullOrEmpty(result.Error))
                {
                    m_delErrorFacebook();
                    Debug.LogWarning("Facebook Login Failed");
                }
                else
                {
                    LoadFacebookData(complete, error);
                }
            });
        }
        else
        {
            LoadFacebookData(complete, error);
        }
    }

    /// <summary>
    /// Callbacks are kept in fields because the Graph API callbacks receive only an FBResult.
    /// </summary>
    public void LoadFacebookData(Action complete, Action error)
    {
        if(GameDebug.LOG) { Debug.Log("#FACEBOOK UserData LoadFacebookData"); }

        m_delErrorFacebook = error;

        m_delLoadFacebook = complete;
        LoadFriendData();
	}

    private void LoadFriendData()
    {
        // Asks for up to 100 friends and 100 invitable friends, each with name, id and a 32x32
        // picture.
        FB.API("/me?fields=id,name,friends.limit(100).fields(name,id,picture.width(32).height(32)),invitable_friends.limit(100).fields(name,id,picture.width(32).height(32))", HttpMethod.GET, CallbackFriendData);
    }

    private void CallbackFriendData(FBResult result)
    { 
        // On error, runs the stored error callback and stops the chain.
        if (!string.IsNullOrEmpty(result.Error))
        {
            m_delErrorFacebook();
            Debug.Log("#FACEBOOK CallbackFriendData error: " + result.Error.ToString());
            return;
        }
        else
        { 
            if(GameDebug.LOG) { Debug.Log("#FACEBOOK UserData CallbackFriendData " + result.Text); }
        }

        JsonData data = JsonMapper.ToObject(result.Text);
        
        m_listFriendDatas.Clear();
        m_listInviteDatas.Clear();

        // A missing "friends" or "invitable_friends" key gives an empty list. After success the
        // chain moves on to LoadMyData.
        if (data.Keys.Contains("friends"))
        {
            m_listFriendDatas = LitJson.JsonMapper.ToObject<List<FacebookUserData>>(data["friends"]["data"].ToJson());
        }
        else
        {
            m_listFriendDatas = new List<FacebookUserData>();
        }

        if (data.Keys.Contains("invitable_friends"))
        {
            m_listInviteDatas = LitJson.JsonMapper.ToObject<List<FacebookUserData>>(data["invitable_friends"]["data"].ToJson());
        }
        else
        {
            m_listInviteDatas = new List<FacebookUserData>();
        }

        LoadMyData();
    }

    private void LoadMyData()
    {
        FB.API("/me?fields=id,name,picture,locale,link", HttpMethod.GET, CallbackMyData);
    }

    private void CallbackMyData(FBResult result)
    { 
        if (!string.IsNullOrEmpty(result.Error))
        {
            m_delErrorFacebook();
            Debug.Log("#FACEBOOK CallbackMyData error: " + result.Error.ToString());
            return;
        }
        else
        {
            if (GameDebug.LOG) { Debug.Log("#FACEBOOK UserData CallbackMyData " + result.Text); }
        }

        JsonData data = JsonMapper.ToObject(result.Text);

        // Sets mNickname from the profile name and then finishes the chain.
        mNickname = (string)data["name"];

		LoadFacebookDataFinished();
    }

    private void LoadFacebookDataFinished()
    {
        if(GameDebug.LOG) { Debug.Log("#FACEBOOK UserData LoadFacebookDataFinished"); }

        // Runs the stored completion once and clears both stored completions. A second finish
        // without a new LoadFacebookData only logs an error.
        if (m_delLoadFacebook != null)
        {
            m_delLoadFacebook();
            m_delLoadFacebook = null;
            m_delLoginFacebook = null;
        }
        else
        {
            if(GameDebug.LOG) { Debug.Log("#FACEBOOK UserData LoadFacebookDataFinished delegate null Error"); }
            Debug.LogError("delegate is null!!!");
        }
    }
	
	public void LoadUserKey(Action complete)
	{	
		Action<JsonData> success = delegate(JsonData data)
		{
			mUserKey = (string)data["key"];
			
			complete();
		};
		
		ServerProcess.instance.LoadUserKey(success);
	}
	
	public void SendJoin(Action complete)
	{	
		Action<JsonData> success = delegate(JsonData data)
		{
			// Wipes all local data before applying the new profile, so nothing from an earlier
			// account remains.
			RemoveAllLocalData();
			SetUserData(data);
		
			complete();
		};
		
		ServerProcess.instance.SendJoin(success);
	}
	
    public void SendLogin(Action complete)
	{
		Action<JsonData> success = delegate(JsonData data)
		{
            // When the server sets "resetDayQuest" to 1, daily counts and invite times are cleared
            // both in memory and in prefs.
            if((int)data["resetDayQuest"] == 1)
            {
			    EncryptedPlayerPrefs.DeleteKey(LOCAL_DAILY_DATAS);
			    m_dailyData.Clear();

				EncryptedPlayerPrefs.DeleteKey(LOCAL_INVITE_TIME);
                m_dicInviteTime.Clear();                
            }

			// Drops bets whose end date is earlier than the current server time before the profile
			// is applied.
			RemoveBettingData(RootData.instance.ServerTime);

			SetUserData(data);
			
			SwayEventLogManager.instance.login();
			
			complete();
		};
		
		ServerProcess.instance.SendLogin(success);
	}
	
	public void SendLinkFacebook(Action<bool> complete)
	{	
		// The guest id is read before the request. The success delegate then stores the live
		// Facebook id.
		string guestId = EncryptedPlayerPrefs.GetString(LOCAL_GUEST_ID, string.Empty);
		
		Action<JsonData> success = delegate(JsonData data)
		{
			FacebookId = FB.UserId;
			
			bool isFirst = (int)data["isFirst"] == 1;
			
			// isFirst false means an existing account. Local encrypted and sync data are dropped
			// so the server's values take over. complete receives isFirst.
			if(isFirst == false)
			{
				RemoveEncryptLocalData();
				RemoveEncryptSyncData();
				
				SwayEventLogManager.instance.reg_returning_user();
			}
			else
			{
				SwayEventLogManager.instance.reg_new_user();
			}

			SetUserData(data);
			
			complete(isFirst);
		};
		
		ServerProcess.instance.SendLinkFacebook(guestId, FB.UserId, mLocale, success);
	}

	public void SendAddFriends(Action complete)
	{
		// Only Facebook ids not already reported are sent. They are recorded and stored after
		// success. If none are new, complete runs with no request.
		List<string> newFriends = new List<string>();
		foreach(FacebookUserData data in m_listFriendDatas)
		{
			if(!m_listFriendUid.Contains(data.id))
			{
				newFriends.Add(data.id);
			}
		}

		Action<JsonData> success = delegate(JsonData data)
		{
			m_listFriendUid.AddRange(newFriends);
			EncryptedPlayerPrefs.SetString(LOCAL_FRIENDS_UID, JsonMapper.ToJson(m_listFriendUid));
			
			complete();
		};

		if(newFriends.Count > 0)
        {
		    ServerProcess.instance.SendAddFriends(newFriends, success);
        }
        else
        {
            complete();
        }
	}
	
	private void SetUserData(JsonData data)
	{
		// "point" is parsed through ToString so a number of any JSON integer size is read as a
		// long.
		mMoney = long.Parse(data["point"].ToString());
		mCash = (int)data["cash"];
		m_ticket = (int)data["ticket"];

        refillCount = (int)data["rechargeCount"];
        raceHintCount = (int)data["raceHintCount"];

		// "exp" and "gt_id" are optional. "roomClass" can only raise classIndex, never lower it.
		if(data.Keys.Contains("exp"))
		{
			mExp = double.Parse(data["exp"].ToString());
		}
		
		if(data.Keys.Contains("gt_id"))
		{
			GuestId = (string)data["gt_id"];
		}

		if(data.Keys.Contains("roomClass"))
		{
			int serverClass = (int)data["roomClass"];
	
			if(serverClass > classIndex)
			{
				classIndex = (int)data["roomClass"];		
			}
		}
	}
	
	public void CashGacha(Action<int> complete)
	{
		// The server returns the new cash total and a "cell" value, which is passed to complete if
		// complete is set.
		Action<JsonData> success = delegate(JsonData data)
		{			
			mCash = (int)data["cash"];
			
			if(complete != null)
				complete((int)data["cell"]);


            RootBase.GetRoot.Notify(NOTIFICATION_TYPE.RoulletMenuAni);

		};

		ServerProcess.instance.CashGacha(success);
	}
	
	public void TicketGacha(int useCount, Action<int> complete)
	{		
		// Same as CashGacha, but spends useCount tickets and stores the returned ticket total.
		Action<JsonData> success = delegate(JsonData data)
		{			
			m_ticket = (int)data["ticket"];
			
			if(complete != null)
				complete((int)data["cell"]);


            RootBase.GetRoot.Notify(NOTIFICATION_TYPE.RoulletMenuAni);

		};
		
		ServerProcess.instance.TicketGacha(useCount, success);
	}
	
	public void GetRewardTicket(Action complete, int count = 1)
	{		
		Action<JsonData> success = delegate(JsonData data)
		{			
			m_ticket = (int)data["ticket"];
			
			if(complete != null)
				complete();


            RootData.instance.m_RootView.Notify(NOTIFICATION_TYPE.RoulletMenuAni);

		};
		
		ServerProcess.instance.GetRewardTicket(success, count);
	}

    public void LoadAttendanceData(Action<int, int, int, int> complete)
    {		
		Action<JsonData> success = delegate(JsonData data)
		{		
			// Reads the "attendance7" and "attendance28" idx and time values and passes them to
			// the caller without storing them.
			int week_nextIndex = (int)data["attendance7"]["idx"];
			int week_attendTime = (int)data["attendance7"]["time"];
			int month_nextIndex = (int)data["attendance28"]["idx"];
			int month_attendTime = (int)data["attendance28"]["time"];

			complete(week_nextIndex, week_attendTime, month_nextIndex, month_attendTime);
		};
		
        ServerProcess.instance.LoadAttendanceData(success);
    }
	
	public void SendAttendanceData(bool isAttendWeek, int weekIndex, int weekTime, bool isAttendMonth, int monthIndex, int monthTime, Action complete)
	{		
		Action<JsonData> success = delegate(JsonData data)
		{		
			complete();
		};
		
		ServerProcess.instance.SendAttendanceData(isAttendWeek, weekIndex, weekTime, isAttendMonth, monthIndex, monthTime, success);
	}
	
	public void SendUpdateRefillCount(Action complete)
	{
		Action<JsonData> successRefillCount = delegate(JsonData data)
		{
            instance.refillCount = (int)data["rechargeCount"];
			complete();
		};

        // Syncs money first, then sends the refill update with 1 and stores the returned
        // "rechargeCount".
        Action success = delegate()
        {
            ServerProcess.instance.sendUpdateRefillCount(1, successRefillCount);
        };

        SyncMoneyData(success);
	}

	public void SendUpdateHintCount(Action<bool> complete)
	{
		Action<JsonData> success = delegate(JsonData data)
		{
			instance.raceHintCount = (int)data["raceHintCount"];

            if (complete != null)
			    complete(true);

		};
		
        ServerProcess.instance.sendUpdateHintCount(success);
	}
	
	public void GetCanRewardTime(Action complete)
	{
		Action<JsonData> success = delegate(JsonData data)
		{
            // Stores both recharge times from the response; complete is optional.
            instance.coinRewardTime = (int)data["normalTimeRecharge"];
            instance.megaRewardTime = (int)data["megaTimeRecharge"];

            if (complete != null)
                complete();

		};

        ServerProcess.instance.getCanReciveTime(success);
	}
	
	public void SendReciveCoinReward(Action<double> complete)
	{		
		Action<JsonData> success = delegate(JsonData data)
		{
            // Passes the current server time to the caller after storing the new normal recharge
            // time.
            instance.coinRewardTime = (int)data["normalTimeRecharge"];

            if (complete != null)
                complete(RootData.instance.ServerTime);
		};
		
        ServerProcess.instance.sendReciveCoinReward(success);
	}
	
	public void SendReciveMegaReward(Action complete)
	{		
		Action<JsonData> success = delegate(JsonData data)
		{
            instance.megaRewardTime = (int)data["megaTimeRecharge"];
            complete();
		};
		
        ServerProcess.instance.sendReciveMegaReward(success);
	}
}
