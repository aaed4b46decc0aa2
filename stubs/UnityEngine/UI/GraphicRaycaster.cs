// Stand-in for the Unity engine's uGUI GraphicRaycaster (not the real engine): hits the active raycast
// target Graphics of its Canvas whose world rect contains the pointer. Every canvas is taken as screen
// space: world x/y are screen pixels.
using System.Collections.Generic;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public class GraphicRaycaster : BaseRaycaster
    {
        private Canvas canvas => GetComponent<Canvas>();

        public override int sortOrderPriority => canvas != null && canvas.renderMode == RenderMode.ScreenSpaceOverlay ? 1 : 0;

        public override void Raycast(PointerEventData eventData, List<RaycastResult> resultAppendList)
        {
            Canvas c = canvas;
            if (c == null) return;
            c.FitScreen();
            Graphic[] graphics = GetComponentsInChildren<Graphic>();
            Vector3[] corners = new Vector3[4];
            for (int depth = 0; depth < graphics.Length; depth++)
            {
                Graphic g = graphics[depth];
                if (!g.isActiveAndEnabled || !g.raycastTarget || g.canvas != c || g.rectTransform == null) continue;
                g.rectTransform.GetWorldCorners(corners);
                Vector2 p = eventData.position;
                float xMin = Mathf.Min(corners[0].x, corners[2].x), xMax = Mathf.Max(corners[0].x, corners[2].x);
                float yMin = Mathf.Min(corners[0].y, corners[2].y), yMax = Mathf.Max(corners[0].y, corners[2].y);
                if (p.x < xMin || p.x > xMax || p.y < yMin || p.y > yMax) continue;
                resultAppendList.Add(new RaycastResult
                {
                    gameObject = g.gameObject,
                    module = this,
                    depth = depth,
                    index = resultAppendList.Count,
                    screenPosition = p,
                });
            }
        }
    }
}
