/*
 * Scales a Text component's font size by the accessibility increment, always starting from the
 * size the component had when it woke, and on mobile platforms multiplies the result further.
 */
using Rotorz.Games.Reflection;
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(Text))]
public class AccessibleText : MonoBehaviour
{
    #region Fields

    private Text text;
    private int defaultFontSize = 0;
    
    [SerializeField]
    private float fontMultiplier = 2f;

    #endregion

    #region Unity Callbacks

    void Awake()
    {
        text = GetComponent<Text>();
        // The baseline is captured once, so each change replaces the previous one instead of
        // adding to it.
        defaultFontSize = text.fontSize;   
    }

    void Start()
    {
        AccessibilityController.GetInstance().OnFontSizeChanged += Recalculate;
        // Load completion triggers a first recalculation with the stored increment.
        Controller<AccessibilityController>.GetInstance().OnLoadCompleted += OnLoadCompleted;
    }

    void OnDestroy()
    {
        var accessibility = AccessibilityController.GetInstance();
        if (accessibility != null)
        {
            accessibility.OnFontSizeChanged -= Recalculate;
            accessibility.OnLoadCompleted -= OnLoadCompleted;
        }
    }

    #endregion

    #region Methods

    private void OnLoadCompleted(ILoader sender)
    {
        Recalculate(AccessibilityController.GetInstance().FontSizeUnitsWithFactorIncrement);
    }

    private void Recalculate(int units)
    {
        if (text.resizeTextForBestFit)
            text.resizeTextMaxSize = defaultFontSize + units;

        text.fontSize = defaultFontSize + units;

        // Example: baseline 14 and units 2 give 16; on mobile outside the editor logic, a
        // multiplier of 2 makes it 32, while the best-fit maximum stays 16.
        if (EditorAppLogic.GetInstance() == null && AppLogic.GetInstance().IsMobilePlatform)
        {
            text.fontSize = Mathf.RoundToInt(text.fontSize * fontMultiplier);
        }
    }

    #endregion
}
