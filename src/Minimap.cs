/*
 * Shows race progress on a minimap. InitMinimap activates the track animation for the race
 * distance, and UpdateFirstHorse records the leading horse, shows its cap texture and starts that
 * animation. While the race runs, Update then keeps the minimap animation time equal to the
 * leader's track animation time. InitMinimap must run before UpdateFirstHorse.
 */
using UnityEngine;

public class Minimap : MonoBehaviour
{
    private RacingHorse m_FirstRacingHorse;
    private Animation m_MinimapTrackAni;
    private Transform m_MinimapMove;
    private Transform m_FirstCap;
    
    void Awake()
    {
        m_FirstCap = transform.FindChild("FirstCap");
    }

    void Start()
    {

    }

    void Update()
    {
        if (m_FirstRacingHorse != null && RacingMain.Instance.m_RacingState == RacingState.Run)
        {
            m_MinimapTrackAni["Take 001"].time = m_FirstRacingHorse.m_trackAni["Take 001"].time;
            // The cap follows the animated Move marker, raised 22 units on the y axis.
            m_FirstCap.transform.position = m_MinimapMove.position + new Vector3(0, 22, 0);   
        }
    }

    public void InitMinimap(int iDistance)
    {
        //배경맵 설정
        Transform tAniRoot = transform.FindChild("AniRoot");
        for (int i = 0; i < tAniRoot.childCount; ++i )
        {
            tAniRoot.GetChild(i).gameObject.SetActive(false);
        }
        // The child is picked by name, so a distance of 1200 needs a child named Minimap1200 under
        // AniRoot.
        m_MinimapTrackAni = tAniRoot.FindChild("Minimap" + iDistance.ToString()).GetComponent<Animation>();
        m_MinimapTrackAni.gameObject.SetActive(true);
        m_MinimapMove = m_MinimapTrackAni.transform.FindChild("Move");

        //1등 말 위치 표시
        m_FirstCap.gameObject.SetActive(false);
    }

    public void UpdateFirstHorse(RacingHorse FirstRacingHorse)
    {
        m_FirstRacingHorse = FirstRacingHorse;

        if (m_MinimapTrackAni.isPlaying == false)
        {
            m_MinimapTrackAni.Play();
        }
        if (m_FirstCap.gameObject.activeSelf == false)
        {
            m_FirstCap.gameObject.SetActive(true);
        }

        m_FirstCap.FindChild("CapImg").GetComponent<Renderer>().material.mainTexture = RacingMain.Instance.m_listCapTexture[m_FirstRacingHorse.m_iIndex];
    }
}
