/*
 * Lists the player's mail as a modal. On entry it destroys any item rows from a previous opening
 * and adds one PrefabItem under the grid for each MailData in UserData. It then clears the
 * new-mail count and updates the menu. Each item receives this frame. AcceptMailItem removes the
 * mail from UserData and its row from the grid.
 */
using UnityEngine;
using System.Collections.Generic;

using LitJson; 

public class FrameModalMail : FrameBase
{
    public GameObject PrefabItem;

    UIGrid m_grid;

    List<MailListItem> m_listItem = new List<MailListItem>();

	public FrameModalMail()
	{
	}
    
    void Awake() {
        m_grid = transform.FindChild("scrollView/grid").GetComponent<UIGrid>();
    }

    public override void OnInit( RootBase root )
	{
		base.OnInit(root);
		
        m_Name = FRAME_NAME.ModalMail;
		m_Type = FRAME_TYPE.Modal;
	}

    public override void OnEnter()
	{
		base.OnEnter();
		gameObject.SetActive(true);
        SetListItem();
        Refresh();

        UserData.instance.newMailCount = 0;
        RootData.instance.m_RootView.Notify(NOTIFICATION_TYPE.UpdateMenuInfo);
    }
	
    public override void OnLeave()
	{
		base.OnLeave();
        // Leaving tells the root view to reset the menu and to run the class-up effect.
        RootData.instance.m_RootView.Notify(NOTIFICATION_TYPE.ShowMenu, MenuType.None);
        RootData.instance.m_RootView.Notify(NOTIFICATION_TYPE.EffectClassUp);

    }
	
    void SetListItem()
    {
        foreach (MailListItem item in m_listItem)
        {
            // Old rows are destroyed before new ones are built, so reopening does not duplicate
            // mail.
            DestroyObject(item.gameObject);
        }
        m_listItem.Clear();

        foreach (MailData data in UserData.instance.m_listMailData)
        {
            GameObject go = NGUITools.AddChild(m_grid.gameObject, PrefabItem);
            MailListItem item = go.GetComponent<MailListItem>();
            item.SetData(data, this);
            m_listItem.Add(item);
        }
    }

    public void Refresh() {
        foreach (MailListItem item in m_listItem)
        {
            item.Refresh();
        }
        // Asks the grid to lay its children out again after the items change.
        m_grid.repositionNow = true;
	}

    public void OnClickClose()
    {
        m_Root.DetachFrame(m_Name);

        BaseSingleton<MgrSound>.Instance.PlaySound(CommonSound.COMMON_CLICK_1, SoundLayer.Popup);
    }

    public void AcceptMailItem(MailListItem item, MailData data)
    {
        // Removing from both lists keeps UserData's mail and the shown rows in step.
        UserData.instance.m_listMailData.Remove(data);
        m_listItem.Remove(item);
        DestroyObject(item.gameObject);
        m_grid.repositionNow = true;
    }
}
