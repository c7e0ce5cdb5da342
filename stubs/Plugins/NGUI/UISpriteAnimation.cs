// Stand-in for NGUI (UISpriteAnimation): a flip-book of atlas sprites. No atlas is loaded, so it
// keeps its speed and counts the frames since it last restarted.
using UnityEngine;

public class UISpriteAnimation : MonoBehaviour
{
	public int framesPerSecond = 30;
	float mStartTime;

	/// <summary>The frame shown now, counted from the last restart.</summary>
	public int frame { get { return (int)((Time.time - mStartTime) * framesPerSecond); } }

	/// <summary>Starts again from the first frame.</summary>
	public void Reset() { mStartTime = Time.time; }
}
