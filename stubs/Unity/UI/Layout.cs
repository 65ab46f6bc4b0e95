// Stands in for UnityEngine.UI's layout types: LayoutElement, the layout groups, GridLayoutGroup, ContentSizeFitter,
// AspectRatioFitter, LayoutRebuilder and CanvasScaler. They keep their settings; only a forced rebuild lays a rect out.
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    [RequireComponent(typeof(RectTransform))]
    public class LayoutElement : UIBehaviour
    {
        public float minHeight { get; set; } = -1f;
        public float preferredWidth { get; set; } = -1f;
        public float preferredHeight { get; set; } = -1f;
        public float flexibleWidth { get; set; } = -1f;
        public float flexibleHeight { get; set; } = -1f;
    }

    [RequireComponent(typeof(RectTransform))]
    public abstract class LayoutGroup : UIBehaviour
    {
        public RectOffset padding { get; set; } = new RectOffset(0, 0, 0, 0);
        public float preferredWidth { get { return Preferred(false); } }
        public float preferredHeight { get { return Preferred(true); } }

        // Padding plus the active children's sizes (a LayoutElement's preferred size where set, else the child's own),
        // stacked with spacing along a vertical group's axis and the largest one across it.
        float Preferred(bool vertical)
        {
            bool stack = vertical && this is VerticalLayoutGroup;
            float size = 0f;
            int count = 0;
            for (int i = 0; i < transform.childCount; i++)
            {
                Transform child = transform.GetChild(i);
                if (!child.gameObject.activeSelf) continue;
                LayoutElement element = child.GetComponent<LayoutElement>();
                float p = element == null ? -1f : vertical ? element.preferredHeight : element.preferredWidth;
                if (p < 0f) p = child is RectTransform r ? (vertical ? r.sizeDelta.y : r.sizeDelta.x) : 0f;
                size = stack ? size + p : Mathf.Max(size, p);
                count++;
            }
            if (stack && count > 1) size += ((HorizontalOrVerticalLayoutGroup)this).spacing * (count - 1);
            return size + (vertical ? padding.top + padding.bottom : padding.left + padding.right);
        }
    }

    public abstract class HorizontalOrVerticalLayoutGroup : LayoutGroup
    {
        public float spacing { get; set; }
    }

    public class VerticalLayoutGroup : HorizontalOrVerticalLayoutGroup { }

    public class GridLayoutGroup : LayoutGroup
    {
        int columns = 2;
        public Vector2 cellSize { get; set; } = new Vector2(100f, 100f);
        public int constraintCount { get { return columns; } set { columns = Mathf.Max(1, value); } }
    }

    [RequireComponent(typeof(RectTransform))]
    public class ContentSizeFitter : UIBehaviour { }

    [RequireComponent(typeof(RectTransform))]
    public class AspectRatioFitter : UIBehaviour
    {
        public float aspectRatio { get; set; } = 1f;
    }

    public static class LayoutRebuilder
    {
        // Lays out the rect as its vertical layout group does: an enabled ContentSizeFitter beside the group first sizes
        // the rect's height to the group's preferred height; then its active children, each keeping its size, follow one
        // another from the top with the spacing between, aligned to the upper left inside the padding. Only the rect
        // itself: the children's own groups are not laid out.
        public static void ForceRebuildLayoutImmediate(RectTransform layoutRoot)
        {
            VerticalLayoutGroup group = layoutRoot.GetComponent<VerticalLayoutGroup>();
            if (group == null || !group.enabled) return;
            ContentSizeFitter fitter = layoutRoot.GetComponent<ContentSizeFitter>();
            if (fitter != null && fitter.enabled)
                layoutRoot.sizeDelta += new Vector2(0f, group.preferredHeight - layoutRoot.rect.height);
            Rect area = layoutRoot.rect;
            float top = group.padding.top;
            for (int i = 0; i < layoutRoot.childCount; i++)
            {
                if (!(layoutRoot.GetChild(i) is RectTransform child) || !child.gameObject.activeSelf) continue;
                Rect r = child.rect;
                child.localPosition = new Vector3(area.xMin + group.padding.left + child.pivot.x * r.width,
                    area.yMax - top - (1f - child.pivot.y) * r.height, child.localPosition.z);
                top += r.height + group.spacing;
            }
        }
    }

    [RequireComponent(typeof(Canvas))]
    public class CanvasScaler : UIBehaviour
    {
        public Vector2 referenceResolution { get; set; } = new Vector2(800f, 600f);
    }
}
