/*
 * Editor hotspot view in which only the main target shows and is resized. The line, the end and
 * the additional graphics are made fully transparent. Line and end also stop taking raycasts and
 * are removed from the graphics that get toggled.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class UIEditorManHotspot : UIHotspot<EditorHotspotData>
{        
    [SerializeField]
    private Graphic[] additionalGraphics;

    protected override Graphic ResizableTarget
    {
        get
        {
            return target;
        }
    }

    protected override void Awake()
    {
        base.Awake();

        line.raycastTarget = false;
        end.raycastTarget = false;

        RemoveToggleableGraphic(line);
        RemoveToggleableGraphic(end);
        line.ChangeAlpha(0);
        end.ChangeAlpha(0);

        additionalGraphics.ForEach(g => g.ChangeAlpha(0));
    }           
}
