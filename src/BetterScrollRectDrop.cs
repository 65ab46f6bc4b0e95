using UnityEngine;

/// <summary>
/// Item placed where a drag ended outside the list. IBaseData lets a pool holder clear its data.
/// </summary>
public abstract class BetterScrollRectDrop<T> : MonoBehaviour, IData<T>, IBaseData
	where T : class, new()
{
	private T data;

	public T Data
	{
		get
		{
			return data;
		}
	}

	/// <summary>
	/// Assign the data of this item.
	/// </summary>
    public virtual void SetData( T data )
	{
		this.data = data;
    }

    public virtual void UnsetData()
    {
		data = null;
    }

    /// <summary>
    /// Verifies if the item has the same data as the one on the parameters.
    /// </summary>
    public bool CompareData( T data )
	{
		// Throws if Data is null, as it is after UnsetData.
		return Data.Equals( data );
	}
}
