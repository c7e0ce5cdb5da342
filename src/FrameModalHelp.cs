/*
 * Shows a scrolling help pop-up. Each entry resets the scroll view to its start, and leaving
 * notifies the root with ADUIState.
 */
using UnityEngine;

public class FrameModalHelp : FrameBase
{
    public FrameModalHelp()
    { }

    public override void OnInit(RootBase root)
    {
        base.OnInit(root);
        m_Name = FRAME_NAME.ModalHelp;
        m_Type = FRAME_TYPE.Modal;
    }

    public override void OnEnter()
    {
        base.OnEnter();
        gameObject.SetActive(true);
        MgrSound.Instance.PlaySound(CommonSound.COMMON_CLICK_3, SoundLayer.Popup, SoundTag.None, false, 1f);

        // Resets the scroll view on every entry, so an earlier scroll position is not kept.
        transform.FindChild("contents/scrollView").GetComponent<UIScrollView>().ResetPosition();
    }

    public override void OnLeave()
    {
        base.OnLeave();

        // The notification is sent after the base leave.
        m_Root.Notify(NOTIFICATION_TYPE.ADUIState, null, null);
    }

    private void onAnimationEvent(int type)
    {
        if (type == 1)
        {
            transform.FindChild("contents").localScale = new Vector3(1.001f, 1.001f, 1.001f);
        }
    }

    public void OnClickClose()
    {
        MgrSound.Instance.PlaySound(CommonSound.COMMON_CLICK_1, SoundLayer.Popup, SoundTag.None, false, 1f);
        m_Root.DetachFrame(m_Name);
    }
}
