using UnityEngine;

/// <summary>
/// The panel that ends a race in SubRacing: it says whether the player won, holds the reward
/// label that FrameSubRacing counts up, and through its EndSimulPopup counts down to the next
/// race's betting (its Button goes there at once).
/// </summary>
public class PanelNextMatch : MonoBehaviour
{
	#region Private Property
	EndSimulPopup m_endSimulPopup;
	#endregion

	#region Inherit Function
	// Inherit Function : UnityEngine.MonoBehaviour
	void Awake()
	{
		m_endSimulPopup = GetComponent<EndSimulPopup>();
	}
	#endregion

	#region Public Function
	public void Show(bool isWin)
	{
		transform.FindChild("title_win").gameObject.SetActive(isWin);
		transform.FindChild("title_lose").gameObject.SetActive(!isWin);
		// FrameSubRacing shows the reward after the win animation.
		transform.FindChild("label_reward").gameObject.SetActive(false);

		m_endSimulPopup.Show();
	}
	#endregion
}
