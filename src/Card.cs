using UnityEngine;

/// <summary>
/// A playing card with a "Front" and a "Back" sprite. Face down, the front stands edge-on (turned
/// 90 degrees) and the back faces forward; opening turns them the other way. The front shows a
/// card of the deck (card_{index}, index from CARD_SETTING) or a suit alone (card_simple_{suit}).
/// </summary>
public class Card : MonoBehaviour
{
	#region Public Property
	public enum CardState
	{
		Flip,
		Opening,
		Hide,
	}
	#endregion

	#region Private Property
	private Vector3 m_originScale = Vector3.one;
	#endregion

	#region Public Function
	public void SetOriginScale(Vector3 scale)
	{
		m_originScale = scale;
	}

	/// <summary>
	/// Shows a rank from 1 (ace) to 13 (king) in a suit of chance.
	/// </summary>
	public void SetNum(int number)
	{
		setNumber(CARD_SETTING.getIndex(Random.Range(0, CARD_SETTING.SUIT_COUNT), number));
	}

	public void setNumber(int cardIndex)
	{
		transform.FindChild("Front").GetComponent<UISprite>().spriteName = "card_" + cardIndex;
	}

	/// <summary>
	/// Shows only a suit: 0 clover, 1 diamond, 2 heart, 3 spade.
	/// </summary>
	public void setSimpleType(int type)
	{
		transform.FindChild("Front").GetComponent<UISprite>().spriteName = "card_simple_" + type;
	}

	public void SetState(CardState state)
	{
		if (state == CardState.Opening)
		{
			transform.FindChild("Back").localRotation = Quaternion.Euler(new Vector3(0, 90, 0));
			transform.FindChild("Front").localRotation = Quaternion.Euler(new Vector3(0, 0, 0));
		}
		else
		{
			// Face down, back at the scale the card was made with (a win highlight may have
			// scaled it).
			transform.FindChild("Front").localRotation = Quaternion.Euler(new Vector3(0, 90, 0));
			transform.FindChild("Back").localRotation = Quaternion.Euler(new Vector3(0, 0, 0));
			transform.localScale = m_originScale;
		}
	}
	#endregion
}
