// Stand-in for Cysharp's UniTask (not the real library): awaitable waits that resume on the
// engine stand-in's frame loop through EngineHost.Post.
using System;
using System.Runtime.CompilerServices;
using UnityEngine;

namespace Cysharp.Threading.Tasks
{
    public enum PlayerLoopTiming
    {
        FixedUpdate,
        Update,
        PostLateUpdate,
        LastPostLateUpdate,
    }

    public readonly struct UniTask
    {
        readonly Func<bool> done;

        UniTask(Func<bool> done) { this.done = done; }

        // Every timing resumes on the next frame.
        public static UniTask Yield(PlayerLoopTiming timing) => new UniTask(() => true);

        // Resumes on the first frame at which the given game time has passed (checked once a frame).
        public static UniTask WaitForSeconds(float duration)
        {
            float end = Time.time + duration;
            return new UniTask(() => Time.time >= end - 1e-5f);
        }

        public Awaiter GetAwaiter() => new Awaiter(done);

        public readonly struct Awaiter : INotifyCompletion
        {
            readonly Func<bool> done;

            public Awaiter(Func<bool> done) { this.done = done; }

            public bool IsCompleted => false;

            public void GetResult() { }

            public void OnCompleted(Action continuation)
            {
                Func<bool> check = done;
                Action poll = null;
                poll = () =>
                {
                    if (check()) continuation();
                    else EngineHost.Post(poll);
                };
                EngineHost.Post(poll);
            }
        }
    }
}
