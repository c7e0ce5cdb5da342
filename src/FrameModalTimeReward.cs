/*
 * Shows a reward popup that pays out once, either when the player clicks collect or after 10
 * seconds. SetReward stores the amount and starts the count-up label. OnClickCollect credits the
 * money, notifies the root, detaches the frame and then runs the stored callback.
 */
using UnityEngine;
using System.Collections;

public class FrameModalTimeReward : FrameBase
{
	private DynamicLabel label_reward;
	
	private System.Action callback;
	private int reward;
	/// <summary>
	/// Guards the timer from collecting a second time after a click; it is reset on each OnEnter.
	/// </summary>
	private bool isCollect = false;
	private void Awake()
	{
		label_reward = transform.FindChild("contents/label_win_reward").GetComponent<DynamicLabel>();
	}

	
	public override void OnInit(RootBase root)
	{
		base.OnInit (root);
		
		m_Name = FRAME_NAME.ModalTimeReward;
		m_Type = FRAME_TYPE.Modal;
	}

	
	public override void OnEnter()
	{
		base.OnEnter ();
		BaseSingleton<MgrSound>.Instance.PlaySound(CommonSound.COMMON_LEVEL_UP);
		gameObject.SetActive(true);
		isCollect = false;
		
		StartCoroutine("autoClose");
	}
	private IEnumerator autoClose(){
		yield return new WaitForSeconds(10.0f);
		if (isCollect ==false){
			OnClickCollect();
		}
		
		yield return null;
	}
	
	/// <summary>
	/// Left empty so escape input does not close the popup; only collecting does.
	/// </summary>
	public override void Escape()
	{
	}

	
	public void SetReward(int _reward)
	{
		reward = _reward;
		
		StartCoroutine("rewardAnimation");
	}

	public void SetCallback(System.Action _callback)
	{
		callback = _callback;
	}
	
	/// <summary>
	/// The callback is invoked last with no null check, so SetCallback has to be called before
	/// collection.
	/// </summary>
	public void OnClickCollect()
	{
		isCollect = true;
		
		EffectCoinManager.instance.Stop();
		
		label_reward.Stop();
		label_reward.label.text = "$" + UtilString.CommaFormat(reward.ToString());
		
		UserData.instance.SetMoney(reward);
		SwayEventLogManager.instance.gift("daily", 0, reward, 0);
		BaseSingleton<MgrSound>.Instance.PlaySound(CommonSound.COMMON_CLICK_3, SoundLayer.Popup);

		m_Root.Notify(NOTIFICATION_TYPE.EffectReward, EffectGoldType.NONE, null);
		m_Root.Notify(NOTIFICATION_TYPE.UpdateUserInfo, null, null);
		
		m_Root.DetachFrame(m_Name);
		
		callback.Invoke();
	}
	
	/// <summary>
	/// Only event type 1 has an effect: it nudges the contents scale and plays the coin effect
	/// there.
	/// </summary>
	private void onAnimationEvent(int type)
	{
		if(type == 1)
		{
			transform.FindChild("contents").localScale = new Vector3(1.001f,1.001f,1.001f);
			EffectCoinManager.instance.Play2(transform.FindChild("contents"), 0,  33, 3, 0.05f);
		}
		
	}
	
	
	/// <summary>
	/// Counts the label from 0 to the reward over 1 second, then writes the final comma-formatted
	/// text once the label's destination time has passed.
	/// </summary>
	private IEnumerator rewardAnimation()
	{
		label_reward.SetValue(0,reward,1.0f);

		yield return new WaitForSeconds(label_reward.GetDestTime());
		
		label_reward.label.text = "$" + UtilString.CommaFormat(reward.ToString());
	}
}
