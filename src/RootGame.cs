/*
 * Sets up a game scene: Awake loads the table and dummy data and finds the racing and show
 * components under Root3D. Start attaches the lobby frame, ends racing and shows the show frame.
 * Each frame, the U key toggles the baccarat frame.
 */
using UnityEngine;

public class RootGame : RootBase {

	RacingMain m_RacingMain;
	ShowMain m_ShowMain;

	// Use this for initialization
	void Awake () {

		RootData.instance.LoadTableData ();

		// Load Dummy
		RootData.instance.LoadDummyData ();

		Transform tr3D = GameObject.Find ("Root3D").transform;
		m_RacingMain = tr3D.FindChild ("RacingMain").GetComponent<RacingMain> ();
		m_ShowMain = tr3D.FindChild ("ShowMain").GetComponent<ShowMain> ();
	}

	void Start () {

		SetLoading (transform.FindChild ("Loading").gameObject);
		AttachFrame (FRAME_NAME.MainLobbyRoom);

		m_RacingMain.End ();
		AttachFrame (FRAME_NAME.SubShow);
		m_ShowMain.Show ();
	}
	
	// Update is called once per frame
	void Update () {

		if (Input.GetKeyDown (KeyCode.U)) {
			if(GetFrame(FRAME_NAME.SubBaccarat) == null || !GetFrame(FRAME_NAME.SubBaccarat).IsActive()) {
				AttachFrame(FRAME_NAME.SubBaccarat);
			}
			else {
				DetachFrame(FRAME_NAME.SubBaccarat);
			}
		}
	}

	/// <summary>
	/// Swaps between the two modes; the active SubShow frame decides the direction, and each side
	/// detaches its frame and ends its component before the other is attached and shown.
	/// </summary>
	public void TestChangeMode () {

		if (GetFrame(FRAME_NAME.SubShow).IsActive()) {
			DetachFrame(FRAME_NAME.SubShow);
			m_ShowMain.End ();
			AttachFrame (FRAME_NAME.SubRacing);
			m_RacingMain.Show ();
		} else {
			DetachFrame(FRAME_NAME.SubRacing);
			m_RacingMain.End ();
			AttachFrame (FRAME_NAME.SubShow);
			m_ShowMain.Show ();
		}
	}
}
