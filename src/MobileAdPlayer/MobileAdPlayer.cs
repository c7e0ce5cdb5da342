/*
 * Drives a rewarded-ad button that requests Fyber rewarded videos and lets the player watch one
 * once AD_INTERVAL seconds have passed since UserData.adWatchingTime. A watched ad earns a reward
 * ticket sized by the player's class. Fyber callbacks subscribed in OnEnable keep rewardedVideoAd
 * and the request loop current. Update counts down the cooldown once per server second, and
 * setState switches the button between active, greyed with a timer, and hidden. When no ad is
 * loaded but a cooldown is configured, PlayAD grants the reward directly, and the reward callbacks
 * and OnAdFinished branches clear RootData.m_isAdProcess when they finish.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

namespace MobileAdPlayer
{
	public class MobileAdPlayer : MonoBehaviour
	{
		private int m_ToRemoveComponentIndex = -1;
	
        private UILabel label_time;
		private UILabel label_reward;
        private GameObject sprite_free;
        private GameObject sprite_cover;
        private GameObject sprite_reward;
		private UISprite sprite_background;
		private UIButton m_PlayBtn;

		private double m_ADShowTime;
		private bool m_bRewardServerOK;
		private bool m_bShowADOK;

		private bool m_isLoaded;

		/// <summary>
		/// Reward size last read from the class reward table; used for the ticket, the logs and the
		/// reward notification.
		/// </summary>
		private int rewardCount;

		void Awake()
		{
			m_PlayBtn = GetComponent<UIButton> ();

            label_time = transform.FindChild("contents/label_time").GetComponent<UILabel>();
			label_reward = transform.FindChild("contents/label_reward").GetComponent<UILabel>();
            sprite_free = transform.FindChild("contents/sprite_free").gameObject;
            sprite_reward = transform.FindChild("contents/sprite_reward").gameObject;
            sprite_cover = transform.FindChild("contents/sprite_cover").gameObject;
            sprite_background = transform.FindChild("contents/sprite_background").GetComponent<UISprite>();
		}

		/// <summary>
		/// Precaching is started manually right after the first rewarded-video request. m_adAvaile
		/// stays false until OnAdAvailable fires, so the button starts greyed or hidden.
		/// </summary>
		void Start ()
		{
            string appId = "YOUR_FYBER_APP_ID";
            var settings = FyberPlugin.Fyber
                // The FyberSDK instance uses your App ID, which you can find in the
                // Publisher Web Interface.
                .With(appId)
                // Use manual precaching to control wether others initiate Fyber ad precachings.
                // If set, Fyber ad precachings initiated from other Unity plugins will not be honored.
                .WithManualPrecaching()
                .WithSecurityToken("YOUR_FYBER_SECURITY_TOKEN")
                // Start the Fyber Unity plugin using your App ID before making requests.
                .Start();
            rewardVideoRequest();
            FyberPlugin.CacheManager.StartPrecaching();

            m_adAvaile = false;
            setState(false);
		}

        void Update()
        {
            // Runs at most once per server second while the ad cannot be watched, since each pass
            // moves nextWachingTime one second ahead. With adWatchingTime 1000, AD_INTERVAL 300
            // and server time 1100, the remainder is 200, shown as minutes 3 and seconds 20.
            if (nextWachingTime < RootData.instance.ServerTime && !canWatchingAd)
            {
                if (RootData.instance.AD_INTERVAL > 0)
                {
                    double remainTime = getRemainTime();
                    label_time.text = UtilString.ZeroNumberFormat((int)remainTime / 60) + ":" + UtilString.ZeroNumberFormat((int)remainTime % 60);

                    if (remainTime <= 0)
                    {
						label_time.text = "00:00";
						setState(true);
                    }
                }
                else
                {
                    // With no cooldown configured the state is set to watchable at once; setState
                    // still hides the contents until an ad is available.
                    setState(true);
                }
				nextWachingTime = RootData.instance.ServerTime + 1;
            }
        }

        /// <summary>
        /// Seconds left in the cooldown, negative once it has passed.
        /// </summary>
        private double getRemainTime()
        {
            return UserData.instance.adWatchingTime + RootData.instance.AD_INTERVAL - RootData.instance.ServerTime;
        }

        /// <summary>
        /// Server time before which Update skips its check; starting at 0 makes the first Update
        /// run it.
        /// </summary>
        private double nextWachingTime = 0;

        /// <summary>
        /// Always refreshes the reward count for the player's class. The active look needs both
        /// canWatch and a loaded ad. Otherwise a positive AD_INTERVAL gives a grey, unclickable
        /// button with the timer, and no interval hides the contents entirely.
        /// </summary>
        private void setState(bool canWatch)
        {
            canWatchingAd = canWatch;

            ClassRewardTableData watchData = MgrTable.GetValue<ClassRewardTableData>("uid", UserData.instance.classIndex.ToString());
            rewardCount = watchData.count;
            label_reward.text = rewardCount.ToString();

			if (canWatchingAd  && m_adAvaile)
            {
                label_time.gameObject.SetActive(false);
                label_reward.gameObject.SetActive(true);

                sprite_free.SetActive(true);
                sprite_reward.SetActive(true);
                sprite_cover.SetActive(true);

                sprite_background.color = new Color(1, 1, 1);
				m_PlayBtn.GetComponent<BoxCollider>().enabled = true;

                transform.FindChild("contents").gameObject.SetActive(true);

                // The show animation plays once, and the active loop is queued to cross-fade in
                // over 0.5 seconds after it.
                sprite_cover.GetComponent<Animation>().Play("QuickButtonShow");
                sprite_cover.GetComponent<Animation>().CrossFadeQueued("QuickButtonActive", 0.5f);
            }
            else
            {
                if (RootData.instance.AD_INTERVAL > 0)
                {
					label_time.gameObject.SetActive(true);
					label_reward.gameObject.SetActive(false);

					sprite_free.SetActive(false);
					sprite_reward.SetActive(false);
					sprite_cover.SetActive(false);

					sprite_background.color = new Color(0.57f, 0.57f, 0.57f);
					m_PlayBtn.GetComponent<BoxCollider>().enabled = false;

                    transform.FindChild("contents").gameObject.SetActive(true);
                }
                else
                {
                    transform.FindChild("contents").gameObject.SetActive(false);
                }
                nextWachingTime = RootData.instance.ServerTime + 1;
            }
        }

		/// <summary>
		/// Ignored unless the button is watchable and the cooldown has run out.
		/// </summary>
		public void PlayAD()
		{
            if (!canWatchingAd || getRemainTime() > 0)
                return;

            // Marks an ad flow as running; the completion callbacks set it back to false.
            RootData.instance.m_isAdProcess = true;

            if(rewardedVideoAd != null)
            {
                RootBase.GetRoot.ShowLoading(true);
                // ShowVideo drops rewardedVideoAd, so the next play waits for a fresh
                // OnAdAvailable.
                ShowVideo();
            }
            else
            {
                // Without a loaded ad, a configured cooldown still lets the player collect the
                // reward. The callback stamps adWatchingTime so the cooldown restarts.
                if (RootData.instance.AD_INTERVAL > 0)
                {
                    System.Action RewardSuccessCallback = delegate ()
                    {
                        GameLogManager.instance.log("view_ad_none", 1);
                        SwayEventLogManager.instance.ad_view(rewardCount);
                        
                        UserData.instance.adWatchingTime = RootData.instance.ServerTime;
						RootData.instance.m_RootView.ShowLoading(false);
                        UserData.instance.AddDailyMissionCount((int)DailyMissionType.WATCH_AD, 1);
                        RootBase.GetRoot.Notify(NOTIFICATION_TYPE.EffectCouponReward, rewardCount);
                        RootData.instance.m_isAdProcess = false;

                        setState(false);
                    };

					RootBase.GetRoot.ShowLoading(true);
                    UserData.instance.GetRewardTicket(RewardSuccessCallback, rewardCount);
                    
                    // m_isError is set by OnRequestFail and consumed here to issue a new request
                    // and grey the button.
                    if (m_isError)
                    {
                        m_isError = false;
                        rewardVideoRequest();
                        setState(false);
                    }
                }
                else
                {
                    // With no ad and no cooldown nothing is granted and the flag is cleared at
                    // once.
                    RootData.instance.m_isAdProcess = false;
                    setState(false);
                }
            }
		}

		/// <summary>
		/// Swaps the world positions of the red and blue lamps every half second, looping until the
		/// coroutine is stopped or the object is disabled.
		/// </summary>
		IEnumerator SwitchLamp()
		{
			Transform red = transform.FindChild ("contents/LampRed");
			Transform blue = transform.FindChild ("contents/LampBlue");

			red.gameObject.SetActive (true);
			blue.gameObject.SetActive (true);

			Vector3 pos = red.position;

			while(true)
			{
				yield return new WaitForSeconds(0.5f);
				pos = red.position;
				red.position = blue.position;
				blue.position = pos;
			}
		}

        /// <summary>
        /// Fires a new rewarded-video request whose outcome comes back later through AdAvailable,
        /// AdNotAvailable or RequestFail, so nothing is returned here.
        /// </summary>
        private void rewardVideoRequest()
        {
            var virtualCurrencyRequester =
                FyberPlugin.VirtualCurrencyRequester
                    .Create()
                    .NotifyUserOnReward(false); // We don't want to notify user about rewarded actions as we will use setting up below.

            var rewardedVideoRequester = FyberPlugin.RewardedVideoRequester
                // This is optional. You can use it to set up Virtual Currency requester for this instance.
                .Create()
                .WithVirtualCurrencyRequester(virtualCurrencyRequester);
                // Request current ad offer availability.
                rewardedVideoRequester.Request();
        }

        private FyberPlugin.Ad rewardedVideoAd;
        /// <summary>
        /// Set once an ad first becomes available; no code in this class sets it back to false
        /// after Start.
        /// </summary>
        private bool m_adAvaile;
        /// <summary>
        /// True once the cooldown check has passed; Update stops polling while it is true.
        /// </summary>
        private bool canWatchingAd;

        private void OnAdAvailable(FyberPlugin.Ad ad)
        {
            // Called when an ad is available.
            Debug.Log("########################################################## Fyber OnAdAvailable : " + ad.AdFormat);
            switch (ad.AdFormat)
            {
                case FyberPlugin.AdFormat.REWARDED_VIDEO:
                    rewardedVideoAd = ad;

                    // On the first available ad, clearing canWatchingAd lets Update run its
                    // cooldown check again so the button can switch to the active look. Later ads
                    // leave that state alone.
                    if (!m_adAvaile)
                        canWatchingAd = false;
                    m_adAvaile = true;
                    Update();
                    break;
            }
        }

        // Called when enabling this component, will subscribe to all Fyber callbacks used here.
        void OnEnable()
        {
            Debug.Log("Fyber OnEnable");
            FyberPlugin.FyberCallback.AdAvailable += OnAdAvailable;
            FyberPlugin.FyberCallback.AdNotAvailable += OnAdNotAvailable;
            FyberPlugin.FyberCallback.RequestFail += OnRequestFail;
            FyberPlugin.FyberCallback.NativeError += OnNativeExceptionReceivedFromSDK;
            FyberPlugin.FyberCallback.AdStarted += OnAdStarted;
            FyberPlugin.FyberCallback.AdFinished += OnAdFinished;
            FyberPlugin.FyberCallback.VirtualCurrencySuccess += OnCurrencyResponse;
            FyberPlugin.FyberCallback.VirtualCurrencyError += OnCurrencyErrorResponse;
        }

        // Called when disabling this component, will unsubscribe from all callbacks except ad not available and request failure.
        void OnDisable()
        {
            Debug.Log("Fyber OnDisable");
            FyberPlugin.FyberCallback.NativeError -= OnNativeExceptionReceivedFromSDK;

            FyberPlugin.FyberCallback.AdAvailable -= OnAdAvailable;
            FyberPlugin.FyberCallback.AdStarted -= OnAdStarted;
            FyberPlugin.FyberCallback.AdFinished -= OnAdFinished;
            FyberPlugin.FyberCallback.VirtualCurrencySuccess -= OnCurrencyResponse;
            FyberPlugin.FyberCallback.VirtualCurrencyError -= OnCurrencyErrorResponse;
        }

        /// <summary>
        /// Called when there is a exception on our SDK.
        /// </summary>
        /// <param name="message">Message.</param>
        public void OnNativeExceptionReceivedFromSDK(string message)
        {
            Debug.Log("Fyber OnNativeExceptionReceivedFromSDK : " + message);
        }

        /// <summary>
        /// Unsubscribe to all registered events for ads not available and request failure.
        /// </summary>
        void Disable()
        {
            Debug.Log("Fyber Disable");
            FyberPlugin.FyberCallback.AdNotAvailable -= OnAdNotAvailable;
            FyberPlugin.FyberCallback.RequestFail -= OnRequestFail;
        }

        private void OnAdNotAvailable(FyberPlugin.AdFormat adFormat)
        {
            // Called when there is no ad available for one of your requested ad formats.
            Debug.Log("Fyber OnAdNotAvailable : " + adFormat);
            switch (adFormat)
            {
                case FyberPlugin.AdFormat.REWARDED_VIDEO:
                    // Dropping the ad and requesting again at once means requests repeat until one
                    // succeeds or reports a failure.
                    rewardedVideoAd = null;
                    rewardVideoRequest();
                    break;
            }
        }

        private void OnRequestFail(FyberPlugin.RequestError error)
        {
            Debug.Log("Fyber OnRequestFail");
            Debug.Log("OnRequestError: " + error.Description);
            // Only flags the failure; PlayAD's no-ad path issues the retry.
            m_isError = true;
        }

        /// <summary>
        /// Returns false when no ad is held; the reference is dropped after Start so the same ad
        /// object is not started twice.
        /// </summary>
        public bool ShowVideo()
        {
            Debug.Log("Fyber ShowVideo");
            // Make sure a rewarded video ad is available
            if (rewardedVideoAd != null)
            {

                rewardedVideoAd.Start();
                rewardedVideoAd = null;
                return true;
            }
            Debug.Log("Fyber ShowVideo rewardedVideoAd is null");
            return false;
        }

        private void OnAdStarted(FyberPlugin.Ad ad)
        {
            Debug.Log("Fyber OnAdStarted");
            switch (ad.AdFormat)
            {
                // Reset ad variables after a video is started.
                case FyberPlugin.AdFormat.REWARDED_VIDEO:
                    rewardedVideoAd = null;
                    break;
            }
        }

        /// <summary>
        /// Only a CLOSE_FINISHED message grants the reward. ERROR makes the button watchable again
        /// so the player can retry. Any other close greys the button and restarts the cooldown
        /// without a reward. Both of these last two branches request the next video.
        /// </summary>
        void OnAdFinished(FyberPlugin.AdResult result)
        {
            Debug.Log("Fyber OnAdFinished");
            switch (result.AdFormat)
            {
                case FyberPlugin.AdFormat.REWARDED_VIDEO:
                    Debug.Log("rewarded video closed with result: " + result.Status + "and message: " + result.Message);

                    if (result.Message.Equals("CLOSE_FINISHED"))
                    {
                        System.Action RewardSuccessCallback = delegate ()
                        {
                            GameLogManager.instance.log("view_ad_fyber", 1);
                            SwayEventLogManager.instance.ad_view(rewardCount);
                            
                            UserData.instance.adWatchingTime = RootData.instance.ServerTime;
                            RootData.instance.m_RootView.ShowLoading(false);
                            UserData.instance.AddDailyMissionCount((int)DailyMissionType.WATCH_AD, 1);
                            RootBase.GetRoot.Notify(NOTIFICATION_TYPE.EffectCouponReward, rewardCount);
                            RootData.instance.m_isAdProcess = false;

                            setState(false);
                        };

                        List<ClassRewardTableData> classTable = MgrTable.GetList<ClassRewardTableData>();
                        // The reward is read by list position at classIndex before the ticket is
                        // requested.
                        rewardCount = classTable[UserData.instance.classIndex].count;
                        UserData.instance.GetRewardTicket(RewardSuccessCallback, rewardCount);
                    }
                    else if (result.Message.Equals("ERROR"))
                    {
                        RootData.instance.m_RootView.ShowLoading(false);
                        setState(true);
                        RootData.instance.m_isAdProcess = false;
                        rewardVideoRequest();
                    }
                    else
                    {
                        RootData.instance.m_RootView.ShowLoading(false);
                        setState(false);
                        RootData.instance.m_isAdProcess = false;
                        UserData.instance.adWatchingTime = RootData.instance.ServerTime;
                        rewardVideoRequest();
                    }

                    break;
            }
        }

        public void OnCurrencyResponse(FyberPlugin.VirtualCurrencyResponse response)
        {
            Debug.Log("Fyber OnCurrencyResponse");
            Debug.Log("Delta of coins: " + response.DeltaOfCoins.ToString() + ". Transaction ID: " + response.LatestTransactionId + ".\n"
                + "Curreny ID: " + response.CurrencyId + ". Currency Name: " + response.CurrencyName);

            // A virtual-currency response also starts the next rewarded-video request.
            rewardVideoRequest();
        }

        public void OnCurrencyErrorResponse(FyberPlugin.VirtualCurrencyErrorResponse vcsError)
        {
            Debug.Log("Fyber OnCurrencyErrorResponse");
            Debug.Log(string.Format("Delta of coins request failed.\nError Type: {0}\nError Code: {1}\nError Message: {2}",
                vcsError.Type, vcsError.Code, vcsError.Message));
        }

        /// <summary>
        /// Set by OnRequestFail and cleared by PlayAD when it retries.
        /// </summary>
        private bool m_isError = false;
	}

}
