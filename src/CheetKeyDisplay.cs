/*
 * Each frame checks F1 and F2, changes the user's money or ticket count, and asks the root view to
 * redraw the user info; OnGUI lists both keys with their amounts.
 */
using UnityEngine;

/// <summary>
/// Debug cheat keys (GameDebug.CHEET_KEY), listed on screen: F1 adds gold, F2 adds tickets.
/// </summary>
public class CheetKeyDisplay : MonoBehaviour
{
	private const long CHEET_MONEY = 1000000;
	private const int CHEET_TICKET = 10;

	void Update()
	{
		if( Input.GetKeyDown( KeyCode.F1 ) )
		{
			UserData.instance.SetMoney( CHEET_MONEY );
			UpdateUserInfo();
		}
		if( Input.GetKeyDown( KeyCode.F2 ) )
		{
			UserData.instance.m_ticket += CHEET_TICKET;
			UpdateUserInfo();
		}
	}

	void OnGUI()
	{
		GUILayout.Label( "F1: +" + UtilString.CommaFormat( CHEET_MONEY.ToString() ) + " gold" );
		GUILayout.Label( "F2: +" + CHEET_TICKET + " ticket" );
	}

	private void UpdateUserInfo()
	{
		// With no root view yet, the change is still kept, but nothing is asked to redraw.
		if( RootData.instance.m_RootView != null )
		{
			RootData.instance.m_RootView.Notify( NOTIFICATION_TYPE.UpdateUserInfo );
		}
	}
}
