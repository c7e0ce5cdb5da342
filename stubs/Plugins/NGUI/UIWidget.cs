// Stand-in for NGUI (UIWidget): the base of the drawn UI elements. Nothing is drawn here: a widget
// keeps its colour, alpha, depth and size for the game (and a host) to read.
using UnityEngine;

public class UIWidget : UIRect
{
	public Color color = Color.white;
	public int depth;
	public int width = 100;
	public int height = 100;

	public override float alpha { get { return color.a; } set { color.a = Mathf.Clamp01(value); } }

	public Vector2 localSize { get { return new Vector2(width, height); } }

	public void SetDimensions(int w, int h)
	{
		width = w;
		height = h;
	}

	/// <summary>Gives the widget the natural size of what it shows, where that size is known.</summary>
	public virtual void MakePixelPerfect() { }
}
