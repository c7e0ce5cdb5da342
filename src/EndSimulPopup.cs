/*
 * Counts down a popup and sends the BettingStateUpdate notification with Initializing when time
 * runs out or the player presses back. Show starts the countdown, and an m_fEndTime of 0 means no
 * countdown is running.
 */
using System.Xml.Serialization;
using UnityEngine;
using LitJson;

public class EndSimulPopup : MonoBehaviour
{
    float m_fEndTime;

    UILabel m_CountDown;

    void Awake()
    {
        m_CountDown = transform.FindChild("CountDown").GetComponent<UILabel>();
        m_fEndTime = 0;
    }

    // Use this for initialization
    void Start()
    {
    }

    // Update is called once per frame
    void Update()
    {
        if(m_fEndTime == 0)
        {
            return;
        }
        // Tutorial races never advance the countdown here, so the 15 seconds set by Show do not
        // expire through Update.
        if(RootData.instance.m_CurrentRaceData.isTutorial == true)
        {
            return;
        }
        // The cast truncates toward zero, so remain first drops below 0 a full second after the
        // end time. Shown at 100 with its end at 130, remain is 0 at 130.5 and -1 at 131.
        int remain = (int)(m_fEndTime - Time.time);
        if (remain < 0)
        {
            // Resetting to 0 stops further updates, so the notification is sent only once per
            // Show.
            m_fEndTime = 0;
            if(m_CountDown.gameObject.activeSelf == true)
            {
                m_CountDown.text = "0";
            }

            RootData.instance.m_RootView.Notify(NOTIFICATION_TYPE.BettingStateUpdate, BettingState.Initializing);
            return;
        }
        if (m_CountDown.gameObject.activeSelf == true)
        {
            m_CountDown.text = remain.ToString();
        }
    }

    public void Show()
    {
        if(RootData.instance.m_CurrentRaceData.isTutorial)
        {
            m_fEndTime = Time.time + 15;
        }
        else
        {
            m_fEndTime = Time.time + 30;
        }
        gameObject.SetActive(true);
    }

    public void OnBack()
    {
        RootData.instance.m_RootView.Notify(NOTIFICATION_TYPE.BettingStateUpdate, BettingState.Initializing);
    }
}
