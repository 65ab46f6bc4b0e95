using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Make hotspots responsive to different scenarios.
/// </summary>
public class UIHotspotCardResponsive : UIHostspotCardSubmodule
{
    /// <summary>
    /// Left part of the Card.
    /// </summary>
    [SerializeField]
    private GameObject leftPart;
    /// <summary>
    /// Default values are captured in Awake so Recalculate can restore them once text returns.
    /// </summary>
    private LayoutGroup layoutGroup;
    private int defaultLeftPadding;
    private Transform leftPartDefaultParent;

    /// <summary>
    /// Right part of the card.
    /// </summary>
    [SerializeField]
    private GameObject rightPart;
    private LayoutElement rightPartLayoutElement;
    private float rightPartLayoutDefaultWidth;
    private float rightPartLayoutDefaultFlexibleWidth;

    /// <summary>
    /// Footer of the right part.
    /// </summary>
    [SerializeField]
    private GameObject rightPartFooter;

    /// <summary>
    /// Wherether if the carousel is seen or not.
    /// </summary>
    [SerializeField]
    private GameObject carousel;
    private LayoutElement carouselLayout;
    private CanvasGroup carouselCanvasGroup;

    [SerializeField]
    private UIHotspotCardChangeSize hotspotCardSize;


    /* Mono Events */
    protected override void Awake()
    {
        base.Awake();
        layoutGroup = leftPart.GetComponent<VerticalLayoutGroup>();
        defaultLeftPadding = layoutGroup.padding.left;
        leftPartDefaultParent = leftPart.transform.parent;

        rightPartLayoutElement = rightPart.GetComponent<LayoutElement>();
        rightPartLayoutDefaultWidth = rightPartLayoutElement.preferredWidth;
        rightPartLayoutDefaultFlexibleWidth = rightPartLayoutElement.flexibleWidth;

        carouselLayout = carousel.GetComponent<LayoutElement>();
        carouselCanvasGroup = carousel.GetComponent<CanvasGroup>();
    }

    /// <summary>
    /// Recalculate responsiveness
    /// </summary>
    public void Recalculate()
    {
        // Reads card state, so it must run after the carousel is loaded.
        bool emptyCarousel = card.EmptyCarousel;
        rightPart.SetActive(!emptyCarousel);

        card.ScrollRect.gameObject.SetActive(!card.EmptyText);

        // A single item needs no thumbnail strip. The strip is kept active but collapsed,
        // invisible and ignoring input. A value of -1 leaves the LayoutElement size unset.
        carouselLayout.minHeight = card.SingleCarouselItem ? 0 : -1;
        carouselLayout.preferredHeight= card.SingleCarouselItem ? 0 : - 1;
        carouselCanvasGroup.alpha = card.SingleCarouselItem ? 0 : 1;
        carouselCanvasGroup.interactable = !card.SingleCarouselItem;
        carouselCanvasGroup.blocksRaycasts = !card.SingleCarouselItem;
        
        // The right footer is used only when there is no text.
        rightPartFooter.SetActive(card.EmptyText);
        bool phoneSize = AppLogic.GetInstance() != null && AppLogic.GetInstance().IsMobilePlatform;
        if (card.EmptyText && !emptyCarousel)
        {
            hotspotCardSize.SetContentSize(phoneSize, !card.EmptyText);
            rightPartLayoutElement.preferredWidth = -1;
            rightPartLayoutElement.flexibleWidth = 1;
            // With no text, the left part moves under the media, without left padding and
            // keeping its world position.
            leftPart.transform.SetParent(rightPartFooter.transform,true);
            leftPart.transform.SetAsLastSibling();
            layoutGroup.padding.left = 0;
        }
        else
        {
            // With text, or with neither text nor media (the right part is then hidden), the
            // default widths, parent, order and padding are restored.
            hotspotCardSize.SetContentSize(phoneSize, !card.EmptyText);
            rightPartLayoutElement.preferredWidth = rightPartLayoutDefaultWidth;
            rightPartLayoutElement.flexibleWidth = rightPartLayoutDefaultFlexibleWidth;
            leftPart.transform.SetParent(leftPartDefaultParent,true);
            leftPart.transform.SetAsFirstSibling();
            layoutGroup.padding.left = defaultLeftPadding;
        }
    }
}
