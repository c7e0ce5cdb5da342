using UnityEngine;

/// <summary>
/// Press feedback of a menu button: while pressed the button sits PRESS_OFFSET below its resting
/// place, relativePosition, and it goes back there on release. Code that moves the button sets
/// relativePosition to the new place.
/// </summary>
public class ButtonEvent : MonoBehaviour
{
	private static readonly Vector3 PRESS_OFFSET = new Vector3( 0f, -6f, 0f );

	public Vector3 relativePosition;

	void Awake()
	{
		relativePosition = transform.localPosition;
	}

	// NGUI sends OnPress to the pressed collider's object.
	void OnPress( bool isPressed )
	{
		transform.localPosition = isPressed ? relativePosition + PRESS_OFFSET : relativePosition;
	}
}
