// Stand-in for the Unity engine's EventSystem (not the real engine): the current selection, raycasts over
// the UI, and, in place of an input module, public methods the host calls to point, click, scroll, drag,
// move, submit and cancel (MovePointer, Click, Scroll, Drag, Move, Submit, Cancel).
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine.EventSystems
{
    public class EventSystem : UIBehaviour
    {
        public static EventSystem current { get; set; }

        static EventSystem()
        {
            EngineHost.OnReset += () => current = null;
        }

        [NonSerialized] private GameObject m_CurrentSelected;
        [NonSerialized] private readonly List<GameObject> m_Hovered = new List<GameObject>();
        [NonSerialized] private PointerEventData m_Pointer;

        public GameObject currentSelectedGameObject => m_CurrentSelected;
        public bool alreadySelecting { get; private set; }

        protected override void OnEnable()
        {
            base.OnEnable();
            if (current == null) current = this;
        }

        protected override void OnDisable()
        {
            // Disabling the current system leaves current null even while another EventSystem is
            // enabled; Unity keeps a list of enabled systems and falls back to the next one.
            if (current == this) current = null;
            base.OnDisable();
        }

        public void SetSelectedGameObject(GameObject selected) => SetSelectedGameObject(selected, new BaseEventData(this));

        public void SetSelectedGameObject(GameObject selected, BaseEventData pointer)
        {
            if (alreadySelecting)
            {
                Debug.LogError("Attempting to select " + selected + " while already selecting an object.");
                return;
            }
            alreadySelecting = true;
            try
            {
                if (selected == m_CurrentSelected) return;
                ExecuteEvents.Execute(m_CurrentSelected, pointer, ExecuteEvents.deselectHandler);
                m_CurrentSelected = selected;
                ExecuteEvents.Execute(m_CurrentSelected, pointer, ExecuteEvents.selectHandler);
            }
            finally { alreadySelecting = false; }
        }

        // Hits topmost first: raycasters by priority, then the later-drawn graphic (deeper, later sibling).
        public void RaycastAll(PointerEventData eventData, List<RaycastResult> raycastResults)
        {
            raycastResults.Clear();
            List<RaycastResult> all = new List<RaycastResult>();
            foreach (BaseRaycaster raycaster in BaseRaycaster.s_Raycasters.ToList())
            {
                if (raycaster != null && raycaster.IsActive()) raycaster.Raycast(eventData, all);
            }
            // Unlike Unity's comparer, camera depth, sorting layer, sorting order and distance
            // play no part; hits are ordered only by sortOrderPriority, depth and the order
            // raycasters appended them.
            raycastResults.AddRange(all
                .Select((r, i) => (r, i))
                .OrderByDescending(x => x.r.module.sortOrderPriority)
                .ThenByDescending(x => x.r.depth)
                .ThenBy(x => x.i)
                .Select(x => x.r));
        }

        // ---- host input (what an input module does) ----

        private PointerEventData Pointer(Vector2 position)
        {
            m_Pointer ??= new PointerEventData(this);
            m_Pointer.Reset();
            m_Pointer.delta = position - m_Pointer.position;
            m_Pointer.position = position;
            m_Pointer.scrollDelta = Vector2.zero;
            m_Pointer.button = PointerEventData.InputButton.Left;
            List<RaycastResult> hits = new List<RaycastResult>();
            RaycastAll(m_Pointer, hits);
            m_Pointer.pointerCurrentRaycast = hits.Count > 0 ? hits[0] : new RaycastResult();
            return m_Pointer;
        }

        // Moves the pointer: objects it leaves get OnPointerExit, objects it enters OnPointerEnter
        // (the hit object and its parents).
        public PointerEventData MovePointer(Vector2 position)
        {
            PointerEventData data = Pointer(position);
            GameObject hit = data.pointerCurrentRaycast.gameObject;
            List<GameObject> chain = new List<GameObject>();
            for (Transform t = hit != null ? hit.transform : null; t != null; t = t.parent) chain.Add(t.gameObject);

            foreach (GameObject go in m_Hovered.Where(g => !chain.Contains(g)).ToList())
            {
                m_Hovered.Remove(go);
                if (go != null) ExecuteEvents.Execute(go, data, ExecuteEvents.pointerExitHandler);
            }
            data.pointerEnter = hit;
            for (int i = chain.Count - 1; i >= 0; i--)
            {
                if (m_Hovered.Contains(chain[i])) continue;
                m_Hovered.Add(chain[i]);
                ExecuteEvents.Execute(chain[i], data, ExecuteEvents.pointerEnterHandler);
            }
            return data;
        }

        // Press and release at a screen position: pointer down (selection moves as the input module
        // moves it), pointer up, then click on the object that handles clicks.
        public void Click(Vector2 position, PointerEventData.InputButton button = PointerEventData.InputButton.Left)
        {
            PointerEventData data = MovePointer(position);
            data.button = button;
            GameObject hit = data.pointerCurrentRaycast.gameObject;

            GameObject selectHandler = ExecuteEvents.GetEventHandler<ISelectHandler>(hit);
            if (selectHandler != m_CurrentSelected) SetSelectedGameObject(null, data);

            GameObject press = ExecuteEvents.ExecuteHierarchy(hit, data, ExecuteEvents.pointerDownHandler);
            GameObject clickHandler = ExecuteEvents.GetEventHandler<IPointerClickHandler>(hit);
            data.pointerPress = press != null ? press : clickHandler;

            if (data.pointerPress != null) ExecuteEvents.Execute(data.pointerPress, data, ExecuteEvents.pointerUpHandler);
            if (clickHandler != null && (press == null || press == clickHandler))
                ExecuteEvents.Execute(clickHandler, data, ExecuteEvents.pointerClickHandler);
            data.pointerPress = null;
        }

        public void Scroll(Vector2 position, Vector2 scrollDelta)
        {
            PointerEventData data = MovePointer(position);
            data.scrollDelta = scrollDelta;
            ExecuteEvents.ExecuteHierarchy(data.pointerCurrentRaycast.gameObject, data, ExecuteEvents.scrollHandler);
        }

        // Drags from one position to another in the given number of steps, then drops.
        public void Drag(Vector2 from, Vector2 to, int steps = 1)
        {
            PointerEventData data = MovePointer(from);
            GameObject hit = data.pointerCurrentRaycast.gameObject;
            GameObject dragged = ExecuteEvents.GetEventHandler<IDragHandler>(hit);
            data.pointerDrag = dragged;
            // No pointer down or up is sent and no drag threshold applies: begin drag follows at
            // once, whereas Unity's input module begins a drag only after the pointer moves past
            // pixelDragThreshold.
            ExecuteEvents.Execute(dragged, data, ExecuteEvents.initializePotentialDrag);
            ExecuteEvents.Execute(dragged, data, ExecuteEvents.beginDragHandler);
            data.dragging = true;
            for (int i = 1; i <= steps; i++)
            {
                data = MovePointer(Vector2.Lerp(from, to, (float)i / steps));
                data.pointerDrag = dragged;
                ExecuteEvents.Execute(dragged, data, ExecuteEvents.dragHandler);
            }
            ExecuteEvents.ExecuteHierarchy(data.pointerCurrentRaycast.gameObject, data, ExecuteEvents.dropHandler);
            ExecuteEvents.Execute(dragged, data, ExecuteEvents.endDragHandler);
            data.dragging = false;
            data.pointerDrag = null;
        }

        public void Move(MoveDirection direction)
        {
            AxisEventData data = new AxisEventData(this) { moveDir = direction };
            data.moveVector = direction switch
            {
                MoveDirection.Left => Vector2.left,
                MoveDirection.Right => Vector2.right,
                MoveDirection.Up => Vector2.up,
                MoveDirection.Down => Vector2.down,
                _ => Vector2.zero,
            };
            ExecuteEvents.Execute(m_CurrentSelected, data, ExecuteEvents.moveHandler);
        }

        public void Submit() => ExecuteEvents.Execute(m_CurrentSelected, new BaseEventData(this), ExecuteEvents.submitHandler);

        public void Cancel() => ExecuteEvents.Execute(m_CurrentSelected, new BaseEventData(this), ExecuteEvents.cancelHandler);
    }
}
