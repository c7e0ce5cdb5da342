/*
 * Sends the game's requests to its HTTP server, checks each reply and handles it, and also loads
 * remote textures. Most public methods build a LitJson object, with an endpoint-specific "type"
 * and often the user key or an identity, and start the string overload of sendProtocol. That
 * coroutine sets RootData.instance.m_isServerProcess, AES-encrypts the JSON with SECURE_KEY and
 * posts it to getServerURL() plus the endpoint name. It then decrypts and parses the reply,
 * resyncs server time, and either hands the "data" subtree to complete or handles the result code
 * with alerts, retries or quitting. A second overload takes a ready WWW and reports only success,
 * silently.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using LitJson;

/// <summary>
/// Lazily created singleton component. Requests run as coroutines on this object, so it must be
/// alive and active for StartCoroutine calls to proceed.
/// </summary>
public class ServerProcess : MonoBehaviour
{
    /// <summary>
    /// Cached by the instance getter so later lookups skip the scene search.
    /// </summary>
    static private ServerProcess s_Instance = null;
    static public ServerProcess instance
    {
        get
        {
            // First reuse a ServerProcess already in the scene; only if none exists is a new
            // GameObject named "ServerProcess" created to carry one.
            if (s_Instance == null)
            {
                s_Instance = FindObjectOfType(typeof(ServerProcess)) as ServerProcess;
            }
            if (s_Instance == null)
            {
                GameObject GO = new GameObject("ServerProcess");
                s_Instance = GO.AddComponent(typeof(ServerProcess)) as ServerProcess;
            }
            return s_Instance;
        }
    }

    /// <summary>
    /// Result-code override for the string overload of sendProtocol: any value other than "0" or
    /// "100" replaces the server's code. For example, "407" sends every reply, even a good one, to
    /// the user-key-load alert. The default "100" leaves codes untouched.
    /// </summary>
    public string testCode = "100";

    static private string SERVER_URL_LIVE = "http://live.server.example/vegas/";
    static private string SERVER_URL_TEST = "http://203.0.113.10/vegas/";
    /// <summary>
    /// Passed to every Crypt built here, both to encrypt request bodies and to decrypt replies, so
    /// the server must use the same key for both directions.
    /// </summary>
    static private string SECURE_KEY = "YOUR_SECURE_KEY";

    void Start()
    {
        // Keeps the object through scene loads, so the singleton and any coroutine still waiting
        // on a reply are not destroyed mid-request.
        DontDestroyOnLoad(this);
    }

    /// <summary>
    /// Picks the base address by precedence: a non-empty GameDebug.SERVER_URL wins, then the test
    /// address for Build.TEST builds, else the live one. Callers append an endpoint file name
    /// directly, so the base must end with a slash, as both constants do.
    /// </summary>
    string getServerURL()
    {
        if (!string.IsNullOrEmpty(GameDebug.SERVER_URL))
        {
            return GameDebug.SERVER_URL;
        }

        if (GameDebug.BUILD == Build.TEST)
        {
            return SERVER_URL_TEST;
        }

        return SERVER_URL_LIVE;
    }


    /// <summary>
    /// Main request path. The error callback is null at every call site in this file, and the retry
    /// closures pass it through unchanged, so transport failures always end in the retry alert.
    /// </summary>
    IEnumerator sendProtocol(string protocol, string data, Action<JsonData> complete, Action error)
    {
        // Marks a request in flight. Each branch below clears it again once the reply, or the
        // failure, has been handled.
        RootData.instance.m_isServerProcess = true;

        if (GameDebug.LOG)
            UnityEngine.Debug.Log("#ServerProcess Request: " + protocol + "\n" + data);

        //서버 암호화 저장.
        Crypt crypt = new Crypt(SECURE_KEY);
        // The whole JSON text is encrypted, and the ciphertext string is sent as UTF-8 bytes.
        string cryptData = crypt.AESEncrypt256(data);
        if (GameDebug.SERVER_CRYPT_LOG)
            UnityEngine.Debug.Log("#Crypt Request: " + protocol + "\n" + cryptData);

        // Supplying a byte body makes WWW issue a POST to the base address plus the endpoint name,
        // e.g. "…/vegas/" + "shop.php".
        WWW www = new WWW(getServerURL() + protocol, System.Text.Encoding.UTF8.GetBytes(cryptData));
        // Suspends the coroutine until the download finishes or fails; nothing below runs before
        // then.
        yield return www;

        // Transport-level failure (no connection, HTTP error). The reply body is not read in this
        // branch.
        if ( www.error != null )
        {
            if (error != null)
            {
                error();
            }
            else
            {
                // Captures the original plain JSON and callbacks. Running it starts a fresh
                // coroutine that re-encrypts and resends the same request, while this one simply
                // ends.
                Action retry = delegate()
                {
                    StartCoroutine(sendProtocol(protocol, data, complete, error));
                };
                // Network-error alert with retry as its first action and null as the second.
                RootData.instance.ShowAlert(StringTable.ALERT_TITLE_NETWORK_ERROR, StringTable.ALERT_RETRY, AlertButtonType.OK, retry, null);
            }

            // Cleared before the user answers the alert; if retry runs, the new coroutine sets the
            // flag again.
            RootData.instance.m_isServerProcess = false;
        }
        else
        {
            if (GameDebug.SERVER_CRYPT_LOG)
                UnityEngine.Debug.Log("#Crypt Response: " + www.url + "\n" + www.text);

            // A fresh Crypt with the same key decrypts the reply text.
            crypt = new Crypt(SECURE_KEY);
            string responseData = crypt.AESDecrypt256(www.text);

            if (GameDebug.LOG)
                UnityEngine.Debug.Log("#ServerProcess Response: " + www.url + "\n" + responseData);

            // The decrypted reply must be a JSON object with "serverTime" and "code", plus
            // "comment" for non-success codes and optionally "data".
            JsonData rootData = JsonMapper.ToObject(responseData);
            // serverTime must be held by LitJson as an int for this explicit cast. Server time is
            // re-anchored to RealTime.time on every reply unless the current scene is
            // TUTORIAL_GAME or TUTORIAL_LOBBY.
            double serverTime = (int) rootData["serverTime"];

            //Tutorial 에서는 이렇게 맞추어 줘도됨.
            if (RootData.instance.m_currentScene != Scene.TUTORIAL_GAME && RootData.instance.m_currentScene != Scene.TUTORIAL_LOBBY)
                RootData.instance.InitServerTimes(serverTime, RealTime.time);

            // ToString turns both a numeric 100 and a string "100" into the text "100", so the
            // comparisons below work for either form.
            string code = rootData["code"].ToString();

            if (!testCode.Equals("0") && !testCode.Equals("100") )
                code = testCode;

            // Success: complete receives the "data" subtree, or null when the reply has no "data"
            // key, so callers must handle null.
            if (code.Equals("100"))
            {
                if (rootData.Keys.Contains("data"))
                    complete(rootData["data"]);
                else
                    complete(null);

                RootData.instance.m_isServerProcess = false;
            }
            else
            {
                // The server's message text, shown only by the catch-all branch at the end.
                string message = (string) rootData["comment"];

                // Cleared before any code is handled, so the flag also ends false for codes 419
                // and 420, whose branch does nothing at all. For every non-100 code, complete is
                // never called.
                RootData.instance.m_isServerProcess = false;

                // 302: notice alert with Application.Quit as its action.
                if (code.Equals("302"))
                {
                    //uuid 를 못봤여.. 기타 오류임. 이전에 한번이라도 로그인 한유저임.
                    RootData.instance.ShowAlert(StringTable.ALERT_TITLE_NOTICE, StringTable.ALERT_NONE_ACCOUNT, AlertButtonType.OK, Application.Quit);
                }

                else if (code.Equals("303"))
                {
                    //uuid 를 서버에 만들지 못했어. 서버 오류임. 이전 로그인 데이터는 삭제함.
                    UserData.instance.RemoveAllLocalData();
                    // 303: all local user data has already been removed when this alert appears;
                    // its action quits the application.
                    RootData.instance.ShowAlert(StringTable.ALERT_TITLE_NOTICE, StringTable.ALERT_CREATE_ACCUNT_ERROR, AlertButtonType.OK, Application.Quit);
                }

                else if (code.Equals("401"))
                {
                    //캐쉬가 오르지 않을때.
                    RootData.instance.m_RootView.ShowLoading(false,false);
                    // 401: the loading view is hidden here because complete will not run to hide
                    // it. The alert has no action, so the app keeps running.
                    RootData.instance.ShowAlert(StringTable.ALERT_TITLE_NOTICE, StringTable.ALERT_NOTENOUGH_CASH, AlertButtonType.OK);
                }

                else if (code.Equals("402"))
                {
                    //님머니가 오르지 않을때.
                    RootData.instance.m_RootView.ShowLoading(false,false);
                    // 402: same handling as 401, with the not-enough-money message.
                    RootData.instance.ShowAlert(StringTable.ALERT_TITLE_NOTICE, StringTable.ALERT_NOTENOUGH_MONEY, AlertButtonType.OK);
                }

                else if (code.Equals("403"))
                {
                    //티켓이 오르지 않을때.
                    RootData.instance.m_RootView.ShowLoading(false,false);
                    // 403: same handling as 401, with the not-enough-ticket message.
                    RootData.instance.ShowAlert(StringTable.ALERT_TITLE_NOTICE, StringTable.ALERT_NOTENOUGH_TICKET, AlertButtonType.OK);
                }

                else if (code.Equals("406"))
                {
                    // 406: resends the same request, with the same serialized JSON, through a
                    // fresh coroutine.
                    Action retry = delegate()
                    {
                        StartCoroutine(sendProtocol(protocol, data, complete, error));
                    };

                    // Runs UserData.instance.LoadUserKey with retry as its continuation, so the
                    // resend happens only after that call invokes it.
                    Action loadKey = delegate()
                    {
                        UserData.instance.LoadUserKey(retry);
                    };

                    //UserKey가 만료 되었습니다. (서버에서 Logout 시켰을때.)
                    RootData.instance.ShowAlert(StringTable.ALERT_TITLE_NOTICE, StringTable.ALERT_EXPIRE_USERKEY, AlertButtonType.OK_CANCEL, loadKey, Application.Quit);
                }

                else if (code.Equals("407"))
                {
                    // 407: the alert's two actions are retry, which resends the identical request,
                    // and Application.Quit.
                    Action retry = delegate()
                    {
                        StartCoroutine(sendProtocol(protocol, data, complete, error));
                    };

                    //UserKey를 Load하지 못했습니다. (받아오는 데이터가 Error임. 서버 다운?)
                    RootData.instance.ShowAlert(StringTable.ALERT_TITLE_NOTICE, StringTable.ALERT_FAILED_LOAD_USERKEY, AlertButtonType.OK_CANCEL, retry, Application.Quit);
                }

                else if (code.Equals("408") || code.Equals("409"))
                {
                    //싱크 맞추기 실패.
                    UserData.instance.RemoveEncryptSyncData();
                    // 408 and 409: encrypted sync data is removed first, then the alert's action
                    // quits the application.
                    RootData.instance.ShowAlert(StringTable.ALERT_TITLE_NOTICE, StringTable.ALERT_SYNC_ERROR, AlertButtonType.OK, Application.Quit);
                }

                else if (code.Equals("410"))
                {
                    RootData.instance.m_RootView.ShowLoading(false,false);
                    // 410: hides loading and informs the user without quitting.
                    RootData.instance.ShowAlert(StringTable.ALERT_TITLE_NOTICE, StringTable.ALERT_NOT_READY_ROULLET, AlertButtonType.OK);
                }

                else if (code.Equals("411"))
                {
                    RootData.instance.m_RootView.ShowLoading(false,false);
                    // 411: hides loading and informs the user without quitting.
                    RootData.instance.ShowAlert(StringTable.ALERT_TITLE_NOTICE, StringTable.ALERT_ALREADY_DAILY_REWARD, AlertButtonType.OK);
                }

                else if (code.Equals("418"))
                {
                    //인앱 구매 영수증 확인 실패.
                    RootData.instance.m_RootView.ShowLoading(false,false);
                    // 418: hides loading and shows the purchase-verification message; the purchase
                    // callback is not invoked.
                    RootData.instance.ShowAlert(StringTable.ALERT_TITLE_NOTICE, StringTable.ALERT_SHOP_PURCHASE_VERIFY_EORR, AlertButtonType.OK);
                }

                else if (code.Equals("419") || code.Equals("420"))
                {
                    //전면 차단으로 운영자가 Kick / Ban 처리
                    //여기에 들어오면 멘트도 무시하고 모든 것 무시하고 실행함.
                }

                else
                {
                    // Any other code shows the server comment with the code appended, e.g. comment
                    // "Maintenance" and code "500" give "Maintenance\n(500)". The alert's action
                    // quits the application.
                    RootData.instance.ShowAlert(StringTable.ALERT_TITLE_NOTICE, message + "\n(" + code + ")", AlertButtonType.OK, Application.Quit);
                }
            }
        }
    }

    IEnumerator sendProtocol(WWW www, Action<JsonData> complete)
    {
        if (GameDebug.LOG)
            UnityEngine.Debug.Log("#ServerProcess Request: " + www.url);

        // The WWW may already be downloading, since it starts on construction; yielding waits for
        // completion either way.
        yield return www;

        if (www.error == null)
        {
            if (GameDebug.SERVER_CRYPT_LOG)
                UnityEngine.Debug.Log("#Crypt Response: " + www.url + "\n" + www.text);

            Crypt crypt = new Crypt(SECURE_KEY);
            string data = crypt.AESDecrypt256(www.text);

            if (GameDebug.LOG)
                UnityEngine.Debug.Log("#ServerProcess Response: " + www.url + "\n" + data);

            JsonData rootData = JsonMapper.ToObject(data);
            double serverTime = (int) rootData["serverTime"];
            // Unlike the main path, time is resynced on every successful download, with no
            // tutorial-scene exception.
            RootData.instance.InitServerTimes(serverTime, RealTime.time);

            // Calls complete only when the code is the JSON string "100" and "data" exists.
            // JsonData equality also compares the stored type, so a numeric 100 does not match
            // here.
            if (rootData["code"].Equals((JsonData) "100") && rootData.Keys.Contains("data"))
                complete(rootData["data"]);

        }
    }

    /// <summary>
    /// Adds the caller's identity to the given object in place: "fb_id" from FB.UserId when
    /// FB.IsLoggedIn is true, otherwise "gt_id" when GuestId is non-empty. If neither holds, no
    /// identity key is added.
    /// </summary>
    public void AddData_ID( JsonData data )
    {
        //FaceBook 로그인 유저.
        if (FB.IsLoggedIn)
        {
            data["fb_id"] = FB.UserId;
        }
        //Guest 유저라면..
        else if (UserData.instance.GuestId != string.Empty)
        {
            data["gt_id"] = UserData.instance.GuestId;
        }
    }

    //---------------------------------------
    //	Texture Load
    //---------------------------------------
    public IEnumerator sendLoadTexture(string url, Action<Texture2D> complete, string cacheKey = "", bool saveCache = false)
    {
        // No body is given, so this is a GET of the raw image; the texture path uses no
        // encryption.
        WWW www = new WWW(url);

        if (GameDebug.LOG)
            UnityEngine.Debug.Log("#ServerProcess Request Texture: " + www.url);

        yield return www;

        //Fail
        if (www.error != null)
        {
            if (GameDebug.LOG)
                UnityEngine.Debug.Log("#ServerProcess Error Texture: " + www.error);

            // Failure is reported as complete(null), so callers must handle a null texture.
            complete(null);
        }
        //Success
        else
        {
            if (GameDebug.LOG)
                UnityEngine.Debug.Log("#ServerProcess Response Texture: " + www.texture);

            // complete runs before the texture is cached, so the cache entry appears only after
            // the callback returns.
            complete(www.texture);

            // Only the cacheKey overload of LoadTexture passes saveCache = true; the plain
            // overload never writes the cache.
            if (saveCache)
                RootData.instance.SetCacheTexture(cacheKey, www.texture);
        }
    }

    public void LoadTexture(string url, Action<Texture2D> complete)
    {
        // Always downloads; nothing is read from or written to the cache.
        StartCoroutine(sendLoadTexture(url, complete, string.Empty, false));
    }

    public void LoadTexture(string url, string cacheKey, Action<Texture2D> complete)
    {
        // Cache lookup by key. On a hit, complete runs synchronously before this method returns;
        // on a miss, it runs later from the coroutine.
        Texture2D texture = (Texture2D) RootData.instance.GetCacheTexture(cacheKey);

        if (texture != null)
	    {
		    complete(texture);
	    }
	    else
	    {
            StartCoroutine(sendLoadTexture(url, complete, cacheKey, true));
	    }
    }
	//---------------------------------------
	//	Shop
	//---------------------------------------
    //디버그용 - 포인트 충전
	public void SendPurchasePoint(int index, Action<JsonData> complete)
	{
		// Request body: identity from AddData_ID, type "0", and data.uid holding index as a JSON
		// number.
		JsonData data = new JsonData();
        AddData_ID(data);
		data["type"] = "0";
        data["data"] = new JsonData();
		data["data"]["uid"] = index;
		// Debug point top-up. Like every shop call here, a null error callback means network
		// failures end in the retry alert.
		StartCoroutine(sendProtocol("shop.php", data.ToJson(), complete, null));
	}

	//디버그용 - 패키지, 캐쉬 구매.
	public void SendPurchaseCashIEditor(int uid, Action<JsonData> complete)
	{
		// Type "1" purchase without sway, os or receipt fields; the platform variants below add
		// those.
		JsonData data = new JsonData();
        AddData_ID(data);
		data["type"] = "1";
        data["data"] = new JsonData();
        data["data"]["uid"] = uid;
		StartCoroutine(sendProtocol("shop.php", data.ToJson(), complete, null));
	}

	//구글플레이 - 캐쉬 구매.
	public void SendPurchaseCashGooglePlay(int uid, string signedData, string signature, Action<JsonData> complete)
	{
		JsonData data = new JsonData();
        AddData_ID(data);
		data["type"] = "1";
        data["data"] = new JsonData();
        data["data"]["uid"] = uid;
		// sway 0 marks a cash purchase; the package variants send 1 with otherwise the same
		// layout.
		data["data"]["sway"] = 0;
		data["data"]["os"] = "android";
		data["data"]["signed_data"] = signedData;
		data["data"]["signature"] = signature;
		// The Google Play signed data and signature go out together with the
		// InAppPurchase.GOOGLEPLAY_KEY value for the server to check.
		data["data"]["public_key_base64"] = InAppPurchase.GOOGLEPLAY_KEY;
		StartCoroutine(sendProtocol("shop.php", data.ToJson(), complete, null));
	}

	//아이폰 - 캐쉬 구매.
	public void SendPurchaseCashIPhone(int uid, string receipt, Action<JsonData> complete)
	{
		JsonData data = new JsonData();
        AddData_ID(data);
		data["type"] = "1";
        data["data"] = new JsonData();
        data["data"]["uid"] = uid;
		data["data"]["sway"] = 0;
		data["data"]["os"] = "ios";
		// The iOS variant sends a single receipt string in place of signed_data and signature.
		data["data"]["receipt"] = receipt;
		StartCoroutine(sendProtocol("shop.php", data.ToJson(), complete, null));
	}

	//구글플레이 - 패키지 구매.
	public void SendPurchasePackageGooglePlay(string uid, string signedData, string signature, Action<JsonData> complete)
	{
		JsonData data = new JsonData();
        AddData_ID(data);
		data["type"] = "1";
        data["data"] = new JsonData();
        // Here uid is a string parameter, so it serializes as a JSON string, whereas the cash
        // variants send a number.
        data["data"]["uid"] = uid;
		data["data"]["sway"] = 1;
		data["data"]["os"] = "android";
		data["data"]["signed_data"] = signedData;
		data["data"]["signature"] = signature;
		data["data"]["public_key_base64"] = InAppPurchase.GOOGLEPLAY_KEY;

		StartCoroutine(sendProtocol("shop.php", data.ToJson(), complete, null));
	}

	//에디터 - 패키지 구매.
	public void SendPurchasePackageEditor(string uid, Action<JsonData> complete)
	{
		JsonData data = new JsonData();
        AddData_ID(data);
		data["type"] = "1";
        data["data"] = new JsonData();
        data["data"]["uid"] = uid;
		// Editor package purchase: only uid and sway 1, with no os or receipt fields.
		data["data"]["sway"] = 1;

		StartCoroutine(sendProtocol("shop.php", data.ToJson(), complete, null));
	}

	//아이폰 - 패키지 구매.
	public void SendPurchasePackageIPhone(string uid, string receipt, Action<JsonData> complete)
	{
		JsonData data = new JsonData();
        AddData_ID(data);
		data["type"] = "1";
        data["data"] = new JsonData();
		data["data"]["uid"] = uid;
		data["data"]["sway"] = 1;
		data["data"]["os"] = "ios";
		data["data"]["receipt"] = receipt;
		StartCoroutine(sendProtocol("shop.php", data.ToJson(), complete, null));
	}

	public void LoadShopPackageData(Action<JsonData> complete)
	{
		// Type "4" on shop.php with no identity or key fields.
		JsonData data = new JsonData();
		data["type"] = "4";
		StartCoroutine(sendProtocol("shop.php", data.ToJson(), complete, null));
	}

	//---------------------------------------
	//	System
	//---------------------------------------
	public void LoadAppVersion(Action<JsonData> complete)
	{
		// The system.php calls differ only in "type": "0" here, then "1", "2" and "9" below; none
		// sends identity.
		JsonData data = new JsonData();
		data["type"] = "0";
		StartCoroutine(sendProtocol("system.php", data.ToJson(), complete, null));
	}
	
	public void LoadNotice(Action<JsonData> complete)
	{
		JsonData data = new JsonData();
		data["type"] = "1";
		// Notice request: type "1" on system.php.
		StartCoroutine(sendProtocol("system.php", data.ToJson(), complete, null));
	}

	public void LoadEvent(Action<JsonData> complete)
	{
		JsonData data = new JsonData();
		data["type"] = "2";
		// Event request: type "2" on system.php.
		StartCoroutine(sendProtocol("system.php", data.ToJson(), complete, null));
	}

    public void LoadBalanceData(Action<JsonData> complete)
    {
        JsonData data = new JsonData();
        // Balance request: type "9" on system.php.
        data["type"] = "9";
        StartCoroutine(sendProtocol("system.php", data.ToJson(), complete, null));
    }

	public void LoadRaceDataList(Action<JsonData> complete)
	{
		JsonData data = new JsonData();
		// The type is the number 5, not a string, and the request goes to roby.php.
		data["type"] = 5;
		StartCoroutine(sendProtocol("roby.php", data.ToJson(), complete, null));
	}

	//---------------------------------------
	//	Roby
	//---------------------------------------
	public void SyncMoneyData(  long gold,
	                          	long result,
	                          	float exp, int roomClass,Action<JsonData> complete)
	{
		// Numeric type 2 with the user key. data carries gold, result, exp and roomClass; exp is
		// widened to double before it is stored.
		JsonData data = new JsonData();
		data["type"] = 2;
		data["key"] = UserData.instance.mUserKey;
		data["data"] = new JsonData();
		data["data"]["gold"] = gold;
		data["data"]["result"] = result;
		data["data"]["exp"] = (double) exp;
		data["data"]["roomClass"] = roomClass;
		StartCoroutine(sendProtocol("roby.php", data.ToJson(), complete, null));

	}

	public void SendLevelUp(int level, Action<JsonData> complete)
	{
		JsonData data = new JsonData();
		// Numeric type 4 on roby.php with the new level in data.lv.
		data["type"] = 4;
		data["key"] = UserData.instance.mUserKey;
		data["data"] = new JsonData();
		data["data"]["lv"] = level;
		StartCoroutine(sendProtocol("roby.php", data.ToJson(), complete, null));
	}

	public void LoadUserTestKey(Action complete)
	{
		// On success this stores the returned "key" as the user key, then calls complete if one
		// was given.
		Action<JsonData> loadKeyComplete = (JsonData data) => {
			UserData.instance.mUserKey = (string) data["key"];

			if(complete != null)
	            complete();
		};

		// Uses the light overload with a plain GET, so on any failure neither the key is set nor
		// complete called.
		StartCoroutine(sendProtocol(new WWW("http://203.0.113.11/vegas/connect.php?type=5"), loadKeyComplete));
	}

	//---------------------------------------
	//	Connect
	//---------------------------------------
	public void LoadUserKey(Action<JsonData> complete)
	{
		// Type "5": sends "fb_id" when the stored FacebookId is non-empty, otherwise "gt_id" from
		// GuestId. Only one of the two is sent.
		JsonData data = new JsonData();
		data["type"] = "5";

		string facebookId = UserData.instance.FacebookId;

		if (facebookId.Equals(string.Empty))
		{
			data["gt_id"] = UserData.instance.GuestId;
		}
		else
		{
			data["fb_id"] = facebookId;
		}

		StartCoroutine(sendProtocol("connect.php", data.ToJson(), complete, null));
	}

	public void SendJoin(Action<JsonData> complete)
	{
		JsonData data = new JsonData();
		data["type"] = "0";
		// Type "0" join request with locale, device identifier and push token. os is the fixed
		// value "editor".
		data["locale"] = UserData.instance.mLocale;
		data["device_id"] = SystemInfo.deviceUniqueIdentifier;
		data["token"] = Sway.getPushRegistrationId();
		data["os"] = "editor";
		StartCoroutine(sendProtocol("connect.php", data.ToJson(), complete, null));
	}

	public void SendLogin(Action<JsonData> complete)
	{
		JsonData data = new JsonData();
		data["type"] = "1";
		// Type "1" login request carrying the stored user key, locale and device identifier.
		data["key"] = UserData.instance.mUserKey;
		data["locale"] = UserData.instance.mLocale;
		data["device_id"] = SystemInfo.deviceUniqueIdentifier;
		StartCoroutine(sendProtocol("connect.php", data.ToJson(), complete, null));
	}

	public void SendLinkFacebook(string guestId,string facebookId,string locale, Action<JsonData> complete)
	{
		JsonData data = new JsonData();
		data["type"] = "2";
		// The guest id sits at the top level, while the Facebook binding (id, nickname, locale,
		// device) goes inside data.
		data["gt_id"] = guestId;
		data["data"] = new JsonData();
		data["data"]["bindFBId"] = facebookId;
        data["data"]["bindFBName"] = UserData.instance.mNickname;
        data["data"]["locale"] = locale;
		data["data"]["device_id"] = SystemInfo.deviceUniqueIdentifier;
		StartCoroutine(sendProtocol("connect.php", data.ToJson(), complete, null));
	}

	public void SendAddFriends(List<string> friends, Action<JsonData> complete)
	{
		JsonData data = new JsonData();
		AddData_ID(data);
		data["type"] = "3";
        data["data"] = new JsonData();
		// The list is serialized to JSON text first and stored as a string value, e.g. ["a","b"]
		// goes out as the string "[\"a\",\"b\"]" inside the outer JSON.
		data["data"]["fb_friend"] = JsonMapper.ToJson(friends);
		StartCoroutine(sendProtocol("connect.php", data.ToJson(), complete, null));
	}

	public void SyncServerTime(Action<JsonData> complete)
	{
		JsonData data = new JsonData();
		// Type "6" on connect.php. The resync itself happens in sendProtocol on any parsed reply
		// outside the tutorial scenes, independent of complete.
		data["type"] = "6";
		StartCoroutine(sendProtocol("connect.php", data.ToJson(), complete, null));
	}

	//---------------------------------------
	//	Rank
	//---------------------------------------
	public void LoadRankDatas(Action<JsonData> complete)
	{
		JsonData data = new JsonData();
		// Both rank loads send only the caller's identity and a type: "0" here, "1" for friends.
		AddData_ID(data);
		data["type"] = "0";
		StartCoroutine(sendProtocol("rank.php", data.ToJson(), complete, null));
	}

	public void LoadFriendRankData(Action<JsonData> complete)
	{
		JsonData data = new JsonData();
		AddData_ID(data);
		data["type"] = "1";
		StartCoroutine(sendProtocol("rank.php", data.ToJson(), complete, null));
	}

	public void SendTicket(string targetFacebookId,Action<JsonData> complete)
	{
		JsonData data = new JsonData();
		AddData_ID(data);
		data["type"] = "2";
        data["data"] = new JsonData();
		// The target id goes in data.fb_id, separate from the sender's own top-level fb_id or
		// gt_id added by AddData_ID.
		data["data"]["fb_id"] = targetFacebookId;
		StartCoroutine(sendProtocol("rank.php", data.ToJson(), complete, null));
	}

	public void SendInvite(string targetFacebookId, Action<JsonData> complete)
	{
		JsonData data = new JsonData();
        AddData_ID(data);
		data["type"] = "6";
        data["data"] = new JsonData();
		// Type "6" with the target in data.fri_id.
		data["data"]["fri_id"] = targetFacebookId;
		StartCoroutine(sendProtocol("rank.php", data.ToJson(), complete, null));
	}

	//---------------------------------------
	//	MailBox
	//---------------------------------------
	public void LoadNewMailData(Action<JsonData> complete)
	{
		JsonData data = new JsonData();
		data["type"] = "0";
		// New mail is type "0" and all mail type "4"; both are identified only by the user key.
		data["key"] = UserData.instance.mUserKey;
		StartCoroutine(sendProtocol("mailBox.php", data.ToJson(), complete, null));
	}

	public void LoadAllMailData(Action<JsonData> complete)
	{
		JsonData data = new JsonData();
		data["type"] = "4";
		data["key"] = UserData.instance.mUserKey;
		StartCoroutine(sendProtocol("mailBox.php", data.ToJson(), complete, null));
	}

	public void LoadTestMailDatas(Action<JsonData> complete)
	{ 
		// Fixed-address GET with no body and no encryption; the reply still goes through
		// decryption in the light overload.
		WWW www = new WWW("http://203.0.113.12/HR_JP/mailBox.php?type=0");
		StartCoroutine(sendProtocol(www, complete));
	}


	public void SendAcceptMail(long mailIndex, Action<JsonData> complete)
	{
		JsonData data = new JsonData();
		data["type"] = "1";
		data["key"] = UserData.instance.mUserKey;
		data["data"] = new JsonData();
		// The mail index to accept goes in data.idx as a JSON number.
		data["data"]["idx"] = mailIndex;
		StartCoroutine(sendProtocol("mailBox.php", data.ToJson(), complete, null));
	}

	public void SyncNewMailCount( Action<JsonData> complete )
	{
		JsonData data = new JsonData();
		data["type"] = "3";
		data["key"] = UserData.instance.mUserKey;
		// Builds the same encrypted POST that sendProtocol would, but through the light overload.
		// It therefore skips the busy flag and alerts and stays silent on failure.
		Crypt crypt = new Crypt(SECURE_KEY);
		string jsonData = crypt.AESEncrypt256(data.ToJson());

		WWW www = new WWW(getServerURL() + "mailBox.php", System.Text.Encoding.UTF8.GetBytes(jsonData));
		StartCoroutine(sendProtocol(www, complete));
	}

	//---------------------------------------
	//	Gacha
	//---------------------------------------
	//캐쉬 겜블
	public void CashGacha(Action<JsonData> complete)
	{
		JsonData data = new JsonData();
		// Cash gacha is type "2" and ticket gacha type "3", which also sends useCount.
		data["type"] = "2";
		data["key"] = UserData.instance.mUserKey;
		StartCoroutine(sendProtocol("gacha.php", data.ToJson(), complete, null));
	}

	public void TicketGacha(int useCount, Action<JsonData> complete)
	{
		JsonData data = new JsonData();
		data["type"] = "3";
		data["key"] = UserData.instance.mUserKey;
        data["data"] = new JsonData();
        data["data"]["useCount"] = useCount;
		StartCoroutine(sendProtocol("gacha.php", data.ToJson(), complete, null));
	}

	/// <summary>
	/// count defaults to 1 and is sent as data.count on type "4".
	/// </summary>
	public void GetRewardTicket(Action<JsonData> complete, int count = 1)
	{
		JsonData data = new JsonData();
		data["type"] = "4";
		data["key"] = UserData.instance.mUserKey;
        data["data"] = new JsonData();
        data["data"]["count"] = count;
		StartCoroutine(sendProtocol("gacha.php", data.ToJson(), complete, null));
	}

	//---------------------------------------
	//	Log Data
	//---------------------------------------
	public void SendGameLog( LogData logData, Action<JsonData> complete, int type = 0)
	{
		JsonData data = new JsonData();
        data["data"] = new JsonData();

		// type 0 identifies the player by user key. Any other value is sent as type 1 with the
		// device identifier inside data.
		if( type == 0 )
		{
			data["type"] = 0;
			data["key"] = UserData.instance.mUserKey;
		}
		else
		{
			data["type"] = 1;
			data["data"]["device_id"] = SystemInfo.deviceUniqueIdentifier;
		}

		// Counts the counters actually added. Each block below copies one LogData field only when
		// it is positive, so zero or negative values are left out of the request.
		int sendCount = 0;

		if( logData.into_bronze_class > 0 )
		{
			data[ "data" ][ "into_bronze_class" ] = logData.into_bronze_class;
			sendCount ++;
		}
		if( logData.into_silver_class > 0)
		{
			data[ "data" ][ "into_silver_class" ] = logData.into_silver_class;
			sendCount ++;
		}
		if( logData.into_gold_class > 0)
		{
			data[ "data" ][ "into_gold_class" ] = logData.into_gold_class;
			sendCount ++;
		}
		if( logData.into_platinum_class > 0)
		{
			data[ "data" ][ "into_platinum_class" ] = logData.into_platinum_class;
			sendCount ++;
		}
		if( logData.into_diamond_class > 0)
		{
			data[ "data" ][ "into_diamond_class" ] = logData.into_diamond_class;
			sendCount ++;
		}
		if( logData.horse_play_count > 0)
		{
			data[ "data" ][ "horse_play_count" ] = logData.horse_play_count;
			sendCount ++;
		}
		if( logData.horse_use_gold > 0)
		{
			data[ "data" ][ "horse_use_gold" ] = logData.horse_use_gold;
			sendCount ++;
		}
		if( logData.horse_get_gold > 0)
		{
			data[ "data" ][ "horse_get_gold" ] = logData.horse_get_gold;
			sendCount ++;
		}
		if( logData.horse_win > 0)
		{
			data[ "data" ][ "horse_win" ] = logData.horse_win;
			sendCount ++;
		}
		if( logData.horse_fail > 0)
		{
			data[ "data" ][ "horse_fail" ] = logData.horse_fail;
			sendCount ++;
		}
		if( logData.horse_single > 0)
		{
			data[ "data" ][ "horse_single" ] = logData.horse_single;
			sendCount ++;
		}
		if( logData.horse_double > 0)
		{
			data[ "data" ][ "horse_double" ] = logData.horse_double;
			sendCount ++;
		}
		if( logData.horse_get_gold_single > 0)
		{
			data[ "data" ][ "horse_get_gold_single" ] = logData.horse_get_gold_single;
			sendCount ++;
		}
		if( logData.horse_get_gold_double > 0)
		{
			data[ "data" ][ "horse_get_gold_double" ] = logData.horse_get_gold_double;
			sendCount ++;
		}
		if( logData.horse_single_win > 0)
		{
			data[ "data" ][ "horse_single_win" ] = logData.horse_single_win;
			sendCount ++;
		}
		if( logData.horse_double_win > 0)
		{
			data[ "data" ][ "horse_double_win" ] = logData.horse_double_win;
			sendCount ++;
		}
		if( logData.slot_play_count > 0)
		{
			data[ "data" ][ "slot_play_count" ] = logData.slot_play_count;
			sendCount ++;
		}
		if( logData.slot_use_gold > 0)
		{
			data[ "data" ][ "slot_use_gold" ] = logData.slot_use_gold;
			sendCount ++;
		}
		if( logData.slot_get_gold > 0)
		{
			data[ "data" ][ "slot_get_gold" ] = logData.slot_get_gold;
			sendCount ++;
		}
		if( logData.slot_double > 0)
		{
			data[ "data" ][ "slot_double" ] = logData.slot_double;
			sendCount ++;
		}
		if( logData.slot_double_win > 0)
		{
			data[ "data" ][ "slot_double_win" ] = logData.slot_double_win;
			sendCount ++;
		}
		if( logData.slot_double_fail > 0)
		{
			data[ "data" ][ "slot_double_fail" ] = logData.slot_double_fail;
			sendCount ++;
		}
		if( logData.slot_double_check_out > 0)
		{
			data[ "data" ][ "slot_double_check_out" ] = logData.slot_double_check_out;
			sendCount ++;
		}
		if( logData.slot_win > 0)
		{
			data[ "data" ][ "slot_win" ] = logData.slot_win;
			sendCount ++;
		}
		if( logData.slot_fail > 0)
		{
			data[ "data" ][ "slot_fail" ] = logData.slot_fail;
			sendCount ++;
		}
		if( logData.baccarat_play_count > 0)
		{
			data[ "data" ][ "baccarat_play_count" ] = logData.baccarat_play_count;
			sendCount ++;
		}
		if( logData.baccarat_use_gold > 0)
		{
			data[ "data" ][ "baccarat_use_gold" ] = logData.baccarat_use_gold;
			sendCount ++;
		}
		if( logData.baccarat_win > 0)
		{
			data[ "data" ][ "baccarat_win" ] = logData.baccarat_win;
			sendCount ++;
		}
		if( logData.baccarat_get_gold > 0)
		{
			data[ "data" ][ "baccarat_get_gold" ] = logData.baccarat_get_gold;
			sendCount ++;
		}
		if( logData.baccarat_fail > 0)
		{
			data[ "data" ][ "baccarat_fail" ] = logData.baccarat_fail;
			sendCount ++;
		}
		if( logData.bingo_play_count > 0)
		{
			data[ "data" ][ "bingo_play_count" ] = logData.bingo_play_count;
			sendCount ++;
		}
		if( logData.bingo_use_gold > 0)
		{
			data[ "data" ][ "bingo_use_gold" ] = logData.bingo_use_gold;
			sendCount ++;
		}
		if( logData.bingo_get_gold > 0)
		{
			data[ "data" ][ "bingo_get_gold" ] = logData.bingo_get_gold;
			sendCount ++;
		}
		if( logData.bingo_win > 0)
		{
			data[ "data" ][ "bingo_win" ] = logData.bingo_win;
			sendCount ++;
		}
		if( logData.bingo_fail > 0)
		{
			data[ "data" ][ "bingo_fail" ] = logData.bingo_fail;
			sendCount ++;
		}
		if( logData.bingo_one_card > 0)
		{
			data[ "data" ][ "bingo_one_card" ] = logData.bingo_one_card;
			sendCount ++;
		}
		if( logData.bingo_two_card > 0)
		{
			data[ "data" ][ "bingo_two_card" ] = logData.bingo_two_card;
			sendCount ++;
		}
		if( logData.bingo_three_card > 0)
		{
			data[ "data" ][ "bingo_three_card" ] = logData.bingo_three_card;
			sendCount ++;
		}
		if( logData.bingo_add_ball > 0)
		{
			data[ "data" ][ "bingo_add_ball" ] = logData.bingo_add_ball;
			sendCount ++;
		}
		if( logData.bingo_add_ball_cancel > 0)
		{
			data[ "data" ][ "bingo_add_ball_cancel" ] = logData.bingo_add_ball_cancel;
			sendCount ++;
		}
		if( logData.ticket_gacha > 0)
		{
			data[ "data" ][ "ticket_gacha" ] = logData.ticket_gacha;
			sendCount ++;
		}
		if( logData.ticket_gacha_get_gold > 0)
		{
			data[ "data" ][ "ticket_gacha_get_gold" ] = logData.ticket_gacha_get_gold;
			sendCount ++;
		}
		if( logData.cash_gacha > 0)
		{
			data[ "data" ][ "cash_gacha" ] = logData.cash_gacha;
			sendCount ++;
		}
		if( logData.cash_gacha_get_gold > 0)
		{
			data[ "data" ][ "cash_gacha_get_gold" ] = logData.cash_gacha_get_gold;
			sendCount ++;
		}
		if( logData.view_ad_unity > 0)
		{
			data[ "data" ][ "view_ad_unity" ] = logData.view_ad_unity;
			sendCount ++;
		}
		if( logData.view_ad_google > 0)
		{
			data[ "data" ][ "view_ad_google" ] = logData.view_ad_google;
			sendCount ++;
		}
		if( logData.view_ad_none > 0)
		{
			data[ "data" ][ "view_ad_none" ] = logData.view_ad_none;
			sendCount ++;
		}
		if( logData.view_ad_fyber > 0)
		{
			data[ "data" ][ "view_ad_fyber" ] = logData.view_ad_fyber;
			sendCount ++;
		}
		// day_mission_0 through day_mission_15 follow the same pattern, one key per field.
		if( logData.day_mission_0 > 0)
		{
			data[ "data" ][ "day_mission_0" ] = logData.day_mission_0;
			sendCount ++;
		}
		if( logData.day_mission_1 > 0)
		{
			data[ "data" ][ "day_mission_1" ] = logData.day_mission_1;
			sendCount ++;
		}
		if( logData.day_mission_2 > 0)
		{
			data[ "data" ][ "day_mission_2" ] = logData.day_mission_2;
			sendCount ++;
		}
		if( logData.day_mission_3 > 0)
		{
			data[ "data" ][ "day_mission_3" ] = logData.day_mission_3;
			sendCount ++;
		}
		if( logData.day_mission_4 > 0)
		{
			data[ "data" ][ "day_mission_4" ] = logData.day_mission_4;
			sendCount ++;
		}
		if( logData.day_mission_5 > 0)
		{
			data[ "data" ][ "day_mission_5" ] = logData.day_mission_5;
			sendCount ++;
		}
		if( logData.day_mission_6 > 0)
		{
			data[ "data" ][ "day_mission_6" ] = logData.day_mission_6;
			sendCount ++;
		}
		if( logData.day_mission_7 > 0)
		{
			data[ "data" ][ "day_mission_7" ] = logData.day_mission_7;
			sendCount ++;
		}
		if( logData.day_mission_8 > 0)
		{
			data[ "data" ][ "day_mission_8" ] = logData.day_mission_8;
			sendCount ++;
		}
		if( logData.day_mission_9 > 0)
		{
			data[ "data" ][ "day_mission_9" ] = logData.day_mission_9;
			sendCount ++;
		}
		if( logData.day_mission_10 > 0)
		{
			data[ "data" ][ "day_mission_10" ] = logData.day_mission_10;
			sendCount ++;
		}
		if( logData.day_mission_11 > 0)
		{
			data[ "data" ][ "day_mission_11" ] = logData.day_mission_11;
			sendCount ++;
		}
		if( logData.day_mission_12 > 0)
		{
			data[ "data" ][ "day_mission_12" ] = logData.day_mission_12;
			sendCount ++;
		}
		if( logData.day_mission_13 > 0)
		{
			data[ "data" ][ "day_mission_13" ] = logData.day_mission_13;
			sendCount ++;
		}
		if( logData.day_mission_14 > 0)
		{
			data[ "data" ][ "day_mission_14" ] = logData.day_mission_14;
			sendCount ++;
		}
		if( logData.day_mission_15 > 0)
		{
			data[ "data" ][ "day_mission_15" ] = logData.day_mission_15;
			sendCount ++;
		}
		if( logData.horse_betting_play_slot > 0)
		{
			data[ "data" ][ "horse_betting_play_slot" ] = logData.horse_betting_play_slot;
			sendCount ++;
		}
		if( logData.horse_betting_play_baccarat > 0)
		{
			data[ "data" ][ "horse_betting_play_baccarat" ] = logData.horse_betting_play_baccarat;
			sendCount ++;
		}
		if( logData.horse_betting_play_bingo > 0)
		{
			data[ "data" ][ "horse_betting_play_bingo" ] = logData.horse_betting_play_bingo;
			sendCount ++;
		}
		if( logData.horse_betting_play_other_games_count > 0)
		{
			data[ "data" ][ "horse_betting_play_other_games_count" ] = logData.horse_betting_play_other_games_count;
			sendCount ++;
		}
		// The key is sent exactly as spelled here, "toutorial_start", matching the field name.
		if( logData.toutorial_start > 0)
		{
			data[ "data" ][ "toutorial_start" ] = logData.toutorial_start;
			sendCount ++;
		}
		// horse_bet_index_0 through horse_bet_index_4 are sent one key per index.
		if( logData.horse_bet_index_0 > 0)
		{
			data[ "data" ][ "horse_bet_index_0" ] = logData.horse_bet_index_0;
			sendCount ++;
		}
		if( logData.horse_bet_index_1 > 0)
		{
			data[ "data" ][ "horse_bet_index_1" ] = logData.horse_bet_index_1;
			sendCount ++;
		}
		if( logData.horse_bet_index_2 > 0)
		{
			data[ "data" ][ "horse_bet_index_2" ] = logData.horse_bet_index_2;
			sendCount ++;
		}
		if( logData.horse_bet_index_3 > 0)
		{
			data[ "data" ][ "horse_bet_index_3" ] = logData.horse_bet_index_3;
			sendCount ++;
		}
		if( logData.horse_bet_index_4 > 0)
		{
			data[ "data" ][ "horse_bet_index_4" ] = logData.horse_bet_index_4;
			sendCount ++;
		}
		if( logData.horse_trio > 0)
		{
			data[ "data" ][ "horse_trio" ] = logData.horse_trio;
			sendCount ++;
		}
		if( logData.horse_trio_win > 0)
		{
			data[ "data" ][ "horse_trio_win" ] = logData.horse_trio_win;
			sendCount ++;
		}
		if( logData.video_poker_win > 0)
		{
			data[ "data" ][ "video_poker_win" ] = logData.video_poker_win;
			sendCount ++;
		}
		if( logData.video_poker_fail > 0)
		{
			data[ "data" ][ "video_poker_fail" ] = logData.video_poker_fail;
			sendCount ++;
		}
		if( logData.video_poker_double_win > 0)
		{
			data[ "data" ][ "video_poker_double_win" ] = logData.video_poker_double_win;
			sendCount ++;
		}
		if( logData.video_poker_double_fail > 0)
		{
			data[ "data" ][ "video_poker_double_fail" ] = logData.video_poker_double_fail;
			sendCount ++;
		}
		if( logData.video_poker_double_four_win > 0)
		{
			data[ "data" ][ "video_poker_double_four_win" ] = logData.video_poker_double_four_win;
			sendCount ++;
		}
		if( logData.video_poker_double_four_fail > 0)
		{
			data[ "data" ][ "video_poker_double_four_fail" ] = logData.video_poker_double_four_fail;
			sendCount ++;
		}

		// With no positive counters, data is replaced by null and serializes as "data":null.
		if( sendCount <= 0 ) data["data"] = null;

		StartCoroutine(sendProtocol("log.php", data.ToJson(), complete, null));
	}

	//---------------------------------------
	//	Mission
	//---------------------------------------
	public void LoadDailyStateData(Action<JsonData> complete)
	{
		JsonData data = new JsonData();
		data["type"] = "0";
		// Type "0" on quest.php, identified by user key only.
		data["key"] = UserData.instance.mUserKey;
		StartCoroutine(sendProtocol("quest.php", data.ToJson(), complete, null));
	}

	public void SendDailyReward(int uid, Action<JsonData> complete)
	{
		JsonData data = new JsonData();
		data["type"] = "1";
		data["key"] = UserData.instance.mUserKey;
        data["data"] = new JsonData();
		// The reward id goes in data.uid on type "1".
		data["data"]["uid"] = uid;
		StartCoroutine(sendProtocol("quest.php", data.ToJson(), complete, null));
	}

	//---------------------------------------
	//	Jackpot
	//---------------------------------------
	public void LoadJackpotResetTime(Action<JsonData> complete)
	{
		JsonData data = new JsonData();
		// Type "2" on jackpot.php, identified by user key only.
		data["type"] = "2";
		data["key"] = UserData.instance.mUserKey;
		StartCoroutine(sendProtocol("jackpot.php", data.ToJson(), complete, null));
	}

	//---------------------------------------
	//	Attendance
	//---------------------------------------
	public void LoadAttendanceData(Action<JsonData> complete)
	{
		JsonData data = new JsonData();
		data["type"] = "0";
		// Type "0" on attendance.php, identified by user key only.
		data["key"] = UserData.instance.mUserKey;
		StartCoroutine(sendProtocol("attendance.php", data.ToJson(), complete, null));
	}

	public void SendAttendanceData(bool isAttendWeek,int weekIndex,int weekTime, bool isAttendMonth,int monthIndex,int monthTime,Action<JsonData> complete)
	{
		JsonData data = new JsonData();
		data["type"] = "1";
		data["key"] = UserData.instance.mUserKey;
        data["data"] = new JsonData();
		// The weekly and monthly states go in two parallel objects, attendance7 and attendance28,
		// each with isAttend, idx and time.
		data["data"]["attendance7"] = new JsonData();
		data["data"]["attendance7"]["isAttend"] = isAttendWeek;
		data["data"]["attendance7"]["idx"] = weekIndex;
		data["data"]["attendance7"]["time"] = weekTime;
        data["data"]["attendance28"] = new JsonData();
		data["data"]["attendance28"]["isAttend"] = isAttendMonth;
		data["data"]["attendance28"]["idx"] = monthIndex;
		data["data"]["attendance28"]["time"] = monthTime;
		StartCoroutine(sendProtocol("attendance.php", data.ToJson(), complete, null));
	}

	//---------------------------------------
	//	RefillPon
	//---------------------------------------
	public void sendUpdateRefillCount(int addCount, Action<JsonData> complete)
	{
		JsonData data = new JsonData();
		data["type"] = "0";
		data["key"] = UserData.instance.mUserKey;
        data["data"] = new JsonData();
		// The increment goes in data.add; recharge.php types "1" to "4" below send only the key.
		data["data"]["add"] = addCount;
		StartCoroutine(sendProtocol("recharge.php", data.ToJson(), complete, null));
	}

	public void sendReciveCoinReward(Action<JsonData> complete)
	{ 
		JsonData data = new JsonData();
		// Type "1" on recharge.php, identified by user key only.
		data["type"] = "1";
		data["key"] = UserData.instance.mUserKey;
		StartCoroutine(sendProtocol("recharge.php", data.ToJson(), complete, null));
	}

    public void GetTimeRewardTable(Action<JsonData> complete)
    {
        JsonData data = new JsonData();
        // Type "2" on recharge.php, identified by user key only.
        data["type"] = "2";
        data["key"] = UserData.instance.mUserKey;
        StartCoroutine(sendProtocol("recharge.php", data.ToJson(), complete, null));
    }

	public void sendReciveMegaReward(Action<JsonData> complete)
	{
		JsonData data = new JsonData();
		// Type "3" on recharge.php, identified by user key only.
		data["type"] = "3";
		data["key"] = UserData.instance.mUserKey;
		StartCoroutine(sendProtocol("recharge.php", data.ToJson(), complete, null));
	}

	public void getCanReciveTime(Action<JsonData> complete)
	{
		JsonData data = new JsonData();
		// Type "4" on recharge.php, identified by user key only.
		data["type"] = "4";
		data["key"] = UserData.instance.mUserKey;
		StartCoroutine(sendProtocol("recharge.php", data.ToJson(), complete, null));
	}

	//---------------------------------------
	//	Hint 
	//---------------------------------------
	public void sendUpdateHintCount(Action<JsonData> complete)
	{
		JsonData data = new JsonData();
		data["type"] = "0";
		data["key"] = UserData.instance.mUserKey;
        data["data"] = new JsonData();
		// Always adds exactly one hint per call; there is no count parameter.
		data["data"]["add"] = 1;
		StartCoroutine(sendProtocol("hint.php", data.ToJson(), complete, null));
	}
}
