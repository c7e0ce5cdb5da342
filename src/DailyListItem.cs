/*
 * Shows one daily mission row: SetData pairs a table entry with the user's progress for it, and
 * Refresh draws the text, the reward icon and whichever of the move, reward or completed controls
 * applies. GetState classifies the row the same way Refresh picks its controls, except that it
 * returns a value. OnClickMove sends the player to the view the mission names. OnClickReward asks
 * the server to pay the reward and logs it; once the server answers, it refreshes the UI and moves
 * the row to the end of its grid.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class DailyListItem : MonoBehaviour {

    UILabel    indexLabel;
    UILabel    descriptLabel;
    UILabel    countLabel;
    GameObject rewardButton;
    GameObject moveButton;
    GameObject completedLabel;
    UISprite   rewardIconSprite;
    UILabel    rewardAmountLabel;

    private DailyTableData m_tableData;
    private DailyData      m_data;
    private UIGrid         m_grid;

	void Awake () {
        indexLabel = transform.FindChild("label_index").GetComponent<UILabel>();
        descriptLabel = transform.FindChild("label_descript").GetComponent<UILabel>();
        countLabel = transform.FindChild("label_count").GetComponent<UILabel>();
        rewardButton = transform.FindChild("button_reward").gameObject;
        moveButton = transform.FindChild("button_move").gameObject;
        completedLabel = transform.FindChild("label_completed").gameObject;
        rewardIconSprite   = transform.FindChild("sprite_reward_icon").GetComponent<UISprite>();
        rewardAmountLabel  = transform.FindChild("label_reward_amount").GetComponent<UILabel>();
    }

    /// <summary>
    /// The grid is kept so a claimed row can be pushed to the bottom later; progress is looked up
    /// by the table uid.
    /// </summary>
    public void SetData(DailyTableData data, UIGrid grid)
    {
        m_tableData = data;
        m_data = UserData.instance.GetDailyData(data.uid);
        m_grid = grid;
        Refresh();
    }

    /// <summary>
    /// Completion is checked first, so a finished mission is COMPLETED whatever its count;
    /// otherwise, with a goal of 5, a count of 7 gives REWARD and a count of 3 gives NORMAL.
    /// </summary>
    public DailyState GetState()
    {
        if(m_data.completed)
        {
            return DailyState.COMPLETED;
        }
        else if(m_data.count >= m_tableData.count)
        {
            return DailyState.REWARD;
        }
        return DailyState.NORMAL;
    }

	public void Refresh ()
    {
        indexLabel.text = m_tableData.uid.ToString();
        descriptLabel.text = StringTable.GetTableString(m_tableData.stringTable);
        // The shown progress is clamped to the goal, so a count of 7 against a goal of 5 reads
        // "5/5".
        countLabel.text = Mathf.Min(m_data.count, m_tableData.count) + "/" + m_tableData.count;

        // The reward and move buttons are mutually exclusive; a completed row shows only the
        // completed label.
        rewardButton.SetActive(!m_data.completed && m_data.count >= m_tableData.count);
        moveButton.SetActive(!m_data.completed && m_data.count < m_tableData.count);
        completedLabel.SetActive(m_data.completed);

        // Reward types 0–2 each choose an icon; only type 1 gets comma grouping. Any other type
        // leaves the icon and amount as they were from the previous binding.
        if(m_tableData.rewardType == 0)
        {
            rewardIconSprite.spriteName = "[DV]popup-06_reward-icon_2-diamond";
            rewardIconSprite.MakePixelPerfect();
            rewardAmountLabel.text      = m_tableData.rewardCount.ToString();
        }
        else if(m_tableData.rewardType == 1)
        {
            rewardIconSprite.spriteName = "[DV]popup-06_reward-icon_1-coin";
            rewardIconSprite.MakePixelPerfect();
            rewardAmountLabel.text      = UtilString.CommaFormat(m_tableData.rewardCount.ToString());
        }
        else if(m_tableData.rewardType == 2)
        {
            rewardIconSprite.spriteName = "[DV]popup-06_reward-icon_3-ticket";
            rewardIconSprite.MakePixelPerfect();
            rewardAmountLabel.text      = m_tableData.rewardCount.ToString();
        }
    }

    public void OnClickMove()
    {
        MgrSound.Instance.PlaySound(CommonSound.COMMON_CLICK_2, SoundLayer.Popup);
        // The menu is shown before switching, and the mission's stored int is cast straight to a
        // view type.
        RootData.instance.m_RootView.Notify(NOTIFICATION_TYPE.ShowMenu, -1);
        RootData.instance.m_RootView.EnterView((ENTER_VIEW_TYPE)m_tableData.enterViewType);
    }

    /// <summary>
    /// The callback runs only when the server answers, so the loading overlay stays up until then.
    /// </summary>
    public void OnClickReward()
    {
        Action action = () => {
            RootData.instance.m_RootView.Notify(NOTIFICATION_TYPE.UpdateUserInfo, null, null);
            RootData.instance.m_RootView.Notify(NOTIFICATION_TYPE.UpdateMenuInfo, null, null);
            RootData.instance.m_RootView.ShowLoading(false);

            // Moving the row to the last sibling and flagging the grid makes the claimed mission
            // re-lay at the bottom; Refresh then redraws it from the bound progress data.
            transform.SetAsLastSibling();
            m_grid.repositionNow = true;
            Refresh();

            Dictionary<RewardType, int> rewardList = new Dictionary<RewardType, int>();
            rewardList.Add((RewardType)m_tableData.rewardType, m_tableData.rewardCount);
            RootData.instance.m_RootView.ShowAlertReward(StringTable.ALERT_TITLE_DAILY_MISSION, StringTable.ALERT_DAILY_REWARD, rewardList, null, null);
        };

        MgrSound.Instance.PlaySound(CommonSound.COMMON_CLICK_2, SoundLayer.Popup);
        RootData.instance.m_RootView.ShowLoading(true);
        UserData.instance.SendDailyReward(m_data.uid, action);

        // These event logs run right after the request is sent, without waiting for the server;
        // the reward type picks which of the three amount slots carries the count, and other types
        // log nothing.
        switch(m_tableData.rewardType)
        {
        case 0:
            SwayEventLogManager.instance.mission_reward(m_tableData.uid.ToString(), m_tableData.rewardCount, 0, 0);
            break;
        case 1:
            SwayEventLogManager.instance.mission_reward(m_tableData.uid.ToString(), 0, m_tableData.rewardCount, 0);
            break;
        case 2:
            SwayEventLogManager.instance.mission_reward(m_tableData.uid.ToString(), 0, 0, m_tableData.rewardCount);
            break;
        }

        //game log
        switch(m_tableData.uid)
        {
        // Only mission uids 0–15 have a game-log key; any other uid is not logged here.
        case 0:  GameLogManager.instance.log("day_mission_0", 1); break;
        case 1:  GameLogManager.instance.log("day_mission_1", 1); break;
        case 2:  GameLogManager.instance.log("day_mission_2", 1); break;
        case 3:  GameLogManager.instance.log("day_mission_3", 1); break;
        case 4:  GameLogManager.instance.log("day_mission_4", 1); break;
        case 5:  GameLogManager.instance.log("day_mission_5", 1); break;
        case 6:  GameLogManager.instance.log("day_mission_6", 1); break;
        case 7:  GameLogManager.instance.log("day_mission_7", 1); break;
        case 8:  GameLogManager.instance.log("day_mission_8", 1); break;
        case 9:  GameLogManager.instance.log("day_mission_9", 1); break;
        case 10: GameLogManager.instance.log("day_mission_10", 1); break;
        case 11: GameLogManager.instance.log("day_mission_11", 1); break;
        case 12: GameLogManager.instance.log("day_mission_12", 1); break;
        case 13: GameLogManager.instance.log("day_mission_13", 1); break;
        case 14: GameLogManager.instance.log("day_mission_14", 1); break;
        case 15: GameLogManager.instance.log("day_mission_15", 1); break;
        }
    }
}
