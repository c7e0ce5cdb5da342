// Stand-in for NGUI (UIPanel, UIDrawCall.Clipping): a panel groups the widgets under it; it keeps
// its alpha, draw depth and clipping mode.
using UnityEngine;

public class UIPanel : UIRect
{
	[SerializeField] float mAlpha = 1f;
	public int depth;
	public UIDrawCall.Clipping clipping = UIDrawCall.Clipping.None;

	public override float alpha { get { return mAlpha; } set { mAlpha = Mathf.Clamp01(value); } }
}

public class UIDrawCall
{
	public enum Clipping { None, SoftClip }
}
