/*
 * Expands and collapses one accordion row by resizing its LayoutElement to the header alone or to
 * header plus content. Start finds the parent Accordion and registers with it, and until then
 * toggle changes are ignored. After that, toggle changes and font size changes each lead to
 * Refresh, which measures, swaps the icon, applies the size (instantly or tweened) and raises
 * OnLayoutChanged. Enabling or disabling the object always resets the row to closed.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

[RequireComponent(typeof(LayoutElement))]
public class AccordionElement : MonoBehaviour
{
    #region Attributes

    [SerializeField]
    private Toggle toggle;
    [SerializeField]
    private Image icon;
    [SerializeField]
    private LayoutGroup header;
    [SerializeField]
    private LayoutGroup content;

    /// <summary>
    /// Null until Start runs; Refresh reads its sprites and AnimTime, so it must not run before
    /// then.
    /// </summary>
    private Accordion accordion;
    private LayoutElement layoutElement;

    #endregion

    #region Events

    public event LayoutHandler OnLayoutChanged;
    
    #endregion

    #region Properties

    public Toggle Toggle
    {
        get { return toggle; }
        set { toggle = value; }
    }

    public Image Icon
    {
        get { return icon; }
        set { icon = value; }
    }

    public LayoutGroup Header
    {
        get { return header; }
        set { header = value; }
    }

    public LayoutGroup Content
    {
        get { return content; }
        set { content = value; }
    }

    public Accordion Accordion
    {
        get { return accordion; }
    }

    public bool IsOn
    {
        get { return toggle.isOn; }
        set { toggle.isOn = value; }
    }

    #endregion

    #region Unity Methods

    private void Awake()
    {
        // Subscribe toggle events. A change before Start has found the accordion (the collapse in
        // a first OnEnable) has nothing to lay out against yet.
        toggle.onValueChanged.AddListener(value =>
        {
            if (accordion)
                Refresh();
        });

        // Obtain layout element
        layoutElement = GetComponent<LayoutElement>();
    }

    private void Start()
    {
        // Obtain accordion
        accordion = GetComponentInParent<Accordion>();
        // GetComponentInParent returns null when no Accordion is above this object, and this call
        // would then throw.
        accordion.Add(this);

        // Subscribe changes in font size to layout update
        AccessibilityController.GetInstance().OnFontSizeChanged += AccordionElement_OnFontSizeChanged;
    }

    /// <summary>
    /// The unity null check skips removal if Start never ran or the accordion was already
    /// destroyed.
    /// </summary>
    private void OnDestroy()
    {
        if (accordion)
            accordion.Remove(this);

        var accessibility = AccessibilityController.GetInstance();
        if (accessibility != null)
            accessibility.OnFontSizeChanged -= AccordionElement_OnFontSizeChanged;
    }

    private void AccordionElement_OnFontSizeChanged(int units)
    {
        // Request update next frame
        this.InvokeAfterFrames(() => Refresh(), 2);
    }

    #endregion

    #region Public Methods

    /// <summary>
    /// The forced rebuild runs first so header and content report current preferred sizes; without
    /// it the sizes could lag one layout pass behind new text or children.
    /// </summary>
    public void Refresh()
    {
        // Rebuild layout
        LayoutRebuilder.ForceRebuildLayoutImmediate(GetComponent<RectTransform>());

        // Set proper icon
        icon.sprite = toggle.isOn ? accordion.OffSprite : accordion.OnSprite;
        icon.SetNativeSize();

        // Obtain size
        float x, y;
        // Example: header 300x40 and content 280x200 give an open size of (300, 240) and a closed
        // size of (300, 40).
        if (toggle.isOn)
        {
            x = Mathf.Max(header.preferredWidth, content.preferredWidth);
            y = header.preferredHeight + content.preferredHeight;
        }
        else
        {
            x = header.preferredWidth;
            y = header.preferredHeight;
        }
        Vector2 newSize = new Vector2(x, y);

        // Change size
        if (Mathf.Approximately(accordion.AnimTime, 0))
        {
            // Set directly
            layoutElement.preferredWidth = newSize.x;
            layoutElement.preferredHeight = newSize.y;
        }
        else
        {
            // Animate
            layoutElement.DOPreferredSize(newSize, accordion.AnimTime);
        }

        // Call layout events
        if (OnLayoutChanged != null) OnLayoutChanged(this, newSize);
    }

    #endregion

    #region Unity Events

    private void OnEnable()
    {
        // Toggle only raises onValueChanged when the value actually changes, so an already closed
        // row is not refreshed here.
        IsOn = false;
    }

    private void OnDisable()
    {
        IsOn = false;
    }
    
    #endregion

    #region Delegates

    /// <summary>
    /// The size argument is the target size computed in Refresh.
    /// </summary>
    public delegate void LayoutHandler(AccordionElement sender, Vector2 size);
    
    #endregion
}
