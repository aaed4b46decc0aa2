// Stand-in for the Unity engine's uGUI LayoutGroup (not the real engine): base of the layout groups, with
// padding, child alignment, the active children it lays out (rectChildren) and the helpers that place
// them. LayoutRebuilder runs the four layout calls.
using System;
using System.Collections.Generic;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public abstract class LayoutGroup : UIBehaviour, ILayoutElement, ILayoutGroup
    {
        [SerializeField] protected RectOffset m_Padding = new RectOffset();
        [SerializeField] protected TextAnchor m_ChildAlignment = TextAnchor.UpperLeft;

        public RectOffset padding { get => m_Padding; set { m_Padding = value; SetDirty(); } }
        public TextAnchor childAlignment { get => m_ChildAlignment; set { m_ChildAlignment = value; SetDirty(); } }

        protected RectTransform rectTransform => transform as RectTransform;

        [NonSerialized] private readonly List<RectTransform> m_RectChildren = new List<RectTransform>();
        protected List<RectTransform> rectChildren => m_RectChildren;

        private Vector2 m_TotalMinSize;
        private Vector2 m_TotalPreferredSize;
        private Vector2 m_TotalFlexibleSize;

        public virtual float minWidth => GetTotalMinSize(0);
        public virtual float preferredWidth => GetTotalPreferredSize(0);
        public virtual float flexibleWidth => GetTotalFlexibleSize(0);
        public virtual float minHeight => GetTotalMinSize(1);
        public virtual float preferredHeight => GetTotalPreferredSize(1);
        public virtual float flexibleHeight => GetTotalFlexibleSize(1);
        public virtual int layoutPriority => 0;

        // Collects the active children that do not ignore layout.
        public virtual void CalculateLayoutInputHorizontal()
        {
            m_RectChildren.Clear();
            for (int i = 0; i < rectTransform.childCount; i++)
            {
                Transform child = rectTransform.GetChild(i);
                if (!(child is RectTransform rect) || !child.gameObject.activeInHierarchy) continue;
                bool ignored = false;
                foreach (Component c in child.GetComponents<Component>())
                {
                    // Here a child is left out when any enabled ignorer asks for it; Unity keeps a
                    // child as soon as one ignorer does not ignore layout, and does not check
                    // whether the ignorer is enabled.
                    if (c is ILayoutIgnorer ig && (!(c is Behaviour b) || b.isActiveAndEnabled) && ig.ignoreLayout) ignored = true;
                }
                if (!ignored) m_RectChildren.Add(rect);
            }
        }

        public abstract void CalculateLayoutInputVertical();
        public abstract void SetLayoutHorizontal();
        public abstract void SetLayoutVertical();

        protected float GetTotalMinSize(int axis) => m_TotalMinSize[axis];
        protected float GetTotalPreferredSize(int axis) => m_TotalPreferredSize[axis];
        protected float GetTotalFlexibleSize(int axis) => m_TotalFlexibleSize[axis];

        protected void SetLayoutInputForAxis(float totalMin, float totalPreferred, float totalFlexible, int axis)
        {
            m_TotalMinSize[axis] = totalMin;
            m_TotalPreferredSize[axis] = totalPreferred;
            m_TotalFlexibleSize[axis] = totalFlexible;
        }

        // 0 = left/top, 0.5 = centre, 1 = right/bottom.
        protected float GetAlignmentOnAxis(int axis)
        {
            int a = (int)m_ChildAlignment;
            return axis == 0 ? (a % 3) * 0.5f : (a / 3) * 0.5f;
        }

        // Where a block of the given size starts inside the padding, by the child alignment.
        protected float GetStartOffset(int axis, float requiredSpaceWithoutPadding)
        {
            float required = requiredSpaceWithoutPadding + (axis == 0 ? m_Padding.horizontal : m_Padding.vertical);
            float available = rectTransform.rect.size[axis];
            float surplus = available - required;
            return (axis == 0 ? m_Padding.left : m_Padding.top) + surplus * GetAlignmentOnAxis(axis);
        }

        // Places a child at a distance pos from the parent's left (axis 0) or top (axis 1) edge, keeping its size.
        protected void SetChildAlongAxis(RectTransform rect, int axis, float pos)
        {
            if (rect == null) return;
            AnchorTopLeft(rect, axis);
            SetPosition(rect, axis, pos, rect.sizeDelta[axis]);
        }

        // Same, and gives the child that size along the axis.
        protected void SetChildAlongAxis(RectTransform rect, int axis, float pos, float size)
        {
            if (rect == null) return;
            AnchorTopLeft(rect, axis);
            Vector2 sizeDelta = rect.sizeDelta;
            sizeDelta[axis] = size;
            rect.sizeDelta = sizeDelta;
            SetPosition(rect, axis, pos, size);
        }

        /// <summary>
        /// Unity sets anchorMin and anchorMax to the top-left corner on both axes at once and
        /// leaves sizeDelta alone, so a stretched child changes size; this stub moves only the
        /// given axis's anchors and rewrites sizeDelta to keep the current size.
        /// </summary>
        private static void AnchorTopLeft(RectTransform rect, int axis)
        {
            float anchor = axis == 0 ? 0 : 1;
            Vector2 min = rect.anchorMin;
            Vector2 max = rect.anchorMax;
            if (min[axis] == anchor && max[axis] == anchor) return;
            // Keeps the current size when the anchors collapse.
            float size = rect.rect.size[axis];
            min[axis] = anchor;
            max[axis] = anchor;
            rect.anchorMin = min;
            rect.anchorMax = max;
            Vector2 sizeDelta = rect.sizeDelta;
            sizeDelta[axis] = size;
            rect.sizeDelta = sizeDelta;
        }

        private static void SetPosition(RectTransform rect, int axis, float pos, float size)
        {
            Vector2 p = rect.anchoredPosition;
            p[axis] = axis == 0 ? pos + size * rect.pivot.x : -pos - size * (1 - rect.pivot.y);
            rect.anchoredPosition = p;
        }

        protected override void OnEnable()
        {
            base.OnEnable();
            SetDirty();
        }

        protected override void OnDisable()
        {
            LayoutRebuilder.MarkLayoutForRebuild(rectTransform);
            base.OnDisable();
        }

        protected override void OnRectTransformDimensionsChange()
        {
            // Unity marks the layout dirty here only when this group is a layout root; this stub
            // always does.
            base.OnRectTransformDimensionsChange();
            SetDirty();
        }

        protected override void OnTransformChildrenChanged()
        {
            base.OnTransformChildrenChanged();
            SetDirty();
        }

        protected void SetDirty()
        {
            if (IsActive()) LayoutRebuilder.MarkLayoutForRebuild(rectTransform);
        }
    }
}
