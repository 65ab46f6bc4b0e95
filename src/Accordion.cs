/*
 * Groups AccordionElement children under one vertical layout and supplies the open/closed icon
 * sprites and the animation time they read. Elements register themselves through Add and leave
 * through Remove, and Refresh re-sizes all of them at once.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(VerticalLayoutGroup))]
[RequireComponent(typeof(ToggleGroup))]
public class Accordion : MonoBehaviour
{
    #region Attributes

    /// <summary>
    /// Filled by AccordionElement.Start and emptied by AccordionElement.OnDestroy; List.Add does no
    /// duplicate check, so adding the same element twice makes Refresh visit it twice.
    /// </summary>
    private List<AccordionElement> items = new List<AccordionElement>();

    [SerializeField]
    private Sprite onSprite;
    [SerializeField]
    private Sprite offSprite;
    [SerializeField]
    private float animTime = 0.5f;

    #endregion

    #region Properties

    public Sprite OnSprite
    {
        get { return onSprite; }
        set { onSprite = value; }
    }

    public Sprite OffSprite
    {
        get { return offSprite; }
        set { offSprite = value; }
    }

    public float AnimTime
    {
        get { return animTime; }
        set { animTime = value; }
    }

    #endregion
    
    #region Public Methods

    public void Add(AccordionElement element)
    {
        // Add
        items.Add(element);
    }

    public bool Contains(AccordionElement element)
    {
        return items.Contains(element);
    }

    public void Remove(AccordionElement element)
    {
        // Remove
        items.Remove(element);
    }

    /// <summary>
    /// With AnimTime at zero, each element's Refresh takes its direct-assignment branch instead of
    /// starting a tween, so all elements snap to size in the same call; the saved value is restored
    /// afterwards for later toggles.
    /// </summary>
    public void Refresh()
    {
        // Change AnimTime
        float originalAnimTime = AnimTime;
        AnimTime = 0;

        // Refresh items
        items.ForEach(e => e.Refresh());

        // Revert AnimTime
        AnimTime = originalAnimTime;
    }

    #endregion
}
