using UnityEngine;

/// <summary>
/// The win animation of the baccarat table (FrameSubBaccaract's child "AnimationManager").
/// </summary>
public class BaccaratAnimationManager : MonoBehaviour
{
	#region Public Function
	/// <summary>
	/// Hides the win light, the win word and the win amount.
	/// </summary>
	public void ResetWinAnimation()
	{
		transform.FindChild("sprite_animation_win_light").gameObject.SetActive(false);
		transform.FindChild("sprite_win_word").gameObject.SetActive(false);
		transform.FindChild("label_win_reward").gameObject.SetActive(false);
	}
	#endregion
}
