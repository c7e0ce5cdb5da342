// Stand-in for NGUI (UISpriteAnimation): a flip-book of atlas sprites. No atlas is loaded and
// nothing is drawn, so it only keeps its speed.
using UnityEngine;

public class UISpriteAnimation : MonoBehaviour
{
	public int framesPerSecond = 30;

	/// <summary>Starts again from the first frame.</summary>
	public void Reset() { }
}
