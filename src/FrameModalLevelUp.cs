/*
 * Shows a level-up reward as a modal. SetReward starts a count-up of the amount on a dynamic
 * label. Collecting happens through the button or automatically ten seconds after entry. It stops
 * the animations, passes the amount to UserData.SetMoney, refreshes the root views, detaches, and
 * runs the callback from SetCallback. SetCallback therefore has to be called before either way of
 * collecting.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

public class FrameModalLevelUp : FrameBase
{
    DynamicLabel label_reward;

    Action callback;
    int reward;
    bool isCollect;

	public FrameModalLevelUp()
	{
	}

	void Awake()
	{
        label_reward = transform.FindChild("contents/label_win_reward").GetComponent<DynamicLabel>();
	}

	public override void OnInit( RootBase root )
	{
		base.OnInit(root);
		
        m_Name = FRAME_NAME.ModalLevelUp;
		m_Type = FRAME_TYPE.Modal;
	}

	public override void OnEnter()
	{
		base.OnEnter();
        BaseSingleton<MgrSound>.Instance.PlaySound(CommonSound.COMMON_LEVEL_UP, SoundLayer.None);
        gameObject.SetActive(true);
        // Reset on each entry so that autoClose collects only if the player has not already done
        // so within the 10 seconds.
        isCollect = false;
        StartCoroutine("autoClose");
    }
    IEnumerator autoClose()
    {
        yield return new WaitForSeconds(10);
        if (!isCollect)
        {
            OnClickCollect();
        }
        yield return null;
    }
    /// <summary>
    /// Left empty so the back key cannot close the frame without collecting.
    /// </summary>
    public override void Escape()
    {
    }

    public void SetReward(int _reward)
    {
        reward = _reward;
        StartCoroutine("rewardAnimation");
    }

    public void SetCallback(Action _callback)
    {
        callback = _callback;
    }

    public void OnClickCollect()
    {
        // Setting this first stops the pending autoClose from collecting a second time.
        isCollect = true;
        EffectCoinManager.instance.Stop();
        // Stops the count-up and coin effect and writes the final amount at once, in case collect
        // comes before the animation ends.
        label_reward.Stop();
        label_reward.label.text = "$" + UtilString.CommaFormat(reward.ToString());

        UserData.instance.SetMoney(reward);

        BaseSingleton<MgrSound>.Instance.PlaySound(CommonSound.COMMON_CLICK_3, SoundLayer.Popup);
        m_Root.Notify(NOTIFICATION_TYPE.EffectReward, EffectGoldType.NONE);
        m_Root.Notify(NOTIFICATION_TYPE.UpdateUserInfo);
        m_Root.DetachFrame(m_Name);

        callback();

    }

    void onAnimationEvent(int type)
    {
        if (type == 1)
        {
            transform.FindChild("contents").localScale = new Vector3(1.001f, 1.001f, 1.001f);
            // Event type 1 also starts the coin effect that OnClickCollect stops.
            EffectCoinManager.instance.Play2(transform.FindChild("contents"), 0, 33, 3,0.05f);
        }
    }

    IEnumerator rewardAnimation() {
        label_reward.SetValue(0,reward, 1);
        // Waits for the label's own animation time before writing the formatted final amount.
        yield return new WaitForSeconds(label_reward.GetDestTime());
        label_reward.label.text = "$" + UtilString.CommaFormat(reward.ToString());
    }
}
