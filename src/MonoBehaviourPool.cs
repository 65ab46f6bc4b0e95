using UnityEngine;
using System;
using System.Collections.Generic;

/// <summary>
/// A pool of MonoBehaviours of the same type.
/// 
/// When created new components are added to the passed attachedObject.
/// </summary>
/// <typeparam name="T">Type of component to pool.  MUST BE DERIVED OF UnityEngine.MonoBehaviour!</typeparam>
public class MonoBehaviourPool<T> : ComponentPool<T> where T : MonoBehaviour
{
	
    /// <summary>
    /// Create a new pool.
    /// </summary>
    /// <param name="attachedObject">The object to attach pooled components to when acclocated..</param>
    /// <param name="initialSize">The initial size of the pool.</param>
    public MonoBehaviourPool(GameObject attachedObject, int initialSize) : this(attachedObject, initialSize, null, null)
    { }

    /// <summary>
    /// Create a new pool.
    /// </summary>
    /// <param name="attachedObject">The object to attach pooled components to when acclocated..</param>
    /// <param name="initialSize">The initial size of the pool.</param>
	/// <param name="Constructor">Function responsible for creating an instance of type T to add to the pool.</param>
    /// <param name="Recycler">When an object is returned, call this to prepare it for reuse.</param>
    public MonoBehaviourPool(GameObject attachedObject, int initialSize, Func<T> Constructor, Action<T> Recycler)
    {
        pool = new HashSet<T>();
        this.attachedObject = attachedObject;
		this.Constructor = Constructor;
        this.Recycler = Recycler;

		// Set before the loop, but ComponentPool.MakeNew never calls Disabler, so the initial
		// items are disabled by hand below.
		Disabler = Disable;
		Activator = Activate;
        for(int i = 0; i < initialSize; i++)
        {
            T tmp = MakeNew();
			// Without this, idle initial items would stay enabled and keep receiving Update and
			// other per-frame calls.
			tmp.enabled = false;
            pool.Add(tmp);
        }
    }
	
	void Activate(T behaviour)
	{
		behaviour.enabled = true;
	}
	
	void Disable(T behaviour)
	{
		// Disabling a MonoBehaviour does not stop its pending Invoke calls or running coroutines,
		// so they are cancelled first. Otherwise a reused behaviour would carry work over from its
		// last use.
		behaviour.CancelInvoke();
		behaviour.StopAllCoroutines();
		
		behaviour.enabled = false;
	}
}
