// Stand-in for NGUI (UITexture): a widget showing one texture.
using UnityEngine;

public class UITexture : UIWidget
{
	public Texture mainTexture;

	/// <summary>Takes the texture's own size.</summary>
	public override void MakePixelPerfect()
	{
		if (mainTexture != null) SetDimensions(mainTexture.width, mainTexture.height);
	}
}
