// Stand-in for the Unity engine's Object (not the real engine): names, ids, null-once-destroyed, Destroy, DontDestroyOnLoad and Instantiate (clone with references remapped).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
    public class Object
    {
        static int nextId;
        readonly int instanceId = ++nextId;
        string m_Name = "";
        internal bool destroyed;
        internal bool pendingDestroy;

        public virtual string name { get => m_Name; set => m_Name = value; }

        public int GetInstanceID() => instanceId;

        public override string ToString() => name + " (" + GetType().FullName + ")";
        public override bool Equals(object other) => other is Object o ? this == o : (other == null && destroyed);
        public override int GetHashCode() => instanceId;

        static bool IsNull(Object o) => o is null || o.destroyed;

        public static bool operator ==(Object a, Object b)
        {
            bool an = IsNull(a), bn = IsNull(b);
            if (an || bn) return an && bn;
            return ReferenceEquals(a, b);
        }

        public static bool operator !=(Object a, Object b) => !(a == b);

        public static implicit operator bool(Object o) => !IsNull(o);

        /// <summary>
        /// Unity's Destroy also takes an optional delay in seconds. This stub has no delay argument
        /// and only adds the object to EngineHost.pendingDestroy once.
        /// </summary>
        public static void Destroy(Object obj)
        {
            if (IsNull(obj) || obj.pendingDestroy) return;
            obj.pendingDestroy = true;
            EngineHost.pendingDestroy.Add(obj);
        }

        public static void DestroyImmediate(Object obj) => DestroyNow(obj);

        internal static void DestroyNow(Object obj)
        {
            if (IsNull(obj)) return;
            switch (obj)
            {
                case GameObject go: DestroyGameObject(go); break;
                case Transform t: Debug.LogError("Destroying the Transform of \"" + t.gameObject.name + "\" is not allowed; destroy the GameObject instead."); break;
                case Component c: DestroyComponent(c); break;
                case ScriptableObject so:
                    EngineHost.Call(so, "OnDisable");
                    EngineHost.Call(so, "OnDestroy");
                    so.destroyed = true;
                    break;
                default: obj.destroyed = true; break;
            }
        }

        static void DestroyGameObject(GameObject go)
        {
            var all = go.transform.SelfAndDescendants().Select(t => t.gameObject).ToList();
            foreach (var g in all)
                foreach (var b in g.components.OfType<Behaviour>().ToList()) EngineHost.Deactivate(b);
            foreach (var g in all)
                foreach (var b in g.components.OfType<Behaviour>().ToList())
                    if (b.awakened && !b.destroyed) EngineHost.Call(b, "OnDestroy");
            var parent = go.transform.parent;
            if (parent != null) parent.children.Remove(go.transform);
            go.transform.parentT = null;
            foreach (var g in all)
            {
                foreach (var c in g.components)
                {
                    c.destroyed = true;
                    if (c is Behaviour b) EngineHost.Unregister(b);
                    if (c is MonoBehaviour mb) mb.StopAllCoroutines();
                }
                g.destroyed = true;
                EngineHost.gameObjects.Remove(g);
            }
        }

        static void DestroyComponent(Component c)
        {
            var go = c.gameObject;
            if (c is Behaviour b)
            {
                EngineHost.Deactivate(b);
                if (b.awakened) EngineHost.Call(b, "OnDestroy");
                EngineHost.Unregister(b);
            }
            if (c is MonoBehaviour mb) mb.StopAllCoroutines();
            go.components.Remove(c);
            c.destroyed = true;
        }

        public static void DontDestroyOnLoad(Object target)
        {
            GameObject go = target as GameObject ?? (target as Component)?.gameObject;
            if (go == null) return;
            if (go.transform.parent != null)
            {
                Debug.LogWarning("DontDestroyOnLoad only works for root GameObjects or components on root GameObjects.");
                return;
            }
            foreach (var t in go.transform.SelfAndDescendants()) t.gameObject.dontDestroy = true;
        }

        public static T[] FindObjectsOfType<T>() where T : Object => FindAll<T>().ToArray();
        public static T FindObjectOfType<T>() where T : Object => FindAll<T>().FirstOrDefault();

        // Live objects on active GameObjects, as the engine's search without inactive ones.
        static IEnumerable<T> FindAll<T>() where T : Object
        {
            foreach (var go in EngineHost.gameObjects.ToList())
            {
                if (go.destroyed || !go.activeInHierarchy) continue;
                if (go is T g) yield return g;
                foreach (var c in go.components.ToList())
                    if (c is T t && !c.destroyed) yield return t;
            }
        }

        public static T Instantiate<T>(T original) where T : Object => (T)Clone(original, null, false, null, null);
        public static T Instantiate<T>(T original, Transform parent) where T : Object => (T)Clone(original, parent, false, null, null);
        public static T Instantiate<T>(T original, Transform parent, bool worldPositionStays) where T : Object => (T)Clone(original, parent, worldPositionStays, null, null);
        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object => (T)Clone(original, null, false, position, rotation);
        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation, Transform parent) where T : Object => (T)Clone(original, parent, false, position, rotation);

        static Object Clone(Object original, Transform parent, bool worldStays, Vector3? position, Quaternion? rotation)
        {
            if (IsNull(original)) throw new ArgumentException("The Object you want to instantiate is null.");
            if (original is ScriptableObject so)
            {
                var copy = ScriptableObject.NewInstance(so.GetType());
                new Cloner(new Dictionary<object, object> { { so, copy } }).CopyFields(so, copy);
                copy.name = so.name + "(Clone)";
                ScriptableObject.RunCreated(copy);
                return copy;
            }
            GameObject srcGo = original as GameObject ?? ((Component)original).gameObject;
            var map = new Dictionary<object, object>();
            var newRoot = CloneStructure(srcGo, map);
            newRoot.name = srcGo.name + "(Clone)";
            var cloner = new Cloner(map);
            foreach (var pair in map.ToList())
                if (pair.Key is Component c && !(c is Transform)) cloner.CopyFields(c, pair.Value);

            var rt = newRoot.transform;
            if (parent != null)
            {
                if (worldStays && !position.HasValue)
                {
                    rt.SetParentRaw(parent);
                    rt.position = srcGo.transform.position;
                    rt.rotation = srcGo.transform.rotation;
                }
                else rt.SetParentRaw(parent);
            }
            else if (!(rt is RectTransform))
            {
                rt.localPosition = srcGo.transform.position;
                rt.localRotation = srcGo.transform.rotation;
            }
            if (position.HasValue) rt.position = position.Value;
            if (rotation.HasValue) rt.rotation = rotation.Value;
            if (parent != null) foreach (var t in rt.SelfAndDescendants()) t.gameObject.dontDestroy = parent.gameObject.dontDestroy;

            foreach (var t in rt.SelfAndDescendants().ToList())
                foreach (var b in t.gameObject.components.OfType<Behaviour>().ToList()) EngineHost.Activate(b);
            return (Object)map[original];
        }

        static GameObject CloneStructure(GameObject src, Dictionary<object, object> map)
        {
            var go = new GameObject(src.name, src.transform is RectTransform);
            go.activeSelfField = src.activeSelfField;
            go.tag = src.tag;
            go.layer = src.layer;
            map[src] = go;
            map[src.transform] = go.transform;
            src.transform.CopyLocalTo(go.transform);
            foreach (var c in src.components)
            {
                if (c is Transform) continue;
                var copy = go.CreateComponent(c.GetType());
                if (c is Behaviour b) ((Behaviour)copy).enabledField = b.enabledField;
                map[c] = copy;
            }
            foreach (var child in src.transform.children)
            {
                var cgo = CloneStructure(child.gameObject, map);
                cgo.transform.parentT = go.transform;
                go.transform.children.Add(cgo.transform);
            }
            return go;
        }

        // Copies serialized state as the engine's Instantiate does: references into the cloned hierarchy
        // point to the clone, plain serializable objects are deep-copied, assets stay shared.
        internal class Cloner
        {
            readonly Dictionary<object, object> map;
            readonly Dictionary<object, object> copies = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
            public Cloner(Dictionary<object, object> map) { this.map = map; }

            static bool IsEngineType(Type t) => t.Assembly == typeof(Object).Assembly;

            static readonly Dictionary<Type, List<FieldInfo>> fieldCache = new Dictionary<Type, List<FieldInfo>>();

            static List<FieldInfo> Fields(Type type)
            {
                if (fieldCache.TryGetValue(type, out var list)) return list;
                list = new List<FieldInfo>();
                for (var t = type; t != null && t != typeof(object) && t != typeof(Object) && t != typeof(Component)
                     && t != typeof(Behaviour) && t != typeof(MonoBehaviour) && t != typeof(ScriptableObject); t = t.BaseType)
                {
                    bool engine = IsEngineType(t);
                    foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    {
                        if (f.IsNotSerialized) continue;
                        if (engine) { list.Add(f); continue; }
                        if (f.IsInitOnly) continue;
                        if (f.IsPublic || f.IsDefined(typeof(SerializeField), true) || f.IsDefined(typeof(SerializeReference), true)) list.Add(f);
                    }
                }
                fieldCache[type] = list;
                return list;
            }

            // As the engine's deserialization does: a serialized field of a string, list, array, UnityEvent or plain
            // serializable class is never left null, and a serializable struct's fields are filled too.
            internal static void FillDefaults(object o, int depth = 0)
            {
                // Objects nested more than five levels below the first are left as they are.
                // Unity's serializer goes down to its depth limit of 10.
                if (depth > 5) return;
                foreach (var f in Fields(o.GetType()))
                {
                    if (IsEngineType(f.DeclaringType) || typeof(Object).IsAssignableFrom(f.FieldType)) continue;
                    var t = f.FieldType;
                    var v = f.GetValue(o);
                    if (v == null)
                    {
                        if (t == typeof(string)) v = "";
                        else if (t.IsArray) v = Array.CreateInstance(t.GetElementType(), 0);
                        else if (t.IsClass && !t.IsAbstract && !typeof(Delegate).IsAssignableFrom(t)
                            && (typeof(Events.UnityEventBase).IsAssignableFrom(t) || !IsEngineType(t) && (t.IsSerializable || typeof(IList).IsAssignableFrom(t)))
                            && t.GetConstructor(Type.EmptyTypes) != null) v = Activator.CreateInstance(t);
                        else continue;
                        f.SetValue(o, v);
                    }
                    if (!t.IsPrimitive && !t.IsEnum && !t.IsArray && t != typeof(string) && !IsEngineType(t) && t.IsSerializable && !(v is IList))
                    {
                        FillDefaults(v, depth + 1);
                        if (t.IsValueType) f.SetValue(o, v);
                    }
                }
            }

            // Serialized fields only, with the source's OnBeforeSerialize before and the copy's OnAfterDeserialize after.
            public void CopyFields(object src, object dst)
            {
                (src as ISerializationCallbackReceiver)?.OnBeforeSerialize();
                foreach (var f in Fields(src.GetType()))
                {
                    if (!IsEngineType(f.DeclaringType) && !Serializable(f.FieldType)) continue;
                    f.SetValue(dst, Copy(f.GetValue(src)));
                }
                (dst as ISerializationCallbackReceiver)?.OnAfterDeserialize();
            }

            // Primitives, enums, strings, objects, engine types and the game's [Serializable] classes and structs,
            // and arrays and List<T> of those; not a Dictionary, an interface or a delegate.
            static bool Serializable(Type t)
            {
                if (t.IsArray) t = t.GetElementType();
                else if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) t = t.GetGenericArguments()[0];
                if (t.IsInterface || typeof(Delegate).IsAssignableFrom(t)) return false;
                return t.IsPrimitive || t.IsEnum || t == typeof(string) || typeof(Object).IsAssignableFrom(t) || IsEngineType(t)
                    || t.Assembly != typeof(object).Assembly && t.IsDefined(typeof(SerializableAttribute), false);
            }

            public object Copy(object v)
            {
                // A null value comes back null, so a cloned field that holds a null string, list,
                // array or plain serializable class stays null. Unity's deserialization gives such
                // a field an empty value, the way FillDefaults does.
                if (v == null) return null;
                if (v is Object o) return map.TryGetValue(o, out var m) ? m : o;
                var t = v.GetType();
                if (t.IsPrimitive || t.IsEnum || v is string || v is decimal || v is Type || v is MemberInfo) return v;
                if (v is Delegate d) return CopyDelegate(d);
                if (t.IsValueType)
                {
                    if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(KeyValuePair<,>)) return v;
                    var fields = t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
                    if (fields.All(f => f.FieldType.IsPrimitive || f.FieldType.IsEnum)) return v;
                    object boxed = RuntimeHelpers.GetUninitializedObject(t);
                    CopyFields(v, boxed);
                    return boxed;
                }
                // Within one clone, a plain serializable object or array reached through two
                // fields becomes one shared copy. For fields without SerializeReference, Unity's
                // serializer gives each reference its own separate copy.
                if (copies.TryGetValue(v, out var done)) return done;
                if (v is Array arr)
                {
                    var na = Array.CreateInstance(t.GetElementType(), arr.Length);
                    copies[v] = na;
                    for (int i = 0; i < arr.Length; i++) na.SetValue(Copy(arr.GetValue(i)), i);
                    return na;
                }
                if (!(v is IList || t.IsSerializable)) return v;
                object copy;
                try { copy = Activator.CreateInstance(t, true); }
                catch (MissingMethodException) { copy = RuntimeHelpers.GetUninitializedObject(t); }
                copies[v] = copy;
                if (v is IList list)
                {
                    var nl = (IList)copy;
                    nl.Clear();
                    foreach (var e in list) nl.Add(Copy(e));
                    CopyAllFieldsExceptBase(v, copy, typeof(List<>));
                    return copy;
                }
                CopyFields(v, copy);
                return copy;
            }

            // Fields a subclass of List adds (the collection's own storage is copied item by item).
            void CopyAllFieldsExceptBase(object src, object dst, Type baseDef)
            {
                for (var t = src.GetType(); t != null && !(t.IsGenericType && t.GetGenericTypeDefinition() == baseDef) && t != typeof(object); t = t.BaseType)
                    foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                        f.SetValue(dst, Copy(f.GetValue(src)));
            }

            object CopyDelegate(Delegate d)
            {
                var parts = d.GetInvocationList();
                Delegate result = null;
                foreach (var p in parts)
                {
                    Delegate np = p;
                    if (p.Target is Object to && map.TryGetValue(to, out var nt))
                        np = Delegate.CreateDelegate(p.GetType(), nt, p.Method);
                    result = Delegate.Combine(result, np);
                }
                return result;
            }
        }
    }

    public interface ISerializationCallbackReceiver
    {
        void OnBeforeSerialize();
        void OnAfterDeserialize();
    }
}
