// Stand-in for the rewarded-video ad SDK that src reaches as FyberPlugin (and its FyberLitJson namespace); a plain
// stand-in: every rewarded-video request is answered at the next frame with an ad; Ad.Start raises AdStarted at
// the next frame, the video "plays" VideoSeconds of simulated time, then AdFinished ("CLOSE_FINISHED") and, when a
// virtual currency requester was given, VirtualCurrencySuccess. All events are raised on the main loop.
// The User* enums of this namespace are declared in src/AnimationOrTween/ENUM.cs.
using System;
using System.Collections;
using UnityEngine;

namespace FyberLitJson
{
}

namespace FyberPlugin
{
	public enum AdFormat { REWARDED_VIDEO }
	public enum AdStatus { OK }

	public class Fyber
	{
		public static Fyber With(string appId) { return new Fyber(); }
		public Fyber WithManualPrecaching() { return this; }
		public Fyber WithSecurityToken(string token) { return this; }
		public Fyber Start() { return this; }

		// Hidden object that raises the events from its coroutines.
		internal class Runner : MonoBehaviour
		{
			static Runner s_runner;
			IEnumerator After(float seconds, Action action)
			{
				if (seconds > 0) yield return new WaitForSeconds(seconds); else yield return null;
				action();
			}
			public static void Later(float seconds, Action action)
			{
				if (s_runner == null)
				{
					var go = new GameObject("Fyber");
					DontDestroyOnLoad(go);
					s_runner = go.AddComponent<Runner>();
				}
				s_runner.StartCoroutine(s_runner.After(seconds, action));
			}
		}
	}

	// Manual precaching: the stand-in holds no cache, ads are always ready when answered.
	public static class CacheManager
	{
		public static void StartPrecaching() { }
	}

	public static class FyberCallback
	{
#pragma warning disable CS0067	// the stand-in's ads never fail: these are listened to but never raised
		public static event Action<Ad> AdAvailable;
		public static event Action<AdFormat> AdNotAvailable;
		public static event Action<RequestError> RequestFail;
		public static event Action<string> NativeError;
		public static event Action<Ad> AdStarted;
		public static event Action<AdResult> AdFinished;
		public static event Action<VirtualCurrencyResponse> VirtualCurrencySuccess;
		public static event Action<VirtualCurrencyErrorResponse> VirtualCurrencyError;
#pragma warning restore CS0067

		internal static void OnAdAvailable(Ad ad) { Raise(ref AdAvailable, ad); }
		internal static void OnAdStarted(Ad ad) { Raise(ref AdStarted, ad); }
		internal static void OnAdFinished(AdResult result) { Raise(ref AdFinished, result); }
		internal static void OnVirtualCurrency(VirtualCurrencyResponse r) { Raise(ref VirtualCurrencySuccess, r); }

		// A listener whose object is gone without OnDisable (the host's reset ends the app's run) is dropped.
		static void Raise<T>(ref Action<T> listeners, T arg)
		{
			if (listeners == null) return;
			foreach (Action<T> listener in listeners.GetInvocationList())
			{
				if (listener.Target is UnityEngine.Object o && o == null) listeners -= listener;
				else listener(arg);
			}
		}
	}

	public class VirtualCurrencyRequester
	{
		public static VirtualCurrencyRequester Create() { return new VirtualCurrencyRequester(); }
		// The reward notice is a toast on the device; the stand-in shows none.
		public VirtualCurrencyRequester NotifyUserOnReward(bool notify) { return this; }
	}

	public class RewardedVideoRequester
	{
		VirtualCurrencyRequester m_currency;
		public static RewardedVideoRequester Create() { return new RewardedVideoRequester(); }
		public RewardedVideoRequester WithVirtualCurrencyRequester(VirtualCurrencyRequester currency) { m_currency = currency; return this; }
		public void Request()
		{
			var ad = new Ad(AdFormat.REWARDED_VIDEO, m_currency);
			Fyber.Runner.Later(0, () => FyberCallback.OnAdAvailable(ad));
		}
	}

	public class Ad
	{
		internal const float VideoSeconds = 3f;
		static int s_transactions;
		readonly VirtualCurrencyRequester m_currency;
		internal Ad(AdFormat format, VirtualCurrencyRequester currency) { AdFormat = format; m_currency = currency; }
		public AdFormat AdFormat { get; private set; }

		public void Start()
		{
			Fyber.Runner.Later(0, () => FyberCallback.OnAdStarted(this));
			Fyber.Runner.Later(VideoSeconds, () => {
				FyberCallback.OnAdFinished(new AdResult { AdFormat = AdFormat, Status = AdStatus.OK, Message = "CLOSE_FINISHED" });
				if (m_currency != null)
					FyberCallback.OnVirtualCurrency(new VirtualCurrencyResponse {
						DeltaOfCoins = 1, LatestTransactionId = "local-" + (++s_transactions),
						CurrencyId = "coins", CurrencyName = "Coins" });
			});
		}
	}

	public class AdResult
	{
		public AdFormat AdFormat { get; internal set; }
		public AdStatus Status { get; internal set; }
		public string Message { get; internal set; }
	}

	public class RequestError
	{
		public string Description { get; internal set; }
	}

	public class VirtualCurrencyResponse
	{
		public double DeltaOfCoins { get; internal set; }
		public string LatestTransactionId { get; internal set; }
		public string CurrencyId { get; internal set; }
		public string CurrencyName { get; internal set; }
	}

	public class VirtualCurrencyErrorResponse
	{
		public string Type { get; internal set; }
		public string Code { get; internal set; }
		public string Message { get; internal set; }
	}
}
