/*
 * Shows one mail entry, and on accept claims its reward from the server and hands the entry back
 * to its owning frame for removal. SetData only stores the mail and its parent; Refresh must be
 * called before anything is shown. Accepting keeps the loading overlay up until the server
 * callback, which shows the reward alert, refreshes user info, asks the parent to remove the item
 * and logs the gift by reward type.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class MailListItem : MonoBehaviour {

    UILabel    indexLabel;
    UILabel    messageLabel;
    UILabel    rewardAmountLabel;
    UISprite   rewardIconSprite;

    private MailData m_data;
    private FrameModalMail m_parent;

    void Awake()
    {
        indexLabel        = transform.FindChild("label_index").GetComponent<UILabel>();
        messageLabel    = transform.FindChild("label_message").GetComponent<UILabel>();
        rewardAmountLabel    = transform.FindChild("label_reward_amount").GetComponent<UILabel>();
        rewardIconSprite   = transform.FindChild("sprite_reward_icon").GetComponent<UISprite>();
    }

    public void SetData(MailData data, FrameModalMail parent)
    {
        m_data = data;
        m_parent = parent;
    }
    
    public void Refresh()
    {
        indexLabel.text = m_data.idx.ToString();
        messageLabel.text = m_data.message;

        // Reward codes 0–2 pick the icon, and only code 1 gets comma grouping; any other code
        // leaves both the icon and the amount unchanged.
        if(m_data.reward == 0)
        {
            rewardIconSprite.spriteName = "[DV]popup-06_reward-icon_2-diamond";
            rewardAmountLabel.text      = m_data.count.ToString();
        }
        else if(m_data.reward == 1)
        {
            rewardIconSprite.spriteName = "[DV]popup-06_reward-icon_1-coin";
            rewardAmountLabel.text      = UtilString.CommaFormat(m_data.count.ToString());
        }
        else if(m_data.reward == 2)
        {
            rewardIconSprite.spriteName = "[DV]popup-06_reward-icon_3-ticket";
            rewardAmountLabel.text      = m_data.count.ToString();
        }
    }

    public void OnClickAccept()
    {
        Action action = () =>
        {
            // The stored reward code is cast directly to RewardType, so the alert lists whatever
            // code the mail carries.
            Dictionary<RewardType, int> rewardList = new Dictionary<RewardType, int>();
            rewardList.Add((RewardType)m_data.reward, m_data.count);
            RootData.instance.m_RootView.ShowAlertReward(StringTable.ALERT_TITLE_MAIL, m_data.message, rewardList, null, null);

            RootData.instance.m_RootView.Notify(NOTIFICATION_TYPE.UpdateUserInfo, null, null);
            RootData.instance.m_RootView.ShowLoading(false);

            //remove mail item
            m_parent.AcceptMailItem(this, m_data);

            // The gift log runs after the parent has handled the item, and it still reads the
            // captured mail data; unknown reward codes log nothing.
            if(m_data.reward == 0)
            {
                SwayEventLogManager.instance.gift("mail", m_data.count, 0, 0);
            }
            else if(m_data.reward == 1)
            {
                SwayEventLogManager.instance.gift("mail", 0, m_data.count, 0);
            }
            else if(m_data.reward == 2)
            {
                SwayEventLogManager.instance.gift("mail", 0, 0, m_data.count);
            }
        };

        MgrSound.Instance.PlaySound(CommonSound.COMMON_CLICK_2, SoundLayer.Popup);
        RootData.instance.m_RootView.ShowLoading(true);
        UserData.instance.SendAcceptMail(m_data.idx, action);
    }
}
