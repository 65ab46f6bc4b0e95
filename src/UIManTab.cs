/*
 * A generic tab base that holds one data item and forwards selection and culture changes to
 * subclass hooks. SetData stores the item, then runs the culture handler at once so labels fill
 * without waiting for a culture change. Returning to the tab calls UnsetData, which does nothing
 * here.
 */
using System.Collections;
using System.Globalization;
using UnityEngine;

public abstract class UIManTab<T> : UITab, IData<T> where T : class
{
    public T Data
    {
        get { return data; }
    }

    private T data;

    protected override IEnumerator Start()
    {
        yield return StartCoroutine(base.Start());
        // The culture subscription is made only after the base Start coroutine has finished.
        LocaleManager.GetInstance().OnCultureChanged += OnCultureChanged;
    }

    /// <summary>
    /// Performs initial business logic when the tab is selected
    /// </summary>
    public override void Select()
    {
        base.Select();
        OnSelected();
    }

    protected abstract void OnCultureChanged(LocaleManager sender, CultureInfo currentCulture);
    protected abstract void OnSelected();

    public bool CompareData(T data)
    {
        // Calls Equals on the stored data, so it needs SetData to have run first.
        return this.data.Equals(data);
    }
    
    public virtual void SetData(T data)
    {
        this.data = data;
        this.OnCultureChanged(LocaleManager.GetInstance(), LocaleManager.GetInstance().CurrentCulture);
    }

    public virtual void UnsetData()
    {
    }

    public override void OnReturned()
    {
        base.OnReturned();
        UnsetData();
    }
}
