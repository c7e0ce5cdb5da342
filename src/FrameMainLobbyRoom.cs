/*
 * Runs the lobby screen: each entry resets the rank panel to the world-rank tab or to a Facebook
 * login prompt, refreshes the class buttons and cross-fades the background to the current class
 * color. Picking a class is checked against UserData.instance.classIndex and stored in
 * RootData.instance.m_currentClassType; a coroutine then asks the root to enter the game room. The
 * Facebook login is a queue of steps in m_listProcess that StartFacebookLogin fills. Each step
 * passes NextProcess as the completion callback of its asynchronous call, so the steps run one
 * after another until the queue empties and FinishedFacebookLogin refreshes the screen. A failed
 * login ends the chain, because its failure callback never calls NextProcess.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using LitJson;
using FyberPlugin;

public class FrameMainLobbyRoom : FrameBase
{
    public GameObject FacebookLoginButton;
    public UILabel EnterDescriptLabel;
    /// <summary>
    /// UpdateClassView reads indexes 0 and 1, so this needs at least two sprites. Each call rotates
    /// the list, so the sprite shown now becomes index 0 and the other one is faded in over it next
    /// time.
    /// </summary>
    public List<UISprite> Background;
    /// <summary>
    /// A button's position in this list is its class type. It is compared with
    /// UserData.instance.classIndex and selects the log event (0 to 4).
    /// </summary>
    public List<ClassListItem> ClassButton = new List<ClassListItem>();
    /// <summary>
    /// A tab's position is the rank type used by SetRankType and SetRankList: 0 world rank, 1
    /// friend rank, 2 invite list. The order must match RankScrollView.
    /// </summary>
    public List<GameObject> RankButton = new List<GameObject>();
    public List<RecycleScrollView> RankScrollView = new List<RecycleScrollView>();

    /// <summary>
    /// Set to -2 on each entry so its SetRankType call, with 0 or -1, never matches and always
    /// builds the view.
    /// </summary>
    private int m_currentScrollType = -2;

    /// <summary>
    /// Queue of login steps; NextProcess takes from the front.
    /// </summary>
    private List<Action> m_listProcess = new List<Action>();


    #region - LIFE CYCLE -
    public FrameMainLobbyRoom()
    {
    }

    //인스턴스가 생성될때 최초 한번 호출
    public override void OnInit(RootBase root)
    {
        base.OnInit(root);

        m_Name = FRAME_NAME.MainLobbyRoom;
        m_Type = FRAME_TYPE.Main;
    }

    //Root화면으로 부터 Frame을 얻을때마다 화면이 보여지기 전 호출
    public override void OnEnter()
    {
        base.OnEnter();

        gameObject.SetActive(true);

        m_currentScrollType = -2;
        // Type 0 opens the world-rank tab. Type -1 hides every tab and list and shows the Facebook
        // login button.
        SetRankType((FB.IsLoggedIn) ? 0 : -1);
        // A rank of 0 hides the rank label and the marker sprite in myInfo.
        SetRankMe(0);
        UpdateClassView(RootData.instance.m_currentClassType);

        UserData.instance.SyncNewMailCount(null);

        RootData.instance.m_RootView.Notify(NOTIFICATION_TYPE.EffectClassUp, null, null);

        SetClassItems();

        // The reward label reads "x " followed by the ticket reward constant.
        FacebookLoginButton.transform.FindChild("label_reward_count").GetComponent<UILabel>().text = "x " + GameDefine.FACEBOOK_LINK_REWARD_TICKET;

        EnterDescriptLabel.text = StringTable.LOBBY_ROOM_ENTER_DESCRIPT;
        EnterDescriptLabel.gameObject.SetActive(true);
    }
    
    //Root화면으로 부터 Frame을 떼어낼때마다 호출
    public override void OnLeave()
    {
        base.OnLeave();

        gameObject.SetActive(false);

        // Cached textures are dropped each time the frame is detached.
        RootData.instance.m_dicTextureCache.Clear();
    }

    public override void SetData(object data)
    {
        base.SetData(data);
    }

    public void SetClassItems()
    {
        // Each button receives its own list index as data.
        for(int i = 0; i < ClassButton.Count; ++i)
        {
            ClassButton[i].SetData(i);
        }
    }

    /// <summary>
    /// The clicked item's index in ClassButton is the class type. If it is higher than
    /// UserData.instance.classIndex, the click only raises NeedMoneyClassEnter. For example,
    /// classIndex 2 with the fourth button (type 3) is refused. SelectedOn gets the new type and
    /// the still-unchanged current type, so the stored value must be updated only after this loop.
    /// A real class change notifies the root and waits 0.5s before entering; picking the same class
    /// enters with no wait. Types outside 0 to 4 log nothing.
    /// </summary>
    public void OnClickClassRoom(GameObject go)
    {
        BaseSingleton<MgrSound>.Instance.PlaySound(CommonSound.COMMON_CLICK_2, SoundLayer.None, SoundTag.None, false, 1);

        ClassListItem item = go.GetComponent<ClassListItem>();
        int type = ClassButton.IndexOf(item);

        if (UserData.instance.classIndex < type) {
            RootData.instance.m_RootView.Notify(NOTIFICATION_TYPE.NeedMoneyClassEnter, null, null);
            return;
        }

        foreach (ClassListItem button in ClassButton) {
            button.SelectedOn(type, RootData.instance.m_currentClassType);
        }

        if (RootData.instance.m_currentClassType != type) {
            RootData.instance.m_currentClassType = type;

            m_Root.Notify(NOTIFICATION_TYPE.ChangeCurrentClassView, type, null);

            // The coroutine is started by name, so the string must match the method
            // delayEnterGameRoom.
            StartCoroutine("delayEnterGameRoom", 0.5f);
        } else {
            StartCoroutine("delayEnterGameRoom", 0f);
        }

        EnterDescriptLabel.gameObject.SetActive(false);

        switch(type) {
            case 0:
                GameLogManager.instance.log("into_bronze_class", 1L);
                break;
            case 1:
                GameLogManager.instance.log("into_silver_class", 1L);
                break;
            case 2:
                GameLogManager.instance.log("into_gold_class", 1L);
                break;
            case 3:
                GameLogManager.instance.log("into_platinum_class", 1L);
                break;
            case 4:
                GameLogManager.instance.log("into_diamond_class", 1L);
                break;
        }
    }

    /// <summary>
    /// Even with a delay of 0, the EnterGameRoom notification comes after a yield, not inside the
    /// click handler.
    /// </summary>
    IEnumerator delayEnterGameRoom(float delay)
    {
        yield return new WaitForSeconds(delay);

        m_Root.Notify(NOTIFICATION_TYPE.EnterGameRoom, null, null);
    }

    /// <summary>
    /// The old front sprite drops to depth -2 and the other sprite goes on top at depth -1. The top
    /// sprite is tinted with ClassColor[index] at alpha 0, then tweened to alpha 1 over 0.3s with
    /// ease-in, so the new color fades in over the old one.
    /// </summary>
    public void UpdateClassView(int index)
    {
        UISprite bg1 = Background[0];
        UISprite bg2 = Background[1];

        Background.RemoveAt(0);
        Background.Add(bg1);

        bg2.depth = -1;
        bg1.depth = -2;

        Color c = RootData.instance.m_RootView.ClassColor[index];
        c.a = 0f;

        bg2.color = c;

        TweenAlpha.Begin(bg2.gameObject, 0.3f, 1f).method = UITweener.Method.EaseIn;
    }
    #endregion

    #region - LISTENER -
    /// <summary>
    /// With dummy data, the click only posts RankUpdate. Otherwise login starts only when Facebook
    /// is not skipped and the user is not already logged in.
    /// </summary>
    public void OnClickFacebookLogin()
    {
        BaseSingleton<MgrSound>.Instance.PlaySound(CommonSound.COMMON_CLICK_0, SoundLayer.None, SoundTag.None, false, 1);

        if (GameDebug.USE_DUMMY_DATA) {
            RootData.instance.m_RootView.Notify(NOTIFICATION_TYPE.RankUpdate, null, null);
        } else {
            if (false == GameDebug.SKIP_FACEBOOK && false == FB.IsLoggedIn) {
                StartFacebookLogin();
            }
        }
    }

    public void OnClickTicket()
    {
    }

    public void OnClickInvite()
    {
    }

    public void OnClickFacebook()
    {
    }

    public void OnClickRankTab(GameObject go)
    {
        BaseSingleton<MgrSound>.Instance.PlaySound(CommonSound.COMMON_CLICK_1, SoundLayer.None, SoundTag.None, false, 1);

        // Tab clicks do nothing unless logged in or using dummy data.
        if (FB.IsLoggedIn || GameDebug.USE_DUMMY_DATA) {
            int type = RankButton.IndexOf(go);      
            SetRankType(type);                  
        }
    }
    #endregion

    #region - RANK -
    /// <summary>
    /// Builds the list for one tab and shows the player's own rank. Types 0 and 1 find the entry
    /// whose fb_id equals FB.UserId and overwrite its point (money cast to int) and exp with live
    /// values before sorting. These are the entries held in RootData, not copies. Type 2 shows the
    /// invite list unsorted and hides the own-rank display with -1.
    /// </summary>
    public void SetRankList(int type)
    {
        if (FB.IsLoggedIn || GameDebug.USE_DUMMY_DATA) {
            ArrayList arrayList = new ArrayList();

            if (type == 0) {
                foreach (RankData data in RootData.instance.m_listRankData) {
                    if (data.fb_id.Equals(FB.UserId)) {
                        data.point = (int)UserData.instance.mMoney;
                        data.exp = UserData.instance.mExp;
                    }
                    
                    arrayList.Add(data);                    
                }

                arrayList.Sort(new RankDataCompare());

                SetRankMe(RootData.instance.m_myRankData.rank);
            } else if (type == 1) {
                foreach (FriendRankData data in RootData.instance.m_listFriendRankData) {
                    if (data.fb_id.Equals(FB.UserId)) {
                        data.point = (int)UserData.instance.mMoney;
                        data.exp = UserData.instance.mExp;
                    }
                    
                    arrayList.Add(data);                    
                }
                
                arrayList.Sort(new RankDataCompare());

                SetRankMe(RootData.instance.m_myFriendRankData.rank);
            } else if (type == 2) {
                foreach (FacebookUserData data in UserData.instance.m_listInviteDatas) {
                    arrayList.Add(data);
                }

                SetRankMe(-1);
            }

            // The scroll view is refilled from the start and then scrolled back to its top.
            RankScrollView[type].Init(arrayList, 0); 
            RankScrollView[type].ResetPosition();
        }
    }

    /// <summary>
    /// Returns at once if the type is already shown. Otherwise every tab is turned off and every
    /// list hidden, and tabs are visible only for types 0 and up. The login button and myInfo are
    /// shown for opposite cases. Only then are the chosen tab and list switched on and filled.
    /// </summary>
    public void SetRankType(int type)
    {
        if (m_currentScrollType == type)
            return;
        m_currentScrollType = type;

        foreach (GameObject button in RankButton) {
            button.transform.FindChild("on").gameObject.SetActive(false);
            button.transform.FindChild("off").gameObject.SetActive(true);

            button.SetActive(type >= 0);
        }

        foreach (RecycleScrollView scroll in RankScrollView) {
            scroll.gameObject.SetActive(false);
        }

        FacebookLoginButton.SetActive(type < 0);

        transform.FindChild("contents_rank/myInfo").gameObject.SetActive(type >= 0);

        if (type >= 0) {
            RankButton[type].transform.FindChild("on").gameObject.SetActive(true);
            RankButton[type].transform.FindChild("off").gameObject.SetActive(false);

            RankScrollView[type].gameObject.SetActive(true);

            SetRankList(type);
        }
    }
    
    /// <summary>
    /// Only a rank above zero shows the label and marker. For example, rank 7 shows "7"; 0 and -1
    /// hide both.
    /// </summary>
    public void SetRankMe(int rank)
    {
        transform.FindChild("contents_rank/myInfo/label_rank").gameObject.SetActive(rank > 0);
        transform.FindChild("contents_rank/myInfo/sprite_me").gameObject.SetActive(rank > 0);

        if (rank > 0) {
            transform.FindChild("contents_rank/myInfo/label_rank").GetComponent<UILabel>().text = rank.ToString();
        }
    }
    #endregion

    #region - PROCEUDRE -
    /// <summary>
    /// The step is removed before it runs, so a step that calls NextProcess at once gets the next
    /// step, not itself. An empty queue ends the login.
    /// </summary>
    void NextProcess()
    {
        if (m_listProcess.Count > 0) {
            Action process = m_listProcess[0];

            //새로 시작하는 프로세스는 리스트에서 삭제 해준다
            m_listProcess.RemoveAt(0);

            process.Invoke();
        } else {            
            FinishedProcess();
        }       
    }

    void FinishedProcess()
    {
        FinishedFacebookLogin();
    }
    #endregion    
    
    #region - FACEBOOK LOGIN -
    /// <summary>
    /// Clearing the queue keeps leftover steps from a failed earlier run out of this one. The
    /// reward flag is reset here, may be set by LinkFacebookProcess, and is read in
    /// FinishedFacebookLogin. Linking follows the login, and both rank loads come after
    /// MoneySyncProcess.
    /// </summary>
    public void StartFacebookLogin()
    {
        RootData.instance.m_isFacebookLoginProcess = true;
        RootData.instance.m_hasFacebookReward = false;

        m_Root.ShowLoading(true, false);

        m_listProcess.Clear();

        m_listProcess.Add(FacebookLoginProcess);
        m_listProcess.Add(LinkFacebookProcess);
        m_listProcess.Add(AddFriendsProcess);
        m_listProcess.Add(LoadUserKeyProcess);       
        m_listProcess.Add(MoneySyncProcess);
        m_listProcess.Add(LoadRankDataProcess);
        m_listProcess.Add(LoadFriendRankDataProcess);
        m_listProcess.Add(LoadAllMailDataProcess);
        m_listProcess.Add(GameLogProcess);
        m_listProcess.Add(LoadDailyStateProcess);

        NextProcess();
    }

    public void FinishedFacebookLogin()
    {
        RootData.instance.m_isFacebookLoginProcess = false;

        m_Root.Notify(NOTIFICATION_TYPE.UpdateUserInfo, null, null);
        m_Root.Notify(NOTIFICATION_TYPE.RankUpdate, null, null);

        // The class type must be decided before SetClassItems and UpdateClassView read
        // RootData.instance.m_currentClassType.
        RootData.instance.m_RootView.DeciedClassType();
        SetClassItems();

        UpdateClassView(RootData.instance.m_currentClassType);

        // The ticket reward effect appears only when the link step reported a first link.
        if (RootData.instance.m_hasFacebookReward) {
            m_Root.Notify(NOTIFICATION_TYPE.EffectCouponReward, GameDefine.FACEBOOK_LINK_REWARD_TICKET, null);
        }
        
        //프로세스가 다 끝난 다음에 이머젼시 체크
        m_Root.Notify(NOTIFICATION_TYPE.ShowIAMPopup, POSITION_KEYWORD.LOGON_FACEBOOK, null);

        // The loading indicator shown in StartFacebookLogin is hidden last.
        m_Root.ShowLoading(false, false);
    }

    void FacebookLoginProcess()
    {
        if(GameDebug.LOG)
            Debug.Log("#RootMain FacebookLoginProcess");

        // This callback never calls NextProcess, so the remaining steps stay queued until the next
        // StartFacebookLogin clears them.
        Action failedCallback = () =>   {
            RootData.instance.m_isFacebookLoginProcess = false;
            m_Root.ShowLoading(false, false);
            m_Root.ShowAlert(StringTable.ALERT_TITLE_ERROR, StringTable.ALERT_FACEBOOK_LOGIN_FAILED, AlertButtonType.OK, null, null);

            //페이스북 Error
            SwayEventLogManager.instance.reg_platform();
        };
        
        UserData.instance.StartLoginFacebook(NextProcess, failedCallback);
    }

    void LinkFacebookProcess()
    {
        if(GameDebug.LOG)
            Debug.Log("#RootMain LinkFacebookProcess");

        Action<bool> callback = (bool isFirst) =>   {
            // The link response decides whether FinishedFacebookLogin shows the reward effect.
            RootData.instance.m_hasFacebookReward = isFirst;
            NextProcess();
        };

        UserData.instance.SendLinkFacebook(callback);
    }
    
    void LoadUserKeyProcess()
    {
        if(GameDebug.LOG)
            Debug.Log("#RootEntry LoadUserKeyProcess");        

        UserData.instance.LoadUserKey(NextProcess);
    }
    
    void AddFriendsProcess()
    {
        if(GameDebug.LOG)
            Debug.Log("#RootMain AddFriendsProcess");

        UserData.instance.SendAddFriends(NextProcess);     
    }

    void LoadRankDataProcess()
    {
        if(GameDebug.LOG)
            Debug.Log("#RootMain LoadRankDataProcess");

        // When not logged in, the server load is skipped but the chain still advances.
        if (FB.IsLoggedIn)
            RootData.instance.LoadRankDatas(NextProcess);
        else
            NextProcess();
    }

    void LoadFriendRankDataProcess()
    {
        if(GameDebug.LOG)
            Debug.Log("#RootMain LoadFriendRankDataProcess");

        // Same rule as the world-rank step: the load is skipped when not logged in, and the queue
        // always advances.
        if (FB.IsLoggedIn)
            RootData.instance.LoadFriendRankDatas(NextProcess);
        else
            NextProcess();
    }

    void MoneySyncProcess()
    {
        if(GameDebug.LOG)
            Debug.Log("#RootMain MoneySyncProcess");

        UserData.instance.SyncMoneyData(NextProcess, false);
    }

    void GameLogProcess()
    {
        if(GameDebug.LOG)
            Debug.Log("#RootMain GameLogProcess");

        UserData.instance.SyncGameLog(NextProcess);
    }

    void LoadDailyStateProcess()
    {
        if(GameDebug.LOG)
            Debug.Log("#RootMain LoadDailyStateProcess");

        UserData.instance.LoadDailyStateData(NextProcess);
    }
    
    void LoadAllMailDataProcess()
    {
        if(GameDebug.LOG)
            Debug.Log("#RootMain LoadAllMailDataProcess");

        UserData.instance.LoadAllMailData(NextProcess);
    }
    #endregion    
}
