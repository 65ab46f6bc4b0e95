/*
 * Lets Component code call the GameObject extension helpers directly: each method passes its
 * arguments unchanged to the matching Do-prefixed method on the component's gameObject and returns
 * that result, covering component checks, tag-filtered child lookups and interface lookups on the
 * object, its parents or its children.
 */
using UnityEngine;

public static class ComponentExtensions
{
    /// <summary>
    /// T has no constraint here, unlike GetOrAddComponent, so interface types are accepted.
    /// </summary>
    public static bool HasComponent<T>(this Component component)
    {
        return component.gameObject.DoHasComponent<T>();
    }

    public static T GetOrAddComponent<T>(this Component component) where T : Component
    {
        return component.gameObject.DoGetOrAddComponent<T>();
    }

    public static T[] GetComponentsInChildrenWithTag<T>(this Component component, string tag, bool includeInactive) { return component.gameObject.DoGetComponentsInChildrenWithTag<T>(tag, includeInactive); }

    public static T GetInterface<T>(this Component component) { return component.gameObject.DoGetInterface<T>(); }

    public static T[] GetInterfaces<T>(this Component component) { return component.gameObject.DoGetInterfaces<T>(); }

    public static T GetInterfaceInParent<T>(this Component component) { return component.gameObject.DoGetInterfaceInParent<T>(); }

    public static T[] GetInterfacesInParent<T>(this Component component) { return component.gameObject.DoGetInterfacesInParent<T>(); }

    public static T GetInterfaceInChildren<T>(this Component component) { return component.gameObject.DoGetInterfaceInChildren<T>(); }

    /// <summary>
    /// Overloads taking includeInactive forward the flag; the others leave it to the
    /// GameObject-side method.
    /// </summary>
    public static T GetInterfaceInChildren<T>(this Component component, bool includeInactive) { return component.gameObject.DoGetInterfaceInChildren<T>(includeInactive); }

    public static T[] GetInterfacesInChildren<T>(this Component component) { return component.gameObject.DoGetInterfacesInChildren<T>(); }

    public static T[] GetInterfacesInChildren<T>(this Component component, bool includeInactive) { return component.gameObject.DoGetInterfacesInChildren<T>(includeInactive); }
}
