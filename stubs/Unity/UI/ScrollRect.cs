// Stands in for UnityEngine.UI.ScrollRect and CanvasUpdate. Dragging and the wheel move the content (with no
// bounds: layout is not computed, so sizes are the RectTransforms' own), a drag leaves inertia, and the normalized
// positions and scrollbars follow the content's position against the viewport (content anchored top-left).
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public enum CanvasUpdate { Prelayout, Layout, PostLayout, PreRender, LatePreRender, MaxUpdateValue }

    [RequireComponent(typeof(RectTransform))]
    public class ScrollRect : UIBehaviour, IBeginDragHandler, IDragHandler, IEndDragHandler, IScrollHandler
    {
        Scrollbar hBar, vBar;
        bool dragging, updatingBars;
        Vector2 pointerStart, contentStart, prevPosition;
        float storedX, storedY = 1f; // the normalized position while the content can't move on that axis

        public RectTransform content { get; set; }
        public RectTransform viewport { get; set; }
        public bool horizontal { get; set; } = true;
        public bool vertical { get; set; } = true;
        public bool inertia { get; set; } = true;
        public float decelerationRate { get; set; } = 0.135f;
        public float scrollSensitivity { get; set; } = 1f;
        public Vector2 velocity { get; set; }

        public Scrollbar horizontalScrollbar
        {
            get { return hBar; }
            set { Listen(hBar, SetHorizontal, false); hBar = value; Listen(hBar, SetHorizontal, IsActive()); }
        }

        public Scrollbar verticalScrollbar
        {
            get { return vBar; }
            set { Listen(vBar, SetVertical, false); vBar = value; Listen(vBar, SetVertical, IsActive()); }
        }

        RectTransform View { get { return viewport != null ? viewport : transform as RectTransform; } }

        // How far the content can move on each axis: its size less the view's.
        Vector2 Range()
        {
            Vector2 c = content.rect.size, v = View.rect.size;
            return new Vector2(c.x - v.x, c.y - v.y);
        }

        // 0 with the content's left edge at the view's, 1 scrolled fully right.
        public float horizontalNormalizedPosition
        {
            get { float r = content == null ? 0f : Range().x; return r > 0f ? -content.anchoredPosition.x / r : storedX; }
            set
            {
                storedX = value;
                float r = content == null ? 0f : Range().x;
                if (r > 0f) SetContentAnchoredPosition(new Vector2(-value * r, content.anchoredPosition.y));
            }
        }

        // 1 with the content's top at the view's top, 0 scrolled to the bottom.
        public float verticalNormalizedPosition
        {
            get { float r = content == null ? 0f : Range().y; return r > 0f ? 1f - content.anchoredPosition.y / r : storedY; }
            set
            {
                storedY = value;
                float r = content == null ? 0f : Range().y;
                if (r > 0f) SetContentAnchoredPosition(new Vector2(content.anchoredPosition.x, (1f - value) * r));
            }
        }

        static void Listen(Scrollbar bar, UnityAction<float> call, bool on)
        {
            if (bar == null) return;
            bar.onValueChanged.RemoveListener(call);
            if (on) bar.onValueChanged.AddListener(call);
        }

        void SetHorizontal(float value) { if (!updatingBars) horizontalNormalizedPosition = value; }
        void SetVertical(float value) { if (!updatingBars) verticalNormalizedPosition = value; }

        protected override void OnEnable()
        {
            base.OnEnable();
            Listen(hBar, SetHorizontal, true);
            Listen(vBar, SetVertical, true);
        }

        protected override void OnDisable()
        {
            Listen(hBar, SetHorizontal, false);
            Listen(vBar, SetVertical, false);
            dragging = false;
            velocity = Vector2.zero;
            base.OnDisable();
        }

        // Moves the content on the axes this ScrollRect scrolls.
        protected virtual void SetContentAnchoredPosition(Vector2 position)
        {
            Vector2 current = content.anchoredPosition;
            content.anchoredPosition = new Vector2(horizontal ? position.x : current.x, vertical ? position.y : current.y);
        }

        public virtual void OnBeginDrag(PointerEventData eventData)
        {
            if (!IsActive() || content == null) return;
            pointerStart = eventData.position;
            contentStart = content.anchoredPosition;
            dragging = true;
        }

        public virtual void OnDrag(PointerEventData eventData)
        {
            if (!dragging || !IsActive() || content == null) return;
            SetContentAnchoredPosition(contentStart + (eventData.position - pointerStart));
        }

        public virtual void OnEndDrag(PointerEventData eventData) { dragging = false; }

        // The wheel moves the content down when turned up; a single-axis ScrollRect takes either wheel axis.
        public virtual void OnScroll(PointerEventData data)
        {
            if (!IsActive() || content == null) return;
            Vector2 d = new Vector2(data.scrollDelta.x, -data.scrollDelta.y);
            if (vertical && !horizontal) d = new Vector2(0f, Mathf.Abs(d.x) > Mathf.Abs(d.y) ? d.x : d.y);
            if (horizontal && !vertical) d = new Vector2(Mathf.Abs(d.y) > Mathf.Abs(d.x) ? d.y : d.x, 0f);
            SetContentAnchoredPosition(content.anchoredPosition + d * scrollSensitivity);
        }

        // After a layout pass the current position is the reference for velocity, so a shift made by code is not
        // taken for movement.
        public virtual void Rebuild(CanvasUpdate executing)
        {
            if (executing != CanvasUpdate.PostLayout || content == null) return;
            UpdateScrollbars();
            prevPosition = content.anchoredPosition;
        }

        // Velocity follows the dragged content; after the drag it decays by decelerationRate per second.
        protected virtual void LateUpdate()
        {
            if (content == null) return;
            float dt = Time.deltaTime;
            Vector2 position = content.anchoredPosition;
            if (dragging && dt > 0f)
                velocity = velocity + ((position - prevPosition) / dt - velocity) * Mathf.Clamp01(dt * 10f);
            else if (!dragging && (velocity.x != 0f || velocity.y != 0f))
            {
                velocity = inertia ? velocity * Mathf.Pow(decelerationRate, dt) : Vector2.zero;
                if (Mathf.Abs(velocity.x) < 1f && Mathf.Abs(velocity.y) < 1f) velocity = Vector2.zero;
                SetContentAnchoredPosition(position + velocity * dt);
            }
            prevPosition = content.anchoredPosition;
            UpdateScrollbars();
        }

        void UpdateScrollbars()
        {
            if (hBar == null && vBar == null) return;
            Vector2 c = content.rect.size, v = View.rect.size;
            updatingBars = true;
            if (hBar != null)
            {
                if (c.x > 0f) hBar.size = Mathf.Clamp01(v.x / c.x);
                hBar.value = horizontalNormalizedPosition;
            }
            if (vBar != null)
            {
                if (c.y > 0f) vBar.size = Mathf.Clamp01(v.y / c.y);
                vBar.value = verticalNormalizedPosition;
            }
            updatingBars = false;
        }
    }
}
