// Stand-in for the Unity engine's uGUI LayoutUtility (not the real engine): the min/preferred/flexible size
// of a RectTransform from its enabled ILayoutElement components (highest layoutPriority wins, largest value
// among equals); with none, all three are 0.
using System;
using System.Collections.Generic;

namespace UnityEngine.UI
{
    public static class LayoutUtility
    {
        internal static List<ILayoutElement> Elements(RectTransform rect)
        {
            List<ILayoutElement> list = new List<ILayoutElement>();
            foreach (Component c in rect.GetComponents<Component>())
            {
                if (c is ILayoutElement e && (!(c is Behaviour b) || b.isActiveAndEnabled)) list.Add(e);
            }
            return list;
        }

        public static float GetLayoutProperty(RectTransform rect, Func<ILayoutElement, float> property, float defaultValue)
        {
            if (rect == null) return 0;
            float value = defaultValue;
            int priority = int.MinValue;
            foreach (ILayoutElement e in Elements(rect))
            {
                float v = property(e);
                if (v < 0) continue;
                if (e.layoutPriority > priority)
                {
                    priority = e.layoutPriority;
                    value = v;
                }
                else if (e.layoutPriority == priority && v > value)
                {
                    value = v;
                }
            }
            return value;
        }

        public static float GetMinSize(RectTransform rect, int axis) => axis == 0 ? GetMinWidth(rect) : GetMinHeight(rect);
        public static float GetPreferredSize(RectTransform rect, int axis) => axis == 0 ? GetPreferredWidth(rect) : GetPreferredHeight(rect);
        public static float GetFlexibleSize(RectTransform rect, int axis) => axis == 0 ? GetFlexibleWidth(rect) : GetFlexibleHeight(rect);

        public static float GetMinWidth(RectTransform rect) => GetLayoutProperty(rect, e => e.minWidth, 0);
        public static float GetMinHeight(RectTransform rect) => GetLayoutProperty(rect, e => e.minHeight, 0);
        public static float GetFlexibleWidth(RectTransform rect) => GetLayoutProperty(rect, e => e.flexibleWidth, 0);
        public static float GetFlexibleHeight(RectTransform rect) => GetLayoutProperty(rect, e => e.flexibleHeight, 0);

        public static float GetPreferredWidth(RectTransform rect)
        {
            return Mathf.Max(GetMinWidth(rect), GetLayoutProperty(rect, e => e.preferredWidth, 0));
        }

        public static float GetPreferredHeight(RectTransform rect)
        {
            return Mathf.Max(GetMinHeight(rect), GetLayoutProperty(rect, e => e.preferredHeight, 0));
        }
    }
}
