/*
 * Decides which server-supplied messages to show as popups and which products to list in the shop,
 * and keeps the timers that gate them. checkIAM parses the fetched payload into m_json, an array
 * of messages each carrying msg_serial, msg_serial_grp and an actions array. checkAvailablePopup
 * and checkAvailableShop then walk that array, filter each action through time-window, per-day,
 * per-session and countdown checks, and queue the survivors by priority. Callers drain the popup
 * queue with putAvailablePopupData or read the lists directly. The per-day hide times and the
 * per-group countdowns are written to PlayerPrefs as JSON and reloaded in Start.
 */
using UnityEngine;
using System.Collections.Generic;
using LitJson;
using System;

public class IAMData : BaseSingleton<IAMData>
{
    /// <summary>
    /// Keyed by msg_serial_grp. Each value is "serial/endTime": the serial that started the group's
    /// countdown and the server time it ends at, e.g. "A/5000". Only one countdown is held per
    /// group, so saving a new serial for the same group overwrites the old one.
    /// </summary>
    private Dictionary<string, string> liveSecondsTime = new Dictionary<string, string>();
    /// <summary>
    /// Maps msg_serial to the server time before which the message stays hidden for this session;
    /// saveSessionTime writes time + 1800.
    /// </summary>
    private Dictionary<string, int> sessionTime = new Dictionary<string, int>();
    /// <summary>
    /// Maps msg_serial to a server time one day after the message was hidden; isValidTodayNotShow
    /// compares only the local calendar date of that time with today's date.
    /// </summary>
    private Dictionary<string, int> todayNotShowTime = new Dictionary<string, int>();
    /// <summary>
    /// Popup candidates from the last checkAvailablePopup call, highest priority first; the list is
    /// cleared and rebuilt on each call.
    /// </summary>
    private List<JsonData> availablePopupList = new List<JsonData>();
    /// <summary>
    /// Shop candidates from the last checkAvailableShop call, kept in the same descending priority
    /// order.
    /// </summary>
    private List<JsonData> availableShopList = new List<JsonData>();
    /// <summary>
    /// An action's sku_id must equal the uid of one of these packages to be offered, so the list
    /// must be filled before the check methods run.
    /// </summary>
    public List<ShopPackageData> shopPackageDataList = new List<ShopPackageData>();

    public const string SWAY_SESSION_TIME_PREFS = "swsay_session_time";
    public const string SWAY_TODAY_NOT_SHOW_TIME_PREFS = "sway_today_not_show_time";
    public const string SWAY_LIVE_SECONDS_TIME_PREFS = "sway_live_seconds_time";

    /// <summary>
    /// Null until checkIAM sets it (unless it is assigned directly); the check methods and
    /// getTimeInfo iterate it and need it set first.
    /// </summary>
    public JsonData m_json;
    /// <summary>
    /// Restores the per-day, countdown and session maps from PlayerPrefs. An absent or empty entry
    /// yields an empty map, so a first run starts with nothing hidden and no countdowns.
    /// DontDestroyOnLoad keeps this instance, and the maps it holds, across scene loads.
    /// </summary>
    private void Start()
    {
        DontDestroyOnLoad(this);
        string timeSave = PlayerPrefs.GetString( SWAY_TODAY_NOT_SHOW_TIME_PREFS, string.Empty );
        if( String.IsNullOrEmpty( timeSave ) )
        {
            todayNotShowTime = new Dictionary<string, int>();
        }
        else
        {
            todayNotShowTime = JsonMapper.ToObject<Dictionary<string, int>>( timeSave );
        }

        timeSave = PlayerPrefs.GetString( SWAY_LIVE_SECONDS_TIME_PREFS, string.Empty );
        if( String.IsNullOrEmpty( timeSave ) )
        {
            liveSecondsTime = new Dictionary<string, string>();
        }
        else
        {
            liveSecondsTime = JsonMapper.ToObject<Dictionary<string, string>>( timeSave );
        }

        timeSave = PlayerPrefs.GetString( SWAY_SESSION_TIME_PREFS, string.Empty );
        if( String.IsNullOrEmpty( timeSave ) )
        {
            sessionTime = new Dictionary<string, int>();
        }
        else
        {
            sessionTime = JsonMapper.ToObject<Dictionary<string, int>>( timeSave );
        }
    }

    /// <summary>
    /// Fetches the message payload and parses it into m_json. A payload that is empty, shorter than
    /// 10 characters or not parsable by LitJson becomes an empty array, so the check methods then
    /// find no messages instead of failing. With GameDebug.USE_DUMMY_DATA set, the fetched string
    /// is replaced by a bundled sample table.
    /// </summary>
    public void checkIAM()
    {
        string stringData = Sway.checkIAM();
        if( GameDebug.USE_DUMMY_DATA == true )
        {
            stringData = MgrTable.ReadTextAsset( "Tables/checkIAM_return_sample_human_readable" );
        }
        if( GameDebug.SWAY_LOG == true )
        {
            Debug.Log( "#### SWAY IAM DATA: " + stringData );
        }

        if( string.IsNullOrEmpty( stringData ) || stringData.Length < 10 )
        {
            m_json = JsonMapper.ToObject( "[]" );
        }
        else
        {
            try
            {
                m_json = JsonMapper.ToObject( stringData );
            }
            catch( Exception e )
            {
                if( GameDebug.SWAY_LOG == true )
                {
                    Debug.Log( "# IAM checkIAM exception: " + e.Message.ToString() );
                }
                m_json = JsonMapper.ToObject( "[]" );
            }
        }
    }

    //help functions
    private bool containsPosition( JsonData action, string pos )
    {
        // An object with no "positions" key never matches. Otherwise each entry is compared with
        // pos. The object can be a popup action or a single notify entry.
        if( action.Keys.Contains( "positions" ) )
        {
            for( int i = 0 ; i < action["positions"].Count ; i++ )
            {
                string tempPos = (string)action["positions"][i];
                if( tempPos.Equals( pos ) )
                {
                    return true;
                }
            }
        }
        return false;
    }

    /// <summary>
    /// Linear search of shopPackageDataList by uid; an empty list rejects every sku_id.
    /// </summary>
    private bool isValidPackageID( string id )
    {
        for( int i = 0 ; i < shopPackageDataList.Count ; i++ )
        {
            if( shopPackageDataList[i].uid.Equals( id ) )
            {
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// Inclusive window test. Both ends are parsed with Convert.ToDateTime, turned into the
    /// server's integer time by RootData.ParseTime and compared with ServerTime. For start 100 and
    /// end 200, a now of 100 or 200 passes and 201 fails.
    /// </summary>
    private bool isValidityCheckTime( JsonData action )
    {
        DateTime start_time = Convert.ToDateTime( (string)action["start_time"] );
        DateTime end_time = Convert.ToDateTime( (string)action["end_time"] );
        int now = (int)RootData.instance.ServerTime;
        int start = (int)RootData.ParseTime( start_time );
        int end = (int)RootData.ParseTime( end_time );
        return now >= start && now <= end;
    }

    /// <summary>
    /// A serial with no entry is always allowed. Otherwise both times are converted to local time
    /// and only the calendar dates are compared. Example: a serial hidden at 15:00 gets an entry
    /// dated the next day, so it stays hidden until local midnight rather than for a full 24 hours.
    /// </summary>
    private bool isValidTodayNotShow( string serial )
    {
        if( todayNotShowTime.ContainsKey( serial ) )
        {
            DateTime todayNotShow = RootData.ParseDateTime( todayNotShowTime[serial] ).ToLocalTime();
            DateTime now = RootData.ParseDateTime( RootData.instance.ServerTime ).ToLocalTime();
            return now.Date >= todayNotShow.Date;
        }
        return true;
    }

    /// <summary>
    /// Allowed when the serial has no entry or its stored time has passed; the test is strictly
    /// less than, so an equal time still blocks.
    /// </summary>
    private bool isValidSession( string serial )
    {
        if( sessionTime.ContainsKey( serial ) )
        {
            return sessionTime[serial] < (int)RootData.instance.ServerTime;
        }
        return true;
    }

    /// <summary>
    /// Returns the countdown end for the group, starting a countdown if none exists. An existing
    /// entry is used whichever serial created it, so serial matters only when a new countdown is
    /// recorded. Example: no entry, ServerTime 1000 and countDown 300 give 1300, which is saved and
    /// returned on later calls as well.
    /// </summary>
    public int getLiveEndTIme( string serial, string serial_grp, int countDown )
    {
        if( liveSecondsTime.ContainsKey( serial_grp ) )
        {
            string[] splitedTimeSave = liveSecondsTime[serial_grp].Split( "/".ToCharArray() );
            int endTime = int.Parse( splitedTimeSave[1] );
            return endTime;
        }
        else
        {
            int endTime = (int)(RootData.instance.ServerTime + countDown);
            saveLiveSecondsTime( serial, serial_grp, endTime );
            return endTime;
        }
    }

    /// <summary>
    /// Inserts before the first element of strictly lower priority. Equal priorities therefore go
    /// after existing ones, which keeps the list stable in descending order. An action already
    /// queued (a product named by several notify entries) is queued once.
    /// </summary>
    private void addAvailablePopupData( JsonData data )
    {
        if( availablePopupList.Contains( data ) )
        {
            return;
        }
        // Example: queued priorities 9, 5, 5, 1 and a new action of priority 5. The new action
        // passes both 5s and is inserted at index 3, before the 1.
        for( int i = 0 ; i < availablePopupList.Count ; i++ )
        {
            JsonData element = availablePopupList[i];
            int elementPriority = getActionPriority( element );
            int dataPriority = getActionPriority( data );
            if( dataPriority > elementPriority )
            {
                availablePopupList.Insert( i, data );
                return;
            }
        }
        availablePopupList.Add( data );
    }

    /// <summary>
    /// Uses the same descending-priority insertion as addAvailablePopupData. checkAvailableShop
    /// visits each action once per call after clearing the list, and no duplicate test is applied
    /// here.
    /// </summary>
    private void addAvailableShopData( JsonData data )
    {
        for( int i = 0 ; i < availableShopList.Count ; i++ )
        {
            JsonData element = availableShopList[i];
            int elementPriority = getActionPriority( element );
            int dataPriority = getActionPriority( data );
            if( dataPriority > elementPriority )
            {
                availableShopList.Insert( i, data );
                return;
            }
        }
        availableShopList.Add( data );
    }

    /// <summary>
    /// An explicit "priority" on the object wins. Otherwise the largest "priority" among its notify
    /// entries is used, and with neither the result is 0. Because the running maximum starts at 0,
    /// negative notify priorities never lower it. Example: notify priorities 3 and 7 give 7.
    /// </summary>
    private int getActionPriority( JsonData data )
    {
        int priority = 0;
        if( data.Keys.Contains( "priority" ) )
        {
            priority = (int)data["priority"];
        }
        else if( data.Keys.Contains( "notify" ) && data["notify"].Count > 0 )
        {
            for( int i = 0 ; i < data["notify"].Count ; i++ )
            {
                if( data["notify"][i].Keys.Contains( "priority" ) )
                {
                    int notifyPriority = (int)data["notify"][i]["priority"];
                    if( notifyPriority > priority )
                    {
                        priority = notifyPriority;
                    }
                }
            }
        }
        return priority;
    }

    /// <summary>
    /// Rebuilds availableShopList from m_json. A candidate must be a product action whose
    /// goods_shelves include "shop" and whose sku_id is a known package. A negative live_seconds
    /// means only the start/end window governs the action; otherwise the group's countdown in
    /// liveSecondsTime decides, as traced below. Each accepted action gets its message's serial and
    /// group written onto it before it is queued.
    /// </summary>
    public void checkAvailableShop()
    {
        availableShopList.Clear();
        for( int i = 0 ; i < m_json.Count ; i++ )
        {
            JsonData iam = m_json[i];
            JsonData actions = iam["actions"];
            for( int j = 0 ; j < actions.Count ; j++ )
            {
                JsonData action = actions[j];
                // An action without an "action" key gets an empty type and is skipped.
                string typeName = action.Keys.Contains( "action" ) ? (string)action["action"] : string.Empty;
                if( typeName.Equals( "product" ) )
                {
                    if( hasValueGoodsShelves( action, "shop" ) )
                    {
                        if( isValidPackageID( (string)action["sku_id"] ) )
                        {
                            int liveSeconds = (int)action["live_seconds"];
                            string serialSave = (string)iam["msg_serial"];
                            string serial_grp = (string)iam["msg_serial_grp"];
                            // Negative live_seconds: no countdown is read or saved, and only the
                            // start/end window is checked.
                            if( liveSeconds < 0 )
                            {
                                if( isValidityCheckTime( action ) )
                                {
                                    action["msg_serial"] = iam["msg_serial"];
                                    action["msg_serial_grp"] = iam["msg_serial_grp"];
                                    addAvailableShopData( action );
                                }
                            }
                            else if( liveSecondsTime.ContainsKey( serial_grp ) )
                            {
                                // A countdown already exists for this group. From here on the
                                // start/end window is not consulted; only the saved serial and end
                                // time decide.
                                string[] splitedTimeSave = liveSecondsTime[serial_grp].Split( "/".ToCharArray() );
                                string savedSerial = splitedTimeSave[0];
                                int endTime = int.Parse( splitedTimeSave[1] );
                                // Same serial as the running countdown: the action is shown while
                                // the countdown is still running. Once it has expired, the action
                                // is shown again only if recycle is 1, and that restarts the
                                // countdown from now. Example: ServerTime 2000 and live_seconds
                                // 600 save 2600.
                                if( savedSerial.Equals( serialSave ) )
                                {
                                    if( endTime > RootData.instance.ServerTime )
                                    {
                                        action["msg_serial"] = serialSave;
                                        action["msg_serial_grp"] = serial_grp;
                                        addAvailableShopData( action );
                                    }
                                    else
                                    {
                                        //삭제된 sway대응
                                        //재활용에서 활성화
                                        bool isRecycle = action.Keys.Contains( "recycle" ) && (int)action["recycle"] == 1;
                                        if( isRecycle )
                                        {
                                            action["msg_serial"] = serialSave;
                                            action["msg_serial_grp"] = serial_grp;
                                            addAvailableShopData( action );
                                            saveLiveSecondsTime( serialSave, serial_grp, (int)RootData.instance.ServerTime + liveSeconds );
                                        }
                                    }
                                }
                                else if( endTime < RootData.instance.ServerTime )
                                {
                                    //라이브타임이 남았는데 삭제하고 새로 등록 되는 sway 대응
                                    //재활용에서 활성화
                                    bool isRecycle = action.Keys.Contains( "recycle" ) && (int)action["recycle"] == 1;
                                    // A different serial now owns the group. It takes the group
                                    // over only after the old countdown has ended and only if this
                                    // action allows recycling; the countdown is then re-saved
                                    // under the new serial. While the old countdown runs, or at
                                    // exactly its end time, nothing is shown.
                                    if( isRecycle )
                                    {
                                        action["msg_serial"] = serialSave;
                                        action["msg_serial_grp"] = serial_grp;
                                        addAvailableShopData( action );
                                        saveLiveSecondsTime( serialSave, serial_grp, (int)RootData.instance.ServerTime + liveSeconds );
                                    }
                                }

                            }
                            else
                            {
                                // No countdown yet. The first time the action is inside its
                                // window, it is queued and a countdown of live_seconds from now is
                                // saved for the group; after that the branch above governs it.
                                if( isValidityCheckTime( action ) )
                                {
                                    action["msg_serial"] = iam["msg_serial"];
                                    action["msg_serial_grp"] = iam["msg_serial_grp"];
                                    addAvailableShopData( action );
                                    saveLiveSecondsTime( serialSave, serial_grp, (int)RootData.instance.ServerTime + liveSeconds );
                                }
                            }
                        }
                    }
                }
            }
        }
    }

    /// <summary>
    /// Rebuilds availablePopupList for one screen position. Popup and alarm actions must list pos
    /// and pass the window, per-day and session checks. Product actions qualify through their
    /// notify entries: the entry must list pos, the sku_id must be known, and the per-day and
    /// session checks must pass. The countdown rules of checkAvailableShop then apply, with the
    /// window taken from that notify entry instead of the action.
    /// </summary>
    public void checkAvailablePopup( string pos )
    {
        availablePopupList.Clear();
        for( int i = 0 ; i < m_json.Count ; i++ )
        {
            JsonData iam = m_json[i];
            JsonData actions = iam["actions"];
            for( int j = 0 ; j < actions.Count ; j++ )
            {
                JsonData action = actions[j];
                string typeName = action.Keys.Contains( "action" ) ? (string)action["action"] : string.Empty;
                if( typeName.Equals( "popup" ) || typeName.Equals( "alarm" ) )
                {
                    if( containsPosition( action, pos ) )
                    {
                        bool isValidityCheckTime = this.isValidityCheckTime( action );
                        bool isValidTodayNotShow = this.isValidTodayNotShow( (string)iam["msg_serial"] );
                        bool isValidSession = this.isValidSession( (string)iam["msg_serial"] );
                        if( isValidityCheckTime && isValidTodayNotShow && isValidSession )
                        {
                            // Serial, group and position are written onto the action object inside
                            // m_json itself, so they stay there until a later check overwrites
                            // them.
                            action["msg_serial"] = iam["msg_serial"];
                            action["msg_serial_grp"] = iam["msg_serial_grp"];
                            action["position"] = pos;
                            addAvailablePopupData( action );
                        }
                    }
                }
                else if( typeName.Equals( "product" ) && action.Keys.Contains( "notify" ) && action["notify"].Count > 0 )
                {
                    // Each notify entry is tested separately, so several entries listing pos can
                    // send the same action to addAvailablePopupData. After the first entry saves a
                    // countdown, later entries in the same pass find it running and take the
                    // same-serial branch.
                    for( int k = 0 ; k < action["notify"].Count ; k++ )
                    {
                        bool isValidPackage = isValidPackageID( (string)action["sku_id"] );
                        bool isContainsPosition = this.containsPosition( action["notify"][k], pos );
                        bool isValidSession = this.isValidSession( (string)iam["msg_serial"] );
                        bool isValidTodayNotShow = this.isValidTodayNotShow( (string)iam["msg_serial"] );
                        if( isValidPackage && isContainsPosition && isValidSession && isValidTodayNotShow )
                        {
                            int liveSeconds = (int)action["live_seconds"];
                            string serialSave = (string)iam["msg_serial"];
                            string serial_grp = (string)iam["msg_serial_grp"];

                            // Negative live_seconds: only this notify entry's window is checked
                            // and nothing is saved.
                            if( liveSeconds < 0 )
                            {
                                if( isValidityCheckTime( action["notify"][k] ) )
                                {
                                    action["msg_serial"] = iam["msg_serial"];
                                    action["msg_serial_grp"] = iam["msg_serial_grp"];
                                    action["position"] = pos;
                                    addAvailablePopupData( action );
                                }
                            }
                            else if( liveSecondsTime.ContainsKey( serial_grp ) )
                            {
                                // The countdown rules match checkAvailableShop: the saved serial
                                // and end time decide, and the notify window is not checked on
                                // this path.
                                string[] splitedTimeSave = liveSecondsTime[serial_grp].Split( "/".ToCharArray() );
                                string savedSerial = splitedTimeSave[0];
                                int endTime = int.Parse( splitedTimeSave[1] );
                                if( savedSerial.Equals( serialSave ) )
                                {
                                    if( endTime > RootData.instance.ServerTime )
                                    {
                                        action["msg_serial"] = serialSave;
                                        action["msg_serial_grp"] = serial_grp;
                                        action["position"] = pos;
                                        addAvailablePopupData( action );
                                    }
                                    else
                                    {
                                        //삭제된 sway대응
                                        //재활용에서 활성화
                                        bool isRecycle = action.Keys.Contains( "recycle" ) && (int)action["recycle"] == 1;
                                        if( isRecycle )
                                        {
                                            action["msg_serial"] = serialSave;
                                            action["msg_serial_grp"] = serial_grp;
                                            action["position"] = pos;
                                            addAvailablePopupData( action );
                                            saveLiveSecondsTime( serialSave, serial_grp, (int)RootData.instance.ServerTime + liveSeconds );
                                        }
                                    }
                                }
                                else if( endTime < RootData.instance.ServerTime )
                                {
                                    //라이브타임이 남았는데 삭제하고 새로 등록 되는 sway 대응
                                    //재활용에서 활성화
                                    bool isRecycle = action.Keys.Contains( "recycle" ) && (int)action["recycle"] == 1;
                                    // A new serial takes the group over only after the old
                                    // countdown has ended and only when recycle is 1.
                                    if( isRecycle )
                                    {
                                        action["msg_serial"] = serialSave;
                                        action["msg_serial_grp"] = serial_grp;
                                        action["position"] = pos;
                                        addAvailablePopupData( action );
                                        saveLiveSecondsTime( serialSave, serial_grp, (int)RootData.instance.ServerTime + liveSeconds );
                                    }
                                }
                            }
                            else
                            {
                                // The first qualifying notify entry inside its window queues the
                                // action and starts the group's countdown.
                                if( isValidityCheckTime( action["notify"][k] ) )
                                {
                                    action["msg_serial"] = iam["msg_serial"];
                                    action["msg_serial_grp"] = iam["msg_serial_grp"];
                                    action["position"] = pos;
                                    addAvailablePopupData( action );
                                    saveLiveSecondsTime( serialSave, serial_grp, (int)RootData.instance.ServerTime + liveSeconds );
                                }
                            }
                        }
                    }
                }
            }
        }
    }

    /// <summary>
    /// Removes and returns the highest-priority candidate, or null when the queue is empty;
    /// repeated calls yield the candidates in priority order.
    /// </summary>
    public JsonData putAvailablePopupData()
    {
        if( availablePopupList.Count > 0 )
        {
            JsonData popup = availablePopupList[0];
            availablePopupList.RemoveAt( 0 );
            return popup;
        }
        return null;
    }

    /// <summary>
    /// Returns the live list, not a copy. Caller changes alter the queue that putAvailablePopupData
    /// drains, and the next checkAvailablePopup clears it.
    /// </summary>
    public List<JsonData> getAvailablePopupData()
    {
        return availablePopupList;
    }

    /// <summary>
    /// Also returns the live list; checkAvailableShop clears and refills it in place.
    /// </summary>
    public List<JsonData> getAvailableShopData()
    {
        return availableShopList;
    }

    /// <summary>
    /// Hides a serial until the day after time. An existing entry only moves later, never earlier:
    /// with 90000 stored, time 1000 gives 87400 and leaves 90000 in place. The whole map is written
    /// to PlayerPrefs as JSON on every call.
    /// </summary>
    public void saveTodayNotShowTIme( string serial, int time )
    {
        if( todayNotShowTime.ContainsKey( serial ) )
        {
            if( time + 86400 > todayNotShowTime[serial] )
            {
                todayNotShowTime[serial] = time + 86400;
            }
        }
        else
        {
            todayNotShowTime.Add( serial, time + 86400 );
        }
        PlayerPrefs.SetString( SWAY_TODAY_NOT_SHOW_TIME_PREFS, JsonMapper.ToJson( todayNotShowTime ) );
    }

    /// <summary>
    /// Suppresses a serial until time + 1800, keeping the later of the old and new expiry, in the
    /// same way as saveTodayNotShowTIme.
    /// </summary>
    public void saveSessionTime( string serial, int time )
    {
        if( sessionTime.ContainsKey( serial ) )
        {
            if( time + 1800 > sessionTime[serial] )
            {
                sessionTime[serial] = time + 1800;
            }
        }
        else
        {
            sessionTime.Add( serial, time + 1800 );
        }
    }

    /// <summary>
    /// A value of 1800 or more clears every session suppression at once; smaller values change
    /// nothing.
    /// </summary>
    public void checkSessionTime( float time )
    {
        if( time >= 1800 )
        {
            sessionTime.Clear();
        }
    }

    /// <summary>
    /// Records which serial owns the group's countdown and when it ends, replacing any previous
    /// owner, then writes the whole map to PlayerPrefs. Example: serial A, group G and time 1300
    /// store G as "A/1300".
    /// </summary>
    public void saveLiveSecondsTime( string serial, string serial_grp, int time )
    {
        if( liveSecondsTime.ContainsKey( serial_grp ) )
        {
            liveSecondsTime[serial_grp] = serial + "/" + time;
        }
        else
        {
            liveSecondsTime.Add( serial_grp, serial + "/" + time );
        }
        PlayerPrefs.SetString( SWAY_LIVE_SECONDS_TIME_PREFS, JsonMapper.ToJson( liveSecondsTime ) );
    }

    /// <summary>
    /// True when any goods_shelves entry has a "goods_shelves" field equal to value. The comparison
    /// goes through LitJson JsonData equality, with value converted to a string JsonData first.
    /// </summary>
    public bool hasValueGoodsShelves( JsonData action, string value )
    {
        if( action.Keys.Contains( "goods_shelves" ) && action["goods_shelves"].Count > 0 )
        {
            for( int i = 0 ; i < action["goods_shelves"].Count ; i++ )
            {
                JsonData goodsShelves = action["goods_shelves"][i];
                if( goodsShelves["goods_shelves"].Equals( (JsonData)value ) )
                {
                    return true;
                }
            }
        }
        return false;
    }

    /// <summary>
    /// Returns the first goods_shelves entry whose "goods_shelves" field equals the name, or null
    /// when none does or the array is missing or empty.
    /// </summary>
    public JsonData GetGoodsShelvesData( JsonData action, string goods_shelves )
    {
        if( action.Keys.Contains( "goods_shelves" ) && action["goods_shelves"].Count > 0 )
        {
            for( int i = 0 ; i < action["goods_shelves"].Count ; i++ )
            {
                JsonData goodsShelves = action["goods_shelves"][i];
                if( goodsShelves["goods_shelves"].Equals( (JsonData)goods_shelves ) )
                {
                    return goodsShelves;
                }
            }
        }

        return null;
    }

    /// <summary>
    /// Works like hasValueGoodsShelves but matches the entries' "display" field.
    /// </summary>
    public bool hasValueDisplay( JsonData action, string value )
    {
        if( action.Keys.Contains( "goods_shelves" ) && action["goods_shelves"].Count > 0 )
        {
            for( int i = 0 ; i < action["goods_shelves"].Count ; i++ )
            {
                JsonData goodsShelves = action["goods_shelves"][i];
                if( goodsShelves["display"].Equals( (JsonData)value ) )
                {
                    return true;
                }
            }
        }
        return false;
    }

    /// <summary>
    /// Debug text listing the three timer maps, one key:value line per entry under a header for
    /// each map.
    /// </summary>
    public string getEtcInfo()
    {
        string text = string.Empty;
        text += "<live seconds>";
        foreach( var element in liveSecondsTime )
        {
            text += "\n   " + element.Key + ":" + element.Value;
        }
        text += "\n<Today not show time>";
        foreach( var element in todayNotShowTime )
        {
            text += "\n   " + element.Key + ":" + element.Value;
        }
        text += "\n<session time>";
        foreach( var element in sessionTime )
        {
            text += "\n   " + element.Key + ":" + element.Value;
        }
        return text;
    }

    /// <summary>
    /// Debug text that shows the server time as UTC, local and raw values. For each message and
    /// action it then shows the raw start/end strings, their parsed DateTime and the integer time
    /// from ParseTime, the same values isValidityCheckTime compares. Requires m_json to be set.
    /// </summary>
    public string getTimeInfo()
    {
        string text = string.Empty;
        text += "<derby server time>";
        text += "\n   UTC_DATE: " + RootData.ParseDateTime( RootData.instance.ServerTime ).ToString();
        text += "\n   LOCAL_DATE: " + RootData.ParseDateTime( RootData.instance.ServerTime ).ToLocalTime().ToString();
        text += "\n   TICK: " + RootData.instance.ServerTime;

        text += "\n\n<IAM>";
        for( int i = 0 ; i < m_json.Count ; i++ )
        {
            JsonData iam = m_json[i];
            string serial = (string)iam["msg_serial"];

            text += "\n   <" + serial + ">";

            JsonData actions = iam["actions"];
            for( int j = 0 ; j < actions.Count ; j++ )
            {
                JsonData action = actions[j];
                string startTime = (string)action["start_time"];
                string endTime = (string)action["end_time"];
                text += "\n      <action> " + (string)action["action"];
                if( action.Keys.Contains( "sku_id" ) )
                {
                    text += "\n      <sku_id> " + (string)action["sku_id"];
                }
                text += "\n      <start_time>";
                text += "\n         SWAY: " + startTime;
                text += "\n         DATE: " + Convert.ToDateTime( startTime ).ToString();
                text += "\n         TICK: " + RootData.ParseTime( Convert.ToDateTime( startTime ) );

                text += "\n      <end_time>";
                text += "\n         SWAY: " + endTime;
                text += "\n         DATE: " + Convert.ToDateTime( endTime ).ToString();
                text += "\n         TICK: " + RootData.ParseTime( Convert.ToDateTime( endTime ) );
                if( action.Keys.Contains( "notify" ) )
                {
                    for( int l = 0 ; l < action["notify"].Count ; l++ )
                    {
                        string startTimeNotify = (string)action["notify"][l]["start_time"];
                        string endTimeNotify = (string)action["notify"][l]["end_time"];
                        text += "\n      <notify>";
                        text += "\n         <start_time>";
                        text += "\n            SWAY: " + startTimeNotify;
                        text += "\n            DATE: " + Convert.ToDateTime( startTimeNotify ).ToString();
                        text += "\n            TICK: " + RootData.ParseTime( Convert.ToDateTime( startTimeNotify ) );

                        text += "\n         <end_time>";
                        text += "\n            SWAY: " + endTimeNotify;
                        text += "\n            DATE: " + Convert.ToDateTime( endTimeNotify ).ToString();
                        text += "\n            TICK: " + RootData.ParseTime( Convert.ToDateTime( endTimeNotify ) );
                    }
                }
            }
            text += "\n";
        }
        return text;
    }
}
