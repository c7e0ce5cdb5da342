/*
 * Shows a modal alert. Awake looks up the title, message, both buttons and three reward slots by
 * child path once. A caller fills the popup with SetData (a plain message with OK or OK/Cancel
 * buttons) or SetReward (up to three reward rows), and can register callbacks with SetMethod.
 * Confirm and cancel each run their callback, drop it and detach the frame. The back key leaves
 * the alert open because Escape does nothing.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using LitJson;

public class FrameModalAlert : FrameBase
{
    private UILabel label_title;
    private UILabel label_message;

    private GameObject button_confirm;
    private GameObject button_cancel;

    private List<Transform> rewardItems;

    private Action m_confirm;
    private Action m_cancel;

    private AlertType m_type;
    private AlertButtonType m_buttonType;

    #region - LIFE CYCLE -
    public FrameModalAlert()
    {
    }

    void Awake()
    {
        label_message = transform.FindChild("contents/label_message").GetComponent<UILabel>();
        label_title = transform.FindChild("contents/label_title").GetComponent<UILabel>();

        button_confirm = transform.FindChild("contents/button_confirm").gameObject;
        button_cancel = transform.FindChild("contents/button_cancel").gameObject;

        rewardItems = new List<Transform>();
        
        // Three fixed slots, item_0 to item_2. SetReward shows only as many of them as there are
        // rewards.
        for (int i = 0; i < 3; ++i)
        {
            rewardItems.Add(transform.FindChild("contents/reward/item_" + i));            
        }
    }

    //인스턴스가 생성될때 최초 한번 호출
    public override void OnInit(RootBase root)
    {
        base.OnInit(root);

        m_Name = FRAME_NAME.ModalAlert;
        m_Type = FRAME_TYPE.Modal;
    }

    //Root화면으로 부터 Frame을 얻을때마다 화면이 보여지기 전 호출
    public override void OnEnter()
    {
        base.OnEnter();

        gameObject.SetActive(true);
    }

    public override void SetData(object data1, object data2)
    {
        base.SetData(data1, data2);
    }
      
    public override void Escape()
    {
        //Back 키에 대한 예외처리
    }
    #endregion

    #region - SET -
    public void SetData(string title, string message, AlertButtonType buttonType)
    {
        label_title.text = title;

        setButton(buttonType);        

        label_message.text = message;
        // The message sits at y 15 in a plain alert, and at y 45 when reward rows are shown below
        // it.
        label_message.transform.localPosition = new Vector3(0f, 15.0f, 0f);

        transform.FindChild("contents/reward").gameObject.SetActive(false);
    }

    /// <summary>
    /// An empty reward dictionary falls back to a plain alert with an OK button.
    /// </summary>
    public void SetReward(string title, string message, Dictionary<RewardType, int> reward)
    {
        if (reward.Count > 0)
        {
            label_title.text = title;
            label_message.text = message;
            label_message.transform.localPosition = new Vector3(0f, 45.0f, 0f);

            transform.FindChild("contents/reward").gameObject.SetActive(true);

            setButton(AlertButtonType.REWARD);

            for (int i = 0; i < rewardItems.Count; ++i)
            {
                bool setActive = (i < reward.Count);
                rewardItems[i].gameObject.SetActive(setActive);

                if (setActive)
                {
                    float interval = 45f;
                    // This centers the visible rows around y 0, 45 units apart. With 3 rewards,
                    // center is -45 and the rows sit at -45, 0 and 45. With 2, they sit at -22.5
                    // and 22.5. With 1, the row sits at 0.
                    float center = ((interval / 2) * (reward.Count - 1)) * -1;
                    float yPos = center + (interval * i);

                    rewardItems[i].transform.localPosition = new Vector3(30f, yPos, 0f);
                }
            }

            int j = 0;

            // Slots are filled in the dictionary's enumeration order. A reward type other than
            // CASH, GOLD or TICKET keeps the sprite the slot already had.
            foreach (KeyValuePair<RewardType, int> pair in reward)
            {
                if (pair.Key == RewardType.CASH)
                {
                    rewardItems[j].FindChild("sprite").GetComponent<UISprite>().spriteName = "[DV]popup-06_reward-icon_2-diamond";
                }
                else if (pair.Key == RewardType.GOLD)
                {
                    rewardItems[j].FindChild("sprite").GetComponent<UISprite>().spriteName = "[DV]popup-06_reward-icon_1-coin";
                }
                else if (pair.Key == RewardType.TICKET)
                {
                    rewardItems[j].FindChild("sprite").GetComponent<UISprite>().spriteName = "[DV]popup-06_reward-icon_3-ticket";
                }   

                rewardItems[j].FindChild("label_message").GetComponent<UILabel>().text = UtilString.CommaFormat(pair.Value.ToString());
                // The icon is moved left by half the label's width plus 40. For example, a label
                // 100 wide puts the icon at x -90.
                rewardItems[j].FindChild("sprite").transform.localPosition = new Vector3(-rewardItems[j].FindChild("label_message").GetComponent<UILabel>().width/2-40, 0f, 0f);

                j++;
            }
        }
        else
        {
            SetData(title, message, AlertButtonType.OK);
        }
    }
    #endregion

    #region - UI -
    /// <summary>
    /// OK centers the confirm button. OK_CANCEL puts the two buttons at x -170 and 170. REWARD
    /// centers the confirm button lower, at y -195. Any other type leaves both buttons unchanged.
    /// </summary>
    private void setButton(AlertButtonType type)
    {
        if (type == AlertButtonType.OK)
        {
            button_confirm.transform.localPosition = new Vector3(0f, -170f, 0f);

            button_confirm.SetActive(true);
            button_cancel.SetActive(false);
        }
        else if (type == AlertButtonType.OK_CANCEL)
        {
            button_confirm.transform.localPosition = new Vector3(-170f, -170f, 0f);

            button_confirm.SetActive(true);
            button_cancel.transform.localPosition = new Vector3(170f, -170f, 0f);
            button_cancel.SetActive(true);
        }
        else if (type == AlertButtonType.REWARD)
        {
            button_confirm.transform.localPosition = new Vector3(0f, -195f, 0f);
            button_confirm.SetActive(true);
            button_cancel.SetActive(false);
        }
    }
     #endregion

    #region - LISTENER -
    /// <summary>
    /// Both callbacks default to null, so calling this with no arguments clears any earlier ones.
    /// </summary>
    public void SetMethod(Action confirm = null, Action cancel = null)
    {
        m_confirm = confirm;
        m_cancel = cancel;
    }

    public void OnConfirm()
    {
        BaseSingleton<MgrSound>.Instance.PlaySound(CommonSound.COMMON_CLICK_2, SoundLayer.None, SoundTag.None, false, 1);

        if (m_confirm != null)
            m_confirm.Invoke();

        // The confirm callback is dropped after one use; m_cancel is left as it was.
        m_confirm = null;
        
        // The callback runs before the frame is detached.
        m_Root.DetachFrame(m_Name);
    }
    
    public void OnCancel()    
    {
        BaseSingleton<MgrSound>.Instance.PlaySound(CommonSound.COMMON_CLICK_2, SoundLayer.None, SoundTag.None, false, 1);

        if (m_cancel != null)
            m_cancel.Invoke();

        m_cancel = null;

        m_Root.DetachFrame(m_Name);
    }

    private void onAnimationEvent(int type)
    {
        // Only event 1 is handled; it sets the contents scale to 1.001, and any other value does
        // nothing.
        if (type == 1)
        {
            transform.FindChild("contents").localScale = new Vector3(1.001f, 1.001f, 1.001f);
        }
    }  
    #endregion
}
