/*
 * Drives a prize wheel: Init reads per-cell amounts and weights from a coupon or cash table and
 * lays out the amount labels and ring lights, and Enter stores a finish callback and uncovers the
 * wheel. OnSpin checks the player's tickets or cash and gets a destination cell, either locally
 * from GetRewardCell or through a UserData request. GetTotalRotate then works out how many degrees
 * reach that cell. DoSpin turns the plane by that amount under constant deceleration, keeping
 * m_fCurAngle in step so GetCellNum and GetCellAngle can follow the pin, then marks the winning
 * cell and calls the callback. The light coroutines are started and stopped by name, which only
 * works while they keep being started with the string overload of StartCoroutine.
 */
#region using

using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

#endregion

public class RoulletMachine : MonoBehaviour
{
    private Transform m_RoulletPlane;

    private Animation m_RoulletPin;

    /// <summary>
    /// Wheel angle in degrees under the pin, changed with every Rotate of the plane and reduced
    /// modulo 360; it starts at 0, which GetCellNum maps to cell 0.
    /// </summary>
    private float m_fCurAngle;

    private bool m_bFree;

    /// <summary>
    /// Sum of m_Rate, used as the exclusive upper bound of the random roll in GetRewardCell.
    /// </summary>
    private int m_TotalRate;

    private Transform m_WinCover;

    private long[] m_RewardAmount = new long[RoulletDefine.CELL_COUNT];

    /// <summary>
    /// Integer weights, each table rate times 1000 truncated, so a rate of 0.125 becomes 125.
    /// </summary>
    private int[] m_Rate = new int[RoulletDefine.CELL_COUNT];

    /// <summary>
    /// Set by Enter and invoked at the end of DoSpin; a null value is skipped there.
    /// </summary>
    private Action finishRoll;

    private List<Transform> m_listTrAmount = new List<Transform>();

    /// <summary>
    /// Each amount label's right vector as captured in Init, used to push MegaWinBack and WinCover
    /// out along the same direction as that label.
    /// </summary>
    private List<Vector3> m_listVector = new List<Vector3>();

    /// <summary>
    /// Ring lights, twice as many as cells, positioned by Init.
    /// </summary>
    private List<Animation> m_listLight = new List<Animation>();

    private float m_AmountRightOffset = -215f;

    private float m_WinCoverRightOffset = -150f;

    /// <summary>
    /// Index of the cash-mode cell holding the largest amount; stays -1 in free mode.
    /// </summary>
    private int m_iMegaWinCell = -1;

    /// <summary>
    /// Coupon count set by UpdateFreeRewardAmt, sent with TicketGacha and passed negated to the
    /// event log.
    /// </summary>
    public int m_iFreeUseCount = 1;
    private void Awake()
    {

    }

    // Use this for initialization
    private void Start()
    {
    }

    // Update is called once per frame
    private void Update()
    {
    }

    public void Init(bool bFree)
    {
        m_RoulletPlane = transform.FindChild("RoulletPlane");
        m_RoulletPin = transform.FindChild("RoulletPin/Pin").GetComponent<Animation>();
        m_WinCover = transform.FindChild("RoulletPlane/WinCover");

        for (int i = 0; i < RoulletDefine.CELL_COUNT; ++i)
        {
            Transform t = m_RoulletPlane.FindChild("Amount" + i);
            m_listTrAmount.Add(t);
            // Places each label 215 units opposite its right axis, so each label's own rotation
            // decides where on the ring it lands.
            t.localPosition = t.right * m_AmountRightOffset;
            m_listVector.Add(t.right);
        }

        for (int i = 0; i < RoulletDefine.CELL_COUNT * 2; ++i)
        {
            m_listLight.Add(transform.FindChild("LightRoot/Light" + i).GetComponent<Animation>());
        }

        m_bFree = bFree;
        m_TotalRate = 0;
        if (m_bFree)
        {
            // The table needs at least CELL_COUNT rows; row i feeds cell i.
            List<CouponRoulletTableData> cell = MgrTable.GetList<CouponRoulletTableData>();

            for (int i = 0; i < RoulletDefine.CELL_COUNT; ++i)
            {
                m_RewardAmount[i] = cell[i].amount;
                m_Rate[i] = (int)(cell[i].rate * 1000f);
                m_TotalRate += m_Rate[i];
            }
        }
        else
        {

            List<CashRoulletTableData> cell = MgrTable.GetList<CashRoulletTableData>();

            for (int i = 0; i < RoulletDefine.CELL_COUNT; ++i)
            {
                m_RewardAmount[i] = cell[i].amount;
                m_Rate[i] = (int)(cell[i].rate * 1000f);
                m_TotalRate += m_Rate[i];
            }

        }

        // 테이블값 내림차순정렬
        List<long> sortAmount = new List<long>(m_RewardAmount);
        // Only sortAmount[0], the largest amount, is read below.
        sortAmount.Sort();
        sortAmount.Reverse();

        for (int i = 0; i < RoulletDefine.CELL_COUNT; ++i)
        {
            Transform amount = m_listTrAmount[i];
            amount.GetComponent<UILabel>().text = "$" + UtilString.CommaFormat(m_RewardAmount[i].ToString());
            // If several cells share the largest amount, MegaWinBack is moved for each one and
            // m_iMegaWinCell ends on the last.
            if (!m_bFree && sortAmount[0] == m_RewardAmount[i])
            {
                Transform megaRoot = transform.FindChild("RoulletPlane/MegaWinBack");
                // A quarter turn from the label and 180 units along the label's direction, just
                // inside the label's 215.
                megaRoot.localRotation = Quaternion.Euler(0, 0, 90) * amount.localRotation;
                megaRoot.localPosition = m_listVector[i] * -180f;
                m_iMegaWinCell = i;
            }
        }

        for (int i = 0; i < m_listLight.Count; ++i)
        {
            // Light i sits 380 units from the centre, rotated -15*i degrees about z from straight
            // up, so successive indices step around the ring in the same direction.
            m_listLight[i].transform.localPosition = Quaternion.Euler(0f, 0f, -i * 15) * Vector3.up * 380f;
            m_listLight[i].gameObject.SetActive(true);
        }
    }

    public void Enter(Action finishCallback)
    {
        finishRoll = finishCallback;

        transform.FindChild("RoulletDisableCover").gameObject.SetActive(false);
    }

    /// <summary>
    /// Labels show the amount times the coupon count when that count is positive, so 5000 with 3
    /// coupons shows 15000; zero or a negative count shows the base amount.
    /// </summary>
    public void UpdateFreeRewardAmt(int couponCount)
    {
        m_iFreeUseCount = couponCount;
        for (int i = 0; i < RoulletDefine.CELL_COUNT; ++i)
        {
            Transform amount = m_listTrAmount[i];
            if (m_iFreeUseCount > 0)
            {
                long amt = m_RewardAmount[i] * m_iFreeUseCount;
                amount.GetComponent<UILabel>().text = "$" + UtilString.CommaFormat(amt.ToString());
            }
            else
            {
                amount.GetComponent<UILabel>().text = "$" + UtilString.CommaFormat(m_RewardAmount[i].ToString());
            }
        }
    }

    /// <summary>
    /// Alternates odd and even lights every 0.5 s, lighting odd ones first, until stopped by name.
    /// </summary>
    private IEnumerator LightEffectOnOffHalf()
    {
        bool bEven = false;
        while (true)
        {
            for (int i = 0; i < m_listLight.Count; ++i)
            {
                bool bOn = false;
                if (bEven)
                {
                    if (i % 2 == 0)
                    {
                        bOn = true;
                    }
                }
                else
                {
                    if (i % 2 != 0)
                    {
                        bOn = true;
                    }
                }

                if (bOn)
                {
                    m_listLight[i].gameObject.SetActive(true);
                }
                else
                {
                    m_listLight[i].gameObject.SetActive(false);
                }
            }

            bEven = !bEven;
            yield return new WaitForSeconds(0.5f);
        }
    }

    /// <summary>
    /// Flashes all lights together every 0.5 s, starting with all of them off.
    /// </summary>
    private IEnumerator LightEffectOnOffWhole()
    {
        bool bEven = false;
        while (true)
        {
            for (int i = 0; i < m_listLight.Count; ++i)
            {
                if (bEven)
                {
                    m_listLight[i].gameObject.SetActive(true);
                }
                else
                {
                    m_listLight[i].gameObject.SetActive(false);
                }
            }

            bEven = !bEven;
            yield return new WaitForSeconds(0.5f);
        }
    }

    /// <summary>
    /// Chase effect: every 0.05 s one more light turns on and DelayOff turns it off 0.4 s later, so
    /// about eight lights trail one another.
    /// </summary>
    private IEnumerator LightEffectAround()
    {
        for (int i = 0; i < m_listLight.Count; ++i)
        {
            m_listLight[i].gameObject.SetActive(false);
        }

        int iIndex = 0;
       while (true)
        {
            yield return new WaitForSeconds(0.05f);

            m_listLight[iIndex].gameObject.SetActive(true);

            StartCoroutine(DelayOff(m_listLight[iIndex].gameObject));

            ++iIndex;
            if (iIndex >= m_listLight.Count)
            {
                iIndex = 0;
            }
        }
    }

    private IEnumerator DelayOff(GameObject go)
    {
        yield return new WaitForSeconds(0.4f);
        go.SetActive(false);
    }

    /// <summary>
    /// Cell i covers [i*CELL_ANGLE - CELL_ANGLE/2, i*CELL_ANGLE + CELL_ANGLE/2); cell 0 also takes
    /// everything below CELL_ANGLE/2, negative angles included. With 12 cells of 30 degrees, 44
    /// falls in cell 1 and 350 in cell 0. An angle matching no range is logged and gives -1.
    /// </summary>
    private int GetCellNum(float fCurAngle)
    {
        for (int i = 0; i < RoulletDefine.CELL_COUNT; ++i)
        {
            if (i == 0)
            {
                if (fCurAngle >= (RoulletDefine.CELL_COUNT - 1) * RoulletDefine.CELL_ANGLE + RoulletDefine.CELL_ANGLE * 0.5f || fCurAngle < RoulletDefine.CELL_ANGLE * 0.5f)
                {
                    return i;
                }
            }
            else
            {
                if (fCurAngle >= i * RoulletDefine.CELL_ANGLE - RoulletDefine.CELL_ANGLE * 0.5f && fCurAngle < i * RoulletDefine.CELL_ANGLE + RoulletDefine.CELL_ANGLE * 0.5f)
                {
                    return i;
                }
            }
        }

        Debug.LogError("GetCellNum() " + fCurAngle);

        return -1;
    }

    /// <summary>
    /// Degrees left before the angle reaches the upper edge of its cell, using the same ranges as
    /// GetCellNum. With 12 cells of 30 degrees, 44 gives 45 - 44 = 1, 10 gives 5, and 350 gives 360
    /// - 350 + 15 = 25.
    /// </summary>
    private float GetCellAngle(float fCurAngle)
    {
        for (int i = 0; i < RoulletDefine.CELL_COUNT; ++i)
        {
            if (i == 0)
            {
                if (fCurAngle >= (RoulletDefine.CELL_COUNT - 1) * RoulletDefine.CELL_ANGLE + RoulletDefine.CELL_ANGLE * 0.5f || fCurAngle < RoulletDefine.CELL_ANGLE * 0.5f)
                {
                    if (fCurAngle >= (RoulletDefine.CELL_COUNT - 1) * RoulletDefine.CELL_ANGLE + RoulletDefine.CELL_ANGLE * 0.5f)
                        return 360f - fCurAngle + RoulletDefine.CELL_ANGLE * 0.5f;
                    else
                        return RoulletDefine.CELL_ANGLE * 0.5f - fCurAngle;
                }
            }
            else
            {
                if (fCurAngle >= i * RoulletDefine.CELL_ANGLE - RoulletDefine.CELL_ANGLE * 0.5f && fCurAngle < i * RoulletDefine.CELL_ANGLE + RoulletDefine.CELL_ANGLE * 0.5f)
                {
                    return i * RoulletDefine.CELL_ANGLE + RoulletDefine.CELL_ANGLE * 0.5f - fCurAngle;
                }
            }
        }

        Debug.LogError("GetAngleToCellLine() " + fCurAngle);

        return -1f;
    }

    /// <summary>
    /// Weighted pick over cumulative weights: with weights 500, 300 and 200, a roll of 650 passes
    /// 500 and stops below 800, giving cell 1. A zero total makes the roll 0, no cell matches, and
    /// cell 0 comes back after logging.
    /// </summary>
    private int GetRewardCell()
    {
        int iTotalRandom = UnityEngine.Random.Range(0, m_TotalRate);
        int iTempTotalRate = 0;

        for (int i = 0; i < RoulletDefine.CELL_COUNT; ++i)
        {
            iTempTotalRate += m_Rate[i];
            if (iTotalRandom < iTempTotalRate)
            {
                return i;
            }
        }

        Debug.LogError("TotalRate: " + m_TotalRate + " / " + iTotalRandom + " / " + iTempTotalRate);
        return 0;
    }

    /// <summary>
    /// Returns without doing anything if the player has no tickets (free) or no cash (paid).
    /// Otherwise it builds a callback that takes the destination cell, shows the loading cover and
    /// starts the alternating lights. It then passes the callback to the server request, or calls
    /// it at once with a local pick when dummy data is on.
    /// </summary>
    public void OnSpin(int count)
    {
        BaseSingleton<MgrSound>.Instance.PlaySound(CommonSound.COMMON_CLICK_0, SoundLayer.Popup);
        if (m_bFree)
        {
            if (UserData.instance.m_ticket <= 0)
            {
                return;
            }

            // Runs once the destination is known: stops the waiting lights, awards the cell amount
            // times count, logs it and starts DoSpin, whose end hides the loading cover.
            Action<int> spin = delegate(int iDestCell)
            {
                StopCoroutine("LightEffectOnOffHalf");

                float fTotalRotate = GetTotalRotate(iDestCell);

                long rewardMoney = m_RewardAmount[iDestCell] * count;

                RootData.instance.m_RootView.Notify(NOTIFICATION_TYPE.UpdateMenuInfo);

                UserData.instance.SetMoney(rewardMoney);

                GameLogManager.instance.log("ticket_gacha_get_gold", rewardMoney);

                SwayEventLogManager.instance.spin(-m_iFreeUseCount, 0, (int)rewardMoney);

                StartCoroutine(DoSpin(fTotalRotate, rewardMoney));

                Debug.Log("--- FreeRoullet Start  DestCell: " + iDestCell + " rewardMoney: " + rewardMoney + " / usecount:" + m_iFreeUseCount);
            };

            RootBase.GetRoot.ShowLoading(true, true);

            StartCoroutine("LightEffectOnOffHalf");

            if (GameDebug.USE_DUMMY_DATA == true)
            {
                // 테스트 진행
                spin(GetRewardCell());
            }
            else
            {
                UserData.instance.TicketGacha(m_iFreeUseCount, spin);
            }
        }
        else
        {
            if (UserData.instance.mCash <= 0)
            {
                return;
            }

            // A cash spin pays the plain cell amount with no multiplier and also counts toward the
            // cash daily mission.
            Action<int> spin = (iDestCell) =>
            {
                StopCoroutine("LightEffectOnOffHalf");

                float fTotalRotate = GetTotalRotate(iDestCell);

                UserData.instance.AddDailyMissionCount((int)DailyMissionType.CASH_GACHA, 1);

                RootData.instance.m_RootView.Notify(NOTIFICATION_TYPE.UpdateMenuInfo);

                UserData.instance.SetMoney(m_RewardAmount[iDestCell]);

                GameLogManager.instance.log("cash_gacha_get_gold", m_RewardAmount[iDestCell]);

                SwayEventLogManager.instance.spin(0, -1, (int)m_RewardAmount[iDestCell]);

                StartCoroutine(DoSpin(fTotalRotate, m_RewardAmount[iDestCell]));

                Debug.Log(" ---CashRoullet Start DestCell: " + iDestCell + " rewardMoney: " + m_RewardAmount[iDestCell]);
            };

            RootBase.GetRoot.ShowLoading(true, true);

            StartCoroutine("LightEffectOnOffHalf");

            if (GameDebug.USE_DUMMY_DATA == true)
            {
                // 테스트 진행
                spin(GetRewardCell());
            }
            else
            {
                UserData.instance.CashGacha(spin);
            }
        }
    }

    /// <summary>
    /// Constant deceleration from v0 = total / (SPIN_TIME/2) to zero over SPIN_TIME covers exactly
    /// v0*T/2 = fTotalRotate. For 1000 degrees in 5 s, v0 is 400 deg/s and fAccel is -80 deg/s².
    /// </summary>
    private IEnumerator DoSpin(float fTotalRotate, long rewardMoney)
    {
        BaseSingleton<MgrSound>.Instance.PlaySound(CommonSound.ROULETTE_START, SoundLayer.Popup);
        BaseSingleton<MgrSound>.Instance.PlaySound(CommonSound.ROULETTE_ROLLING, SoundLayer.Popup);
        float fStartSpeed = fTotalRotate / (RoulletDefine.SPIN_TIME * 0.5f);
        float fOldSpeed = fStartSpeed;

        float fStartTime = Time.time;
        float fOldTime = Time.time;

        float fAccel = -fStartSpeed / RoulletDefine.SPIN_TIME;
        float fOldCellAngle = GetCellAngle(m_fCurAngle);
        int iCurCell = GetCellNum(m_fCurAngle);
        int iOldCellNum = iCurCell;

        bool bPinAni = false;
        float fCurRotate = 0f;
        bool bRun = true;

        StartCoroutine("LightEffectAround");
        while (bRun)
        {
            yield return new WaitForSeconds(0.01f);

            float fPassTime = Time.time - fStartTime;
            float fStepTime = Time.time - fOldTime;
            float fCurSpeed = fAccel * fStepTime + fOldSpeed;

            // 종료
            float fDeltaTime;
            if (fPassTime > RoulletDefine.SPIN_TIME)
            {
                // Clips the last step so time past SPIN_TIME adds no rotation.
                fDeltaTime = fStepTime - (fPassTime - RoulletDefine.SPIN_TIME);
                bRun = false;
            }
            else
            {
                fDeltaTime = fStepTime;
            }

            // Average of the old and new speed times the step time, which is exact while speed
            // falls linearly.
            float fStepRotate = (fCurSpeed + fOldSpeed) / 2f * fDeltaTime;
            m_RoulletPlane.Rotate(Vector3.forward, fStepRotate);
            fCurRotate += fStepRotate;

            m_fCurAngle += fStepRotate;
            m_fCurAngle %= 360;

            iCurCell = GetCellNum(m_fCurAngle);

            float fCellAngle = GetCellAngle(m_fCurAngle);
            if (!bPinAni)
            {
                // Fires the pin animation once per cell, either when the angle comes within
                // PINANI_ANGLE of the cell edge or when a step jumps into a new cell; its playback
                // speed scales with wheel speed.
                if (fCellAngle < RoulletDefine.PINANI_ANGLE || (iOldCellNum != iCurCell))
                {
                    bPinAni = true;
                    m_RoulletPin.Play("RoulletPin");
                    m_RoulletPin["RoulletPin"].speed = fCurSpeed * 0.023f;
                }
            }

            // Re-arms the pin animation for the next cell.
            if (iOldCellNum != iCurCell)
            {
                bPinAni = false;
            }

            fOldCellAngle = fCellAngle;
            fOldSpeed = fCurSpeed;
            fOldTime = Time.time;
            iOldCellNum = iCurCell;
        }

        Debug.Log("** RoulletEND CurCell" + iCurCell + " rewardMoney: " + m_RewardAmount[iCurCell]);

        // Marks the final cell with WinCover, placed like MegaWinBack but 150 units out.
        m_WinCover.gameObject.SetActive(true);
        m_WinCover.localRotation = Quaternion.Euler(0, 0, 90) * m_listTrAmount[iCurCell].localRotation;
        m_WinCover.localPosition = m_listVector[iCurCell] * m_WinCoverRightOffset;

        // Switches from the chase to whole-ring flashing for the one-second reward pause.
        StopCoroutine("LightEffectAround");
        StartCoroutine("LightEffectOnOffWhole");

        FrameModalRoullet frameRoullet = RootBase.GetRoot.GetFrame(FRAME_NAME.ModalRoullet) as FrameModalRoullet;
        {
            frameRoullet.PlayRewardAnimation(rewardMoney);
        }

        yield return new WaitForSeconds(1f);

        StopCoroutine("LightEffectOnOffWhole");

        if (finishRoll != null)
        {
            finishRoll();
        }

        RootBase.GetRoot.ShowLoading(false);
    }

    /// <summary>
    /// Degrees to turn so the pin stops inside iDestCell: the rest of the current cell, then the
    /// whole cells in between, then a random 2 to CELL_ANGLE - PINANI_ANGLE degrees into the
    /// destination, which keeps the stop clear of both of its edges. With 30-degree cells, current
    /// cell 1 with 5 degrees left and destination 3, this gives 30 + 5 + r. BASE_ROTATE full turns
    /// are added, which leave the stopping cell unchanged.
    /// </summary>
    private float GetTotalRotate(int iDestCell)
    {
        int iCurCell = GetCellNum(m_fCurAngle);
        float fCurCellAngle = GetCellAngle(m_fCurAngle);
        float fAngle = 0f;

        if (iDestCell > iCurCell)
        {
            fAngle = ((iDestCell - iCurCell - 1) * RoulletDefine.CELL_ANGLE) + fCurCellAngle + UnityEngine.Random.Range(2f, RoulletDefine.CELL_ANGLE - RoulletDefine.PINANI_ANGLE);
        }
        else if (iDestCell < iCurCell)
        {
            // Wraps past cell 0: CELL_COUNT - cur + dest - 1 whole cells lie in between.
            fAngle = ((RoulletDefine.CELL_COUNT - iCurCell + iDestCell - 1) * RoulletDefine.CELL_ANGLE) + fCurCellAngle + UnityEngine.Random.Range(2f, RoulletDefine.CELL_ANGLE - RoulletDefine.PINANI_ANGLE);
        }
        else
        {
            // Same cell: steps back to the lower edge of the cell, then forward by the random
            // offset.
            fAngle = -(RoulletDefine.CELL_ANGLE - fCurCellAngle) + UnityEngine.Random.Range(2f, RoulletDefine.CELL_ANGLE - RoulletDefine.PINANI_ANGLE);
        }

        fAngle += RoulletDefine.BASE_ROTATE * 360;
        return fAngle;
    }
}
