/*
 * Shows one friend row in a recycled scrolling list, with an invite button whose visibility comes
 * from the user's invite record for that friend's name. Clicking opens a Facebook app request.
 * When that returns unfailed and not cancelled, the server is told about the invite, and its
 * answer grants the reward effect, records the invite time, counts daily mission 16 and
 * re-evaluates the button. The profile texture is set from outside and cleared whenever the row
 * leaves the scroll view.
 */
using UnityEngine;
using System;
using LitJson;

public class InviteListItem : RecycleListItem {

    UILabel     LabelName;
    UITexture   TextureProfile;
    UIButton    ButtonInvite;

    public FacebookUserData m_userData;

    void Awake()
    {
        LabelName        = transform.FindChild("label_name").GetComponent<UILabel>();
        TextureProfile     = transform.FindChild("texture_profile").GetComponent<UITexture>();
    }
    /// <summary>
    /// Recycled rows are rebound to new data here, so both the name and the button state are
    /// recomputed on every call.
    /// </summary>
    public override void SetData(object data, int dataIndex)
    {
        base.SetData(data, dataIndex);
        
        m_userData = (FacebookUserData)data;
        LabelName.text = m_userData.name;

        SetButtonState();
    }

    public override void InScroll() {
        base.InScroll();
    }
    /// <summary>
    /// Dropping the texture on exit keeps a reused row from showing the previous friend's picture.
    /// </summary>
    public override void OutScroll() {
        base.OutScroll();
        
        SetTexture(null);
    }
    
    public void SetTexture(Texture texture)
    {
        TextureProfile.mainTexture = texture;
    }

    public void SetButtonState()
    {
        // Invite eligibility is keyed by display name, not by id.
        bool canInvite = UserData.instance.CanInvite(m_userData.name);
        transform.FindChild("button_invite").gameObject.SetActive(canInvite);
    }

    public void OnClickInvite()
    {
        MgrSound.Instance.PlaySound(CommonSound.COMMON_CLICK_2, SoundLayer.None);
        
        // The loading overlay stays until appRequestCallback hides it on either path.
        RootData.instance.m_RootView.ShowLoading(true);
        FB.AppRequest(
            string.Format(StringTable.ALERT_SEND_INVITE_MESSAGE, RootData.instance.m_myRankData.fb_name),
            new string[] { m_userData.id },
            null,
            null,
            null,
            "invite",
            "invite",
            appRequestCallback);
    }

    void appRequestCallback(FBResult result) {
        // The response is read only without an error; an empty one counts as not sent.
        JsonData json = string.IsNullOrEmpty(result.Error) && !string.IsNullOrEmpty(result.Text) ? JsonMapper.ToObject(result.Text) : null;
        // && binds tighter than ||, so the request counts as cancelled when there is no JSON or
        // when it holds cancelled: true; {"cancelled":true} therefore takes the failure branch.
        bool isCancelled = json == null || json.Keys.Contains("cancelled") && json["cancelled"].Equals(true);
        Debug.Log("appRequestCallback result text: " + result.Text);
        Debug.Log("appRequestCallback result error: " + result.Error);
        
        if(string.IsNullOrEmpty(result.Error) && !isCancelled)
        {
            Action action = () => {
                RootData.instance.m_RootView.Notify(NOTIFICATION_TYPE.EffectCouponReward, GameDefine.FACEBOOK_INVITE_REWARD_TICKET, null);
                // The invite time is stored only after the server confirms, so the button hides
                // only for invites that went through.
                UserData.instance.SetInviteTime(m_userData.name, RootData.instance.ServerTime);      
                RootData.instance.m_RootView.ShowLoading(false);

                //daily
                UserData.instance.AddDailyMissionCount(16);
                SetButtonState();
            };

            UserData.instance.SendInvite(m_userData.id, action);
        }
        else
        {
            RootData.instance.ShowAlert(StringTable.ALERT_TITLE_NOTICE, StringTable.ALERT_SEND_INVITE_FAILED, AlertButtonType.OK);
            RootData.instance.m_RootView.ShowLoading(false);
        }
    }
}
