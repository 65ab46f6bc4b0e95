/*
 * Keeps the full list in rawData and the visible subset in the base class's data list, which is
 * what views bind to. Additions go to rawData first and reach the visible list only if they pass
 * the filter. SetFilter and UpdateFilter rebuild the visible list from rawData in raw order and
 * raise a data change.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class FilteredListAdapter<T> : ListAdapter<T>
    where T : class, new()
{
    public delegate bool FilterDelegate(T item);

    /// <summary>
    /// Accepts everything by default; SetFilter restores this when given null.
    /// </summary>
    private FilterDelegate filter = item => true;
    private List<T> rawData;

    #region Constructor

    public FilteredListAdapter(Transform container, List<T> data) : base(container, data)
    {
        // rawData is a copy, while the base keeps the passed list itself, unfiltered, until the
        // first UpdateFilter replaces it with a new list.
        rawData = data.ToList();
    }

    #endregion

    #region Public Methods

    public void SetFilter(FilterDelegate filter)
    {
        // Change filter
        this.filter = filter;
        if (this.filter == null) this.filter = item => true;

        // Update filter
        UpdateFilter();
    }

    /// <summary>
    /// The rebuilt list follows raw order; CallDataChanged then sorts it if a comparison is set.
    /// </summary>
    public void UpdateFilter()
    {
        // Filter data
        data = rawData.Where(i => filter(i)).ToList();

        // Notify
        CallDataChanged();
    }

    /// <summary>
    /// Searches the unfiltered list, so it also finds items the current filter hides.
    /// </summary>
    public virtual T GetRaw(System.Func<T, bool> predicate)
    {
        // Find in raw
        return rawData.FirstOrDefault(predicate);
    }

    #endregion

    #region ListAdapter Overrides

    public override void Clear()
    {
        // Clear raw data
        rawData.Clear();

        // Clear filtered data
        base.Clear();
    }

    public override void Add(T item)
    {
        // Add to raw
        rawData.Insert(rawData.Count, item);

        // Add filtered
        if (filter(item)) base.Add(item);
    }

    public override void AddRange(IEnumerable<T> items)
    {
        // Add to raw
        rawData.AddRange(items);

        // Add to filtered
        IEnumerable<T> filtered = items.Where(i => filter(i));
        // When no item passes, the base is skipped, so no add or change events fire.
        if (filtered.Count() > 0) base.AddRange(filtered);
    }

    /// <summary>
    /// Removes the first equal item from rawData; the base call does nothing if that item was
    /// filtered out.
    /// </summary>
    public override void Remove(T item)
    {
        if (rawData.Contains(item))
        {
            rawData.RemoveAt(rawData.IndexOf(item));
            base.Remove(item);
        }
    }

    #endregion
}
