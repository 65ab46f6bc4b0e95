/*
 * Holds one data object for a list row so adapters can bind it with UnsetData then SetData, and
 * find the row again with CompareData.
 */
using System;
using UnityEngine;

public class BetterScrollItem<T> : MonoBehaviour, IData<T>, IBaseData
    where T : class, new()
{
    #region Attributes

    private T data;

    #endregion

    #region Properties

    public T Data
    {
        get { return data; }
    }

    #endregion

    #region IData Implementation

    public virtual void SetData(T data)
    {
        // Store
        this.data = data;
    }

    public virtual void UnsetData()
    {
        // Unset data
        this.data = null;
    }

    /// <summary>
    /// Uses T's Equals, which is reference equality unless T overrides it; returns false whenever
    /// no data is set.
    /// </summary>
    public bool CompareData(T data)
    {
        // Compare references
        return this.Data != null && this.Data.Equals(data);
    }
    #endregion
}
