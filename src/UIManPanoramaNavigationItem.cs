/*
 * A panorama navigation item with a radial overlay fill that loops only while the direction is
 * Forward. Awake builds the sequence in a paused state. Each direction assignment rewinds it,
 * clears the fill, and replays it only for Forward.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class UIManPanoramaNavigationItem : UIPanoramaNavigationItem
{
    [SerializeField]
    private Image overlay;

    public override UIPanorama.NavigationDirection Direction
    {
        get { return base.Direction; }
        set
        {
            base.Direction = value;

            if (sequence.IsPlaying())
            {
                sequence.Rewind();
            }
            
            overlay.fillAmount = 0f;

            if (Direction == UIPanorama.NavigationDirection.Forward)
            {
                sequence.Play();
            }
        }
    }

    private Sequence sequence;

    protected override void Awake()
    {
        base.Awake();

        sequence = DOTween.Sequence();
        // One cycle fills over 1 s, holds for 0.5 s, clears the fill and waits 1 s, so each loop
        // takes 2.5 s.
        sequence.Append(overlay.DOFillAmount(1f,1f));
        sequence.AppendInterval(0.5f);
        sequence.AppendCallback(() => { overlay.fillAmount = 0f; });
        sequence.AppendInterval(1f);
        sequence.SetLoops(-1);
        sequence.Pause();
    }
}
