/*
 * Shows a server-driven message pop-up filled from JSON by SetData, which must run before any
 * button is used. SetData sizes the message label to its text within fixed bounds and lays out the
 * background and buttons around it. OK opens a URL-like destination or enters a view matched by
 * keyword, then runs the first callback; otherwise it runs the second. Every exit saves a session
 * time for the message serial, and the not-today button saves a separate timestamp.
 */
using UnityEngine;
using System;

public class FrameModalIAMAlarm : FrameBase
{
    private string serial, serial_grp, destination, position;
    private string content;

    private System.Action callback_1;
    private System.Action callback_2;

    private UILabel label_todayNot;
    private UISprite sprite_todayNot;

    public FrameModalIAMAlarm()
    { }

    private void Awake()
    {
        label_todayNot = transform.FindChild("contents/button_todayNot/label").GetComponent<UILabel>();
        sprite_todayNot = transform.FindChild("contents/button_todayNot/sprite").GetComponent<UISprite>();
    }

    public override void OnInit(RootBase root)
    {
        base.OnInit(root);
        m_Name = FRAME_NAME.ModalIAMAlarm;
        m_Type = FRAME_TYPE.Modal;

        label_todayNot.text = StringTable.TODAY_NOT_SHOW_POPUP;
    }
    
    public override void OnEnter()
    {
        base.OnEnter();
        gameObject.SetActive(true);

        MgrSound.Instance.PlaySound(CommonSound.COMMON_CLICK_3, SoundLayer.Popup, SoundTag.None, false, 1f);
    }

    public override void OnLeave()
    {
        base.OnLeave();
    }

    /// <summary>
    /// The escape input behaves as cancel, including running the second callback.
    /// </summary>
    public override void Escape()
    {
        OnClickCancel();
    }

    public void SetData(LitJson.JsonData data, System.Action _callback_1, System.Action _callback_2)
    {
        base.SetData(data);

        callback_1 = _callback_1;
        callback_2 = _callback_2;

        // Each field is cast straight to string, so each key must exist and hold a string.
        serial = (string)data["msg_serial"];
        serial_grp = (string)data["msg_serial_grp"];
        destination = (string)data["destination"];
        content = (string)data["content"];
        position = (string)data["position"];

        UILabel label_message = transform.FindChild("contents/label_message").GetComponent<UILabel>();
        // The text is set while the label can grow freely, so it takes the text's natural size.
        label_message.overflowMethod = UILabel.Overflow.ResizeFreely;
        label_message.text = content;

        // An impression event is logged each time data is set.
        SwayEventLogManager.instance.iam_imp(position, "iam_popup", serial, serial_grp);

        // Switching to ShrinkContent makes the later SetDimensions clamp shrink the text instead
        // of letting it overflow.
        label_message.overflowMethod = UILabel.Overflow.ShrinkContent;
        label_message.MakePixelPerfect();

        // Clamps the label to 600–1100 wide and 200–800 tall, so 450 becomes 600 and 1300 becomes
        // 1100.
        int width = Mathf.Max(600, Mathf.Min(1100, label_message.width));
        int height = Mathf.Max(200, Mathf.Min(800, label_message.height));
        
        label_message.SetDimensions(width, height);
        label_message.transform.localPosition = new Vector3(0, 50, 0);

        transform.FindChild("contents/background_refelection").GetComponent<UISprite>().SetDimensions(width, height);
        transform.FindChild("contents/background_refelection").localPosition = new Vector3(0, 50, 0);

        // Layout uses integer math; with 600 by 200 the background is 800 by 550, the buttons sit
        // at x ∓150 and y -125, and the not-today button at (290, -255).
        transform.FindChild("contents/background").GetComponent<UISprite>().SetDimensions(width + 200, height + 350);
        transform.FindChild("contents/button_confirm").localPosition = new Vector3(-width / 4, (height + 350) / -2 + 150, 0);
        transform.FindChild("contents/button_cancel").localPosition = new Vector3(width / 4, (height + 350) / -2 + 150, 0);
        transform.FindChild("contents/button_todayNot").transform.localPosition = new Vector3(width / 2-10, (height + 350) / -2 + 20, 1);

        // Widens the not-today sprite to its label width plus 50 while keeping its height.
        sprite_todayNot.SetDimensions(label_todayNot.width + 50, sprite_todayNot.height);
    }

    public void OnClickOk()
    {
        // The scheme is matched anywhere in the string with Contains, not only as a prefix.
        if(destination.Contains("http://") || destination.Contains("https://") || destination.Contains("market://") || destination.Contains("items-apps://"))
        {
            Application.OpenURL(destination);

            // Both callbacks are called without a null check, so SetData must supply them.
            callback_1();
            SwayEventLogManager.instance.iam_act(serial, serial_grp);
        }
        else
        {
            // Non-URL destinations are mapped to a view by keyword; None means no match.
            ENTER_VIEW_TYPE enter_type = DESTINATION_KEYWORD.getEnterViewType(destination);
            if (enter_type != ENTER_VIEW_TYPE.None)
            {
                RootData.instance.m_RootView.EnterView(enter_type);

                callback_1();
                SwayEventLogManager.instance.iam_act(serial, serial_grp);
            }
            else
            {
                callback_2();
            }
        }

        // The session time is saved on every OK path, whether or not an action ran.
        BaseSingleton<IAMData>.Instance.saveSessionTime(serial, (int)RootData.instance.ServerTime);

        MgrSound.Instance.PlaySound(CommonSound.COMMON_CLICK_1, SoundLayer.Popup, SoundTag.None, false, 1f);
        m_Root.DetachFrame(m_Name);
    }

    public void OnClickCancel()
    {
        BaseSingleton<IAMData>.Instance.saveSessionTime(serial, (int)RootData.instance.ServerTime);

        MgrSound.Instance.PlaySound(CommonSound.COMMON_CLICK_1, SoundLayer.Popup, SoundTag.None, false, 1f);
        m_Root.DetachFrame(m_Name);
        // Cancel and not-today run the second callback after detaching, while OK runs its
        // callbacks before detaching.
        callback_2();
    }

    public void OnClickNotToday()
    {
        // Saves the not-today timestamp in place of the session time that cancel saves.
        BaseSingleton<IAMData>.Instance.saveTodayNotShowTIme(serial, (int)RootData.instance.ServerTime);

        MgrSound.Instance.PlaySound(CommonSound.COMMON_CLICK_1, SoundLayer.Popup, SoundTag.None, false, 1f);
        m_Root.DetachFrame(m_Name);
        callback_2();
    }

    private void onAnimationEvent(int type)
    {
        if (type == 1)
        {
            transform.FindChild("contents").localScale = new Vector3(1.001f, 1.001f, 1.001f);
        }
    }
}
