/*
 * Counts how often four games are used, keyed by LOG_KEY names, in a static dictionary shared by
 * all callers. Start loads each count from PlayerPrefs, or 0 if missing, and keeps the object
 * across scene loads. CountUse raises one count in memory and in PlayerPrefs. LogUsageCount prints
 * every count. The dictionary is null until Start has run, so the static methods must not be
 * called before that.
 */
using UnityEngine;
using System.Collections.Generic;

public class UsageCounter : MonoBehaviour
{
    /// <summary>
    /// Static, so CountUse and LogUsageCount can be called without a reference to the component.
    /// </summary>
    private static Dictionary<string, int> m_DicUsageCount;

    // Use this for initialization
    void Start()
    {
        DontDestroyOnLoad(this);
        m_DicUsageCount = new Dictionary<string, int>();

        if(PlayerPrefs.HasKey(LOG_KEY.racing)) {
            m_DicUsageCount.Add(LOG_KEY.racing, PlayerPrefs.GetInt(LOG_KEY.racing));
        }else
        {
            m_DicUsageCount.Add(LOG_KEY.racing, 0);
        }

        if (PlayerPrefs.HasKey(LOG_KEY.slot)) {
            m_DicUsageCount.Add(LOG_KEY.slot, PlayerPrefs.GetInt(LOG_KEY.slot));
        }else
        {
            m_DicUsageCount.Add(LOG_KEY.slot, 0);
        }

        if (PlayerPrefs.HasKey(LOG_KEY.baccaract)) {
            m_DicUsageCount.Add(LOG_KEY.baccaract, PlayerPrefs.GetInt(LOG_KEY.baccaract));
        }else
        {
            m_DicUsageCount.Add(LOG_KEY.baccaract, 0);
        }

        if (PlayerPrefs.HasKey(LOG_KEY.bingo)) {
            m_DicUsageCount.Add(LOG_KEY.bingo, PlayerPrefs.GetInt(LOG_KEY.bingo));
        }        
        else
        {
            m_DicUsageCount.Add(LOG_KEY.bingo, 0);
        }
    }

    // Update is called once per frame
    void Update()
    {

    }

    public static void CountUse(string objectName)
    {
        // Names other than the four keys are ignored. objectName must not be null, because Equals
        // is called on it.
        if (objectName.Equals(LOG_KEY.racing))
        {
            // The incremented value is saved. Example: the first call stores 1 and memory becomes
            // 1. No PlayerPrefs.Save is called here.
            PlayerPrefs.SetInt(LOG_KEY.racing, m_DicUsageCount[LOG_KEY.racing]+1);
            m_DicUsageCount[LOG_KEY.racing] = m_DicUsageCount[LOG_KEY.racing]+1;
        }
        else if(objectName.Equals(LOG_KEY.slot))
        {
            PlayerPrefs.SetInt(LOG_KEY.slot, m_DicUsageCount[LOG_KEY.slot]+1);
            m_DicUsageCount[LOG_KEY.slot] = m_DicUsageCount[LOG_KEY.slot]+1;
        }
        else if(objectName.Equals(LOG_KEY.baccaract))
        {
            PlayerPrefs.SetInt(LOG_KEY.baccaract, m_DicUsageCount[LOG_KEY.baccaract]+1);
            m_DicUsageCount[LOG_KEY.baccaract] = m_DicUsageCount[LOG_KEY.baccaract]+1;
        }
        else if(objectName.Equals(LOG_KEY.bingo))
        {
            PlayerPrefs.SetInt(LOG_KEY.bingo, m_DicUsageCount[LOG_KEY.bingo]+1);
            m_DicUsageCount[LOG_KEY.bingo] = m_DicUsageCount[LOG_KEY.bingo]+1;
        }
    }

    /// <summary>
    /// Prints one line per key, and always four lines after Start has run.
    /// </summary>
    public static void LogUsageCount()
    {
        if(m_DicUsageCount.Count > 0) {
            foreach (KeyValuePair<string, int> pair in m_DicUsageCount)
            {
                Debug.Log("UsedObject : " + pair.Key+" Used count : " + pair.Value);
            }
        }
    }
}
