/*
 * Hands each pointer click, down or up that reaches this object on to the objects registered for
 * that event type, passing the same event data. Registrations are kept as target and type pairs in
 * one list that each handler filters.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.EventSystems;

/// <summary>
/// Hands the pointer events this object receives on to other objects' handlers, with the same
/// event data (so pointerPress still names this object).
/// </summary>
public class UIForwardEvents : MonoBehaviour, IPointerClickHandler, IPointerDownHandler, IPointerUpHandler
{
    /// <summary>
    /// Duplicates are kept, so a target added twice for one type gets each matching event twice.
    /// </summary>
    private readonly List<KeyValuePair<GameObject, EventTriggerType>> triggers = new List<KeyValuePair<GameObject, EventTriggerType>>();

    public void AddTrigger(GameObject target, EventTriggerType type)
    {
        triggers.Add(new KeyValuePair<GameObject, EventTriggerType>(target, type));
    }

    public void RemoveTrigger(GameObject target, EventTriggerType type)
    {
        // Pairs compare by both target and type, and only the first match is removed.
        triggers.Remove(new KeyValuePair<GameObject, EventTriggerType>(target, type));
    }

    public void OnPointerClick(PointerEventData eventData)
    {
        Forward(EventTriggerType.PointerClick, eventData, ExecuteEvents.pointerClickHandler);
    }

    public void OnPointerDown(PointerEventData eventData)
    {
        Forward(EventTriggerType.PointerDown, eventData, ExecuteEvents.pointerDownHandler);
    }

    public void OnPointerUp(PointerEventData eventData)
    {
        Forward(EventTriggerType.PointerUp, eventData, ExecuteEvents.pointerUpHandler);
    }

    void Forward<T>(EventTriggerType type, BaseEventData eventData, ExecuteEvents.EventFunction<T> function) where T : IEventSystemHandler
    {
        // The key check skips destroyed targets. ToList takes a copy, so handlers may add or
        // remove triggers during the loop.
        foreach (var trigger in triggers.Where(t => t.Value == type && t.Key).ToList())
            ExecuteEvents.Execute(trigger.Key, eventData, function);
    }
}
