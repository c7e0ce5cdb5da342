/*
 * Estimates bingo odds by simulation when the component starts. For each count of drawn balls from
 * 4 to 74, it plays many random games on a single 5x5 card. It logs how many games reached a
 * winning pattern within that many draws, as a count and a percentage. Each game draws all 75
 * balls in random order, deals a card whose column ranges follow the usual 1-15 to 61-75 split,
 * and marks the centre as free. It then marks the first m_iOutBall balls until SetMark reports a
 * win. The card arrays and the ball list are shared state, rebuilt for every game.
 */
using UnityEngine;
using System.Collections.Generic;

public class TestBingo : MonoBehaviour {

    /// <summary>
    /// The -1 entries are placeholders. Simulate fills every cell before any ball is checked.
    /// </summary>
    private int[,] mArrayNumber = { {-1,-1,-1,-1,-1},
                                    {-1,-1,-1,-1,-1},
                                    {-1,-1,-1,-1,-1},
                                    {-1,-1,-1,-1,-1},
                                    {-1,-1,-1,-1,-1} };

    /// <summary>
    /// Indexed [row, column], the same as mArrayNumber.
    /// </summary>
    private bool[,] mArrayMark = new bool[5, 5];
    private List<int> m_listNumber = new List<int>();
    private List<int> m_listBallNum = new List<int>();
    /// <summary>
    /// Number of drawn balls checked per game. Start steps it from 4 up to 74; 75 itself is never
    /// run.
    /// </summary>
    private int m_iOutBall = 4;
    /// <summary>
    /// Games per ball count. 71 ball counts times 10000 games means 710,000 games run inside a
    /// single Start call.
    /// </summary>
    private int m_iPlayCount = 10000;
    private int m_iBingoCount = 0;

	// Use this for initialization
	void Start () {

        m_iOutBall = 4;
        while (m_iOutBall < 75)
        {
            m_iBingoCount = 0;
            for (int i = 0; i < m_iPlayCount; ++i)
            {
                Simulate();
            }

            // The percentage is bingos divided by games times 100. For example, 2500 wins out of
            // 10000 logs 25.
            Debug.Log("OutBall: " + m_iOutBall + ", " + m_iBingoCount + " / " + m_iPlayCount + " : " + ((float)m_iBingoCount/(float)m_iPlayCount)*100f);

            ++m_iOutBall;
        }
	
	}
	
	// Update is called once per frame
	void Update () 
    {
	
	}

    private void Simulate()
    {
        m_listBallNum.Clear();
        // i only advances when a new number is drawn. Range(1, 76) returns integers 1 to 75, so
        // the loop ends with a random ordering of all 75 balls.
        for (int i = 0; i < 75;)
        {
            int ballNum = UnityEngine.Random.Range(1, 76);
            if (!m_listBallNum.Contains(ballNum))
            {
                m_listBallNum.Add(ballNum);
            }
            else
            {
                continue;
            }
            ++i;
        }   // get 75 ball (random)

        // Cleared per card so that GetRandomNumber keeps the five numbers in each column distinct.
        m_listNumber.Clear();
        for (int i = 0; i < 5; ++i)
        {
            for (int j = 0; j < 5; ++j)
            {
                mArrayNumber[i, j] = GetRandomNumber(j);
                mArrayMark[i, j] = false;
            }
        }   // get bingo card random

        // The centre cell is the free space. It is marked without a number, and its result is
        // ignored because one mark cannot complete a pattern.
        SetMark(2, 2);

        for (int i = 0; i < m_iOutBall; ++i)
        {
            // The game stops at the first win, so each game adds at most one to m_iBingoCount.
            if ( CheckMark(m_listBallNum[i]) )
            {
                ++m_iBingoCount;
                return;
            }
        }
    }

    /// <summary>
    /// Marks the unmarked cell holding iNum and reports whether any pattern is now complete. It
    /// returns false when the number is not on the card. Card numbers are unique, so at most one
    /// cell can match.
    /// </summary>
    public bool CheckMark(int iNum)
    {
        for (int i = 0; i < 5; ++i)
        {
            for (int j = 0; j < 5; ++j)
            {
                if (mArrayNumber[i, j] == iNum && !mArrayMark[i, j])
                {
                    return SetMark(i, j);
                }
            }
        }

        return false;
    }

    /// <summary>
    /// Checks all 13 patterns across the whole card, not only the lines through the new cell: 5
    /// rows, 5 columns, 2 diagonals and the four corners.
    /// </summary>
    private bool SetMark(int row, int col)
    {
        mArrayMark[row, col] = true;

        //Horizontal
        if (mArrayMark[0, 0] && mArrayMark[0, 1] && mArrayMark[0, 2] &&
            mArrayMark[0, 3] && mArrayMark[0, 4])
        {
            return true;
        }
        if (mArrayMark[1, 0] && mArrayMark[1, 1] && mArrayMark[1, 2] &&
            mArrayMark[1, 3] && mArrayMark[1, 4])
        {
            return true;
        }
        if (mArrayMark[2, 0] && mArrayMark[2, 1] && mArrayMark[2, 2] &&
            mArrayMark[2, 3] && mArrayMark[2, 4])
        {
            return true;
        }
        if (mArrayMark[3, 0] && mArrayMark[3, 1] && mArrayMark[3, 2] &&
            mArrayMark[3, 3] && mArrayMark[3, 4])
        {
            return true;
        }
        if (mArrayMark[4, 0] && mArrayMark[4, 1] && mArrayMark[4, 2] &&
            mArrayMark[4, 3] && mArrayMark[4, 4])
        {
            return true;
        }


        //Vertical
        if (mArrayMark[0, 0] && mArrayMark[1, 0] && mArrayMark[2, 0] &&
            mArrayMark[3, 0] && mArrayMark[4, 0])
        {
            return true;
        }
        if (mArrayMark[0, 1] && mArrayMark[1, 1] && mArrayMark[2, 1] &&
            mArrayMark[3, 1] && mArrayMark[4, 1])
        {
            return true;
        }
        if (mArrayMark[0, 2] && mArrayMark[1, 2] && mArrayMark[2, 2] &&
            mArrayMark[3, 2] && mArrayMark[4, 2])
        {
            return true;
        }
        if (mArrayMark[0, 3] && mArrayMark[1, 3] && mArrayMark[2, 3] &&
            mArrayMark[3, 3] && mArrayMark[4, 3])
        {
            return true;
        }
        if (mArrayMark[0, 4] && mArrayMark[1, 4] && mArrayMark[2, 4] &&
            mArrayMark[3, 4] && mArrayMark[4, 4])
        {
            return true;
        }



        //Cross
        if (mArrayMark[0, 0] && mArrayMark[1, 1] && mArrayMark[2, 2] &&
            mArrayMark[3, 3] && mArrayMark[4, 4])
        {
            return true;
        }
        if (mArrayMark[0, 4] && mArrayMark[1, 3] && mArrayMark[2, 2] &&
            mArrayMark[3, 1] && mArrayMark[4, 0])
        {
            return true;
        }

        //Four Con
        if (mArrayMark[0, 0] && mArrayMark[0, 4] &&
            mArrayMark[4, 0] && mArrayMark[4, 4])
        {
            return true;
        }

        return false;
    }

    /// <summary>
    /// Column 0 draws from 1-15, column 1 from 16-30, and so on up to 61-75 for column 4. Each
    /// range holds 15 numbers and a card takes only 5 per column, so the retry loop always
    /// finishes. A column outside 0 to 4 returns -1.
    /// </summary>
    private int GetRandomNumber(int col)
    {
        if (col == 0)
        {
            while (true)
            {
                int num = UnityEngine.Random.Range(1, 16);
                if (!m_listNumber.Contains(num))
                {
                    m_listNumber.Add(num);
                    return num;
                }
            }
        }
        else if (col == 1)
        {
            while (true)
            {
                int num = UnityEngine.Random.Range(16, 31);
                if (!m_listNumber.Contains(num))
                {
                    m_listNumber.Add(num);
                    return num;
                }
            }               
        }
        else if (col == 2)
        {
            while (true)
            {
                int num = UnityEngine.Random.Range(31, 46);
                if (!m_listNumber.Contains(num))
                {
                    m_listNumber.Add(num);
                    return num;
                }
            }               
        }
        else if (col == 3)
        {
            while (true)
            {
                int num = UnityEngine.Random.Range(46, 61);
                if (!m_listNumber.Contains(num))
                {
                    m_listNumber.Add(num);
                    return num;
                }
            }               
        }
        else if (col == 4)
        {
            while (true)
            {
                int num = UnityEngine.Random.Range(61, 76);
                if (!m_listNumber.Contains(num))
                {
                    m_listNumber.Add(num);
                    return num;
                }
            }               
        }

        return -1;
    }



}
