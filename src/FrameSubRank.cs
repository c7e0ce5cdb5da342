/*
 * Shows the friend ranking frame. Every entry refreshes the view, which shows either the list or
 * the login prompt depending on Facebook login state, and when logged in rebuilds the scroll list
 * from the stored friend rank data.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class FrameSubRank : FrameBase
{
	/// 스크롤 뷰
	private RankScrollView ScrollView;
	
	/// 현재 보고 있는 랭킹 정보 데이터
	private FriendRankData m_currentRankInfoData;
	
	/// 랭킹 표시자들
	private List<RankListItem> m_listRankItem = new List<RankListItem>();

	void Awake()
	{
		ScrollView = transform.FindChild("contents_list/scrollList").GetComponent<RankScrollView>();
	}

	public override void OnInit(RootBase root)
	{
		base.OnInit(root);

		m_Name = FRAME_NAME.SubRank;
		m_Type = FRAME_TYPE.Sub;
	}

	/// 들어 올때
	public override void OnEnter()
	{
		base.OnEnter();

		UpdateView();
	}

	/// 나갈때
	public override void OnLeave()
	{
		base.OnLeave();
	}
	
	public void OnClickFacebookLogin()
	{
		if(!GameDebug.SKIP_FACEBOOK && !FB.IsLoggedIn)
		{
		}
	}
	
	public void OnClickFacebookHome()
	{	
		// Nothing opens until a rank entry is set. The profile page is built from that entry's
		// fb_id.
		if(m_currentRankInfoData != null)
		{
			Application.OpenURL("https://www.facebook.com/app_scoped_user_id/"+ m_currentRankInfoData.fb_id);
		}
	}
	
	public void OnClickInvite()
	{
		m_Root.AttachFrame(FRAME_NAME.ModalInvite);
	}
	
	/// 리스트를 업데이트 한다.
	public void UpdateView()
	{
		// The info panel is always hidden here. The list and invite button show only when logged
		// in, and the login button only when not.
		transform.FindChild("contents_info").gameObject.SetActive(false);
		transform.FindChild("contents_list").gameObject.SetActive(FB.IsLoggedIn);
		transform.FindChild("button_facebookInvite").gameObject.SetActive(FB.IsLoggedIn);
		transform.FindChild("button_facebookLogin").gameObject.SetActive(!FB.IsLoggedIn);

		if(FB.IsLoggedIn)
		{
			// Tracked item objects are destroyed and the list cleared before the scroll view is
			// rebuilt from a copy of the friend rank data.
			foreach(RankListItem item in m_listRankItem)
			{
				Destroy(item.gameObject);
			}
			m_listRankItem.Clear();
			
			ArrayList list = new ArrayList();		// 표시 대상
			foreach(var rankData in RootData.instance.m_listFriendRankData)
			{
				list.Add(rankData);
			}
			ScrollView.Init(list);
		}
	}
}
