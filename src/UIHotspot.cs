using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Hotspot drawn as a target at Position, an end mark at EndPosition and a line from one to the
/// other. Position, EndPosition and Size write through to the data and redraw.
/// </summary>
public abstract class UIHotspot<T> : UIPanoramaItem<T> where T : class, IBasePanoramaItem, IHotspot
{
    // Variables

    [SerializeField]
    protected Graphic line;

    [SerializeField]
    protected Graphic end;

    // Properties

    public Graphic Target
    {
        get { return target; }
    }

    public Graphic End
    {
        get { return end; }
    }

    public override Vector3 Position
    {
        get { return Data.Position; }
        set
        {
            Data.Position = value;
            Recalculate();
        }
    }

    public Vector3 EndPosition
    {
        get { return Data.EndPosition; }
        set
        {
            Data.EndPosition = value;
            Recalculate();
        }
    }

    public int Size
    {
        get { return Data.Size; }
        set
        {
            Data.Size = value;
            Recalculate();
        }
    }

    // Methods

    protected override void Awake()
    {
        base.Awake();

        AddToggleableGraphic(line);
        AddToggleableGraphic(end);
    }

    protected override void Recalculate()
    {
        base.Recalculate();

        // The line and end mark are laid out only while the target is in view.
        if (ToScreenPoint(Position).z <= 0)
        {
            return;
        }

        // The line starts at the target and is as long as the way to the end mark, turned towards
        // it. An end behind the camera (or unset) folds back onto the target.
        Vector3 start = target.rectTransform.position;
        Vector3 point = ToScreenPoint(EndPosition);
        Vector3 finish = point.z > 0 ? new Vector3(point.x, point.y, start.z) : start;

        end.rectTransform.position = finish;

        Transform space = line.rectTransform.parent;
        Vector3 from = space.InverseTransformPoint(start);
        Vector3 way = space.InverseTransformPoint(finish) - from;

        line.rectTransform.localPosition = from;
        line.rectTransform.SetLocalRotationZ(-Mathf.Atan2(way.x, way.y) * Mathf.Rad2Deg);
        line.rectTransform.sizeDelta = new Vector2(line.rectTransform.sizeDelta.x, way.magnitude);
    }
}
