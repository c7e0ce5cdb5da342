/*
 * Opens a modal list of friends who can be invited. On every entry it copies each entry of
 * UserData's invite list into a fresh ArrayList and passes that to the recycling scroll view.
 * Changes to the invite list therefore show up the next time the frame opens.
 */
using UnityEngine;
using System.Collections;

//친구 목록
public class FrameModalInvite : FrameBase
{

	public FrameModalInvite()
	{
	}

	public override void OnInit( RootBase root )
	{
		base.OnInit(root);

		m_Name = FRAME_NAME.ModalInvite;
		m_Type = FRAME_TYPE.Modal;
	}

	public override void OnEnter()
	{
		base.OnEnter();
		gameObject.SetActive(true);
		SetInviteList();

        BaseSingleton<MgrSound>.Instance.PlaySound(CommonSound.COMMON_CLICK_3, SoundLayer.Popup);
	}
	
    public override void OnLeave()
	{
		base.OnLeave();
		gameObject.SetActive(false);
	}
	
    // 스크롤 리스트 셋팅
	void SetInviteList()
	{
		RecycleScrollView scrollView = transform.FindChild("scrollList").GetComponent<RecycleScrollView>();
		ArrayList listViewData = new ArrayList();
		
		foreach (FacebookUserData info in UserData.instance.m_listInviteDatas) {
			listViewData.Add(info);
		} 
		
		scrollView.Init(listViewData, 0);
	}
}
