/*
 * Keeps the game's shared runtime state in one persistent Unity singleton: race, rank, notice and
 * event data from the server, a clock kept in step with the server, a texture cache in memory and
 * on disk, and balance values written into the loaded tables. Most Load methods send a request
 * through ServerProcess, replace the matching fields in its callback, and only then call the
 * caller's completion action, so new data is visible once that action runs. DataInit must run
 * first, because it registers the MgrTable tables that GetLevelTable and the balance handlers
 * index into. Race selection, tutorial end dates, getToday and the jackpot amount all read
 * ServerTime, which is the server base from InitServerTimes plus the RealTime elapsed since then.
 * Race lists get their triple dividend tables computed as soon as they are loaded.
 */
using UnityEngine;
using System;
using System.IO;
using System.Collections;
using System.Collections.Generic;
using LitJson;

/// <summary>
/// Any scene can reach this component through the static instance property, and it survives scene
/// loads once Start has run.
/// </summary>
public class RootData : MonoBehaviour
{
    public Scene m_currentScene;
    public RootEntry m_RootEntry;
    public RootView m_RootView;
    /// <summary>
    /// Cached by the instance getter; it stays null until the first access looks the component up
    /// or creates one.
    /// </summary>
    private static RootData s_Instance = null;
	public BettingState m_BettingState;
	public SimulationState m_SimulationState;
    /// <summary>
    /// Filled from the TutorialRaceData text asset in LoadTableData; GetTutorialRaceData changes
    /// its entries in place.
    /// </summary>
    public List<RaceData> m_listTutorialRaceData = new List<RaceData>();
    /// <summary>
    /// Set to null while a race reload is pending, so readers such as GetNowRaceData and
    /// GetRaceData check for null before looping.
    /// </summary>
    public List<RaceData> m_listRaceData = new List<RaceData>();
    public List<RankData> m_listRankData = new List<RankData>();
    public List<FriendRankData> m_listFriendRankData = new List<FriendRankData>();
    public List<NoticeData> m_listNoticeData = new List<NoticeData>();
    public EventData m_eventData = new EventData();

	public MyRankData m_myRankData = null;
	public MyRankData m_myFriendRankData = null;

    /// <summary>
    /// Default value returned by AD_INTERVAL until a balance response with an adTime section
    /// replaces it.
    /// </summary>
    public int m_AdEnableSecond = 1200;

    public bool m_isServerProcess = false;
    public bool m_isServerLoginProcess = false;
    public bool m_isFacebookLoginProcess = false;
    public bool m_isBillingProcess = false;
    public bool m_isAdProcess = false;
    public bool m_hasFacebookReward = false;
    public bool m_slotIsPlaying = false;
    public bool m_baccaratIsPlaying = false;
    public bool m_bingoIsPlaying = false;
    public bool m_videopokerIsPlaying = false;
    public bool m_isDataInit = false;

    public bool isLobbyRoom = true;

    /// <summary>
    /// Memory side of the texture cache, keyed by the same string that names the file under
    /// GetCacheFilePath; a key can map to null.
    /// </summary>
    public Dictionary<string, Texture> m_dicTextureCache = new Dictionary<string, Texture>();

    public AsyncOperation m_AsyncOperation = null;

    public int m_currentClassType = 0;

    public RaceData m_CurrentRaceData;
    public float m_fSimulStartTime;

    /// <summary>
    /// Lazy lookup: the first access searches the loaded scenes, and if no RootData exists it
    /// builds a new GameObject to hold one, so the getter never returns null.
    /// </summary>
    public static RootData instance
    {
        get
        {
            if (s_Instance == null)
            {
                s_Instance = FindObjectOfType(typeof(RootData)) as RootData;
            }

            // This branch runs only when the scene has no RootData; the new object is not kept
            // across scene loads until its Start has run.
            if (s_Instance == null)
            {
                GameObject go = new GameObject("RootData");
                s_Instance = go.AddComponent(typeof(RootData)) as RootData;
            }

            return s_Instance;
        }
    }

    private void Start()
    {
        // Marks the object as not destroyed when a new scene loads, so the data and the cached
        // instance stay valid across scene changes.
        DontDestroyOnLoad(this);
    }

    /// <summary>
    /// Sends the alert to the entry screen's view while m_currentScene is ENTRY and to the main
    /// view otherwise, so the matching view reference must be set for the current scene.
    /// </summary>
    public void ShowAlert(string title, string message, AlertButtonType buttonType, Action confirm = null, Action cancel = null)
    {
        if (m_currentScene == Scene.ENTRY)
        {
            m_RootEntry.ShowAlert(title, message, buttonType, confirm, cancel);
        }
        else
        {
            m_RootView.ShowAlert(title, message, buttonType, confirm, cancel);
        }
    }

    /// <summary>
    /// Builds "ver.SEASON.VERSION.NUM" and adds "_t" plus the test number only in TEST builds, e.g.
    /// season 2, version 3, num 5, test 1 gives "ver.2.3.5_t1".
    /// </summary>
    public string GetVersion()
    {
        if(GameDebug.BUILD == Build.TEST)
            return "ver."+GameDebug.CLIENT_SEASON+"."+GameDebug.CLIENT_VERSION+"."+GameDebug.CLIENT_VERSION_NUM + "_t" + GameDebug.CLIENT_VERSION_TEST_NUM;
        else
            return "ver."+GameDebug.CLIENT_SEASON+"."+GameDebug.CLIENT_VERSION+"."+GameDebug.CLIENT_VERSION_NUM;
    }

    /// <summary>
    /// Returns "#" then the user's locale, an underscore and the language, read from UserData as
    /// they are at call time.
    /// </summary>
    public string GetLocaleInfo()
    {
        return "#"+UserData.instance.mLocale+"_"+UserData.instance.mLanguage;        
    }

    public void GoMarket()
    {
        Application.OpenURL(GameDebug.GOOGLEPLAY_URL);
    }

    public int AD_INTERVAL
    {
        get
        {
            return m_AdEnableSecond;
        }
    }

    /// <summary>
    /// Returns the current server day as yyyyMMdd in the device's local time zone, which can differ
    /// from the UTC date near midnight.
    /// </summary>
    public string getToday()
    {
        // The epoch is turned into local time first and the server seconds are added afterwards,
        // so the result carries the local offset, unlike ParseDateTime.
        DateTime date = new DateTime(1970, 1, 1, 0, 0, 0, 0).ToLocalTime();
        return date.AddSeconds(instance.ServerTime).ToString("yyyyMMdd");
    }

    /// <summary>
    /// Finds the level table entry for an experience total; it returns null when the table is empty
    /// or exp is below every entry's threshold.
    /// </summary>
    public LevelTableData GetLevelTable(double exp)
    {
        List<LevelTableData> list = MgrTable.GetList<LevelTableData>();

        // Scans from the last entry backwards and returns the first one whose threshold is met.
        // With entries {exp 100, requireExp 100} and {exp 250, requireExp 150}, the thresholds are
        // 0 and 100, so exp 120 returns the second entry.
        for (int i = list.Count - 1; i >= 0; i--)
        {
            if (exp >= list[i].exp - list[i].requireExp)
            {
                return list[i];
            }
        }

        return null;
    }

    /// <summary>
    /// Reports the server's season and app version to complete; the season falls back to the
    /// client's own value when the response has no appSeason key.
    /// </summary>
    public void LoadAppVersion(Action<string, string> complete)
    {
        Action<JsonData> action = delegate(JsonData result)
        {
            string season = GameDebug.CLIENT_SEASON;
            if (result.Keys.Contains("appSeason"))
                season = (string)result["appSeason"];
            // appVer is read without a key check, so the response has to contain it.
            complete(season, (string)result["appVer"]);
        };

        ServerProcess.instance.LoadAppVersion(action);
    }

    /// <summary>
    /// Replaces the notice list from the response, then loads each notice's image before calling
    /// complete.
    /// </summary>
    public void LoadNotice(Action complete)
    {
        Action<JsonData> action = delegate(JsonData result)
        {
            m_listNoticeData = JsonMapper.ToObject<List<NoticeData>>(result["notices"].ToJson());
            StartCoroutine(IEnumLoadNotice(complete));

        };

        ServerProcess.instance.LoadNotice(action);
    }

    /// <summary>
    /// Sets each notice's texture in list order and calls complete once every notice has been
    /// handled; an empty or null list completes at once.
    /// </summary>
    private IEnumerator IEnumLoadNotice(Action complete)
    {
        if(m_listNoticeData == null || m_listNoticeData.Count <= 0)
        {
            complete();
            yield break;
        }

        int loadedCount = 0;

        // loadedCount picks the notice that receives the texture and also decides when complete
        // fires. This works because each load is awaited before the next starts and each one calls
        // back once; if a callback never arrives, complete is never called.
        Action<Texture2D> loadedTexture = delegate(Texture2D texture)
        {
            m_listNoticeData[loadedCount].texture = texture;
            loadedCount++;
            
            if (loadedCount >= m_listNoticeData.Count)
            {
                complete();
            }
        };

        foreach (NoticeData data in m_listNoticeData)
        {
            // A notice whose image URL already exists as a PlayerPrefs key gets a null texture
            // with no download, but it still counts toward completion.
            if(PlayerPrefs.HasKey(data.imageUrl))
            {
                loadedTexture(null);
                continue;
            } else {
                // Yielding on the nested coroutine makes the downloads run one after another,
                // which keeps the callback order the same as the list order.
                yield return StartCoroutine(ServerProcess.instance.sendLoadTexture(data.imageUrl, loadedTexture, string.Empty, false));
            }            
        }
    }

    /// <summary>
    /// Replaces m_eventData with the whole response mapped to EventData, then calls complete.
    /// </summary>
    public void LoadEvent(Action complete)
    {
        Action<JsonData> action = delegate(JsonData result)
        {
            m_eventData = JsonMapper.ToObject<EventData>(result.ToJson());
            complete();
        };

        ServerProcess.instance.LoadEvent(action);
    }

	/// <summary>
	/// Loads the global ranking list and the player's own entry from the response's "rank" and "me"
	/// keys. Neither key is checked first.
	/// </summary>
	public void LoadRankDatas( Action complete )
	{
		// Clears the list before the request, so until the callback runs, readers see null instead
		// of the old ranking. m_myRankData is not cleared.
		m_listRankData = null;
        Action<JsonData> action = delegate(JsonData data)
		{
            m_listRankData = JsonMapper.ToObject<List<RankData>>(data["rank"].ToJson());
            m_myRankData = JsonMapper.ToObject<MyRankData>(data["me"].ToJson());
            complete();
		};
        
		ServerProcess.instance.LoadRankDatas(action);
	}

    /// <summary>
    /// Loads the friend ranking. The fields are never left null: a missing or empty "rank" gives an
    /// empty list, and a missing or empty "me" gives a default MyRankData.
    /// </summary>
    public void LoadFriendRankDatas(Action complete)
    {
        Action<JsonData> action = delegate(JsonData data)
        {
            if (data.Keys.Contains("rank") && data["rank"].Count > 0)
                m_listFriendRankData = JsonMapper.ToObject<List<FriendRankData>>(data["rank"].ToJson());
            else
                m_listFriendRankData = new List<FriendRankData>();

            if (data.Keys.Contains("me") && data["me"].Count > 0)
                m_myFriendRankData = JsonMapper.ToObject<MyRankData>(data["me"].ToJson());
            else
                m_myFriendRankData = new MyRankData();

            complete();
        };

        ServerProcess.instance.LoadFriendRankData(action);
    }

	public void LoadRaceDatas( Action complete )
	{
		// Same as above. GetNowRaceData finds no race during this window.
		m_listRaceData = null;
        Action<JsonData> action = delegate(JsonData data ) 
		{
            // The whole response is treated as the race array, and triple dividends are computed
            // before complete runs, so callers always see triple_ filled.
            m_listRaceData = JsonMapper.ToObject<List<RaceData>>( data.ToJson() );
            SetTripleDataList(m_listRaceData);
            complete();
		};
        ServerProcess.instance.LoadRaceDataList(action);
	}

    /// <summary>
    /// Builds every three-horse combination's triple dividend from the single-win dividends, stores
    /// them in dividend.triple_[f][s][t] with f&lt;s&lt;t, and sets result.triple_ to the value for
    /// the combination that matches the top three finishers.
    /// </summary>
    public void SetTripleData(RaceData data)
    {
        // First pass: adds up all single dividends. With singles {"1":2, "2":3, "3":5} the sum is
        // 10.
        double sum = 0;
        string singleLog = string.Empty;

        foreach (KeyValuePair<string, double> item in data.dividend.single_)
        {
            sum = sum + item.Value;
            singleLog = singleLog+" no : " + item.Key + " " +item.Value + "\n";
        }

        string weightLog = string.Empty;

        // Each horse's weight is its single dividend divided by the sum, so the example gives 0.2,
        // 0.3 and 0.5, and the weights add up to 1.
        Dictionary<string, double> weight = new Dictionary<string, double>();

        // weighted mean
        foreach (KeyValuePair<string, double> item in data.dividend.single_)
        {
            double rate = item.Value / sum;
            weightLog = weightLog + "" + rate + "\n";
            weight.Add(item.Key, rate);
        }

        string tripleLog = string.Empty;

        // Replaces any triple table from an earlier call, so running this twice on the same race
        // rebuilds it and does not add duplicate keys.
        data.dividend.triple_ = new Dictionary<string, Dictionary<string, Dictionary<string, double>>>();

        // Horse numbers are taken as "1" up to the number of single entries. A combination whose
        // keys are not all present in single_ is skipped, but the outer and middle dictionaries
        // are still created, so the last f and s levels hold empty dictionaries.
        for(int f =1; f<data.dividend.single_.Count+1; f++)
        {
            data.dividend.triple_.Add(f.ToString(),  new Dictionary<string, Dictionary<string, double>>());

            for(int s=f+1; s<data.dividend.single_.Count+1; s++)
            {
                data.dividend.triple_[f.ToString()].Add(s.ToString(), new Dictionary<string, double>());

                for(int t=s+1; t<data.dividend.single_.Count+1; t++)
                {
                    if (weight.ContainsKey(f.ToString())
                        && weight.ContainsKey(s.ToString())
                        && weight.ContainsKey(t.ToString())
                        && data.dividend.single_.ContainsKey(f.ToString())
                        && data.dividend.single_.ContainsKey(s.ToString())
                        && data.dividend.single_.ContainsKey(t.ToString()))
                    {
                        // For horses 1, 2 and 3 in the example, the three singles add up to
                        // 2+3+5=10.
                        double sumThreeSingle = data.dividend.single_[f.ToString()] + data.dividend.single_[s.ToString()] + data.dividend.single_[t.ToString()];

                        // Weighted part: 2×0.2 + 3×0.3 + 5×0.5 = 3.8.
                        double sumThreeRate = (data.dividend.single_[f.ToString()] * weight[f.ToString()]) + (data.dividend.single_[s.ToString()] * weight[s.ToString()]) + (data.dividend.single_[t.ToString()] * weight[t.ToString()]);

                        double multiply = 0;

                        // The factor depends on the entry count: 1.38 for 8 horses, 1.88 for 9,
                        // and 2.38 for any other count. With 8 horses the example gives 3.8 × 10 ×
                        // 1.38 = 52.44.
                        if (data.horseEntryCount == 8)
                        {
                            multiply = sumThreeRate * sumThreeSingle * 1.38;
                        }
                        else if (data.horseEntryCount == 9)
                        {
                            multiply = sumThreeRate * sumThreeSingle * 1.88;
                        }
                        else
                        {
                            multiply = sumThreeRate * sumThreeSingle * 2.38;
                        }

                        // All six orderings of the first three ranks are checked, so the sorted
                        // combination f<s<t matches whatever order those horses finished in. This
                        // needs ranks to have at least three entries.
                        if ((f == data.result.ranks[0] && s == data.result.ranks[1] && t == data.result.ranks[2])
                            || (f == data.result.ranks[0] && s == data.result.ranks[2] && t == data.result.ranks[1])
                            || (f == data.result.ranks[1] && s == data.result.ranks[0] && t == data.result.ranks[2])
                            || (f == data.result.ranks[1] && s == data.result.ranks[2] && t == data.result.ranks[0])
                            || (f == data.result.ranks[2] && s == data.result.ranks[0] && t == data.result.ranks[1])
                            || (f == data.result.ranks[2] && s == data.result.ranks[1] && t == data.result.ranks[0]))
                        {
                            data.result.triple_ = multiply;
                        }

                        tripleLog = tripleLog + "[" + f + "][" + s + "][" + t + "]=" + multiply + " sumThreeSpecific : " + sumThreeRate + " sumThreeSingleBet: " + sumThreeSingle + "\n";

                        // Stored under string keys at all three levels, e.g.
                        // triple_["1"]["2"]["3"] = 52.44.
                        data.dividend.triple_[f.ToString()][s.ToString()].Add(t.ToString(), multiply);
                    }
                }
            }
        }

        Debug.Log("log : " + tripleLog);
    }

    /// <summary>
    /// Computes triple dividends for every race in the list; the list must not be null.
    /// </summary>
    public void SetTripleDataList(List<RaceData> datas)
    {
        foreach (RaceData data in datas)
        {
            SetTripleData(data);
        }
    }

    /// <summary>
    /// Orders key/value pairs by ascending value, in the form List.Sort takes as a Comparison.
    /// </summary>
    static int Compare(KeyValuePair<string, double> a, KeyValuePair<string, double> b)
    {
        return a.Value.CompareTo(b.Value);
    }

    /// <summary>
    /// Picks a random tutorial race and changes it in place: its end date becomes now plus the
    /// tutorial betting wait, its idx becomes 0, and it is flagged as tutorial. The same object can
    /// then be found through GetRaceData. Returns null when no tutorial data is loaded.
    /// </summary>
    public RaceData GetTutorialRaceData()
    {
        if (m_listTutorialRaceData.Count > 0)
        {
            // Random.Range with int arguments excludes the upper bound, so every index from 0 to
            // Count-1 can be chosen.
            int random = UnityEngine.Random.Range(0, m_listTutorialRaceData.Count);
            m_listTutorialRaceData[random].endDate = (int)instance.ServerTime + GameDefine.TUTORIAL_BETTING_WAIT_SECOND;
            m_listTutorialRaceData[random].idx = 0;
            m_listTutorialRaceData[random].isTutorial = true;
            return m_listTutorialRaceData[random];
        }
        else
        {
            return null;
        }
    }

    public RaceData GetNowRaceData()
    {
        RaceData returnData = null;
        // No race while LoadRaceDatas has cleared the list and its callback has not yet refilled it.
        for (int i = 0; m_listRaceData != null && i < m_listRaceData.Count; i++)
        {
            RaceData data = m_listRaceData[i];

            if (GameDebug.LOG)
            {
                Debug.Log ("##### GetNowRaceData time //"
                           + "  endDate: " + data.endDate
                           + " / ServerTime: " + instance.ServerTime);
            }

            // A race is current while ServerTime lies in [endDate - BETTING_WAIT_TIME, endDate],
            // with both ends included. For example, with endDate 1000 and a wait of 300,
            // ServerTime 700 through 1000 match. If several races match, the loop keeps the last
            // one in list order.
            if( data.endDate - GameDefine.BETTING_WAIT_TIME <= instance.ServerTime && data.endDate >= instance.ServerTime )
            {
                returnData = data;

                if (GameDebug.LOG)
                {
                    Debug.Log ("##### GetNowRaceData return //"
                               + " endDate: " + data.endDate
                               + " / ServerTime: " + instance.ServerTime);
                }
            }
        }

        return returnData;
    }

    /// <summary>
    /// Looks for an exact endDate match, first in the server races and then in the tutorial races,
    /// and returns null if neither has it.
    /// </summary>
    public RaceData GetRaceData(double endDate)
    {
        if (m_listRaceData != null)
        {
            foreach (RaceData data in m_listRaceData)
            {
                if (data.endDate == endDate)
                {
                    return data;
                }
            }
        }
        if (m_listTutorialRaceData != null)
        {
            foreach (RaceData data in m_listTutorialRaceData)
            {
                if (data.endDate == endDate)
                {
                    return data;
                }
            }
        }

        return null;
    }

    /// <summary>
    /// Matches on idx, with server races first. A tutorial race handed out by GetTutorialRaceData
    /// has idx 0, so index 0 finds it only when no server race has idx 0.
    /// </summary>
    public RaceData GetRaceData(int index)
    {
        if (m_listRaceData != null)
        {
            foreach (RaceData data in m_listRaceData)
            {
                if (data.idx == index)
                {
                    return data;
                }
            }
        }
        if (m_listTutorialRaceData != null)
        {
            foreach (RaceData data in m_listTutorialRaceData)
            {
                if (data.idx == index)
                {
                    return data;
                }
            }
        }

        return null;
    }

    /**  현재 레이스에서 찾기 **/
    public RaceInfoCommonData GetRaceInfoCommonDataByHorseNum(int hno)
	{
		if(m_CurrentRaceData == null) {
			Debug.LogError("m_CurrentRaceData is null !! ");
			return null;
		}

		RaceData raceData = RootData.instance.m_CurrentRaceData;

        // Checks only the first horseEntryCount entries of the first raceInfo's common list and
        // returns null when no horse number matches, so that list must hold at least that many
        // entries.
        for(int i = 0; i < raceData.horseEntryCount; ++i){
            if(raceData.raceInfo[0].common[i].hno == hno){
                return raceData.raceInfo[0].common[i];
            }
        }

		return null;
	}
	
	/// <summary>
	/// Same lookup as the overload below, but on m_CurrentRaceData, which must already be set or
	/// the method logs an error and returns null.
	/// </summary>
	public SimulatorRecodedData GetSimulatorRecodedDataByHorseNum( int hno )
	{
		if(m_CurrentRaceData == null) {
			Debug.LogError("m_CurrentRaceData is null !! ");
			return null;
		}

		RaceData raceData = RootData.instance.m_CurrentRaceData;
		
        for(int i = 0; i < raceData.horseEntryCount; ++i){
            if(raceData.recoded[i].hno == hno){
                return raceData.recoded[i];
            }
        }

		return null;
	}
	
  /* 특정레이스 데이터 내에서 찾기 */	  
	public SimulatorRecodedData GetSimulatorRecodedDataByHorseNum( RaceData _raceData, int hno )
	{
		if(_raceData == null) {
			Debug.LogError("_raceData is null !! ");
			return null;
		}

        // Scans the first horseEntryCount recorded entries for the horse number and returns null
        // when none matches.
        for(int i = 0; i < _raceData.horseEntryCount; ++i){
            if(_raceData.recoded[i].hno == hno){
                return _raceData.recoded[i];
            }
        }

		return null;
	}

	/// <summary>
	/// Clock base: the server time received and the RealTime reading taken with it. ServerTime adds
	/// the elapsed client time to the server value.
	/// </summary>
	private double m_ClientStartTime;
	private double m_ServerStartTime;
	private bool bInitializedServerTime = false;		
	private bool bCheetServerTime = false;

	/// <summary>
	/// Example: InitServerTimes(1000, 5) followed by a read when RealTime.time is 65 returns 1060.
	/// Before any initialisation both bases are 0, so this returns the raw client time.
	/// </summary>
	public double ServerTime
	{
		get
		{
			return m_ServerStartTime + ( RealTime.time - m_ClientStartTime );
		}
	}

	/// <summary>
	/// Records a new server time and client time pair. The call is ignored only when both the
	/// initialised flag and bCheetServerTime are set, which keeps the current base and any shift
	/// added to it.
	/// </summary>
	public void InitServerTimes(double serverTime, float clientTime)
	{
		if( bCheetServerTime && bInitializedServerTime ) {
			return;
		} 

        if (GameDebug.LOG)
        {
            DateTime serverDateTime = ParseDateTime(serverTime);
            Debug.Log("#--RootData InitServerTimes---ServerDateTime: " + serverDateTime.ToString() + "---ServerTime: " + serverTime + "---ClientTime: " + clientTime + "--#");
            Debug.Log("#parse time: " + ParseTime(serverDateTime) );
            Debug.Log("#local time: " + serverDateTime.ToLocalTime().ToString() );
        }

        // clientTime should be a RealTime.time reading, because ServerTime subtracts it from later
        // RealTime readings.
        m_ServerStartTime = serverTime;
        m_ClientStartTime = clientTime;
        bInitializedServerTime = true;
    }

    // time정보만 수정
    public void SetCheetServerTime(int addTime)
    {
        // Moves the base forward by addTime seconds, so every later ServerTime read jumps by that
        // amount. The next InitServerTimes that is not ignored overwrites the shift.
        instance.m_ServerStartTime += addTime;
    }

    /// <summary>
    /// Calls complete when the server replies; this method ignores the response data.
    /// </summary>
    public void SyncServerTime(Action complete)
    {
        Action<JsonData> action = delegate (JsonData data)
        {
            complete();
        };

        ServerProcess.instance.SyncServerTime(action);
    }

    /// <summary>
    /// Treats time as seconds after 1970-01-01 and returns a DateTime of unspecified kind with no
    /// time zone shift, e.g. 86400 gives 1970-01-02 00:00.
    /// </summary>
    public static DateTime ParseDateTime(double time)
    {
        DateTime st = new DateTime(1970, 1, 1, 0, 0, 0);
        return st.AddSeconds(time);
    }

    public static double ParseTime(DateTime dateTime)
    {
        DateTime st = new DateTime(1970, 1, 1, 0, 0, 0);
        TimeSpan sp = dateTime - st;

        // Integer tick division drops fractions, so 1.5 seconds after the epoch gives 1.
        return (sp.Ticks / TimeSpan.TicksPerSecond);
    }

    /// <summary>
    /// DateTime.Parse uses the current culture and throws FormatException when the text cannot be
    /// read as a date.
    /// </summary>
    public static double ParseTimeByString(string date)
    {
        return ParseTime(DateTime.Parse(date));
    }

    /// <summary>
    /// Maps "gold" and "ticket" to their icon names and anything else to an empty string; a null
    /// rewardType throws because Equals is called on it.
    /// </summary>
    public string GetRewardTextureName(string rewardType)
    {
        if (rewardType.Equals("gold"))
            return "Icon_Gold";
        else if (rewardType.Equals("ticket"))
            return "Icon_Ticket";
        else
            return string.Empty;
    }

    /// <summary>
    /// Checks memory first and then a file named by the key in the cache folder. A texture loaded
    /// from disk is kept in memory for later calls. Returns null when neither has it, and also when
    /// the key was cached as null.
    /// </summary>
    public Texture GetCacheTexture(string key)
    {
        if (m_dicTextureCache.ContainsKey(key)) {
            return m_dicTextureCache[key];
        }

        string filePath = GetCacheFilePath() + key;
        if (File.Exists(filePath))
        {
            // Starts as a 0×0 texture; LoadImage resizes it to the decoded image.
            Texture2D texture = new Texture2D(0, 0, TextureFormat.ARGB32, false, true);
            texture.LoadImage(File.ReadAllBytes(filePath));
            m_dicTextureCache[key] = texture;

            return texture;
        }

        return null;
    }

    /// <summary>
    /// Stores the texture in memory under the key. Only a non-null texture is also written to disk
    /// as PNG, so a null entry blocks disk lookups for that key until the memory cache is cleared.
    /// </summary>
    public void SetCacheTexture(string key, Texture2D value)
    {
        m_dicTextureCache[key] = value;
        if (value != null) {
            File.WriteAllBytes(GetCacheFilePath() + key, value.EncodeToPNG());
        }
    }

    /// <summary>
    /// Creates an empty file, or empties an existing one. Its only use is as a marker that
    /// hasFileStream and deleteFileStream check or remove.
    /// </summary>
    public void SaveFileStream(string fileName)
    {
        FileStream fs = new FileStream(GetCacheFilePath() + fileName, FileMode.Create, FileAccess.Write);
        fs.Close();
    }

    public bool hasFileStream(string fileName)
    {
        return File.Exists(GetCacheFilePath() + fileName);
    }

    /// <summary>
    /// File.Delete does not fail for a missing file as long as the folder exists.
    /// </summary>
    public void deleteFileStream(string fileName)
    {
        File.Delete(GetCacheFilePath() + fileName);
    }

    /// <summary>
    /// Returns the cache folder with a trailing slash, so callers can append a file name directly:
    /// the temporary cache path on Android and the persistent data path on iOS and other platforms.
    /// </summary>
    public string GetCacheFilePath()
    {
        if (Application.platform == RuntimePlatform.IPhonePlayer)
        {
            return Application.persistentDataPath + "/";
        }
        else if (Application.platform == RuntimePlatform.Android)
        {
            return Application.temporaryCachePath + "/";
        }
        else
        {
            return Application.persistentDataPath + "/";
        }
    }

    /// <summary>
    /// Clears the memory cache and deletes the whole cache folder with its contents. On iOS and
    /// other platforms that folder is persistentDataPath, so every file stored there is removed,
    /// not only textures.
    /// </summary>
    public void DeleteCache()
    {
        m_dicTextureCache.Clear();
        if (Directory.Exists(GetCacheFilePath()))
        {
            Directory.Delete(GetCacheFilePath(), true);
        }
    }

    /// <summary>
    /// Runs the one-time local setup in a fixed order and sets m_isDataInit at the end, so later
    /// calls do nothing.
    /// </summary>
    public void DataInit()
    {
        if (!m_isDataInit)
        {
            NativeManager.Instance.SetLocale();

            NativeManager.Instance.SetLanguage();
            // The language is checked and corrected before StringTable.Setting uses it, so the
            // string tables load for a valid code.
            UserData.instance.mLanguage = StringTable.GetVaildLanguageCode(UserData.instance.mLanguage);

            StringTable.Setting("var", UserData.instance.mLanguage, "Tables/StringTable");

            GameLogManager.instance.Init();

            // Tables are registered before the user data, statistics and card set-up that follow,
            // and before any LoadBalanceData callback that indexes into them.
            instance.LoadTableData();

            UserData.instance.LoadLocalData();
            UserData.instance.LoadDailyCountData();

            BaseSingleton<StatisticsData>.Instance.LoadClientData();

            instance.LoadSoundData();

            CARD_SETTING.generateCards();

            m_isDataInit = true;
        }
    }

    /// <summary>
    /// Registers every table asset with MgrTable under its type. GetList and the balance handlers
    /// can only find tables after this has run.
    /// </summary>
    public void LoadTableData()
    {
        MgrTable.AddAssetTable<AttendMonthTableData>("Tables/AttendMonthTableData");
        MgrTable.AddAssetTable<AttendWeekTableData>("Tables/AttendWeekTableData");

        MgrTable.AddAssetTable<LocaleTableData>("Tables/LocaleTableData");
        MgrTable.AddAssetTable<ClassTableData>("Tables/ClassTableData");
        MgrTable.AddAssetTable<LevelTableData>("Tables/LevelTableData");
        MgrTable.AddAssetTable<BettingRateTableData>("Tables/BettingRateTableData");

        MgrTable.AddAssetTable<SlotPayTableData>("Tables/SlotPayTableData");
        MgrTable.AddAssetTable<SlotSymbolTableData>("Tables/SlotSymbolTableData");
        MgrTable.AddAssetTable<SlotDoublePayTableData>("Tables/SlotDoublePayTableData");
        MgrTable.AddAssetTable<SlotDoubleCardTableData>("Tables/SlotDoubleCardTableData");
        MgrTable.AddAssetTable<SlotWinTypeTableData>("Tables/SlotWinTypeTableData");

        MgrTable.AddAssetTable<ShopTableData>("Tables/ShopTableData");
        MgrTable.AddAssetTable<ExpTableData>("Tables/ExpTableData");
        MgrTable.AddAssetTable<DailyTableData>("Tables/DailyTableData");

        MgrTable.AddAssetTable<CashRoulletTableData>("Tables/CashRoulletData");
        MgrTable.AddAssetTable<CouponRoulletTableData>("Tables/CouponRoulletData");
        MgrTable.AddAssetTable<BingoRewardRateTableData>("Tables/BingoRewardRateData");

        MgrTable.AddAssetTable<ClassRewardTableData>("Tables/ClassRewardData");
        MgrTable.AddAssetTable<TimeRewardTableData>("Tables/TimeRewardData");
        
        MgrTable.AddAssetTable<VideopokerPayTableData>("Tables/VideopokerPayTableData");

        // tutorial race data
        string jsonStr = MgrTable.ReadTextAsset("Tables/TutorialRaceData");
        TutorialRaceData tutorialRaceData = JsonMapper.ToObject<TutorialRaceData>(jsonStr);
        // The tutorial list is replaced outright, so any tutorial race changed earlier by
        // GetTutorialRaceData is dropped.
        m_listTutorialRaceData = tutorialRaceData.data;
    }

    /// <summary>
    /// Fills the race, user, clock and ranking data from bundled text assets, without server calls.
    /// </summary>
    public void LoadDummyData()
    {
        #region racedata

        string jsonStr = MgrTable.ReadTextAsset("Tables/RaceDummyData");

        RaceDummyData raceDummyData = JsonMapper.ToObject<RaceDummyData>(jsonStr);
        // Replaces the race list and computes its triple dividends, as LoadRaceDatas does.
        instance.m_listRaceData = raceDummyData.data;
        SetTripleDataList(instance.m_listRaceData);

        #endregion

        #region userdata

        string userTextAsset = MgrTable.ReadTextAsset("Tables/UserDummyData");
        JsonData userJson = JsonMapper.ToObject(userTextAsset);

        UserDummyData userDummyData = JsonMapper.ToObject<UserDummyData>(userJson["data"].ToJson());
        int serverTime = (int)userJson["serverTime"];

        UserData.instance.GuestId = userDummyData.gt_id;
        UserData.instance.mCash = userDummyData.cash;
        UserData.instance.mMoney = userDummyData.point;
        UserData.instance.mExp = userDummyData.exp;

        // The clock base is the serverTime from the race asset, paired with the current RealTime.
        instance.InitServerTimes(raceDummyData.serverTime, RealTime.time);

        #endregion

        #region rankdata

        jsonStr = MgrTable.ReadTextAsset("Tables/RankDummyData");

        // The rank asset holds one JSON document per line: global rank first, then friend rank,
        // then invitable friends. It needs at least three lines or the indexing below throws.
        string[] arrJsonStr = jsonStr.Split("\n".ToCharArray());

        JsonData result0 = JsonMapper.ToObject(arrJsonStr[0]);
        JsonData rankData0 = result0["data"];
        m_listRankData = JsonMapper.ToObject<List<RankData>>(rankData0["rank"].ToJson());
        m_myRankData = JsonMapper.ToObject<MyRankData>(rankData0["me"].ToJson());

        JsonData result1 = JsonMapper.ToObject(arrJsonStr[1]);
        JsonData rankData1 = result1["data"];
        m_listFriendRankData = JsonMapper.ToObject<List<FriendRankData>>(rankData1["rank"].ToJson());
        m_myFriendRankData = JsonMapper.ToObject<MyRankData>(rankData1["me"].ToJson());

        JsonData result2 = JsonMapper.ToObject(arrJsonStr[2]);
        UserData.instance.m_listInviteDatas = JsonMapper.ToObject<List<FacebookUserData>>(result2["invitable_friends"]["data"].ToJson());

        #endregion
    }
    

    /// <summary>
    /// Registers each shared sound clip with MgrSound, each with its own numeric second argument,
    /// ranging from 0.3 to 1.3 here.
    /// </summary>
    public void LoadSoundData()
    {
        BaseSingleton<MgrSound>.Instance.createClip(CommonSound.BGM, 1);
        BaseSingleton<MgrSound>.Instance.createClip(CommonSound.SLOT_BET_CHANGE, 0.3f);
        BaseSingleton<MgrSound>.Instance.createClip(CommonSound.SLOT_DOUBLE_CARD_FLIP, 1);
        BaseSingleton<MgrSound>.Instance.createClip(CommonSound.SLOT_DOUBLE_LOSE, 1);
        BaseSingleton<MgrSound>.Instance.createClip(CommonSound.SLOT_DOUBLE_START, 1);
        BaseSingleton<MgrSound>.Instance.createClip(CommonSound.SLOT_DOUBLE_WIN, 1);
        BaseSingleton<MgrSound>.Instance.createClip(CommonSound.SLOT_LINE_CHANGE, 0.5f);
        BaseSingleton<MgrSound>.Instance.createClip(CommonSound.SLOT_LINE_CORRECT, 1);
        BaseSingleton<MgrSound>.Instance.createClip(CommonSound.SLOT_REEL_PLAY, 1);
        BaseSingleton<MgrSound>.Instance.createClip(CommonSound.SLOT_REEL_START, 1);
        BaseSingleton<MgrSound>.Instance.createClip(CommonSound.SLOT_REEL_STOP, 0.4f);


        BaseSingleton<MgrSound>.Instance.createClip(CommonSound.BACCARAT_BET_SELECT, 1);
        BaseSingleton<MgrSound>.Instance.createClip(CommonSound.BACCARAT_BET_TABLE, 0.7f);
        BaseSingleton<MgrSound>.Instance.createClip(CommonSound.BACCARAT_BOARD_DOWN, 1);
        BaseSingleton<MgrSound>.Instance.createClip(CommonSound.BACCARAT_BOARD_UP, 1);
        BaseSingleton<MgrSound>.Instance.createClip(CommonSound.BACCARAT_WATCH_BUTTON, 1);

        BaseSingleton<MgrSound>.Instance.createClip(CommonSound.BACCARAT_CARD_DROP, 1);
        BaseSingleton<MgrSound>.Instance.createClip(CommonSound.BACCARAT_CARD_OPEN_FAST, 1.3f);
        BaseSingleton<MgrSound>.Instance.createClip(CommonSound.BACCARAT_CARD_OPEN_SLOW, 0.6f);
        BaseSingleton<MgrSound>.Instance.createClip(CommonSound.BACCARAT_CARD_SHUFFLE, 1);

        BaseSingleton<MgrSound>.Instance.createClip(CommonSound.BACCARAT_STOPWATCH, 1);

        BaseSingleton<MgrSound>.Instance.createClip(CommonSound.BACCARAT_VOICE_BANKER_WIN, 1);
        BaseSingleton<MgrSound>.Instance.createClip(CommonSound.BACCARAT_VOICE_BETTING_START, 0.8f);
        BaseSingleton<MgrSound>.Instance.createClip(CommonSound.BACCARAT_VOICE_GAME_START, 0.8f);
        BaseSingleton<MgrSound>.Instance.createClip(CommonSound.BACCARAT_VOICE_PLAYER_WIN, 1);
        BaseSingleton<MgrSound>.Instance.createClip(CommonSound.BACCARAT_VOICE_TIE, 1);
        BaseSingleton<MgrSound>.Instance.createClip(CommonSound.BACCARAT_VOICE_TIME_OVER, 1);

        BaseSingleton<MgrSound>.Instance.createClip(CommonSound.BACCARAT_CANCEL_BET, 1);

        
        BaseSingleton<MgrSound>.Instance.createClip(CommonSound.BINGO_SUCCESS, 1);
        BaseSingleton<MgrSound>.Instance.createClip(CommonSound.BINGO_DROP_BALL, 1);
        BaseSingleton<MgrSound>.Instance.createClip(CommonSound.BINGO_FAIL, 1);
        BaseSingleton<MgrSound>.Instance.createClip(CommonSound.BINGO_OTHER_COUNT, 1);

        BaseSingleton<MgrSound>.Instance.createClip(CommonSound.BINGO_STAMP_SEAL, 0.7f);
        BaseSingleton<MgrSound>.Instance.createClip(CommonSound.BINGO_READY, 0.5f);
        BaseSingleton<MgrSound>.Instance.createClip(CommonSound.BINGO_GO, 0.5f);
        BaseSingleton<MgrSound>.Instance.createClip(CommonSound.BINGO_TICKET_SELECT_1, 1f);
        BaseSingleton<MgrSound>.Instance.createClip(CommonSound.BINGO_TICKET_SELECT_2, 1f);
        BaseSingleton<MgrSound>.Instance.createClip(CommonSound.BINGO_TICKET_SELECT_3, 1f);

        BaseSingleton<MgrSound>.Instance.createClip(CommonSound.DERBY_START, 1f);
        BaseSingleton<MgrSound>.Instance.createClip(CommonSound.DERBY_BETTING_CHECK, 0.8f);
        BaseSingleton<MgrSound>.Instance.createClip(CommonSound.DERBY_BETTING_COMPLETE, 0.6f);
        BaseSingleton<MgrSound>.Instance.createClip(CommonSound.DERBY_BETTING_SHOW, 1f);
        BaseSingleton<MgrSound>.Instance.createClip(CommonSound.DERBY_CHANGE_HORSE_1, 0.5f);
        BaseSingleton<MgrSound>.Instance.createClip(CommonSound.DERBY_CHANGE_HORSE_2, 0.3f);
        BaseSingleton<MgrSound>.Instance.createClip(CommonSound.DERBY_CHANGE_HORSE_3, 0.6f);
        BaseSingleton<MgrSound>.Instance.createClip(CommonSound.DERBY_CHANGE_HORSE_4, 0.5f);
        BaseSingleton<MgrSound>.Instance.createClip(CommonSound.DERBY_RACE_FOOTSTEP_1, 1f);
        BaseSingleton<MgrSound>.Instance.createClip(CommonSound.DERBY_RACE_FOOTSTEP_2, 1f);
        BaseSingleton<MgrSound>.Instance.createClip(CommonSound.DERBY_RACE_FOOTSTEP_3, 1f);
        BaseSingleton<MgrSound>.Instance.createClip(CommonSound.DERBY_RACE_FOOTSTEP_4, 1f);
        BaseSingleton<MgrSound>.Instance.createClip(CommonSound.DERBY_RACE_0, 0.3f);
        BaseSingleton<MgrSound>.Instance.createClip(CommonSound.DERBY_RACE_1, 0.3f);
        BaseSingleton<MgrSound>.Instance.createClip(CommonSound.DERBY_RACE_2, 0.5f);
        BaseSingleton<MgrSound>.Instance.createClip(CommonSound.DERBY_RACE_3, 0.5f);
        BaseSingleton<MgrSound>.Instance.createClip(CommonSound.DERBY_RACE_RESUT, 0.5f);
        BaseSingleton<MgrSound>.Instance.createClip(CommonSound.DERBY_REFRESH, 1f);

        BaseSingleton<MgrSound>.Instance.createClip(CommonSound.COMMON_CLASS_UP, 0.4f);
        BaseSingleton<MgrSound>.Instance.createClip(CommonSound.COMMON_CLICK_0, 0.9f);
        BaseSingleton<MgrSound>.Instance.createClip(CommonSound.COMMON_CLICK_1, 0.8f);
        BaseSingleton<MgrSound>.Instance.createClip(CommonSound.COMMON_CLICK_2, 1f);
        BaseSingleton<MgrSound>.Instance.createClip(CommonSound.COMMON_CLICK_3, 0.7f);
        BaseSingleton<MgrSound>.Instance.createClip(CommonSound.COMMON_POPUP_SHOW, 1f);
        BaseSingleton<MgrSound>.Instance.createClip(CommonSound.COMMON_GET_REWARD, 1f);
        BaseSingleton<MgrSound>.Instance.createClip(CommonSound.COMMON_GOLD_UPCOUNT, 1f);
        BaseSingleton<MgrSound>.Instance.createClip(CommonSound.COMMON_LEVEL_UP, 0.5f);
        BaseSingleton<MgrSound>.Instance.createClip(CommonSound.COMMON_MENU_SHOW, 1f);
        BaseSingleton<MgrSound>.Instance.createClip(CommonSound.COMMON_GAME_WIN_0, 0.7f);
        BaseSingleton<MgrSound>.Instance.createClip(CommonSound.COMMON_GAME_WIN_1, 0.5f);
        BaseSingleton<MgrSound>.Instance.createClip(CommonSound.COMMON_GAME_WIN_2, 0.5f);
        BaseSingleton<MgrSound>.Instance.createClip(CommonSound.COMMON_GAME_WIN_3, 0.5f);

        BaseSingleton<MgrSound>.Instance.createClip(CommonSound.ROULETTE_PIN, 1.0f);
        BaseSingleton<MgrSound>.Instance.createClip(CommonSound.ROULETTE_ROLLING, 0.7f);
        BaseSingleton<MgrSound>.Instance.createClip(CommonSound.ROULETTE_START, 1.0f);
    }

    /// <summary>
    /// Applies each section of the balance response only when its key is present, so a missing
    /// section leaves the earlier or default values. complete runs after every section present has
    /// been applied.
    /// </summary>
    public void LoadBalanceData(Action complete)
    {
        Action<JsonData> action = delegate(JsonData data)
        {
            if (data.Keys.Contains("gacha"))
                loadedGachaData(data["gacha"]);
            if (data.Keys.Contains("shop"))
                loadedShopMissionData(data["shop"]);
            if (data.Keys.Contains("dayQuest"))
                loadedDailyMissionData(data["dayQuest"]);
            if (data.Keys.Contains("classRoom"))
                loadedClassRoomData(data["classRoom"]);
            if (data.Keys.Contains("levelReward"))
                loadedLevelRewardData(data["levelReward"]);
            // resetTime becomes the value returned by AD_INTERVAL.
            if(data.Keys.Contains("adTime"))
                m_AdEnableSecond = (int)data["adTime"]["resetTime"];
            if(data.Keys.Contains("bingoRate"))
                BingoRewardRateData(data["bingoRate"]);
            if(data.Keys.Contains("classReward"))
                ClassRewradData(data["classReward"]);
            if (data.Keys.Contains("timeReward"))
                LoadRewardTimeData(data["timeReward"]);
            // Both values are written into GameDefine statics, so they change for all code that
            // reads them.
            if (data.Keys.Contains("allInReward"))
            {
                if(data["allInReward"].Keys.Contains("allInReward"))
                {
                    int allInReward = (int)data["allInReward"]["allInReward"];
                    GameDefine.REFILL_MONEY_AMOUNT = allInReward;
                }
                
                if(data["allInReward"].Keys.Contains("allInRewardCount"))
                {
                    int allInRewardCount = (int)data["allInReward"]["allInRewardCount"];
                    GameDefine.REFILL_MONEY_COUNT = allInRewardCount;
                }
            }

            complete();
        };

        ServerProcess.instance.LoadBalanceData(action);
    }

    /// <summary>
    /// Overwrites the cash and ticket roulette tables cell by cell from parallel type, amount and
    /// rate arrays, each of which must hold exactly CELL_COUNT entries.
    /// </summary>
    void loadedGachaData(JsonData data) // 로컬 데이터 핸들링
    {
        List<CashRoulletTableData> listCash = MgrTable.GetList<CashRoulletTableData>();
        if (data.Keys.Contains("cash"))
        {
            JsonData cash = data["cash"];
            if (cash["type"].Count != RoulletDefine.CELL_COUNT
                || cash["amount"].Count != RoulletDefine.CELL_COUNT
                || cash["rate"].Count != RoulletDefine.CELL_COUNT)
            { 
                Debug.LogError("[CashRoullet] type:  " + cash["type"].Count + " / amout: " + cash["amount"].Count + " / " + cash["rate"].Count);
                // This return leaves the whole method, so an invalid cash section also skips the
                // ticket section.
                return;
            }
            for (int i = 0; i < RoulletDefine.CELL_COUNT; ++i)
            {
                listCash[i].type = (int)cash["type"][i];
                // Parsing from text accepts a JSON int or long alike.
                listCash[i].amount = long.Parse(cash["amount"][i].ToString());
                // Cast through double, so rate has to be a floating number in the JSON.
                listCash[i].rate = (float)(double)cash["rate"][i];
            }
        }
        else Debug.LogError("cash key !!");

        List<CouponRoulletTableData> listTicket = MgrTable.GetList<CouponRoulletTableData>();
        if (data.Keys.Contains("ticket"))
        {
            JsonData ticket = data["ticket"];
            if (ticket["type"].Count != RoulletDefine.CELL_COUNT
                || ticket["amount"].Count != RoulletDefine.CELL_COUNT
                || ticket["rate"].Count != RoulletDefine.CELL_COUNT)
            {
                Debug.LogError("[TicketRoullet] type:  " + ticket["type"].Count + " / amout: " + ticket["amount"].Count + " / " + ticket["rate"].Count);
                return;
            }
            for (int i = 0; i < RoulletDefine.CELL_COUNT; ++i)
            {
                listTicket[i].type = (int)ticket["type"][i];
                listTicket[i].amount = long.Parse(ticket["amount"][i].ToString());
                listTicket[i].rate = (float)(double)ticket["rate"][i];
            }
        }
        else Debug.LogError("ticket key !!");
    }

    /// <summary>
    /// Each entry's uid is used as a list index into the shop table, so a uid outside the table's
    /// range throws.
    /// </summary>
    void loadedShopMissionData(JsonData data)
    {
        List<ShopTableData> listShopTable = MgrTable.GetList<ShopTableData>();
        for (int i = 0; i < data.Count; i++)
        {
            JsonData shopData = data[i];
            ShopTableData tData = listShopTable[(int)shopData["uid"]];
            tData.index = (int)shopData["index"];
            tData.productType = (int)shopData["productType"];
            tData.priceType = (int)shopData["priceType"];
            tData.productAmount = (int)shopData["productAmount"];
            // The price is stored as a float for dollar prices and as a whole number for other
            // price types.
            if (tData.priceType == (int)eShopPriceType.DOLLAR)
                tData.price = (float)(double)shopData["price"];
            else
                tData.price = (int)shopData["price"];

        }

    }

    /// <summary>
    /// As with the shop data, uid is a list index into the daily table, and the four fields are
    /// overwritten for each entry sent.
    /// </summary>
    void loadedDailyMissionData(JsonData data)
    {
        List<DailyTableData> listDaily = MgrTable.GetList<DailyTableData>();
        for (int i = 0; i < data.Count; i++)
        {
            JsonData dailyData = data[i];
            DailyTableData dailyTable = listDaily[(int)dailyData["uid"]];
            dailyTable.count = (int)dailyData["count"];
            dailyTable.rewardType = (int)dailyData["rewardType"];
            dailyTable.rewardCount = (int)dailyData["rewardCount"];
            dailyTable.active = (int)dailyData["active"];

        }
    }

    /// <summary>
    /// Looks up each class by its lower-cased name in the room limits and the per-game bet arrays.
    /// A class missing from the response keeps its old values. The "fourcard" key fills
    /// videopokerBet.
    /// </summary>
    void loadedClassRoomData(JsonData data)
    {
        List<ClassTableData> listClass = MgrTable.GetList<ClassTableData>();

        foreach (ClassTableData table in listClass)
        {
            if (data.Keys.Contains("room")
                && data["room"].Keys.Contains(table.name.ToLower()))
                table.limit = (int)data["room"][table.name.ToLower()];


            if (data.Keys.Contains("bet")
                && data["bet"].Keys.Contains(table.name.ToLower()))
            {
                JsonData bet = data["bet"][table.name.ToLower()];
                if (bet.Keys.Contains("horse")) updateBetData(bet["horse"], ref table.derbyBet);
                if (bet.Keys.Contains("slot")) updateBetData(bet["slot"], ref table.slotBet);
                if (bet.Keys.Contains("baccarat")) updateBetData(bet["baccarat"], ref table.baccaratBet);
                if (bet.Keys.Contains("bingo")) updateBetData(bet["bingo"], ref table.bingoBet);
                if (bet.Keys.Contains("fourcard")) updateBetData(bet["fourcard"], ref table.videopokerBet);
            }
        }
    }

    /// <summary>
    /// Uses each level's number as a string key and overwrites levelUpReward only for levels in the
    /// response.
    /// </summary>
    void loadedLevelRewardData(JsonData data)
    {
        List<LevelTableData> listLevel = MgrTable.GetList<LevelTableData>();

        foreach (LevelTableData table in listLevel)
        {
            string key = table.level.ToString();
            if (data.Keys.Contains(key))
                table.levelUpReward = (int)data[key];
        }
    }


    /// <summary>
    /// Copies the JSON numbers into the array, replacing it with a larger one only when the JSON
    /// has more entries. A shorter JSON array leaves the tail unchanged: [10,20,30] updated with
    /// [5,6] becomes [5,6,30].
    /// </summary>
    void updateBetData(JsonData array, ref int[] bet)
    {
        if (array.Count > bet.Length)
            bet = new int[array.Count];

        for (int i = 0; i < array.Count; ++i)
            bet[i] = (int)array[i];
    }

    /// <summary>
    /// Sets each bingo rate by position, with uid equal to that position. The table must have at
    /// least as many entries as the JSON array.
    /// </summary>
    private void BingoRewardRateData(JsonData data)
    {
        List<BingoRewardRateTableData> list = MgrTable.GetList<BingoRewardRateTableData>();
        for(int i=0; i<data.Count; ++i)
        {
            // Parsing the text form accepts both int and double JSON numbers.
            float rate = (float)Convert.ToDouble(data[i].ToString());
            BingoRewardRateTableData table = list[i];
            table.uid = i;
            table.rate = rate;
        }
    }

    /// <summary>
    /// Sets each class reward count by position, with uid equal to that position. The table must
    /// have at least as many entries as the JSON array.
    /// </summary>
    private void ClassRewradData(JsonData data)
    {
        List<ClassRewardTableData> list = MgrTable.GetList<ClassRewardTableData>();
        for(int i=0; i<data.Count; ++i)
        {
            ClassRewardTableData table = list[i];
            table.uid = i;
            table.count = (int)data[i];
        }
    }

    /// <summary>
    /// Rebuilds the shop package list from the response, then calls complete.
    /// </summary>
    public void LoadPackageData(Action complete)
    {
        Action<JsonData> action = delegate(JsonData data)
        {           
            for (int i = 0; i < data.Count; ++i)
            {
                ShopPackageData packageData = new ShopPackageData();
                packageData.uid = (string)data[i]["uid"];
                packageData.cashAmount = (int)data[i]["cashAmount"];
                packageData.dollorAmount = (int)data[i]["dollorAmount"];
                packageData.couponAmount = (int)data[i]["couponAmount"];
                packageData.price = (float)(double)data[i]["price"];
                BaseSingleton<IAMData>.Instance.shopPackageDataList.Add(packageData);
            }

            complete();
        };


        // The list is cleared before the request is sent, so the callback appends to an empty list
        // instead of adding to old entries.
        BaseSingleton<IAMData>.Instance.shopPackageDataList.Clear();
        ServerProcess.instance.LoadShopPackageData(action);
    }

    /// <summary>
    /// Jackpot window and base amount; they stay 0 until LoadJackpotResetTime has run.
    /// </summary>
    private int m_jackpotStartTime = 0;
    private int m_jackpotEndTime = 0;
    private int m_jackpotBaseGold = 0;

    public long GetCurrentJackpotGold()
    {
        // Grows linearly across the window: with start 1000, end 2000, base 50000 and ServerTime
        // 1500, the result is 0.5 × 50000 = 25000. The division is done in double because
        // ServerTime is double, and past endTime the amount keeps growing beyond base.
        return (long)(((ServerTime - m_jackpotStartTime) / (m_jackpotEndTime - m_jackpotStartTime)) * m_jackpotBaseGold);
    }

    /// <summary>
    /// Reads the start, end and base of the jackpot window from the response; complete may be null.
    /// </summary>
    public void LoadJackpotResetTime(Action complete)
    {
        Action<JsonData> action = delegate(JsonData data)
        {
            m_jackpotStartTime = (int)data["jackpotResetTime"]["startTime"];
            m_jackpotEndTime = (int)data["jackpotResetTime"]["endTime"];
            m_jackpotBaseGold = (int)data["jackpotResetTime"]["baseGold"];
            if (complete != null)
            {
                complete();
            }
        };
        ServerProcess.instance.LoadJackpotResetTime(action);
    }

    /// <summary>
    /// Reports the derby frame's isPlaying only when the frame exists and is active; otherwise it
    /// returns false. The explicit cast throws if the frame has another type.
    /// </summary>
    public bool IsPlayingDerby()
    {
        FrameSubDerby subframe = (FrameSubDerby)m_RootView.GetFrame(FRAME_NAME.SubDerby);
        if (subframe != null && subframe.IsActive())
        {
            return subframe.isPlaying;
        }
        else
        {
            return false;
        }
    }

    public bool IsPlayingSlot()
    {
        FrameSubSlot subframe = (FrameSubSlot)m_RootView.GetFrame(FRAME_NAME.SubSlot);
        if (subframe != null && subframe.IsActive())
        {
            return subframe.isPlaying;
        }
        else
        {
            return false;
        }
    }

    public bool IsPlayingBaccarat()
    {
        FrameSubBaccaract subframe = (FrameSubBaccaract)m_RootView.GetFrame(FRAME_NAME.SubBaccarat);
        if (subframe != null && subframe.IsActive())
        {
            return subframe.isPlaying;
        }
        else
        {
            return false;
        }
    }

    public bool IsPlayingBingo()
    {
        FrameSubBingo subframe = (FrameSubBingo)m_RootView.GetFrame(FRAME_NAME.SubBingo);
        if (subframe != null && subframe.IsActive())
        {
            return subframe.isPlaying;
        }
        else
        {
            return false;
        }
    }

    /// <summary>
    /// Returns false for a missing or inactive racing frame; otherwise it returns the frame's
    /// isPlaying.
    /// </summary>
    public bool IsPlayHorseRacing()
    {

		FrameSubRacing subframe = (FrameSubRacing)m_RootView.GetFrame(FRAME_NAME.SubRacing);

		if (subframe == null) 
			return false;
		
        if (subframe != null && subframe.IsActive() )
        {
            return subframe.isPlaying;
        }
        else
        {
            return false;
        }
    }

    /// <summary>
    /// Sets uid for every row, but only rows 0 and 1 get a recharge time and reward array, from the
    /// "normal" and "maga" keys as they stand. Both keys must be present, and rows beyond 1 keep
    /// their other values.
    /// </summary>
    public void LoadRewardTimeData(JsonData data)
    {
        List<TimeRewardTableData> table = MgrTable.GetList<TimeRewardTableData>();
        for (int i = 0; i < table.Count; ++i)
        {
            TimeRewardTableData tData = table[i];
            tData.uid = i;
            switch (i)
            {
                case 0:
                    tData.rechargeTime = (int)data["normalRewardTime"];
                    updateRewardData(data["normalRewardDollor"], ref tData.reward);
                    break;
                case 1:
                    tData.rechargeTime = (int)data["megaRewardTime"];
                    updateRewardData(data["magaRewardDollor"], ref tData.reward);
                    break;
            }
        }
    }

    /// <summary>
    /// Same rule as updateBetData: the array grows when the JSON is longer, and a shorter JSON
    /// leaves the tail unchanged.
    /// </summary>
    void updateRewardData(JsonData array, ref int[] reward)
    {
        if (array.Count > reward.Length)
            reward = new int[array.Count];
        for (int i = 0; i < array.Count; ++i)
            reward[i] = (int)array[i];
    }
}
