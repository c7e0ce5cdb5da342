// Stand-in for NGUI (UISprite): a widget showing one sprite of an atlas, named by spriteName. No
// atlas is loaded, so the sprite keeps the size it is given.

public class UISprite : UIWidget
{
	public enum Flip { Nothing, Horizontally }

	public string spriteName;
	public float fillAmount = 1f;
	public Flip flip = Flip.Nothing;
}
