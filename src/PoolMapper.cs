/*
 * Picks a pooled behaviour for a type. Bind and BindDefault find a pool whose prefab carries a
 * given component and record it, either per type or as the fallback. Resolve then tries the exact
 * type, then a bound base type or interface, then the default.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;


public class PoolMapper
{
	readonly List<PooleableBehaviour> pools;
	PooleableBehaviour defaultPool;
	
	Dictionary<Type, PooleableBehaviour> poolMap = new Dictionary<Type, PooleableBehaviour>();

	public PoolMapper(IEnumerable<PooleableBehaviour> pools)
	{
		this.pools = new List<PooleableBehaviour>(pools);
	}
	
	public bool Bind<Type, PoolPrefabType>()
	{
		PooleableBehaviour pool = GetPool<PoolPrefabType>();
		if(pool != null)
		{
			poolMap[typeof(Type)] = pool;
			return true;
		}
		return false;
	}
	
	public bool BindDefault<PoolPrefabType>()
	{
		PooleableBehaviour pool = GetPool<PoolPrefabType>();
		if(pool != null)
		{
			defaultPool = pool;
			return true;
		}
		return false;
	}
	
	PooleableBehaviour GetPool<PoolPrefabType>()
	{
		// When several prefabs carry the component, the first pool in list order wins.
		PooleableBehaviour pool = pools.FirstOrDefault(p => p.Prefab.GetComponent<PoolPrefabType>() != null);

		if(pool == null)
		{
			Debug.LogWarningFormat("Can't find any pool with the \"{0}\" component in its prefab!", typeof(PoolPrefabType).Name);
		}
		return pool;
	}
	
	/// <summary>
	/// Type here is a generic parameter, not System.Type. The argument's runtime type is used, so a
	/// derived object passed as its base resolves by the derived type.
	/// </summary>
	public PooleableBehaviour Resolve<Type>(Type t)
	{
		return Resolve(t.GetType());
	}
	
	public PooleableBehaviour Resolve(Type type)
	{
		if(poolMap.ContainsKey(type))
		{
			return poolMap[type];
		}
		
		var baseType = poolMap.Keys.FirstOrDefault(t => t.IsAssignableFrom(type));
		if(baseType != null && poolMap.ContainsKey(baseType))
		{
			return poolMap[baseType];
		}
		
		if(defaultPool != null)
		{
			return defaultPool;
		}
		
		Debug.LogWarningFormat("Can't resolve a pool for \"{0}\".", type.Name);
		return null;
	}


}
