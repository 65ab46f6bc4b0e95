/*
 * Animates a set of graphics in a staggered color pulse that repeats without end. Awake builds the
 * looping DOTween sequence once; it plays while the object is enabled and rewinds when the object
 * is disabled.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class UILoadingIndicator : MonoBehaviour
{
    [SerializeField]
    private Graphic[] icons;
    [SerializeField]
    private Color startColor;
    [SerializeField]
    private Color endColor;
    [SerializeField]
    private float animTime;
    
    private Sequence sequence;
    
    private void Awake()
    {
        sequence = DOTween.Sequence();
        sequence.SetLoops(-1);
        
        float animDuration = 0f;
        
        foreach (var icon in icons)
        {
            icon.color = endColor;
            // Each icon's pulse starts half an animTime after the previous one. With animTime 1
            // and three icons, the callbacks fire at 0.5, 1.0 and 1.5.
            animDuration += animTime * 0.5f;
            sequence.InsertCallback(animDuration, () => { icon.color = startColor; icon.DOColor(endColor, animTime).SetEase(Ease.Linear); });
        }
    }
    
    private void OnEnable()
    {
        sequence.Play();
    }
    
    private void OnDisable()
    {
        sequence.Rewind();
    }
}
