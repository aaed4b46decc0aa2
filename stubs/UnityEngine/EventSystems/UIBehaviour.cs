// Stand-in for the Unity engine's UIBehaviour (not the real engine): base of the UI components with overridable life-cycle methods.
namespace UnityEngine.EventSystems
{
    public abstract class UIBehaviour : MonoBehaviour
    {
        protected virtual void Awake() { }
        protected virtual void OnEnable() { }
        protected virtual void Start() { }
        protected virtual void OnDisable() { }
        protected virtual void OnDestroy() { }
        protected virtual void OnRectTransformDimensionsChange() { }
        protected virtual void OnTransformParentChanged() { }
        protected virtual void OnTransformChildrenChanged() { }

        public virtual bool IsActive() => isActiveAndEnabled;
    }
}
