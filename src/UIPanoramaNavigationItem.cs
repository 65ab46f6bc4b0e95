/*
 * Marker that leads to the previous or next panorama. It carries its direction, moves by writing a
 * new position into its data, and on every recalculation rotates a child transform around Z by the
 * data's rotation.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIPanoramaNavigationItem : UIPanoramaItem<NavigationPositionData>
{
    // Variables

    [SerializeField]
    private UIPanorama.NavigationDirection direction;
    
    [SerializeField]
    private RectTransform rotationTarget;
    
    // Methods

    public virtual UIPanorama.NavigationDirection Direction
    {
        get { return direction; }
        set { direction = value; }
    }

    public override Vector3 Position
    {
        get { return Data.Position; }
        set
        {
            // The position is written through to the data and followed by Recalculate, so size and
            // rotation are updated along with the new position.
            Data.Position = value;
            Recalculate();
        }
    }

    protected override Graphic ResizableTarget
    {
        get { return target; }
    }

    protected override void Recalculate()
    {
        base.Recalculate();

        rotationTarget.SetLocalRotationZ(Data.Rotation);
    }
}
