// Stand-in for the Unity engine's ScriptableObject (not the real engine): CreateInstance runs Awake and OnEnable.
using System;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
    public class ScriptableObject : Object
    {
        public static T CreateInstance<T>() where T : ScriptableObject => (T)CreateInstance(typeof(T));

        public static ScriptableObject CreateInstance(Type type)
        {
            var so = NewInstance(type);
            Cloner.FillDefaults(so);
            RunCreated(so);
            return so;
        }

        internal static ScriptableObject NewInstance(Type type)
        {
            try { return (ScriptableObject)Activator.CreateInstance(type, true); }
            catch (MissingMethodException) { return (ScriptableObject)RuntimeHelpers.GetUninitializedObject(type); }
        }

        internal static void RunCreated(ScriptableObject so)
        {
            EngineHost.Call(so, "Awake");
            EngineHost.Call(so, "OnEnable");
        }
    }
}
