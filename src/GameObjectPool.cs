using UnityEngine;
using System.Collections.Generic;
using System.Linq;
using System;

/// <summary>
/// A pool of GameObjects.
/// 
/// ClearActions are used to reset instances of GameObjects.
/// </summary>
public class GameObjectPool : GenericPool<GameObject>
{
	/// <summary>
	/// The Transform overloads read parent.gameObject, so there parent must not be null. The
	/// GameObject overloads accept null, and Reset then neither reparents nor changes layers.
	/// </summary>
	protected GameObject parent;
	protected bool resetTransform;
	protected bool hideInHierarchy;
	
	/// <summary>
	/// Create a new pool.
	/// </summary>
	/// <param name="parent">Parent of the pool.</param>
	/// <param name="original">When objects are taken from the pool, instantiate copies of this object.</param>
	/// <param name="resetTransform">When an object is returned, reset its transform.</param>
	/// <param name="initialSize">The initial size of the pool.</param>
	public GameObjectPool(Transform parent, GameObject original, bool resetTransform, int initialSize) : this(parent, original, resetTransform, initialSize, null, null, null, null, false)
	{ }

	/// <summary>
	/// Create a new pool.
	/// </summary>
	/// <param name="parent">Parent of the pool.</param>
	/// <param name="original">When objects are taken from the pool, instantiate copies of this object.</param>
	/// <param name="resetTransform">When an object is returned, reset its transform.</param>
	/// <param name="initialSize">The initial size of the pool.</param>
	/// <param name="Instantiator">Function to call one new instances are created.</param>
	/// <param name="Recycler">When an object is returned, call this to prepare it for reuse.</param>
	public GameObjectPool(Transform parent, GameObject original, bool resetTransform, int initialSize, Action<GameObject> Instantiator, Action<GameObject> Disabler, Action<GameObject> Activator, Action<GameObject> Recycler, bool hideInHierarchy)
		: this(parent.gameObject, original, resetTransform, initialSize, Instantiator, Disabler, Activator, Recycler, hideInHierarchy)
	{ }
	
	/// <summary>
	/// Create a new pool.
	/// </summary>
	/// <param name="parent">Parent of the pool.</param>
	/// <param name="original">When objects are taken from the pool, instantiate copies of this object.</param>
	/// <param name="resetTransform">When an object is returned, reset its transform.</param>
	/// <param name="initialSize">The initial size of the pool.</param>
	public GameObjectPool(GameObject parent, GameObject original, bool resetTransform, int initialSize)
		: this(parent, original, resetTransform, initialSize, null, null, null, null, false)
	{ }
	
	/// <summary>
	/// Create a new pool.
	/// </summary>
	/// <param name="parent">Parent of the pool.</param>
	/// <param name="original">When objects are taken from the pool, instantiate copies of this object.</param>
	/// <param name="resetTransform">When an object is returned, reset its transform.</param>
	/// <param name="initialSize">The initial size of the pool.</param>
	/// <param name="Instantiator">Function to call one new instances are created.</param>
	/// <param name="Recycler">When an object is returned, call this to prepare it for reuse.</param>
	public GameObjectPool(GameObject parent, GameObject original, bool resetTransform, int initialSize, Action<GameObject> Instantiator, Action<GameObject> Disabler, Action<GameObject> Activator, Action<GameObject> Recycler, bool hideInHierarchy)
	{
		// Disabler and Activator wrap the caller's callbacks so that the pool's own Disable and
		// Activate always run first. GenericPool.MakeNew passes every new clone through Disabler,
		// so the pool starts out holding inactive, reparented objects.
		pool = new HashSet<GameObject>();
		this.parent = parent;
		this.original = original;
		this.resetTransform = resetTransform;
		this.Instantiator = Instantiator;
		this.Recycler = Recycler;
		
		this.Disabler = (go) =>
		{ 
			Disable(go); 
			if(Disabler != null)
				Disabler(go); 
		};
		this.Activator = (go) =>
		{
			Activate(go); 
			if(Activator != null) 
				Activator(go);
		};


		this.hideInHierarchy = hideInHierarchy;
		
		for (int i = 0; i < initialSize; i++)
		{
			pool.Add(MakeNew());
		}
	}

	/// <summary>
	/// Runs once per new clone, before Disabler. The caller's Instantiator sees the object already
	/// parented and reset.
	/// </summary>
	protected override void Instantiated(GameObject go)
	{
		base.Instantiated(go);

		if (original != null)
		{
			Reset(go);
		}

		if (Instantiator != null)
		{
			Instantiator(go);
		}
	}
	
	void Disable(GameObject go)
	{
		// Deactivated before Reset, so the object is already inactive when it is reparented.
		go.SetActive(false);
		Reset(go);
		
		if(hideInHierarchy)
		{
			go.hideFlags = HideFlags.HideInHierarchy;
		}

	}
	
	void Activate(GameObject go)
	{
		// The flags are cleared before SetActive(true), so the object is visible in the hierarchy
		// again by the time it activates.
		if(hideInHierarchy)
		{
			go.hideFlags = HideFlags.None;
		}
		go.SetActive(true);	
	}
	
	void Reset(GameObject go)
	{
		if (parent != null)
		{
			// SetParent with worldPositionStays false keeps a RectTransform's local anchors and
			// size. Assigning parent directly keeps the world position instead and adjusts the
			// local values.
			if(go.transform is RectTransform)
			{
				go.transform.SetParent(parent.transform, false);
			}
			else
			{
				go.transform.parent = parent.transform;
			}
			go.SetLayerRecursively(parent.layer);
		}

		// Runs on creation and on every return, so borrowed objects start from the reset transform
		// rather than from where they were left.
		if (resetTransform)
		{
			go.transform.Reset();
		}
	}
}
