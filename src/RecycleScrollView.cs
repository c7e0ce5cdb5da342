using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// A vertical list that shows an ArrayList with only as many rows as fit the view. The rows are
/// clones of PrefabItem (a RecycleListItem), laid out downward by itemHeight. Scrolling moves this
/// object up (as the scroll panel does); when the first visible index changes, the rows that leave
/// the view are reused for the items that enter it.
/// </summary>
public class RecycleScrollView : MonoBehaviour
{
	#region Public Property
	public GameObject PrefabItem;
	public float itemHeight = 110f;
	public int visibleCount = 6;
	#endregion

	#region Private Property
	private ArrayList m_data = new ArrayList();
	private List<RecycleListItem> m_listItem = new List<RecycleListItem>();
	private Vector3 m_origin;
	private int m_firstIndex = -1;
	#endregion

	#region Inherit Function
	// Inherit Function : UnityEngine.MonoBehaviour
	void Awake()
	{
		m_origin = transform.localPosition;
		// A template kept in the hierarchy is not a row itself.
		if( PrefabItem != null && PrefabItem.transform.parent == transform )
		{
			PrefabItem.SetActive( false );
		}
	}

	void LateUpdate()
	{
		if( GetFirstIndex() != m_firstIndex )
		{
			UpdateRows( false );
		}
	}
	#endregion

	#region Public Function
	/// <summary>
	/// Shows data from startIndex at the top. Rows already shown leave the view first.
	/// </summary>
	public void Init( ArrayList data, int startIndex = 0 )
	{
		m_data = data;
		transform.localPosition = m_origin + new Vector3( 0f, startIndex * itemHeight, 0f );
		UpdateRows( true );
	}

	public void ResetPosition()
	{
		transform.localPosition = m_origin;
		UpdateRows( false );
	}
	#endregion

	#region Private Function
	private int GetFirstIndex()
	{
		int first = Mathf.FloorToInt( ( transform.localPosition.y - m_origin.y ) / itemHeight );
		return Mathf.Clamp( first, 0, Mathf.Max( 0, m_data.Count - visibleCount ) );
	}

	private void UpdateRows( bool reload )
	{
		m_firstIndex = GetFirstIndex();
		int last = Mathf.Min( m_firstIndex + visibleCount, m_data.Count ) - 1;

		// Rows out of the visible range (all of them on reload) leave the view.
		foreach( RecycleListItem item in m_listItem )
		{
			if( item.gameObject.activeSelf && ( reload || item.m_dataIndex < m_firstIndex || item.m_dataIndex > last ) )
			{
				item.OutScroll();
				item.gameObject.SetActive( false );
			}
		}

		for( int index = m_firstIndex; index <= last; ++index )
		{
			if( m_listItem.Exists( item => item.gameObject.activeSelf && item.m_dataIndex == index ) )
			{
				continue;
			}

			RecycleListItem row = m_listItem.Find( item => !item.gameObject.activeSelf );
			if( row == null )
			{
				row = NGUITools.AddChild( gameObject, PrefabItem ).GetComponent<RecycleListItem>();
				m_listItem.Add( row );
			}
			row.gameObject.SetActive( true );
			row.transform.localPosition = new Vector3( 0f, -index * itemHeight, 0f );
			row.SetData( m_data[index], index );
			row.InScroll();
		}
	}
	#endregion
}
