/*
 * Abstract bridge between a data collection and its views: subclasses report counts, look up a
 * view by index and bind data into it. Change notifications go out through the protected Call
 * methods, which subclasses may override to do work before the events fire.
 */
using UnityEngine;

public abstract class BaseAdapter
{
    #region Delegates

    /// <summary>
    /// Both handler types receive only the adapter, not the item or index that changed.
    /// </summary>
    public delegate void DataItemStateHandler(BaseAdapter adapter);
    public delegate void DataStateHandler(BaseAdapter adapter);

    public event DataItemStateHandler OnItemAdded;
    public event DataItemStateHandler OnItemRemoved;
    public event DataStateHandler OnDataChanged;

    #endregion

    #region Properties

    public abstract int DataCount { get; }
    public abstract int ChildCount { get; }

    #endregion

    #region Public Methods

    /// <summary>
    /// Rebinds the view at index with the data at the same index, using the subclass lookup.
    /// </summary>
    public void SetView(int index)
    {
        SetView(index, GetView(index));
    }

    public abstract GameObject GetView(int index);
    public abstract void SetView(int index, GameObject item);
    public abstract T Get<T>(int index) where T : class;

    #endregion

    #region Protected Methods

    /// <summary>
    /// Virtual so a subclass can act before the event fires, as ListAdapter does by sorting in
    /// CallDataChanged.
    /// </summary>
    protected virtual void CallItemAdded()
    {
        // Callback
        if (OnItemAdded != null) OnItemAdded(this);
    }

    protected virtual void CallItemRemoved()
    {
        // Callback
        if (OnItemRemoved != null) OnItemRemoved(this);
    }

    protected virtual void CallDataChanged()
    {
        // Callback
        if (OnDataChanged != null) OnDataChanged(this);
    }

    #endregion
}
