// Stand-in for the Unity engine's uGUI ScrollRect (not the real engine): moves the content inside the
// viewport by normalized position (0 = bottom/left, 1 = top/right), kept in step with its scrollbars, and
// on scroll-wheel events. No inertia or elastic movement.
using System;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public class ScrollRect : UIBehaviour, IScrollHandler
    {
        [Serializable]
        public class ScrollRectEvent : UnityEvent<Vector2> { }

        [SerializeField] private RectTransform m_Content;
        [SerializeField] private RectTransform m_Viewport;
        [SerializeField] private bool m_Horizontal = true;
        [SerializeField] private bool m_Vertical = true;
        [SerializeField] private float m_ScrollSensitivity = 1f;
        [SerializeField] private Scrollbar m_HorizontalScrollbar;
        [SerializeField] private Scrollbar m_VerticalScrollbar;
        [SerializeField] private ScrollRectEvent m_OnValueChanged = new ScrollRectEvent();

        public RectTransform content { get => m_Content; set => m_Content = value; }
        public RectTransform viewport { get => m_Viewport; set => m_Viewport = value; }
        public bool horizontal { get => m_Horizontal; set => m_Horizontal = value; }
        public bool vertical { get => m_Vertical; set => m_Vertical = value; }
        public float scrollSensitivity { get => m_ScrollSensitivity; set => m_ScrollSensitivity = value; }
        public Vector2 velocity { get; set; }
        public ScrollRectEvent onValueChanged { get => m_OnValueChanged; set => m_OnValueChanged = value; }

        public Scrollbar horizontalScrollbar
        {
            get => m_HorizontalScrollbar;
            set { Unhook(); m_HorizontalScrollbar = value; Hook(); }
        }

        public Scrollbar verticalScrollbar
        {
            get => m_VerticalScrollbar;
            set { Unhook(); m_VerticalScrollbar = value; Hook(); }
        }

        private RectTransform viewRect => m_Viewport != null ? m_Viewport : (RectTransform)transform;

        protected override void OnEnable()
        {
            base.OnEnable();
            Hook();
        }

        protected override void OnDisable()
        {
            Unhook();
            base.OnDisable();
        }

        private void Hook()
        {
            if (!isActiveAndEnabled) return;
            Unhook();
            // Unity adds each scrollbar listener only while its axis is scrollable (horizontal or
            // vertical on); here any scrollbar that is set is hooked.
            if (m_HorizontalScrollbar != null) m_HorizontalScrollbar.onValueChanged.AddListener(SetHorizontalNormalizedPosition);
            if (m_VerticalScrollbar != null) m_VerticalScrollbar.onValueChanged.AddListener(SetVerticalNormalizedPosition);
            UpdateScrollbars();
        }

        private void Unhook()
        {
            if (m_HorizontalScrollbar != null) m_HorizontalScrollbar.onValueChanged.RemoveListener(SetHorizontalNormalizedPosition);
            if (m_VerticalScrollbar != null) m_VerticalScrollbar.onValueChanged.RemoveListener(SetVerticalNormalizedPosition);
        }

        // Keeps the scrollbars on the content's position and size, as the engine does each frame.
        protected virtual void LateUpdate() => UpdateScrollbars();

        private void UpdateScrollbars()
        {
            if (m_Content == null) return;
            if (m_HorizontalScrollbar != null) Sync(m_HorizontalScrollbar, 0);
            if (m_VerticalScrollbar != null) Sync(m_VerticalScrollbar, 1);
        }

        private void Sync(Scrollbar bar, int axis)
        {
            Extent(axis, out _, out float contentSize, out _, out float viewSize);
            bar.size = contentSize > 0 ? Mathf.Clamp01(viewSize / contentSize) : 1;
            bar.SetValueWithoutNotify(GetNormalized(axis));
        }

        // Content and view extent along an axis, in world units.
        private void Extent(int axis, out float contentMin, out float contentSize, out float viewMin, out float viewSize)
        {
            Vector3[] c = new Vector3[4];
            m_Content.GetWorldCorners(c);
            contentMin = Mathf.Min(c[0][axis], c[2][axis]);
            contentSize = Mathf.Abs(c[2][axis] - c[0][axis]);
            viewRect.GetWorldCorners(c);
            viewMin = Mathf.Min(c[0][axis], c[2][axis]);
            viewSize = Mathf.Abs(c[2][axis] - c[0][axis]);
        }

        private float Hidden(int axis)
        {
            Extent(axis, out _, out float contentSize, out _, out float viewSize);
            return contentSize - viewSize;
        }

        private float GetNormalized(int axis)
        {
            if (m_Content == null) return 0;
            Extent(axis, out float contentMin, out float contentSize, out float viewMin, out float viewSize);
            float hidden = contentSize - viewSize;
            if (hidden <= 0) return viewMin > contentMin ? 1 : 0;
            return (viewMin - contentMin) / hidden;
        }

        private void SetNormalized(float value, int axis)
        {
            if (m_Content == null) return;
            Extent(axis, out float contentMin, out float contentSize, out float viewMin, out float viewSize);
            float hidden = contentSize - viewSize;
            if (hidden <= 0) return;
            float offset = (viewMin - value * hidden) - contentMin;
            if (Mathf.Abs(offset) < 1e-4f) return;
            Vector3 p = m_Content.position;
            p[axis] += offset;
            m_Content.position = p;
            Changed();
        }

        private void Changed()
        {
            UpdateScrollbars();
            // Unity raises onValueChanged from LateUpdate once it sees the content or view move;
            // this stub raises it at once from each setter and never from LateUpdate.
            m_OnValueChanged.Invoke(normalizedPosition);
        }

        private void SetHorizontalNormalizedPosition(float value) => SetNormalized(value, 0);
        private void SetVerticalNormalizedPosition(float value) => SetNormalized(value, 1);

        public float horizontalNormalizedPosition { get => GetNormalized(0); set => SetNormalized(value, 0); }
        public float verticalNormalizedPosition { get => GetNormalized(1); set => SetNormalized(value, 1); }

        public Vector2 normalizedPosition
        {
            get => new Vector2(GetNormalized(0), GetNormalized(1));
            set { SetNormalized(value.x, 0); SetNormalized(value.y, 1); }
        }

        public void StopMovement() => velocity = Vector2.zero;

        // Wheel up (positive y) shows content further up; a one-axis scroll rect takes the larger delta.
        public virtual void OnScroll(PointerEventData data)
        {
            if (!IsActive() || m_Content == null) return;
            Vector2 delta = data.scrollDelta;
            delta.y *= -1;
            if (m_Vertical && !m_Horizontal)
            {
                if (Mathf.Abs(delta.x) > Mathf.Abs(delta.y)) delta.y = delta.x;
                delta.x = 0;
            }
            if (m_Horizontal && !m_Vertical)
            {
                if (Mathf.Abs(delta.y) > Mathf.Abs(delta.x)) delta.x = delta.y;
                delta.y = 0;
            }
            Vector2 n = normalizedPosition;
            for (int axis = 0; axis < 2; axis++)
            {
                float hidden = Hidden(axis);
                // Unity adds delta times sensitivity to the content's anchoredPosition and clamps
                // only with Clamped movement; here the normalized result is always clamped to
                // 0..1, and with horizontal and vertical both off both axes still scroll, where
                // Unity moves neither.
                if (hidden > 0 && delta[axis] != 0) n[axis] = Mathf.Clamp01(n[axis] - delta[axis] * m_ScrollSensitivity / hidden);
            }
            normalizedPosition = n;
        }
    }
}
