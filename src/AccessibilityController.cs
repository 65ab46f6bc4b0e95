/*
 * Holds the user's font-size increment, passes each new value through a configured range's Limit,
 * persists it through the settings controller and notifies listeners with the increment scaled by
 * a factor. Load restores the saved value through the same setter, so restoring also limits it,
 * saves it again and raises the change event.
 */
using System;
using System.Linq;
using Rotorz.Games.Collections;
using Rotorz.Games.Reflection;
using UnityEngine;
using UnityEngine.UI;

public class AccessibilityController : Controller<AccessibilityController>
{
    #region Delegates

    public delegate void FontSizeHandler(int units);

    #endregion

    #region Events

    public event FontSizeHandler OnFontSizeChanged;

    #endregion

    #region Constants

    /// <summary>
    /// Settings key under which the raw, unscaled increment is stored.
    /// </summary>
    private const string fontSizeUnitsIncrementKey = "accessibility_font_size_units_increment";

    #endregion

    #region Fields

    [SerializeField,ReadOnly]
    private int fontSizeUnitsIncrement = 0;
    
    [SerializeField]
    private Range fontSizeUnitsIncrementRange = new Range(0, 2);

    [SerializeField]
    private int fontSizeUnitsIncrementfactor = 1;

    #endregion

    #region Properties

    /// <summary>
    /// Scaled value handed to listeners; for example, increment 2 with factor 3 gives 6.
    /// </summary>
    public int FontSizeUnitsWithFactorIncrement
    {
        get { return fontSizeUnitsIncrement * fontSizeUnitsIncrementfactor; }
    }
    
    public int FontSizeUnitsIncrement
    {
        get { return fontSizeUnitsIncrement; }
        set
        {
            // The value is limited first, then saved, then announced, so storage and listeners see
            // the same number.
            fontSizeUnitsIncrement = (int) fontSizeUnitsIncrementRange.Limit(value);
            SettingsController.GetInstance().SetValue(fontSizeUnitsIncrementKey, fontSizeUnitsIncrement);
            if (OnFontSizeChanged != null)
            {
                OnFontSizeChanged(FontSizeUnitsWithFactorIncrement);
            }
        }
    }

    #endregion

    #region Initialization

    public override void Init()
    {
        InitCompleted();
    }

    #endregion

    #region Loadable

    public override void Load()
    {
        base.Load();
        
        // Falls back to the range minimum when nothing was saved.
        FontSizeUnitsIncrement = SettingsController.GetInstance().GetValue(fontSizeUnitsIncrementKey, (int) fontSizeUnitsIncrementRange.Min);
        
        LoadCompleted();
    }

    #endregion
}
