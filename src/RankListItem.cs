/*
 * Renders one row of a recycled ranking list, player or friend, with rank styling, an optional
 * locale flag and, for friends, a ticket-sending button. The rank is the data index plus one, and
 * it drives the money color, the money icon and the top-three badge. When the user's own row
 * enters or leaves view, the root view is notified so it can track it. Sending a ticket goes
 * through a Facebook app request, then a server call, whose answer marks the friend as sent and
 * counts daily mission 15.
 */
using UnityEngine;
using System;
using LitJson;

public class RankListItem : RecycleListItem {

    UILabel     LabelRank;
    UILabel     LabelName;
    UILabel     LabelMoney;
    UILabel     LabelLevel;
    UISprite    SpriteRank;
    GameObject  SpriteMe;
    UITexture   TextureProfile;
    UISprite    SpriteFlag;
    UISprite    SpriteMoneyIcon;
    GameObject  ButtonTicket;

    public RankData     m_rankData;

    /// <summary>
    /// Money colors for ranks 1, 2 and 3, with blue used for every rank below that.
    /// </summary>
    private static Color GOLD_COLOR    = new Color(1f, 0.86f, 0.21f);
    private static Color SILVER_COLOR  = new Color(0.75f, 0.78f, 0.78f);
    private static Color BRONZE_COLOR  = new Color(0.84f, 0.62f, 0.17f);
    private static Color BLUE_COLOR    = new Color(0f, 0.7f, 0.8f);

    void Awake()
    {
        LabelRank        = transform.FindChild("label_rank").GetComponent<UILabel>();
        LabelName        = transform.FindChild("label_name").GetComponent<UILabel>();
        LabelMoney       = transform.FindChild("label_money").GetComponent<UILabel>();
        LabelLevel       = transform.FindChild("label_level").GetComponent<UILabel>();
        SpriteRank       = transform.FindChild("sprite_rank").GetComponent<UISprite>();
        SpriteMe         = transform.FindChild("sprite_me").gameObject;
        SpriteFlag       = transform.FindChild("sprite_flag").GetComponent<UISprite>();
        SpriteMoneyIcon  = transform.FindChild("sprite_money_icon").GetComponent<UISprite>();
        ButtonTicket     = transform.FindChild("button_ticket").gameObject;
        TextureProfile   = transform.FindChild("texture_profile").GetComponent<UITexture>();
    }
    public override void SetData(object data, int dataIndex)
    {
        base.SetData(data, dataIndex);

        int rank = dataIndex + 1;
        
        m_rankData = (RankData)data;
        LabelRank.text = rank.ToString();
        
        // Friends are shown by their Facebook name and other players by nickname.
        if(data is FriendRankData)
        {
            LabelName.text = m_rankData.fb_name;
            TextureProfile.gameObject.SetActive(true);
            SpriteFlag.gameObject.SetActive(false);
        }
        else
        {
            LabelName.text = m_rankData.nickName;
            TextureProfile.gameObject.SetActive(true);
        }

        // The flag's final visibility follows locale alone, so a friend with a locale still gets
        // one; locale "US" selects "flag_us".
        if(m_rankData.locale != null)
        {
            SpriteFlag.spriteName = "flag_" + m_rankData.locale.ToLower();
            SpriteFlag.gameObject.SetActive(true);
        }
        else
        {
            SpriteFlag.gameObject.SetActive(false);
        }

        LabelMoney.text = UtilString.MoneySimpleFormat(m_rankData.point);
        // Ranks 1–3 get their own icon, and every lower rank shares icon 4; rank 7 uses "..._4".
        SpriteMoneyIcon.spriteName = rank > 3 ? "[DV]menu_rank-icon_4" : "[DV]menu_rank-icon_" + rank;

        if(rank == 1)
        {
            LabelMoney.color = GOLD_COLOR;
        }
        else if(rank == 2)
        {
            LabelMoney.color = SILVER_COLOR;
        }
        else if(rank == 3)
        {
            LabelMoney.color = BRONZE_COLOR;
        }
        else
        {
            LabelMoney.color = BLUE_COLOR;
        }

        LabelLevel.text = RootData.instance.GetLevelTable(m_rankData.exp).level.ToString();
        SpriteRank.spriteName = "[DV]5_lobby-01_raking-02_list-4ranking_coer-" + rank;
        // The corner badge appears only for the top three.
        SpriteRank.gameObject.SetActive(rank <= 3);
        SpriteMe.SetActive(isMe());

        SetButtonState();
    }

    /// <summary>
    /// While the user's own row is in view the root view gets 0; when it scrolls out the root view
    /// gets its 1-based rank.
    /// </summary>
    public override void InScroll() {
        base.InScroll();
        if(isMe()) 
        {
            RootData.instance.m_RootView.Notify(NOTIFICATION_TYPE.RankMe, 0);
        }
    }

    public override void OutScroll() {
        base.OutScroll();
        if(isMe()) 
        {
            RootData.instance.m_RootView.Notify(NOTIFICATION_TYPE.RankMe, m_dataIndex+1);
        }
    }
    
    public void SetTexture(Texture texture)
    {
        TextureProfile.mainTexture = texture;
    }

    /// <summary>
    /// The user's own row never shows the ticket button; for friends, the button is enabled only
    /// while no ticket has been sent (is_sended == 0).
    /// </summary>
    public void SetButtonState()
    {
        if(isMe())
        {
            ButtonTicket.SetActive(false);
        }
        else if(m_rankData is FriendRankData)
        {
            FriendRankData friendData = (FriendRankData)m_rankData;
            UIButton button = transform.FindChild("button_ticket").GetComponent<UIButton>();
            if(friendData.is_sended == 0)
            {
                button.enabled = true;
                button.state = UIButtonColor.State.Normal;
            }
            else
            {
                button.enabled = false;
                button.state = UIButtonColor.State.Disabled;
            }
            
            button.gameObject.SetActive(friendData.fb_id != FB.UserId);
            ButtonTicket.SetActive(true);
        }
        else
        {
            ButtonTicket.SetActive(false);
        }
    }

    public void OnClickSendTicket()
    {
        MgrSound.Instance.PlaySound(CommonSound.COMMON_CLICK_2, SoundLayer.None);
        
        // Sending applies only to friends who have not been sent a ticket yet; any other click
        // just plays the sound.
        if(m_rankData is FriendRankData)
        {
            FriendRankData friendData = (FriendRankData)m_rankData;
            if(friendData.is_sended == 0)
            {
                RootData.instance.m_RootView.ShowLoading(true);
                FB.AppRequest(
                    string.Format(StringTable.ALERT_SEND_TICKET_MESSAGE, RootData.instance.m_myRankData.fb_name),
                    new string[] { m_rankData.fb_id },
                    null, null, null,
                    "ticket", "ticket",
                    appRequestCallback);
            }
        }   
    }

    void appRequestCallback(FBResult result) {
        // The response is read only without an error; an empty one counts as not sent.
        JsonData json = string.IsNullOrEmpty(result.Error) && !string.IsNullOrEmpty(result.Text) ? JsonMapper.ToObject(result.Text) : null;
        bool isCancelled = json == null || json.Keys.Contains("cancelled") && json["cancelled"].Equals(true);
        Debug.Log("appRequestCallback result text: " + result.Text);
        Debug.Log("appRequestCallback result error: " + result.Error);
        
        if(string.IsNullOrEmpty(result.Error) && !isCancelled)
        {
            // The cast holds because the request is sent only from the friend branch of
            // OnClickSendTicket.
            FriendRankData data = (FriendRankData)m_rankData;
            
            Action action = () => {
                // Marking the friend as sent before SetButtonState disables the button locally
                // without reloading the ranking.
                data.is_sended = 1;
                SetButtonState();
                
                RootData.instance.m_RootView.ShowAlert(StringTable.ALERT_TITLE_NOTICE, StringTable.ALERT_SEND_TICKET_COMPLETE, AlertButtonType.OK);
                RootData.instance.m_RootView.ShowLoading(false);
                
                //daily
                UserData.instance.AddDailyMissionCount(15);    
            };

            UserData.instance.SendTicket(data.fb_id, action);
        }
        else
        {
            // Failure and cancel both show the alert and hide the loading overlay, and the sent
            // flag stays unchanged.
            RootData.instance.ShowAlert(StringTable.ALERT_TITLE_NOTICE, StringTable.ALERT_SEND_TICKET_FAILED, AlertButtonType.OK);
            RootData.instance.m_RootView.ShowLoading(false);
        }
    }

    public void OnClickFacebookHome()
    {
        MgrSound.Instance.PlaySound(CommonSound.COMMON_CLICK_2, SoundLayer.None);
        
        // With no data bound, the click only plays the sound; otherwise a profile page built from
        // the friend's Facebook id is opened.
        if(m_rankData != null)
        {
            Application.OpenURL("https://www.facebook.com/app_scoped_user_id/" + m_rankData.fb_id);
        }
    }

    /// <summary>
    /// Compares the row's Facebook id with the user's; it requires the row's fb_id to be non-null,
    /// since Equals is called on it.
    /// </summary>
    private bool isMe()
    {
        return m_rankData.fb_id.Equals(UserData.instance.FacebookId);
    }
}
