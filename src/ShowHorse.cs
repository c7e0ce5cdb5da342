/*
 * Makes a horse model follow a point on an animated spline and dresses it with number, uniform and
 * coat textures.
 */
using UnityEngine;

public class ShowHorse : MonoBehaviour
{
    private Animation m_trackAni;
    private int m_iIndex;
    public Transform m_Target;

    private void Start()
    {
    }

    private void Update()
    {
        if (m_Target != null)
        {
            // Copies the target's position, and its local rotation with a fixed offset, every
            // frame.
            transform.localRotation = m_Target.transform.localRotation * Quaternion.Euler(180, 90, 90);
            transform.position = m_Target.position;
        }
    }

    public void InitHorse(int iIndex, GameObject goSpline, int iUniform, int iHorseColor)
    {  
        m_iIndex = iIndex;
        m_trackAni = goSpline.GetComponent(typeof(Animation)) as Animation;
        m_trackAni.Play("Take 001");
        m_trackAni["Take 001"].speed = m_trackAni["Take 001"].speed * 0.2f;

        // Spreads horses evenly along the loop: with a 10 s clip and 5 entries, horse 2 starts at
        // 4 s.
        m_trackAni["Take 001"].time = m_trackAni["Take 001"].length / RootData.instance.m_CurrentRaceData.horseEntryCount * iIndex;

        m_Target = goSpline.transform.FindChild("Dummy01");

        // Two-digit names, so index 0 loads number_mark01.
        string strIndex = string.Format("{0:D2}", m_iIndex + 1);
        Texture t = Resources.Load("Game/Fbx/HorseMan/Texture/number_mark" + strIndex) as Texture;
        transform.FindChild("horse_chun").GetComponent<Renderer>().material.SetTexture("_MainTex", t);

        t = Resources.Load("Game/Fbx/HorseShow/Texture/assistance" + iUniform) as Texture;
        transform.FindChild("Assistance-01").GetComponent<Renderer>().material.SetTexture("_MainTex", t);

        strIndex = string.Format("{0:D2}", iHorseColor);
        t = Resources.Load("Game/Fbx/HorseMan/Texture/horse" + strIndex) as Texture;
        transform.FindChild("horse_body").GetComponent<Renderer>().material.SetTexture("_MainTex", t);
    }

    public void RemoveHorse()
    {
        // Destroys the spline object rather than this horse.
        DestroyObject(m_trackAni.gameObject);
    }
}
