using UnityEngine;
using System.Collections.Generic;
using System;

/// <summary>
/// A pool of components of the same type.
/// 
/// When created new components are added to the passed attachedObject.
/// </summary>
/// <typeparam name="T">Type of component to pool.  MUST BE DERIVED OF UnityEngine.Component!</typeparam>
public class ComponentPool<T> : GenericPool<T> where T : Component
{
    /// <summary>
    /// Components made without a Constructor are all added to this one object, so it must be
    /// non-null in that case.
    /// </summary>
    protected GameObject attachedObject;

    /// <summary>
    /// Create a new pool.
    /// </summary>
    /// <param name="attachedObject">The object to attach pooled components to when acclocated..</param>
    /// <param name="initialSize">The initial size of the pool.</param>
    public ComponentPool(GameObject attachedObject, int initialSize) : this(attachedObject, initialSize, null, null)
    { }

    /// <summary>
    /// Create a new pool.
    /// </summary>
    /// <param name="attachedObject">The object to attach pooled components to when acclocated..</param>
    /// <param name="initialSize">The initial size of the pool.</param>
	/// <param name="Constructor">Function responsible for creating an instance of type T to add to the pool.</param>
    /// <param name="Recycler">When an object is returned, call this to prepare it for reuse.</param>
    public ComponentPool(GameObject attachedObject, int initialSize, Func<T> Constructor, Action<T> Recycler)
    {
        pool = new HashSet<T>();
        this.attachedObject = attachedObject;
		this.Constructor = Constructor;
        this.Recycler = Recycler;

        for (int i = 0; i < initialSize; i++)
        {
            pool.Add(MakeNew());
        }
    }
	
	/// <summary>
	/// For subclasses that fill pool and the fields themselves.
	/// </summary>
	protected ComponentPool ()
	{}
	
    /// <summary>
    /// Constructor takes precedence over attachedObject. Unlike GenericPool.MakeNew, new items skip
    /// Instantiated and Disabler, so they enter the pool in whatever state they were created in.
    /// Only Activator runs on them later, in Get.
    /// </summary>
    protected override T MakeNew() {
		T item;
		if(Constructor != null)
		{
			item = Constructor();
		}
		else
		{
	        item = attachedObject.AddComponent<T>();
		}
		return item;
    }
}
