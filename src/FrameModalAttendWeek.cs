/*
 * Shows the weekly attendance popup. Each entry fills the item_i slots from the attend-week table
 * with the reward sprite and a value that has thousands separators. A check mark appears on every
 * slot up to and including UserData.instance.attendWeekIndex. Closing by button or by the back key
 * through Escape detaches the frame, then runs the callback given to setCloseCallback.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using LitJson;

public class FrameModalAttendWeek : FrameBase
{
    private Action closeCallback;

    #region - LIFE CYCLE -
    public FrameModalAttendWeek()
    {
    }

    void Awake()
    {

    }

    //인스턴스가 생성될때 최초 한번 호출
    public override void OnInit(RootBase root)
    {
        base.OnInit(root);

        m_Name = FRAME_NAME.ModalAttendWeek;
        m_Type = FRAME_TYPE.Modal;
    }

    //Root화면으로 부터 Frame을 얻을때마다 화면이 보여지기 전 호출
    public override void OnEnter()
    {
        base.OnEnter();

        gameObject.SetActive(true);

        BaseSingleton<MgrSound>.Instance.PlaySound(CommonSound.COMMON_CLICK_3, SoundLayer.Popup, SoundTag.None, false, 1);

        List<AttendWeekTableData> attendWeek = MgrTable.GetList<AttendWeekTableData>();

        for (int i = 0; i < attendWeek.Count; ++i)
        {
            Transform item = transform.FindChild("contents/items/item_" + i);

            // Table rows without a matching item_i child are skipped.
            if (item != null)
            {
                item.FindChild("sprite_reward").GetComponent<UISprite>().spriteName = attendWeek[i].spriteName;
                item.FindChild("label_value").GetComponent<UILabel>().text = attendWeek[i].rewardValue.ToString("N0");
                // Index 2 checks slots 0, 1 and 2.
                item.FindChild("sprite_check").gameObject.SetActive(i <= UserData.instance.attendWeekIndex);
            }
        }
    }
    
    //Root화면으로 부터 Frame을 떼어낼때마다 호출
    public override void OnLeave()
    {
        base.OnLeave();
    }

    public override void Escape()
    {
        OnClickClose();
    }
    #endregion

    #region - SET -
    public void setCloseCallback(Action method)
    {
        closeCallback = method;
    }
    #endregion

    #region - LISTENER -
    public void OnClickClose()
    {
        BaseSingleton<MgrSound>.Instance.PlaySound(CommonSound.COMMON_CLICK_1, SoundLayer.Popup, SoundTag.None, false, 1);

        m_Root.DetachFrame(m_Name);
        // The callback runs after the frame has been detached.
        closeCallback();
    }

    private void onAnimationEvent(int type)
    {
        if (type == 1)
        {
            transform.FindChild("contents").localScale = new Vector3(1.001f, 1.001f, 1.001f);
        }
    }    
    #endregion
}
