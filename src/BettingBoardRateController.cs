/*
 * Holds a list of BettingData items and rewrites the betRate of every entry whose horse numbers
 * match a given combination. CopyBettingData supplies the list and ChangeData updates rates in
 * place on its items. GetChangedRateArray hands back the same list object, and
 * ClearReturnArrayData empties it.
 */
using System;
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class BettingBoardRateController : MonoBehaviour {

    private Dictionary<GameObject, UILabel> m_dicBettingBoardLabels = new Dictionary<GameObject, UILabel>();
    public bool m_isDataCopied = false;
    private BettingData[] m_arrBettingData = new BettingData[0];
    private ArrayList m_bettingData = new ArrayList();
    // Use this for initialization
    void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}

    public void CopyBettingData(ArrayList arrayList)
    {
        // While m_arrBettingData is empty, the incoming ArrayList object itself is kept, not a
        // copy. Later rate changes therefore act on the same BettingData objects the caller holds.
        if (m_arrBettingData.Length < 1)
        {
            m_bettingData = arrayList;
        }
        else
        {
            arrayList.CopyTo(arrayList.Count - 1, m_arrBettingData, m_arrBettingData.Length - 1, 1);
            m_bettingData.AddRange(m_arrBettingData);
        }
    }

    public void ChangeData(int num1, int num2, int num3, string value)
    {
        if (m_bettingData != null)
        {
            for (int i = 0; i < m_bettingData.Count; ++i)
            {
                BettingData bettingData = (BettingData)m_bettingData[i];
                // Which arguments are non-zero selects the bet kind: num3 non-zero matches entries
                // with more than two numbers, num2 non-zero matches exactly two, otherwise single
                // entries. For example, ChangeData(3, 5, 0, "4.2") sets "4.2" on every two-number
                // entry whose numbers are 3 then 5; the order must match, so 5 then 3 is left
                // alone.
                if (num3.Equals(0))
                {
                    if (num2.Equals(0))
                    {
                        if (bettingData.number[0].Count <= 1 &&
                        num1.Equals(bettingData.number[0][0]))
                        {
                            bettingData.betRate = value;
                        }
                    }
                    else
                    {
                        if (bettingData.number[0].Count == 2 &&
                        num1.Equals(bettingData.number[0][0]) && num2.Equals(bettingData.number[0][1]))
                        {
                            bettingData.betRate = value;
                         }

                    }
                }
                else
                {
                    if (bettingData.number[0].Count > 2 &&
                    num1.Equals(bettingData.number[0][0]) && num2.Equals(bettingData.number[0][1]) && num3.Equals(bettingData.number[0][2]))
                    {
                        bettingData.betRate = value;

                    }
                }
            }
        }
    }

    public void ClearReturnArrayData()
    {
        // Empties the stored list; when CopyBettingData kept the caller's ArrayList, that caller's
        // list is emptied as well.
        m_bettingData.Clear();
        Array.Clear(m_arrBettingData, 0, m_arrBettingData.Length);
    }

    public ArrayList GetChangedRateArray()
    {
        return m_bettingData;
    }
}
