/*
 * Runs the options modal. On entry it sets the background-music toggle from the stored preference
 * and shows version plus locale text. A toggle click either writes the preference directly or,
 * while the main game room frame is active, notifies the root with the same code so the room
 * handles it. Other buttons close the frame, swap it for the help frame, or open a web page once a
 * request to the same address completes. While a debug flag is set, Update copies two diagnostic
 * strings into labels every frame.
 */
using UnityEngine;
using System.Collections;

public class FrameModalOption : FrameBase
{
	UIToggle m_BgmToggle;
	string m_WebURL = "http://www.naver.com";

	UILabel swayTimeInfoLabel;
	UILabel swayEtcInfoLabel;

	public FrameModalOption()
	{

	}

	/// <summary>
	/// FindChild searches direct children by name, so both labels must sit directly under this
	/// frame's transform.
	/// </summary>
	void Awake()
	{

		swayTimeInfoLabel = transform.FindChild("label_sway_time_info").GetComponent<UILabel>();
		swayEtcInfoLabel = transform.FindChild("label_sway_etc_info").GetComponent<UILabel>();
	
	}

	// Update is called once per frame
	void Update () {
		// Only the label text is gated; the labels are looked up in Awake whether or not the flag
		// is set.
		if (GameDebug.SWAY_LOG) {
			swayTimeInfoLabel.text = IAMData.Instance.getTimeInfo();
			swayEtcInfoLabel.text = IAMData.Instance.getEtcInfo();
		}

	
	}

	public override void OnInit(RootBase root)
	{
		base.OnInit(root);
		m_Name = FRAME_NAME.ModalOption;
		m_Type = FRAME_TYPE.Modal;
	}

	public override void OnEnter()
	{
		base.OnEnter();

		// The toggle is found lazily on first entry and then cached, so OnClickBGM depends on
		// OnEnter having run at least once.
		if (m_BgmToggle == null)
		{
			m_BgmToggle = transform.FindChild("Toggle_BGM").GetComponent<UIToggle>();
		}

		// The toggle mirrors the stored setting each time the frame opens, discarding any unsaved
		// visual state.
		m_BgmToggle.value = PlayerprefsBGM();

		transform.Find("label_version").GetComponent<UILabel>().text = RootData.instance.GetVersion() + RootData.instance.GetLocaleInfo();
	}

	public override void OnLeave()
	{
		base.OnLeave();
		RootData.instance.m_RootView.Notify(NOTIFICATION_TYPE.ShowMenu, MenuType.None, null);
	}

	public void OnClickClose()
	{
		m_Root.DetachFrame(m_Name);
		MgrSound.Instance.PlaySound(CommonSound.COMMON_CLICK_1, SoundLayer.Popup);
	}

	public void OnClickPush()
	{

	}

	public void OnClickBGM()
	{
		MgrSound.Instance.PlaySound(CommonSound.COMMON_CLICK_2, SoundLayer.Popup);

		// When the main game room frame is absent or closed the choice goes to PlayerPrefs
		// directly; otherwise the room is notified and handles it.
		FrameMainGameRoom gameRoom = (FrameMainGameRoom)RootBase.GetRoot.GetFrame(FRAME_NAME.MainGameRoom);

		if(gameRoom == null || !gameRoom.IsActive())
		{
			Debug.Log("NULL !!!!");
			if (m_BgmToggle.value)
			{
				// 1 stores "on" and 2 stores "off"; PlayerprefsBGM treats only 1 as on.
				PlayerPrefs.SetInt(LOG_KEY.BgmOtion, 1);
				m_BgmToggle.transform.FindChild ("Label").GetComponent<UILabel> ().text = "ON";
			}

			else
			{
				PlayerPrefs.SetInt (LOG_KEY.BgmOtion, 2);
				m_BgmToggle.transform.FindChild ("Label").GetComponent<UILabel> ().text = "OFF";
			}
		}

		else
		{
			if (m_BgmToggle.value)
			{
				// Sends the same 1/2 codes used for the stored preference.
				m_Root.Notify(NOTIFICATION_TYPE.BgmPlaySetting,1);
				m_BgmToggle.transform.FindChild ("Label").GetComponent<UILabel> ().text = "ON";
			}

			else
			{
				m_Root.Notify(NOTIFICATION_TYPE.BgmPlaySetting,2);
				m_BgmToggle.transform.FindChild ("Label").GetComponent<UILabel> ().text = "OFF";
			}
		}
	}

	/// <summary>
	/// A missing key defaults to on; otherwise only a stored 1 gives true, so a stored 2 (or any
	/// other value) gives false.
	/// </summary>
	bool PlayerprefsBGM()
	{
		if (PlayerPrefs.HasKey (LOG_KEY.BgmOtion)) 
		{	
			if (PlayerPrefs.GetInt (LOG_KEY.BgmOtion).Equals (1)) 
			{
				return true;
			} 
			else
				return false;
		} 
		else
			return true;
	}

	public void OnClickHelp()
	{	
		// Closes the options frame before attaching the help frame, so help replaces options
		// rather than stacking on it.
		m_Root.DetachFrame(m_Name);
		MgrSound.Instance.PlaySound(CommonSound.COMMON_CLICK_0);
		m_Root.AttachFrame(FRAME_NAME.ModalHelp);
	}

	public void OnClickLanguage()
	{

	}

	public void OnClickNotice()
	{

	}

	public void OnClickFacebook()
	{

	}

	public void OnClickTerms()
	{

	}

	public void OnClickContactUs()
	{
		MgrSound.Instance.PlaySound(CommonSound.COMMON_CLICK_2, SoundLayer.Popup);
		StartCoroutine(WebView());
	}

	/// <summary>
	/// Yields until the request for the address completes, then hands the same address to the
	/// platform's URL opener.
	/// </summary>
	IEnumerator WebView()
	{
		string url = m_WebURL;
		WWW www = new WWW(url);
		
		yield return www;
		Application.OpenURL(url);
	}
}
