/*
 * Adapter over a List<T> whose views are the active children of a container Transform. Views are
 * matched to data by position among active children and filled through IData<T>. Every data change
 * raises events, and when a sort comparison is set the list is sorted again before the
 * data-changed event, so handlers always see sorted order.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public abstract class ListAdapter<T> : BaseAdapter
    where T : class, new()
{
    protected Transform container;
    protected List<T> data;
    /// <summary>
    /// Null means items keep insertion order.
    /// </summary>
    private Comparison<T> sortComparison;

    #region Constructor

    public ListAdapter(Transform container, List<T> data)
    {
        this.container = container;
        this.data = data;
    }

    #endregion

    #region BaseAdapter Overrides

    public override int DataCount
    {
        get { return data.Count; }
    }

    public override int ChildCount
    {
        get 
        {
            // Only active children count, so hidden pooled views are not included.
            return container.GetChildren().Where(t => t.gameObject.activeSelf).Count();
        }
    }

    public override GameObject GetView(int index)
    {
        // Index counts active children only: with A active, B inactive and C active, index 1
        // returns C; an index past the end throws.
        return container.GetChildren().Where(t => t.gameObject.activeSelf).ToArray()[index].gameObject;
    }

    /// <summary>
    /// The local data shadows the field; the old value is unset before the new one is set.
    /// </summary>
    public override void SetView(int index, GameObject item)
    {
        // Fill data
        IData<T> data = item.GetInterface<IData<T>>();
        data.UnsetData();
        data.SetData(Get(index));
    }

    #endregion

    #region Public Methods

    /// <summary>
    /// Scans all children, inactive ones included, and updates only the first view whose
    /// CompareData matches.
    /// </summary>
    public virtual void UpdateItem(T item)
    {
        // Update child
        foreach (Transform child in container.GetChildren())
        {
            // Obtain data interface
            IData<T> data = child.GetInterface<IData<T>>();
            
            // Compare
            if (data.CompareData(item))
            {
                // Update data
                data.UnsetData();
                data.SetData(item);

                // Stop searching
                break;
            }
        }
    }

    public virtual void Clear()
    {
        // Remove items
        data.Clear();

        CallDataChanged();
    }

    public virtual T Get(int position)
    {
        return data[position];
    }

    /// <summary>
    /// Returns null when the item is not a U.
    /// </summary>
    public override U Get<U>(int index)
    {
        // Try convert to specified type
        return data[index] as U;
    }

    public virtual T Get(System.Func<T, bool> predicate)
    {
        return data.FirstOrDefault(predicate);
    }

    /// <summary>
    /// With a sort comparison set, the item ends up at its sorted position, not at the end.
    /// </summary>
    public virtual void Add(T item)
    {
        // Insert at the end
        Insert(data.Count, item);
    }

    public virtual void AddRange(IEnumerable<T> items)
    {
        // Add to list
        data.AddRange(items);
        if (sortComparison != null) data.Sort(sortComparison);

        // Call change
        CallItemAdded();
        CallDataChanged();
    }

    /// <summary>
    /// The index only sets the final position when no comparison is set, since the sort afterwards
    /// reorders the list.
    /// </summary>
    public void Insert(int index, T item)
    {
        // Insert
        data.Insert(index, item);
        if (sortComparison != null) data.Sort(sortComparison);

        // Call change
        CallItemAdded();
        CallDataChanged();
    }

    /// <summary>
    /// Removes only the first equal item.
    /// </summary>
    public virtual void Remove(T item)
    {
        // Remove
        if (data.Contains(item)) Remove(data.IndexOf(item));
    }

    /// <summary>
    /// RemoveAt throws for an index outside the list.
    /// </summary>
    public void Remove(int index)
    {
        // Remove
        data.RemoveAt(index);

        // Call change
        CallItemRemoved();
        CallDataChanged();
    }

    /// <summary>
    /// Setting a comparison sorts right away through CallDataChanged; null stops sorting and leaves
    /// the current order.
    /// </summary>
    public void SetSortComparison(Comparison<T> comparison)
    {
        this.sortComparison = comparison;
        CallDataChanged();
    }

    #endregion

    #region Protected

    protected override void CallDataChanged()
    {
        // Sort data before calling events
        if (sortComparison != null) data.Sort(sortComparison);
        base.CallDataChanged();
    }

    #endregion
}
