using UnityEngine;
using System.Reflection;

/// <summary>
/// Base of every frame (Main, Sub and Modal screens). RootBase attaches a frame by name, calls
/// OnInit once, then OnEnter and OnLeave each time it shows and hides it. A subclass sets m_Name and
/// m_Type in OnInit after calling the base.
/// </summary>
public abstract class FrameBase : MonoBehaviour
{
	#region Protected Property
	protected RootBase m_Root = null;
	protected FRAME_NAME m_Name = FRAME_NAME.None;
	protected FRAME_TYPE m_Type = FRAME_TYPE.None;
	#endregion

	#region Private Property
	/// <summary>
	/// Sub frames slide sideways by this distance over SLIDE_TIME seconds when a game tab changes.
	/// </summary>
	private const float SLIDE_TIME = 0.3f;
	private const float SLIDE_DISTANCE = 1920f;

	private Vector3 m_HomePosition;
	private float m_SlideEndTime = 0f;
	#endregion

	#region Inherit Function
	// Inherit Function : FrameBase
	/// <summary>
	/// A frame starts hidden, so the AttachFrame that found it enters it.
	/// </summary>
	public virtual void OnInit( RootBase root )
	{
		m_Root = root;
		m_HomePosition = transform.localPosition;
		gameObject.SetActive( false );
	}

	public virtual void OnEnter()
	{
		gameObject.SetActive( true );
	}

	public virtual void OnLeave()
	{
		gameObject.SetActive( false );
	}

	// The data overloads are hooks for the frames that take data; the base keeps nothing.
	public virtual void SetData( object data )
	{
	}

	public virtual void SetData( object data1, object data2 )
	{
	}

	/// <summary>
	/// The back key on the top modal. By default it does what the modal's close button does
	/// (OnClickClose, with its sound and callbacks); a modal without one is detached.
	/// </summary>
	public virtual void Escape()
	{
		MethodInfo close = ((object)this).GetType().GetMethod( "OnClickClose", BindingFlags.Public | BindingFlags.Instance, null, System.Type.EmptyTypes, null );
		if( close != null )
		{
			close.Invoke( this, null );
		}
		else
		{
			m_Root.DetachFrame( m_Name );
		}
	}

	/// <summary>
	/// Slides a Sub frame in from the right to its place, or out to the left. A frame slid out stays
	/// active, so its game goes on behind the shown tab.
	/// </summary>
	public virtual void SlideInOut( bool In )
	{
		Vector3 target = m_HomePosition;
		if( In )
		{
			transform.localPosition = m_HomePosition + new Vector3( SLIDE_DISTANCE, 0f, 0f );
		}
		else
		{
			target = m_HomePosition - new Vector3( SLIDE_DISTANCE, 0f, 0f );
		}
		TweenPosition.Begin( gameObject, SLIDE_TIME, target ).method = UITweener.Method.EaseOut;
		m_SlideEndTime = Time.time + SLIDE_TIME;
	}
	#endregion

	#region Public Function
	public bool IsSlideActing()
	{
		return Time.time < m_SlideEndTime;
	}

	public bool IsActive()
	{
		return gameObject.activeSelf;
	}

	/// <summary>
	/// Hides object.GetType on purpose: RootBase sorts frames by this type.
	/// </summary>
	public new FRAME_TYPE GetType()
	{
		return m_Type;
	}

	public FRAME_NAME GetName()
	{
		return m_Name;
	}
	#endregion
}
