using UnityEngine;

/// <summary>
/// The decoration animations of the derby frame (tweens and sprite animations under
/// "AnimationManager"); FrameSubDerby restarts them each time it opens.
/// </summary>
public class DerbyAnimationManager : MonoBehaviour
{
	#region Public Function
	public void ResetAnimation()
	{
		foreach(UITweener tween in GetComponentsInChildren<UITweener>(true))
		{
			tween.ResetToBeginning();
			tween.PlayForward();
		}
		foreach(UISpriteAnimation spriteAnimation in GetComponentsInChildren<UISpriteAnimation>(true))
		{
			spriteAnimation.Reset();
		}
	}
	#endregion
}
