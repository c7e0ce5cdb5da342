using UnityEngine;

/// <summary>
/// One row of a RecycleScrollView. The scroll view reuses rows: it calls SetData with the item and
/// its index, then InScroll when the row comes into view and OutScroll when it leaves.
/// </summary>
public abstract class RecycleListItem : MonoBehaviour
{
	#region Public Property
	public object m_data = null;
	public int m_dataIndex = -1;
	#endregion

	#region Inherit Function
	// Inherit Function : RecycleListItem
	public virtual void SetData( object data, int dataIndex )
	{
		m_data = data;
		m_dataIndex = dataIndex;
	}

	// Refresh, InScroll and OutScroll are hooks for the rows; the scroll view shows and hides the
	// row itself.
	public virtual void Refresh()
	{
	}

	public virtual void InScroll()
	{
	}

	public virtual void OutScroll()
	{
	}
	#endregion
}
