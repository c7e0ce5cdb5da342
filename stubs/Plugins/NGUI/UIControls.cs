// Stand-in for NGUI (UIToggle, UISlider, UIScrollView, UIAnchor): controls that keep the value the
// game gives them; a tap on a toggle (OnClick) flips it.
using UnityEngine;

public class UIToggle : MonoBehaviour
{
	public bool value;

	void OnClick() { value = !value; }
}

public class UISlider : MonoBehaviour
{
	[SerializeField] float mValue;

	public float value { get { return mValue; } set { mValue = Mathf.Clamp01(value); } }
}

public class UIScrollView : MonoBehaviour
{
	/// <summary>Back to the start of the content. Nothing drags a view here, so it is already there.</summary>
	public void ResetPosition() { }
}

public class UIAnchor : MonoBehaviour
{
	public Camera uiCamera;
}
