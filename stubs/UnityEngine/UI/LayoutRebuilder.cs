// Stand-in for the Unity engine's uGUI LayoutRebuilder (not the real engine): ForceRebuildLayoutImmediate
// lays out a whole sub-tree (input sizes bottom-up, then placement top-down, horizontal then vertical);
// MarkLayoutForRebuild queues a layout root that is laid out at the end of the frame (as the engine does
// before drawing) or by Canvas.ForceUpdateCanvases.
using System;
using System.Collections.Generic;

namespace UnityEngine.UI
{
    public static class LayoutRebuilder
    {
        private static readonly List<RectTransform> s_Pending = new List<RectTransform>();

        static LayoutRebuilder()
        {
            EngineHost.OnReset += () => s_Pending.Clear();
            EngineHost.EndOfFrame += RebuildPending;
        }

        private static bool HasLayoutGroup(Transform t)
        {
            foreach (Component c in t.GetComponents<Component>())
            {
                if (c is ILayoutGroup && (!(c is Behaviour b) || b.isActiveAndEnabled)) return true;
            }
            return false;
        }

        public static void MarkLayoutForRebuild(RectTransform rect)
        {
            if (rect == null) return;
            RectTransform root = rect;
            while (root.parent is RectTransform parent && HasLayoutGroup(parent)) root = parent;
            // Unity drops the call when the root found is the rect itself and it has no enabled
            // layout controller; this stub queues it anyway.
            if (!s_Pending.Contains(root)) s_Pending.Add(root);
        }

        internal static void RebuildPending()
        {
            List<RectTransform> pending = new List<RectTransform>(s_Pending);
            s_Pending.Clear();
            foreach (RectTransform rect in pending)
            {
                if (rect != null && rect.gameObject.activeInHierarchy) ForceRebuildLayoutImmediate(rect);
            }
        }

        public static void ForceRebuildLayoutImmediate(RectTransform layoutRoot)
        {
            Canvas canvas = layoutRoot.GetComponent<Canvas>();
            if (canvas != null) canvas.FitScreen();
            Calculate(layoutRoot, e => e.CalculateLayoutInputHorizontal());
            Control(layoutRoot, c => c.SetLayoutHorizontal());
            Calculate(layoutRoot, e => e.CalculateLayoutInputVertical());
            Control(layoutRoot, c => c.SetLayoutVertical());
        }

        private static List<T> Enabled<T>(Transform t)
        {
            List<T> list = new List<T>();
            foreach (Component c in t.GetComponents<Component>())
            {
                if (c is T x && (!(c is Behaviour b) || b.isActiveAndEnabled)) list.Add(x);
            }
            return list;
        }

        private static void Calculate(RectTransform rect, Action<ILayoutElement> action)
        {
            if (rect == null || !rect.gameObject.activeInHierarchy) return;
            // Unity descends only below a rect that has a layout element or layout group, and
            // Control only below one with a controller; here every active child is visited.
            for (int i = 0; i < rect.childCount; i++)
            {
                if (rect.GetChild(i) is RectTransform child) Calculate(child, action);
            }
            foreach (ILayoutElement e in Enabled<ILayoutElement>(rect)) action(e);
        }

        private static void Control(RectTransform rect, Action<ILayoutController> action)
        {
            if (rect == null || !rect.gameObject.activeInHierarchy) return;
            List<ILayoutController> controllers = Enabled<ILayoutController>(rect);
            foreach (ILayoutController c in controllers)
            {
                if (c is ILayoutSelfController) action(c);
            }
            foreach (ILayoutController c in controllers)
            {
                if (!(c is ILayoutSelfController)) action(c);
            }
            for (int i = 0; i < rect.childCount; i++)
            {
                if (rect.GetChild(i) is RectTransform child) Control(child, action);
            }
        }
    }
}
