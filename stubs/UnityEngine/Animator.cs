// Stand-in for the Unity engine's Animator (not the real engine): it only stores parameters, no clips play.
using System.Collections.Generic;

namespace UnityEngine
{
    public class Animator : Behaviour
    {
        readonly Dictionary<string, bool> bools = new Dictionary<string, bool>();
        readonly Dictionary<string, int> ints = new Dictionary<string, int>();
        readonly Dictionary<string, float> floats = new Dictionary<string, float>();

        // Host: every SetTrigger call in order, for tests to see what was asked.
        public readonly List<string> triggerHistory = new List<string>();

        public void SetBool(string name, bool value) => bools[name] = value;
        public bool GetBool(string name) => bools.TryGetValue(name, out bool v) && v;
        public void SetInteger(string name, int value) => ints[name] = value;
        public int GetInteger(string name) => ints.TryGetValue(name, out int v) ? v : 0;
        public void SetFloat(string name, float value) => floats[name] = value;
        public float GetFloat(string name) => floats.TryGetValue(name, out float v) ? v : 0f;

        // A trigger stays set until reset, since no transition consumes it here.
        public void SetTrigger(string name)
        {
            bools[name] = true;
            triggerHistory.Add(name);
        }

        public void ResetTrigger(string name) => bools[name] = false;

        // Host: whether the trigger is set (not reset since).
        public bool IsTriggerSet(string name) => GetBool(name);
    }
}
