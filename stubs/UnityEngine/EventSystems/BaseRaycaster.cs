// Stand-in for the Unity engine's BaseRaycaster (not the real engine): the enabled raycasters that
// EventSystem.RaycastAll asks, in the order they were enabled.
using System.Collections.Generic;

namespace UnityEngine.EventSystems
{
    public abstract class BaseRaycaster : UIBehaviour
    {
        internal static readonly List<BaseRaycaster> s_Raycasters = new List<BaseRaycaster>();

        static BaseRaycaster()
        {
            EngineHost.OnReset += () => s_Raycasters.Clear();
        }

        public abstract void Raycast(PointerEventData eventData, List<RaycastResult> resultAppendList);

        // Raycasters that draw on top of others come first in RaycastAll.
        public virtual int sortOrderPriority => 0;

        protected override void OnEnable()
        {
            base.OnEnable();
            if (!s_Raycasters.Contains(this)) s_Raycasters.Add(this);
        }

        protected override void OnDisable()
        {
            s_Raycasters.Remove(this);
            base.OnDisable();
        }
    }
}
