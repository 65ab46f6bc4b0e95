/*
 * Extends the UI toggle group so that one OnChange event reports the toggle that just turned on.
 * Start adds a listener to each active child Toggle found at that moment, whether or not it
 * belongs to this group. Turning a toggle off raises nothing.
 */
using System.Linq;

using UnityEngine;
using UnityEngine.UI;

public class BetterToggleGroup : ToggleGroup
{
    public delegate void ChangedEventHandler(Toggle newActive);
    public event ChangedEventHandler OnChange;

    protected override void Start()
    {
        base.Start();

        foreach (Toggle toggle in GetComponentsInChildren<Toggle>())
        {
            toggle.onValueChanged.AddListener(isSelected =>
            {
                if (!isSelected) return;
                Toggle active = Active();             
                DoOnChange(active);
            });
        }        
    }

    private Toggle Active()
    {
        // Null when no toggle in the group is on, and OnChange then receives null.
        return ActiveToggles().FirstOrDefault();
    }

    private void DoOnChange(Toggle newactive)
    {
        var handler = OnChange;
        if (handler != null)
        {
            handler(newactive);
        }
    }
}
