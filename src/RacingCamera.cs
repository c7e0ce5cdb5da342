/*
 * Positions this camera on the horse RacingMain gives it: while the race waits it jumps to that
 * horse's camera point, and in the run and goal states it eases toward it. Nothing moves until
 * InitData supplies the RacingMain whose state is read each frame, and the stored old positions
 * make a SetTargetHorse switch gradual.
 */
using UnityEngine;

public class RacingCamera : MonoBehaviour {
	
	RacingHorse    m_TargetHorse;
	Vector3        m_OldTargetPos;
	Vector3		   m_OldCameraPos;
	RacingMain	   m_RacingMain;
	
	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {	
		if(m_RacingMain != null)
		{		
			if( m_RacingMain.m_RacingState == RacingState.Wait) //스톱에 세팅되어 있는 말에 따라서 위치, 그리고 바라보고있는곳을 정해줌.				
			{
				if(m_TargetHorse != null)
				{
					this.transform.position = m_TargetHorse.m_CameraPos.position;
					this.transform.LookAt(m_TargetHorse.m_Target.position + m_TargetHorse.transform.up * 1.5f);
					m_OldTargetPos = m_TargetHorse.m_Target.position + m_TargetHorse.transform.up * 1.5f;
					m_OldCameraPos = this.transform.position;
				}
			}
			else if(m_RacingMain.m_RacingState == RacingState.Run || m_RacingMain.m_RacingState == RacingState.Goal) // 레이싱중에는 계속 따라다님.
			{
				if(m_TargetHorse != null)
				{					
					// With t = deltaTime * 2 each frame covers only part of the gap, about 3% at
					// 60 fps, so the camera trails the horse; Slerp treats both positions as
					// vectors from the world origin.
					Vector3 newCameraPos = Vector3.Slerp(m_OldCameraPos, m_TargetHorse.m_CameraPos.position, Time.deltaTime * 2.0f);
					this.transform.position = newCameraPos;
					m_OldCameraPos = newCameraPos;
					
					Vector3 newTargetPos = Vector3.Slerp(m_OldTargetPos, m_TargetHorse.m_Target.position - m_TargetHorse.transform.right * 2.0f + m_TargetHorse.transform.up * 1.5f, Time.deltaTime * 2.0f);
                    this.transform.LookAt(newTargetPos);
					m_OldTargetPos = newTargetPos;
				}
			}
			else if(m_RacingMain.m_RacingState == RacingState.Goal)
			{
			}
		}
	}
	
	public void InitData(RacingHorse targetHorse, RacingMain racingMain)
	{
		m_TargetHorse = targetHorse;
		m_RacingMain = racingMain;
	}
	
	public void SetTargetHorse(RacingHorse targetHorse)
	{
		m_TargetHorse = targetHorse;
	}
}
