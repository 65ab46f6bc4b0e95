using System.Collections.Generic;
using System.Linq;
using UnityEngine;

/// <summary>
/// Component and interface lookups on a GameObject. The Do* forms are the ones ComponentExtensions
/// forwards to; interface types can be passed wherever there is no Component constraint.
/// </summary>
public static class GameObjectExtensions
{
    public static T GetInterface<T>(this GameObject gameObject) { return gameObject.DoGetInterface<T>(); }

    public static T GetOrAddComponent<T>(this GameObject gameObject) where T : Component { return gameObject.DoGetOrAddComponent<T>(); }

    /// <summary>
    /// Puts the object and every child below it on the layer.
    /// </summary>
    public static void SetLayerRecursively(this GameObject gameObject, int layer)
    {
        gameObject.layer = layer;
        foreach (Transform child in gameObject.transform)
            child.gameObject.SetLayerRecursively(layer);
    }

    public static bool DoHasComponent<T>(this GameObject gameObject)
    {
        return gameObject.GetComponent<T>() != null;
    }

    public static T DoGetOrAddComponent<T>(this GameObject gameObject) where T : Component
    {
        T component = gameObject.GetComponent<T>();
        return component ? component : gameObject.AddComponent<T>();
    }

    public static T[] DoGetComponentsInChildrenWithTag<T>(this GameObject gameObject, string tag, bool includeInactive)
    {
        return gameObject.GetComponentsInChildren<T>(includeInactive).Where(c => (c as Component).CompareTag(tag)).ToArray();
    }

    public static T DoGetInterface<T>(this GameObject gameObject) { return gameObject.GetComponent<T>(); }

    public static T[] DoGetInterfaces<T>(this GameObject gameObject) { return gameObject.GetComponents<T>(); }

    /// <summary>
    /// The first match on the object or its parents, nearest first.
    /// </summary>
    public static T DoGetInterfaceInParent<T>(this GameObject gameObject) { return gameObject.DoGetInterfacesInParent<T>().FirstOrDefault(); }

    public static T[] DoGetInterfacesInParent<T>(this GameObject gameObject)
    {
        var found = new List<T>();
        for (Transform t = gameObject.transform; t != null; t = t.parent)
            found.AddRange(t.GetComponents<T>());
        return found.ToArray();
    }

    public static T DoGetInterfaceInChildren<T>(this GameObject gameObject) { return gameObject.GetComponentInChildren<T>(); }

    public static T DoGetInterfaceInChildren<T>(this GameObject gameObject, bool includeInactive) { return gameObject.GetComponentInChildren<T>(includeInactive); }

    public static T[] DoGetInterfacesInChildren<T>(this GameObject gameObject) { return gameObject.GetComponentsInChildren<T>(); }

    public static T[] DoGetInterfacesInChildren<T>(this GameObject gameObject, bool includeInactive) { return gameObject.GetComponentsInChildren<T>(includeInactive); }
}
