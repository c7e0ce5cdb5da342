// Stand-in for NGUI (UILabel): a text widget. Its text is kept as set; when it sizes freely, its
// size follows the text (each character half the font size wide, each line one font size tall).
using UnityEngine;

public class UILabel : UIWidget
{
	public enum Overflow { ShrinkContent, ResizeFreely }

	public int fontSize = 20;
	[SerializeField] string mText = "";
	[SerializeField] Overflow mOverflow = Overflow.ShrinkContent;

	public string text
	{
		get { return mText; }
		set { mText = value ?? ""; Fit(); }
	}

	public Overflow overflowMethod
	{
		get { return mOverflow; }
		set { mOverflow = value; Fit(); }
	}

	public override void MakePixelPerfect() { Fit(); }

	void Fit()
	{
		if (mOverflow != Overflow.ResizeFreely) return;
		string[] lines = mText.Split('\n');
		int longest = 0;
		foreach (string line in lines) longest = Mathf.Max(longest, line.Length);
		SetDimensions(Mathf.Max(1, (longest * fontSize + 1) / 2), lines.Length * fontSize);
	}
}
