/*
 * Base for pooled panorama UI items bound to one data object. SetData stores the object, Id reads
 * and writes through it, and returning the item to the pool calls UnsetData. Clicks go to the base
 * click handler, and Recalculate sizes the item from the data's size.
 */
using System;
using UnityEngine.EventSystems;

public abstract class UIPanoramaItem<T> : UIBasePanoramaItem, IData<T>, IPooleableItem, IPointerClickHandler where T : class, IBasePanoramaItem
{
    // Variables

    private T data;

    // Properties

    public override uint Id
    {
        // Needs SetData first, since data is null until then.
        get { return data.Id; }
        set { data.Id = value; }
    }

    public T Data
    {
        get { return data; }
    }
    
    public float ResizeFactor { get; set; }

    // Methods

    protected override void Recalculate()
    {
        base.Recalculate();
        
        // A size of 1 stays 1; otherwise only the part above 1 is scaled, so size 3 with factor
        // 0.5 gives 1 + 2 × 0.5 = 2.
        ResizableTargetSize = Data.Size != 1 ? 1 + ((Data.Size -1) * ResizeFactor) : Data.Size;
    }

    public bool CompareData(T data)
    {
        return this.data.Equals(data);
    }

    public virtual void OnInitialized()
    {
    }

    public virtual void OnRetrieved()
    {
    }

    public virtual void OnReturned()
    {
        UnsetData();
    }

    public virtual void SetData(T data)
    {
        this.data = data;
    }

    public virtual void UnsetData()
    {
    }
    
    public virtual void OnPointerClick(PointerEventData eventData)
    {
        CallClickHandler();
    }
}
