using UnityEngine;

/// <summary>
/// A money label that counts from one value to another over time, showing the number with commas.
/// </summary>
public class DynamicLabel : MonoBehaviour
{
	#region Private Property
	private UILabel m_Label = null;
	private long m_CurrentValue = 0;
	private long m_FromValue = 0;
	private long m_DestValue = 0;
	private float m_StartTime = 0f;
	private float m_Duration = 0f;
	private bool m_IsCounting = false;
	#endregion

	#region Public Property
	public UILabel label
	{
		get
		{
			if( m_Label == null )
			{
				m_Label = GetComponent<UILabel>();
			}
			return m_Label;
		}
	}

	/// <summary>
	/// The value shown now, part way through a count.
	/// </summary>
	public long currentValue
	{
		get { return m_CurrentValue; }
	}
	#endregion

	#region Inherit Function
	// Inherit Function : UnityEngine.MonoBehaviour
	void Update()
	{
		if( !m_IsCounting )
		{
			return;
		}

		// Ends no later than a WaitForSeconds( GetDestTime() ) started with the count resumes, so
		// the text its caller writes then is not overwritten.
		if( Time.time >= m_StartTime + m_Duration - 1E-5f )
		{
			m_IsCounting = false;
			ShowValue( m_DestValue );
		}
		else
		{
			float rate = ( Time.time - m_StartTime ) / m_Duration;
			ShowValue( m_FromValue + (long)( ( m_DestValue - m_FromValue ) * (double)rate ) );
		}
	}
	#endregion

	#region Public Function
	/// <summary>
	/// Counts from from to to in seconds of game time.
	/// </summary>
	public void SetValue( long from, long to, float seconds )
	{
		m_FromValue = from;
		m_DestValue = to;
		m_Duration = seconds;
		m_StartTime = Time.time;
		m_IsCounting = true;
		ShowValue( from );
	}

	/// <summary>
	/// Shows the value at once, ending any count.
	/// </summary>
	public void SetUpdateAnimationValue( long value )
	{
		m_IsCounting = false;
		m_DestValue = value;
		ShowValue( value );
	}

	/// <summary>
	/// Ends the count on its final value.
	/// </summary>
	public void Stop()
	{
		if( m_IsCounting )
		{
			m_IsCounting = false;
			ShowValue( m_DestValue );
		}
	}

	/// <summary>
	/// Seconds left until the count reaches its final value; 0 when not counting.
	/// </summary>
	public float GetDestTime()
	{
		return m_IsCounting ? Mathf.Max( 0f, m_StartTime + m_Duration - Time.time ) : 0f;
	}
	#endregion

	#region Private Function
	private void ShowValue( long value )
	{
		m_CurrentValue = value;
		label.text = UtilString.CommaFormat( value.ToString() );
	}
	#endregion
}
