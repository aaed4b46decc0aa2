// Stand-in for the Unity engine's Behaviour, MonoBehaviour and coroutines (not the real engine): enabled with OnEnable/OnDisable, StartCoroutine and the yield instructions.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Behaviour : Component
    {
        internal bool enabledField = true;
        internal bool awakened, enableCalled, started;

        public bool enabled
        {
            get => enabledField;
            set
            {
                if (enabledField == value) return;
                enabledField = value;
                if (!awakened || destroyed) return;
                if (value) EngineHost.Activate(this);
                else EngineHost.Deactivate(this);
            }
        }

        public bool isActiveAndEnabled => enabledField && enableCalled;

        static readonly Dictionary<Type, int> orders = new Dictionary<Type, int>();
        internal int ExecutionOrder
        {
            get
            {
                var t = GetType();
                if (!orders.TryGetValue(t, out int o))
                    orders[t] = o = Attribute.GetCustomAttribute(t, typeof(DefaultExecutionOrder), false) is DefaultExecutionOrder d ? d.order : 0;
                return o;
            }
        }
    }

    public class MonoBehaviour : Behaviour
    {
        public Coroutine StartCoroutine(IEnumerator routine)
        {
            if (!gameObject.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the the game object '" + name + "' is inactive!");
                return null;
            }
            var c = new Coroutine(this, routine);
            EngineHost.coroutines.Add(c);
            c.Run();
            return c;
        }

        public void StopCoroutine(Coroutine routine)
        {
            // The coroutine is stopped whichever MonoBehaviour this is called on, unlike Unity,
            // which stops it only when called on the MonoBehaviour that started it.
            if (routine != null) routine.stopped = true;
        }

        public void StopCoroutine(IEnumerator routine)
        {
            foreach (var c in EngineHost.coroutines)
                if (c.owner == this && c.root == routine) c.stopped = true;
        }

        public void StopAllCoroutines()
        {
            foreach (var c in EngineHost.coroutines)
                if (c.owner == this) c.stopped = true;
        }
    }

    public class YieldInstruction { }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    public sealed class WaitForEndOfFrame : YieldInstruction { }

    public sealed class Coroutine : YieldInstruction
    {
        internal readonly MonoBehaviour owner;
        internal readonly IEnumerator root;
        readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
        object wait;
        int waitFrame, waitPhase;
        double until;
        internal bool finished, stopped;

        internal Coroutine(MonoBehaviour owner, IEnumerator routine)
        {
            this.owner = owner;
            root = routine;
            stack.Push(routine);
        }

        internal void Step(bool endOfFrame)
        {
            if (finished || stopped) return;
            if (owner.destroyed) { stopped = true; return; }
            bool ready;
            if (wait is WaitForEndOfFrame) ready = endOfFrame && waitPhase < EngineHost.eofPhase;
            else if (endOfFrame) return;
            else if (wait is WaitForSeconds) ready = Time.frameCount > waitFrame && Time.timeD >= until;
            else if (wait is Coroutine c) ready = c.finished || c.stopped;
            else if (wait is AsyncOperation op) ready = op.isDone;
            else ready = Time.frameCount > waitFrame;
            if (ready) Run();
        }

        // A coroutine waiting on this one goes on at once, as in the engine.
        void Finish()
        {
            finished = true;
            foreach (var c in EngineHost.coroutines.ToArray())
                if (c.wait == this && !c.finished && !c.stopped) c.Run();
        }

        internal void Run()
        {
            while (!stopped)
            {
                var top = stack.Peek();
                bool moved;
                try { moved = top.MoveNext(); }
                catch (Exception e) { Debug.LogException(e); Finish(); return; }
                if (stopped) return;
                if (!moved)
                {
                    stack.Pop();
                    if (stack.Count == 0) { Finish(); return; }
                    continue;
                }
                var y = top.Current;
                if (y is IEnumerator nested) { stack.Push(nested); continue; }
                wait = y;
                waitFrame = Time.frameCount;
                waitPhase = EngineHost.eofPhase;
                if (y is WaitForSeconds w) until = Time.timeD + w.seconds;
                return;
            }
        }
    }
}
