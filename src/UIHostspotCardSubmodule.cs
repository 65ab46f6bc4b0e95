/*
 * Base for components on a hotspot card, caching the required UIHotspotCard in Awake; subclasses
 * overriding Awake must call the base.
 */
using UnityEngine;

[RequireComponent(typeof(UIHotspotCard))]
public class UIHostspotCardSubmodule : MonoBehaviour
{
    protected UIHotspotCard card;

    protected virtual void Awake()
    {
        card = this.GetComponent<UIHotspotCard>();
    }
}
