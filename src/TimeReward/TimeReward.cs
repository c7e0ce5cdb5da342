/*
 * Runs the coin bonus and mega bonus countdown buttons. The remaining time for each is its base
 * time plus an interval from UserData, minus the current server time. Every frame, Update writes
 * the remaining time, or a push prompt, into each button's label. A click before the countdown
 * reaches zero is ignored. Otherwise the click shows a loading overlay and sends the claim through
 * UserData. The callback shows the table reward for the user's class, hides the overlay and moves
 * that countdown's base time forward.
 */
using UnityEngine;
using System;
using System.Collections.Generic;


namespace TimeReward
{
    public class TimeReward : MonoBehaviour
    {
        UILabel label_coin_bonus_time;
        UILabel label_mega_bonus_time;
        UIButton button_coin_bonus;
        UIButton button_mega_bonus;
        UISprite sprite_coin_bonus;
        UISprite sprite_mega_bonus;
        int coinRewardTableTime;
        int megaRewardTableTime;
        double coinDefaultTime;
        double megaDefaultTime;

        void Awake()
        {
            // Awake needs these child paths under this object's transform, each holding the named
            // component.
            label_coin_bonus_time = this.transform.FindChild("coin_bonus_button/time_Label").GetComponent<UILabel>();
            label_mega_bonus_time = this.transform.FindChild("mega_bonus_button/time_Label").GetComponent<UILabel>();
            button_coin_bonus = this.transform.FindChild("coin_bonus_button").GetComponent<UIButton>();
            button_mega_bonus = this.transform.FindChild("mega_bonus_button").GetComponent<UIButton>();
            sprite_coin_bonus = this.transform.FindChild("coin_bonus_button/coin_bonus").GetComponent<UISprite>();
            sprite_mega_bonus = this.transform.FindChild("mega_bonus_button/mega_bonus").GetComponent<UISprite>();

            List<TimeRewardTableData> list = MgrTable.GetList<TimeRewardTableData>();
            // Table row 0 feeds the coin bonus and row 1 feeds the mega bonus. Any further rows
            // are ignored.
            for (int i = 0; i < list.Count; ++i)
            {
                TimeRewardTableData data = list[i];
                switch (i)
                {
                    case 0:
                        coinRewardTableTime = data.rechargeTime;
                        break;
                    case 1:
                        megaRewardTableTime = data.rechargeTime;
                        break;
                }
            }
            // Base time of each countdown until its own claim replaces it.
            coinDefaultTime = megaDefaultTime = RootData.instance.ServerTime;
        }

        // Use this for initialization
        void Start()
        {

        }

        // Update is called once per frame
        void Update()
        {
            // remain Coin Reward time
            double remainCoinTime = getRemainCoinTime();
            // At zero or less the label shows the prompt. This matches the condition under which
            // OnClickCoinBonus sends a claim.
            if (remainCoinTime <= 0)
            {
                label_coin_bonus_time.text = "P u s h";
            }
            else
            { // 리워드가 아직 안되었음.
                // The values are doubles and are truncated by the int casts. For example, 3725
                // seconds gives 1 hour, 2 minutes and 5 seconds. The hour part is left out when
                // less than 3600 seconds remain.
                double remainHour = remainCoinTime / 3600;
                double remainMin = (remainCoinTime % 3600) / 60;
                double remainSec = (remainCoinTime % 3600) % 60;
                if (remainHour < 1)
                {
                    label_coin_bonus_time.text = UtilString.ZeroNumberFormat((int)remainMin) + ":" + UtilString.ZeroNumberFormat((int)remainSec);
                }
                else
                {
                    label_coin_bonus_time.text = UtilString.ZeroNumberFormat((int)remainHour) + ":" + UtilString.ZeroNumberFormat((int)remainMin) + ":" + UtilString.ZeroNumberFormat((int)remainSec);
                }
            }

            // remain Mega Reward time
            double remainMegaTime = getRemainMegaTime();
            if (remainMegaTime < 1)
            {
                label_mega_bonus_time.text = "Push";
            }
            else
            {
                double remainHour = remainMegaTime / 3600;
                double remainMin = (remainMegaTime % 3600) / 60;
                double remainSec = (remainMegaTime % 3600) % 60;
                if (remainHour < 1)
                {
                    label_mega_bonus_time.text = UtilString.ZeroNumberFormat((int)remainMin) + ":" + UtilString.ZeroNumberFormat((int)remainSec);
                }
                else
                {
                    label_mega_bonus_time.text = UtilString.ZeroNumberFormat((int)remainHour) + ":" + UtilString.ZeroNumberFormat((int)remainMin) + ":" + UtilString.ZeroNumberFormat((int)remainSec);
                }
            }
        }

        public void OnClickCoinBonus()
        {
            Debug.Log("OnClickCoinBonus");
            // A claim is only sent once the countdown is at or below zero.
            double remainTime = getRemainCoinTime();
            if (remainTime > 0)
            {
                return;
            }
            else
            {  // 보상다시 돌려줌.
                List<TimeRewardTableData> tableDatas = MgrTable.GetList<TimeRewardTableData>();
                TimeRewardTableData tableData = tableDatas[0];    // coin
                // The server time passed to the callback becomes the new coin base time, so the
                // countdown restarts from the claim.
                System.Action<double> onCoinReceived = (double serverTime) => {
                    // reward must have an entry for every possible classIndex value.
                    RootData.instance.m_RootView.showTimeReward(tableData.reward[UserData.instance.classIndex]);
                    RootData.instance.m_RootView.ShowLoading(false, false);
                    coinDefaultTime = serverTime;
                };
                RootData.instance.m_RootView.ShowLoading(true, false);
                UserData.instance.SendReciveCoinReward(onCoinReceived);
            }
        }

        public void OnClickMegaBonus()
        {
            Debug.Log("OnClickCoinBonus");
            double remainTime = getRemainMegaTime();
            if (remainTime > 0)
            {
                return;
            }
            else
            {
                TimeRewardTableData tableData = MgrTable.GetList<TimeRewardTableData>()[1];    // mega
                System.Action onMegaReceived = () => {
                    RootData.instance.m_RootView.showTimeReward(tableData.reward[UserData.instance.classIndex]);
                    RootData.instance.m_RootView.ShowLoading(false, false);
                    // The mega countdown restarts from the local server time at the moment the
                    // callback runs, because this request's callback receives no time value.
                    megaDefaultTime = RootData.instance.ServerTime;
                };
                RootData.instance.m_RootView.ShowLoading(true, false);
                UserData.instance.SendReciveMegaReward(onMegaReceived);
            }
        }

        /// <summary>
        /// For example, a base of 1000, an interval of 600 and a server time of 1300 leave 300
        /// seconds.
        /// </summary>
        double getRemainCoinTime()
        {
            return coinDefaultTime + UserData.instance.coinRewardTime - RootData.instance.ServerTime;
        }
        double getRemainMegaTime()
        {
            return megaDefaultTime + UserData.instance.megaRewardTime - RootData.instance.ServerTime;
        }

    }


}
