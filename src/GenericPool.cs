using UnityEngine;
using System;
using System.Linq;
using System.Collections.Generic;

/// <summary>
/// Idle objects are held in a HashSet. Returning an object that is already idle leaves a single
/// entry, though Recycler and Disabler still run on it.
/// </summary>
public class GenericPool<T> : UnityEngine.Object, IPool<T> where T : UnityEngine.Object
{
	public delegate void EventHandler( GenericPool<T> sender, T obj );
	
	public event EventHandler OnInstantiated;
	
	protected HashSet<T> pool;
    protected T original;
    protected Action<T> Instantiator;
    protected Func<T> Constructor;
    protected Action<T> Recycler;
    protected Action<T> Disabler;
    protected Action<T> Activator;

    /// <summary>
    /// Create a pool of objects.
    /// 
    /// How objects are created/duplicated:
    /// If an original object is sent, objects are produced via Object.Instantiate.
    /// With an object there's no need to send a constructor function, however both Instantiator and Recycler can be used.
    /// </summary>
    /// <param name="original">When objects are taken from the pool, instantiate copies of this object.</param>
    /// <param name="initialSize">The initial size of the pool.</param>
    /// <param name="Recycler">When an object is returned, call this to prepare it for reuse.</param>
	/// <param name="Disabler">Called when an object is returned.</param>
	/// <param name="Activator">Called when an object is borrowed.</param>
    public GenericPool( T original, int initialSize, Action<T> Recycler, Action<T> Disabler, Action<T> Activator)
    {
        pool = new HashSet<T>();
        this.original = original;
        this.Recycler = Recycler;
		this.Disabler = Disabler;
		this.Activator = Activator;

        for(int i = 0; i < initialSize; i++)
        {
            pool.Add(MakeNew());
        }
    }

    public GenericPool(Func<T> Constructor, int initialSize, Action<T> Recycler, Action<T> Disabler, Action<T> Activator)
    {
        pool = new HashSet<T>();
        this.Constructor = Constructor;
        this.Recycler = Recycler;
		this.Disabler = Disabler;
		this.Activator = Activator;

        for (int i = 0; i < initialSize; i++)
        {
            pool.Add(MakeNew());
        }
    }
	
	protected GenericPool()
	{}
	
    public int Count
    {
        get { return pool.Count; }
    }

    T IPool<T>.Get()
    {
        T obj;
        // An empty pool grows by one instead of failing. The new object has already been through
        // Disabler, and Activator then turns it back on.
        if (Count == 0)
        {
            obj = MakeNew();
        }
        else
        {
            // HashSet has no defined order, so which idle object comes out is unspecified.
            obj = pool.First();
            pool.Remove(obj);
        }
		
		if(Activator != null)
		{
			Activator(obj);
		}
		
		return obj;
    }

    /// <summary>
    /// original takes precedence over Constructor. Each new object goes through Instantiated and
    /// then Disabler, so it starts in the returned state. With neither set, the result is null and
    /// only a log message is written.
    /// </summary>
    protected virtual T MakeNew() {
		T copy;
		if(original != null)
		{
			copy = UnityEngine.Object.Instantiate(original);
			Instantiated(copy);
			if(Disabler != null)
				Disabler(copy);
		} else if(Constructor != null)
		{
			copy = Constructor();
			Instantiated(copy);
			if(Disabler != null)
				Disabler(copy);
		} else {
			copy = null;
			Debug.Log ("couldn't create object for pool because there was no original to copy and no constructor provided.");
		}
		
		return copy;
    }
	
    protected virtual void Instantiated(T copy) {
    }

    void IPool<T>.Return( T objectToPool )
    {
        // Recycler runs before Disabler, while the object is still in its borrowed state.
        if (Recycler != null)
            Recycler(objectToPool);
		if(Disabler != null)
			Disabler(objectToPool);
		
        pool.Add(objectToPool);
    }
	
	/// <summary>
	/// Same steps as the single Return, once per item in list order. An empty list does nothing.
	/// </summary>
	void IPool<T>.Return(List<T> objectsToPool)
	{
		objectsToPool.ForEach((objectToPool) => {
	        if(Recycler != null)
	            Recycler(objectToPool);
			if(Disabler != null)
				Disabler(objectToPool);
			
	        pool.Add(objectToPool);			
		});
	}

    void IPool<T>.CopyTo( T[] array )
    {
        pool.CopyTo(array);
    }
	
	#region Helper functions
	
	/// <summary>
	/// Subclasses call this to raise OnInstantiated; MakeNew itself never raises it.
	/// </summary>
	protected void CallInstantiated(T go)
	{
		if (OnInstantiated != null)
			OnInstantiated( this, go );
	}
	
	#endregion
}
