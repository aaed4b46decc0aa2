// Stand-in for the Unity engine's UnityEvent (not the real engine): runtime listeners (AddListener) and
// persistent listeners, those the inspector would wire; the host adds these with AddPersistentListener.
// A persistent listener whose target is a UnityEngine.Object keeps that target in a serialized field, so a
// clone of the component can point it at the cloned object; runtime listeners are not serialized.
using System;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine.Events
{
    [Serializable]
    public class PersistentCall
    {
        public Object target;
        public MethodInfo method;
        public Delegate call;

        public Delegate Resolve(Type delegateType)
        {
            if (ReferenceEquals(target, null)) return call;
            if (target == null) return null;
            return ReferenceEquals(call.Target, target) ? call : Delegate.CreateDelegate(delegateType, target, method);
        }
    }

    [Serializable]
    public abstract class UnityEventBase
    {
        [SerializeField] private List<PersistentCall> m_PersistentCalls = new List<PersistentCall>();
        [NonSerialized] private List<Delegate> m_Calls;

        private List<Delegate> Calls => m_Calls ??= new List<Delegate>();

        public int GetPersistentEventCount() => m_PersistentCalls.Count;

        public void RemoveAllListeners() => Calls.Clear();

        protected void AddCall(Delegate d) => Calls.Add(d);
        protected void RemoveCall(Delegate d) => Calls.Remove(d);

        protected void AddPersistentCall(Delegate d)
        {
            m_PersistentCalls.Add(new PersistentCall { target = d.Target as Object, method = d.Method, call = d });
        }

        // Persistent calls first, then runtime ones; listeners on destroyed objects are skipped.
        protected List<T> GetInvocationList<T>() where T : Delegate
        {
            List<T> list = new List<T>();
            foreach (PersistentCall p in m_PersistentCalls)
            {
                if (p.Resolve(typeof(T)) is T d) list.Add(d);
            }
            foreach (Delegate d in Calls)
            {
                if (d.Target is Object o && o == null) continue;
                list.Add((T)d);
            }
            return list;
        }
    }

    [Serializable]
    public class UnityEvent : UnityEventBase
    {
        public void AddListener(UnityAction call) => AddCall(call);
        public void RemoveListener(UnityAction call) => RemoveCall(call);
        public void AddPersistentListener(UnityAction call) => AddPersistentCall(call);

        public void Invoke()
        {
            foreach (UnityAction a in GetInvocationList<UnityAction>()) a();
        }
    }

    [Serializable]
    public class UnityEvent<T0> : UnityEventBase
    {
        public void AddListener(UnityAction<T0> call) => AddCall(call);
        public void RemoveListener(UnityAction<T0> call) => RemoveCall(call);
        public void AddPersistentListener(UnityAction<T0> call) => AddPersistentCall(call);

        public void Invoke(T0 arg0)
        {
            foreach (UnityAction<T0> a in GetInvocationList<UnityAction<T0>>()) a(arg0);
        }
    }
}
