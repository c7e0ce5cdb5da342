/*
 * Bridges Unity to the current Android activity. A lazily created, persistent singleton forwards
 * memory, locale and in-app purchase calls to Java methods on that activity. Purchase stores the
 * success and error callbacks, and OnItemPurchaseComplete or OnItemPurchaseError invoke them when
 * the result arrives.
 */
using UnityEngine;

public class NativeManager : MonoBehaviour
{
	#region Variable
	// 인스턴스 변수
	private static NativeManager m_instance = null;
	/// <summary>
	/// Reuses a NativeManager already in the scene, or else creates a GameObject named
	/// NativeManager to host one.
	/// </summary>
	public static NativeManager Instance
	{
		get
		{
			if (m_instance == null)
			{
				m_instance = FindObjectOfType(typeof(NativeManager)) as NativeManager;
			}

			if (m_instance == null)
			{
				GameObject newObject = new GameObject("NativeManager");
				m_instance = newObject.AddComponent(typeof(NativeManager)) as NativeManager;
			}

			return m_instance;
		}
	}

	public AndroidJavaObject activity;

    static System.Action<string> purchaseSuccess;
    static System.Action<string> purchaseError;

	#endregion

	#region System Function
	/// <summary>
	/// The activity is fetched through UnityPlayer's static currentActivity, so the calls below
	/// need the Android player.
	/// </summary>
	void Awake()
	{
		DontDestroyOnLoad(this);

		AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
		activity = jc.GetStatic<AndroidJavaObject>("currentActivity");
	}
	#endregion

	#region Public Function
	public string GetMemoryInfo()
	{
		return activity.Call<string>("getMemoryInfo");
	}

	public string GetContryCode()
	{
		return string.Empty;
	}

	public void SetLanguage()
	{
		UserData.instance.mLanguage = activity.Call<string>("getLocaleInfo");
	}

	public void SetLocale()
	{
		UserData.instance.mLocale = activity.Call<string>("getLocale");
	}

    public void InitializeAndroidPurchase(string key)
    {
        if (GameDebug.BILLING_LOG)
            Debug.Log("##### NativeManager InitializeAndroidPurchase");
        activity.Call("createIap", key);
    }

    public void Purchase(string product, System.Action<string> success, System.Action<string> error)
    {
        // The callbacks are static and overwritten on each call, so starting a purchase before the
        // previous one reports sends both results to the newest callbacks.
        purchaseSuccess = success;
        purchaseError = error;
        activity.Call("purchaseItemImp", product);
    }

    public void OnItemPurchaseComplete(string data)
    {
        if (GameDebug.BILLING_LOG)
            Debug.Log("##### NativeManager OnItemPurchaseComplete: " + data);
        // Invoking this before any Purchase call throws, since the callback is still null.
        purchaseSuccess.Invoke(data);
    }

    public void OnItemPurchaseError(string error)
    {
        if (GameDebug.BILLING_LOG)
            Debug.Log("##### NativeManager OnItemPurchaseError: " + error);
        purchaseError.Invoke(error);
    }
	#endregion
}
