// Stand-in for the Unity engine's GameObject (not the real engine): components, activation with OnEnable/OnDisable, component lookups.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public sealed class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        internal bool activeSelfField = true;
        internal bool dontDestroy;
        Transform m_Transform;

        /// <summary>
        /// Any string is accepted as a tag in this stub, unlike Unity, which throws when the tag is
        /// not defined in the project's tag list.
        /// </summary>
        public string tag { get; set; } = "Untagged";
        /// <summary>
        /// Any int is stored as the layer here, unlike Unity, which accepts only layers 0 to 31 and
        /// reports an error for others.
        /// </summary>
        public int layer { get; set; }

        public GameObject() : this("New Game Object") { }
        public GameObject(string name) : this(name, false) { }
        public GameObject(string name, params Type[] components) : this(name, components.Any(t => typeof(RectTransform).IsAssignableFrom(t)))
        {
            foreach (var t in components)
                if (!typeof(Transform).IsAssignableFrom(t)) AddComponent(t);
        }

        internal GameObject(string name, bool rect)
        {
            this.name = name;
            m_Transform = (Transform)CreateComponent(rect ? typeof(RectTransform) : typeof(Transform));
            dontDestroy = false;
            EngineHost.gameObjects.Add(this);
        }

        public Transform transform => m_Transform;
        public GameObject gameObject => this;

        public bool activeSelf => activeSelfField;
        public bool activeInHierarchy
        {
            get
            {
                for (var t = m_Transform; t != null; t = t.parentT)
                    if (!t.gameObject.activeSelfField) return false;
                return true;
            }
        }

        public void SetActive(bool value)
        {
            if (activeSelfField == value) return;
            if (value)
            {
                var affected = m_Transform.SelfAndDescendants().Select(t => t.gameObject).Where(g => !g.activeInHierarchy).ToList();
                activeSelfField = true;
                foreach (var g in affected)
                    if (g.activeInHierarchy)
                        foreach (var b in g.components.OfType<Behaviour>().ToList()) EngineHost.Activate(b);
            }
            else
            {
                var affected = m_Transform.SelfAndDescendants().Select(t => t.gameObject).Where(g => g.activeInHierarchy).ToList();
                activeSelfField = false;
                foreach (var g in affected)
                    foreach (var c in g.components.ToList())
                    {
                        if (c is Behaviour b) EngineHost.Deactivate(b);
                        if (c is MonoBehaviour mb) mb.StopAllCoroutines();
                    }
            }
        }

        public bool CompareTag(string t) => tag == t;

        internal Component CreateComponent(Type type)
        {
            var prev = EngineHost.constructing;
            EngineHost.constructing = this;
            Component c;
            try { c = (Component)Activator.CreateInstance(type, true); }
            finally { EngineHost.constructing = prev; }
            c.gameObjectField = this;
            Object.Cloner.FillDefaults(c);
            components.Add(c);
            if (c is Behaviour b) EngineHost.Register(b);
            return c;
        }

        public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));

        public Component AddComponent(Type type)
        {
            if (typeof(Transform).IsAssignableFrom(type))
            {
                if (type == typeof(RectTransform) && !(m_Transform is RectTransform)) ReplaceTransform();
                return m_Transform;
            }
            // A second component of a type marked DisallowMultipleComponent is still added here,
            // unlike Unity, which refuses it and returns null.
            foreach (RequireComponent req in type.GetCustomAttributes(typeof(RequireComponent), true))
                foreach (var r in new[] { req.m_Type0, req.m_Type1, req.m_Type2 })
                    if (r != null && GetComponent(r) == null) AddComponent(r);
            var c = CreateComponent(type);
            if (c is Behaviour beh) EngineHost.Activate(beh);
            return c;
        }

        void ReplaceTransform()
        {
            var old = m_Transform;
            var rt = (RectTransform)CreateComponent(typeof(RectTransform));
            components.Remove(rt);
            components[components.IndexOf(old)] = rt;
            rt.TakeOver(old);
            old.destroyed = true;
            m_Transform = rt;
        }

        public T GetComponent<T>() => (T)(object)GetComponent(typeof(T));
        public Component GetComponent(Type type)
        {
            foreach (var c in components) if (!c.destroyed && type.IsInstanceOfType(c)) return c;
            return null;
        }
        public bool TryGetComponent<T>(out T component) { component = GetComponent<T>(); return component != null; }

        public T[] GetComponents<T>() => components.Where(c => !c.destroyed && c is T).Cast<T>().ToArray();
        public Component[] GetComponents(Type type) => components.Where(c => !c.destroyed && type.IsInstanceOfType(c)).ToArray();

        public T GetComponentInChildren<T>(bool includeInactive = false) => GetComponentsInChildren<T>(includeInactive).FirstOrDefault();
        public Component GetComponentInChildren(Type type, bool includeInactive = false) => GetComponentsInChildren(type, includeInactive).FirstOrDefault();
        public T[] GetComponentsInChildren<T>(bool includeInactive = false) => GetComponentsInChildren(typeof(T), includeInactive).Cast<T>().ToArray();
        public Component[] GetComponentsInChildren(Type type, bool includeInactive = false)
        {
            // Called on an object that is itself inactive in the hierarchy, the search still finds its components
            // and its children's (the game sets up pooled, hidden UI this way).
            bool all = includeInactive || !activeInHierarchy;
            return m_Transform.SelfAndDescendants().Select(t => t.gameObject).Where(g => all || g.activeInHierarchy)
                .SelectMany(g => g.GetComponents(type)).ToArray();
        }

        public T GetComponentInParent<T>(bool includeInactive = false) => GetComponentsInParent<T>(includeInactive).FirstOrDefault();
        public Component GetComponentInParent(Type type, bool includeInactive = false) => GetComponentsInParent(type, includeInactive).FirstOrDefault();
        public T[] GetComponentsInParent<T>(bool includeInactive = false) => GetComponentsInParent(typeof(T), includeInactive).Cast<T>().ToArray();
        public Component[] GetComponentsInParent(Type type, bool includeInactive = false)
        {
            var list = new List<Component>();
            for (var t = m_Transform; t != null; t = t.parentT)
                if (includeInactive || t.gameObject.activeInHierarchy) list.AddRange(t.gameObject.GetComponents(type));
            return list.ToArray();
        }
    }
}
