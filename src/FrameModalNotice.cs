/*
 * Shows a notice image as a modal. SetData expects a NoticeData and an Action. Closing detaches
 * the frame and, if the toggle is on, stores the current server time in PlayerPrefs under the
 * image URL. It then resets the toggle and runs the callback.
 */
using UnityEngine;
using System;

public class FrameModalNotice : FrameBase {

    NoticeData m_data;
    System.Action m_callback;

    public FrameModalNotice() {
    }

    void Awake()
    {
    }

    public override void OnInit(RootBase root) {
        base.OnInit(root);

        m_Name = FRAME_NAME.ModalNotice;
        m_Type = FRAME_TYPE.Modal;
    }

    public override void OnEnter() {
        base.OnEnter();
        gameObject.SetActive(true);

        BaseSingleton<MgrSound>.Instance.PlaySound(CommonSound.COMMON_CLICK_3, SoundLayer.Popup);
    }

    public override void OnLeave() {
        base.OnLeave();
        gameObject.SetActive(false);
    }

    public override void SetData(object data1, object data2) {
        base.SetData(data1, data2);

        // These casts throw if the arguments are of other types; the toggle starts off for each
        // notice.
        m_data = (NoticeData) data1;
        m_callback = (Action) data2;

        transform.FindChild("Texture").GetComponent<UITexture>().mainTexture = m_data.texture;
        UIToggle toggle = transform.FindChild("BtnToggleVisible").GetComponent<UIToggle>();
        toggle.value = false;
    }

    public void OnClickClose()
    {
        m_Root.DetachFrame(m_Name);

        UIToggle toggle = transform.FindChild("BtnToggleVisible").GetComponent<UIToggle>();
        if (toggle.value)
        {
            // Keyed by the image URL, so each notice image keeps its own stored time.
            PlayerPrefs.SetString(m_data.imageUrl, RootData.instance.ServerTime.ToString());
        }
        toggle.value = false;

        m_callback();

        BaseSingleton<MgrSound>.Instance.PlaySound(CommonSound.COMMON_CLICK_1, SoundLayer.Popup);
    }

    public void OnClickVisible()
    {
    }
}
