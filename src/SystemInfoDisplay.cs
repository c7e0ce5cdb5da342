using UnityEngine;

/// <summary>
/// Debug overlay (GameDebug.SYSTEM_INFO): version, device, screen size and frame rate.
/// </summary>
public class SystemInfoDisplay : MonoBehaviour
{
	private float m_Fps = 0f;

	void Update()
	{
		if( Time.deltaTime > 0f )
		{
			// Smoothed so the figure stays readable.
			m_Fps = Mathf.Lerp( m_Fps, 1f / Time.deltaTime, 0.1f );
		}
	}

	void OnGUI()
	{
		GUILayout.Label( "Version: " + RootData.instance.GetVersion() );
		GUILayout.Label( "Device: " + SystemInfo.deviceModel + " / " + SystemInfo.operatingSystem );
		GUILayout.Label( "Screen: " + Screen.width + " x " + Screen.height );
		GUILayout.Label( "FPS: " + m_Fps.ToString( "0.0" ) );
	}
}
