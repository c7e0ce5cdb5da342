// Stand-in for NGUI (UIButtonColor, UIButton): a button keeps its state and normal sprite name; a
// tap is what a host does by calling the prefab's handler itself.
using UnityEngine;

public class UIButtonColor : MonoBehaviour
{
	public enum State { Normal, Disabled }

	public State state = State.Normal;
}

public class UIButton : UIButtonColor
{
	public string normalSprite;
}
