using UnityEngine;
using System.Collections;

/// <summary>
/// A pooled ball under 1_GamePlay/BallPool of FrameSubBingo. An inactive ball is free; UseStart
/// takes it with the drawn number, Disappear shrinks it away and frees it again.
/// </summary>
public class BingoBall : MonoBehaviour
{
	#region Public Property
	/// <summary>
	/// The ball's slot in the row of shown balls (FrameSubBingo.ShowBall moves it down one a draw).
	/// </summary>
	public int m_iPosIndex = 0;
	#endregion

	#region Public Function
	public void UseStart(int ballNumber)
	{
		gameObject.SetActive(true);
		transform.localScale = Vector3.zero;
		transform.FindChild("Label").GetComponent<UILabel>().text = ballNumber.ToString();
	}

	public void Disappear()
	{
		TweenScale.Begin(gameObject, 0.3f, Vector3.zero);
		StartCoroutine(DelayHide());
	}
	#endregion

	#region Private Function
	private IEnumerator DelayHide()
	{
		yield return new WaitForSeconds(0.3f);
		gameObject.SetActive(false);
	}
	#endregion
}
