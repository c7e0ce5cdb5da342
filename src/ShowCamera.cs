/*
 * Keeps a chase camera behind one of a list of show horses and lets a horizontal swipe switch
 * between them. InitDat must run first: it seeds the smoothed positions, snaps the camera into
 * place and tells the SubShow frame which horse is shown. Update then eases toward the chosen
 * horse each frame and reads drags.
 */
using UnityEngine;
using System.Collections.Generic;

public class ShowCamera : MonoBehaviour
{
    public List<ShowHorse> m_listShowHorse;

    private int m_iCurHorse;

    private Vector3 m_OldPos;
    private Vector3 m_OldTargetPos;
    private Vector3 m_mouseDownPos;
    private bool m_bMouseDown;

    private float m_fTargetUpOffset = -4.5f;
    private float m_fCameraHeight = 5.5f;
    private float m_fLookHeight = 1.5f;

    private void Start()
    {

       
    }

    private void Update()
    {
        // With an empty list or an index past its end, Update returns before reading any input.
        if (m_listShowHorse.Count > m_iCurHorse && m_listShowHorse.Count > 0)
        {
            // Lerping by deltaTime*3 from the last result eases the camera toward a point 4.5
            // units back along the target's up axis and 5.5 units above it.
            Vector3 newPos = Vector3.Lerp(m_OldPos, m_listShowHorse[m_iCurHorse].m_Target.position + m_listShowHorse[m_iCurHorse].m_Target.up * m_fTargetUpOffset + Vector3.up * m_fCameraHeight, Time.deltaTime * 3);
            transform.position = newPos;
            m_OldPos = newPos;

            newPos = Vector3.Lerp(m_OldTargetPos, m_listShowHorse[m_iCurHorse].m_Target.position + Vector3.up * m_fLookHeight, Time.deltaTime * 3);
            transform.LookAt(newPos);
            m_OldTargetPos = newPos;
        }
        else
        {
            return;
        }

        if (Input.GetMouseButtonDown(0))
        {
            Vector3 mouseDownPos = gameObject.GetComponent<Camera>().ScreenToViewportPoint(Input.mousePosition);
            // A drag only starts with no modal open and inside the middle 80% of the viewport
            // height.
            if (RootBase.GetRoot.GetMostTopModal() == null && mouseDownPos.y > 0.1f && mouseDownPos.y < 0.9f)
            {
                m_mouseDownPos = Input.mousePosition;
                m_bMouseDown = true;
            }
        }
        else if (Input.GetMouseButtonUp(0))
        {
            if (m_bMouseDown)
            {
                float fDragDistance = Vector3.Distance(m_mouseDownPos, Input.mousePosition);
                // Releases under 100 pixels are ignored; a leftward drag picks the next horse and
                // a rightward one the previous, wrapping at both ends.
                if (fDragDistance > 100f)
                {
                    if (m_mouseDownPos.x > Input.mousePosition.x)
                    {
                        ++m_iCurHorse;
                        if (m_iCurHorse >= m_listShowHorse.Count)
                        {
                            m_iCurHorse = 0;
                        }   
                    }
                    else
                    {
                        --m_iCurHorse;
                        if (m_iCurHorse < 0)
                        {
                            m_iCurHorse = m_listShowHorse.Count - 1;
                        }
                    }

                    RootBase.GetRoot.GetFrame(FRAME_NAME.SubShow).SendMessage("ChangHorseTarget", m_iCurHorse);

                    // Cycles through four change sounds, so horse 5 plays offset 2.
                    BaseSingleton<MgrSound>.Instance.PlaySound(CommonSound.DERBY_CHANGE_HORSE + (m_iCurHorse % 4 + 1), SoundLayer.Simulation);
                }
            }
        }

        // Any press not being held is dropped here, so a drag never carries over to a later
        // release.
        if (!Input.GetMouseButton(0))
        {
            m_bMouseDown = false;
        }
    }

    /// <summary>
    /// Throws on an empty list, since entry 0 is read straight away.
    /// </summary>
    public void InitDat(List<ShowHorse> listHorse)
    {
        m_iCurHorse = 0;
        m_listShowHorse = listHorse;
        m_OldPos = m_listShowHorse[m_iCurHorse].m_Target.position + m_listShowHorse[m_iCurHorse].m_Target.up * m_fTargetUpOffset + Vector3.up * m_fCameraHeight;
        m_OldTargetPos = m_listShowHorse[m_iCurHorse].m_Target.position + Vector3.up * m_fLookHeight;
        transform.position = m_OldPos;
        transform.LookAt(m_OldTargetPos);

        
        RootBase.GetRoot.GetFrame(FRAME_NAME.SubShow).SendMessage("ChangHorseTarget", m_iCurHorse);
    }
}
