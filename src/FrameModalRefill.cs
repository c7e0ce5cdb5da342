/*
 * Runs a refill modal: entering plays a sound and shows it, Escape is overridden to do nothing,
 * and collect detaches the frame then calls the callback given to setCloseCallback.
 */
using UnityEngine;
using System;

public class FrameModalRefill : FrameBase
{
	private Action closeCallback;

	public FrameModalRefill()
	{

	}

	public override void OnInit(RootBase root)
	{
		base.OnInit(root);
		m_Name = FRAME_NAME.ModalRefill;
		m_Type = FRAME_TYPE.Modal;
	}
	
	public override void OnEnter()
	{
		base.OnEnter();
		
		MgrSound.Instance.PlaySound(CommonSound.COMMON_CLICK_3, SoundLayer.Popup);
		gameObject.SetActive(true);
	}
	
	public override void Escape(){}
	
	public void setCloseCallback(Action method){
		closeCallback = method;
	}
	public void OnClickCollect()
	{
		MgrSound.Instance.PlaySound(CommonSound.COMMON_CLICK_2);
		
		m_Root.DetachFrame(m_Name);
		// setCloseCallback must be called before collect; invoking an unassigned delegate throws
		// NullReferenceException.
		closeCallback();
	}
	private void onAnimationEvent(int type){
		if(type == 1){
			transform.FindChild("contents").localScale = new Vector3(1.001f, 1.001f, 1.001f);
		}
	}
}
