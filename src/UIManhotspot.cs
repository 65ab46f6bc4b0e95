/*
 * A hotspot view for HotspotData that keeps only the target clickable and fades toggled graphics
 * in or out. Visibility also depends on whether the current course allows the hotspot. The object
 * is named from the localized title and id, with a prefix when the hotspot is hidden.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class UIManhotspot : UIHotspot<HotspotData>
{
    private const float fadeAnimTime = 0.5f;
    
    [SerializeField]
    private Graphic[] additionalGraphics;
    [SerializeField]
    private float defaultUVHeight = -10f;

    protected override Graphic ResizableTarget { get { return target; } }
    /// <summary>
    /// The hotspot is visible only if the course allowed it in SetData and the base check also
    /// passes.
    /// </summary>
    protected override bool IsVisible { get { return isVisible && base.IsVisible; } }
    
    private RawImage rawImage;
    private float defaultLineSize;
    private bool isVisible;

    protected override void Awake()
    {
        base.Awake();
        
        rawImage = line as RawImage;
        // The line's height at Awake is the reference for the UV scaling in Recalculate.
        defaultLineSize = rawImage.rectTransform.sizeDelta.y;
        
        target.raycastTarget = true;
        line.raycastTarget = false;
        end.raycastTarget = false;
        
        // Line and end are taken out of the toggleable graphics and start at zero alpha, as do the
        // additional graphics.
        RemoveToggleableGraphic(line);
        RemoveToggleableGraphic(end);
        
        line.ChangeAlpha(0f);
        end.ChangeAlpha(0f);
        
        additionalGraphics.ForEach(g => { g.ChangeAlpha(0f); });
    }

    public override void SetData(HotspotData data)
    {
        base.SetData(data);
        
        name = string.Format("{0} ({1})",data.Data.SafeTitle[LocaleManager.GetInstance().CurrentCulture], data.Data.Id);
        // This is evaluated once per SetData, so a course change takes effect only when data is
        // set again.
        isVisible = AppLogic.GetInstance().CurrentCourse.CanBeVisible(data);

        if (!isVisible)
        {
            name = string.Format("(INVISIBLE) {0}", name);
        }
    }

    public override void UnsetData()
    {
        base.UnsetData();
        name = "Hotspot";
    }

    protected override void DoToggle(Graphic graphic, bool visible, bool fast)
    {
        // A running fade is killed first, so its OnComplete cannot turn raycasts back on after a
        // later hide.
        if (DOTween.IsTweening(graphic))
        {
            DOTween.Kill(graphic);
        }

        // On a hide, raycasts stop at once. On a slow fade-in they are turned back on only in
        // OnComplete, once the fade has finished.
        if (!visible)
        {
            graphic.raycastTarget = false;
        }

        if (fast)
        {
            graphic.ChangeAlpha(visible ? 1 : 0);
            graphic.raycastTarget = visible;
        }
        else
        {
            graphic.DOFade(visible ? 1 : 0, fadeAnimTime).OnComplete(() => { if (visible) { graphic.raycastTarget = true; } });
        }
    }

    protected override void Recalculate()
    {
        base.Recalculate();
        // The UV height follows the line's height relative to Awake. A line twice as tall gets 2 ×
        // defaultUVHeight, which is -20 with the default value.
        float height = (rawImage.rectTransform.sizeDelta.y / defaultLineSize) * defaultUVHeight;
        rawImage.uvRect = new Rect(rawImage.uvRect.x, rawImage.uvRect.y, rawImage.uvRect.width, height);
    }
}
