// Stand-in for the Unity engine's uGUI AspectRatioFitter (not the real engine): resizes its RectTransform
// to the aspect ratio (width / height) by the chosen mode, when enabled, when a value changes and when
// the layout is rebuilt.
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public class AspectRatioFitter : UIBehaviour, ILayoutSelfController
    {
        public enum AspectMode { None, WidthControlsHeight, HeightControlsWidth, FitInParent, EnvelopeParent }

        [SerializeField] private AspectMode m_AspectMode = AspectMode.None;
        [SerializeField] private float m_AspectRatio = 1;

        public AspectMode aspectMode { get => m_AspectMode; set { m_AspectMode = value; UpdateRect(); } }
        public float aspectRatio { get => m_AspectRatio; set { m_AspectRatio = value; UpdateRect(); } }

        private RectTransform rectTransform => transform as RectTransform;

        protected override void OnEnable()
        {
            base.OnEnable();
            UpdateRect();
        }

        /// <summary>
        /// Unity's SetLayoutHorizontal does nothing, and its fitter updates from
        /// OnRectTransformDimensionsChange instead; this stub updates here and has no
        /// dimensions-change handler.
        /// </summary>
        public virtual void SetLayoutHorizontal() => UpdateRect();
        public virtual void SetLayoutVertical() { }

        private Vector2 ParentSize => rectTransform.parent is RectTransform parent ? parent.rect.size : Vector2.zero;

        private void SetSize(int axis, float size)
        {
            Vector2 sizeDelta = rectTransform.sizeDelta;
            sizeDelta[axis] = size - ParentSize[axis] * (rectTransform.anchorMax[axis] - rectTransform.anchorMin[axis]);
            rectTransform.sizeDelta = sizeDelta;
        }

        private void UpdateRect()
        {
            if (!IsActive() || rectTransform == null) return;
            switch (m_AspectMode)
            {
                case AspectMode.WidthControlsHeight:
                    SetSize(1, rectTransform.rect.width / m_AspectRatio);
                    break;
                case AspectMode.HeightControlsWidth:
                    SetSize(0, rectTransform.rect.height * m_AspectRatio);
                    break;
                case AspectMode.FitInParent:
                case AspectMode.EnvelopeParent:
                    rectTransform.anchorMin = Vector2.zero;
                    rectTransform.anchorMax = Vector2.one;
                    rectTransform.anchoredPosition = Vector2.zero;
                    Vector2 parent = ParentSize;
                    rectTransform.sizeDelta = Vector2.zero;
                    // Parent wider than the ratio: fitting is bound by height, enveloping by width.
                    if ((parent.y * m_AspectRatio < parent.x) ^ (m_AspectMode == AspectMode.FitInParent))
                        SetSize(1, parent.x / m_AspectRatio);
                    else
                        SetSize(0, parent.y * m_AspectRatio);
                    break;
            }
        }
    }
}
