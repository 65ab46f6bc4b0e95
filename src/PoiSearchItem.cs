using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// One search result: the POI's title in the current culture. A click closes the search and opens
/// the POI's panorama and card.
/// </summary>
public class PoiSearchItem : UIListItem
{
    [SerializeField]
    private Text titleLabel;
    [SerializeField]
    private Button button;

    private PoiData data;
    private VerticalLayoutGroup layoutGroup;
    private int defaultTop;
    private int defaultBottom;

    /// <summary>
    /// The first row drops its top padding.
    /// </summary>
    public bool Top { set { layoutGroup.padding.top = value ? 0 : defaultTop; } }

    /// <summary>
    /// The last row drops its bottom padding.
    /// </summary>
    public bool Bottom { set { layoutGroup.padding.bottom = value ? 0 : defaultBottom; } }

    private void Awake()
    {
        layoutGroup = GetComponent<VerticalLayoutGroup>();
        defaultTop = layoutGroup.padding.top;
        defaultBottom = layoutGroup.padding.bottom;

        button.onClick.AddListener(() =>
        {
            var poi = data;
            InterfaceManager.GetInstance().GetScreen<UISearch>().Hide();
            AppLogic.Instance.GoTo(poi);
        });
    }

    public void SetData(PoiData data)
    {
        this.data = data;
        titleLabel.text = data.SafeTitle[LocaleManager.GetInstance().CurrentCulture];
    }
}
