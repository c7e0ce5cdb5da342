/*
 * Lists daily tasks. Awake adds one prefab item per active DailyTableData row, once for the life
 * of the component. Each entry runs Refresh, which updates every item and reorders them so REWARD
 * items rise to the top and COMPLETED items sink to the bottom. Leaving notifies the root view to
 * show the menu and play the class-up effect.
 */
using UnityEngine;
using System.Collections.Generic;

public class FrameModalDaily : FrameBase
{
    private UIGrid m_grid;
    private List<DailyListItem> m_listItem = new List<DailyListItem>();

    public GameObject PrefabItem;

    private void Awake()
    {
        m_grid = transform.FindChild("scrollView/grid").GetComponent<UIGrid>();

        // Only rows with active equal to 1 get an item; the list is not rebuilt later, so table
        // changes need a new instance.
        List<DailyTableData> list = MgrTable.GetList<DailyTableData>();

        for (int i = 0; i < list.Count; i++)
        {
            if (list[i].active == 1)
            {
                GameObject go = NGUITools.AddChild(m_grid.gameObject, PrefabItem);
                DailyListItem item = go.GetComponent<DailyListItem>();
                item.SetData(list[i], m_grid);
                m_listItem.Add(item);
            }
        }
    }

    public override void OnInit(RootBase root)
    {
        base.OnInit(root);
        m_Name = FRAME_NAME.ModalDaily;
        m_Type = FRAME_TYPE.Modal;
    }

    public override void OnEnter()
    {
        base.OnEnter();
        gameObject.SetActive(true);

        Refresh();
    }

    public override void OnLeave()
    {
        base.OnLeave();
        // These notifications go through RootData's root view rather than m_Root.
        RootData.instance.m_RootView.Notify(NOTIFICATION_TYPE.ShowMenu, MenuType.None, null);

        RootData.instance.m_RootView.Notify(NOTIFICATION_TYPE.EffectClassUp, null, null);
    }

    public void Refresh()
    {
        // Items are moved one at a time, so the REWARD item handled last ends up first, and the
        // COMPLETED item handled last ends up at the bottom.
        foreach (DailyListItem item in m_listItem)
        {
            item.Refresh();

            DailyState state = item.GetState();

            if (state == DailyState.COMPLETED)
            {
                item.transform.SetAsLastSibling();
            }
            else if (state == DailyState.REWARD)
            {
                item.transform.SetAsFirstSibling();
            }
        }

        // Asks the grid to lay out its children again after the sibling moves.
        m_grid.repositionNow = true;
    }

    public void OnClickClose()
    {
        m_Root.DetachFrame(m_Name);
        MgrSound.Instance.PlaySound(CommonSound.COMMON_CLICK_1, SoundLayer.Popup, SoundTag.None, false, 1f);
    }
}
