// Stand-in for the Unity engine's audio (not the real engine): AudioSource, AudioClip and the mixer
// assets; no sound is made, a source plays for its clip's length in game time.
using System;

namespace UnityEngine
{
    public class AudioClip : Object
    {
        public float length { get; private set; }

        // Host: makes a clip of lengthSamples / frequency seconds.
        public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream)
        {
            return new AudioClip { name = name, length = (float)lengthSamples / frequency };
        }
    }

    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public float volume = 1f;
        public float pitch = 1f;
        public bool loop;
        public Audio.AudioMixerGroup outputAudioMixerGroup;

        bool playing;
        float startTime;

        public void Play()
        {
            playing = clip != null;
            startTime = Time.time;
        }

        public void Stop() => playing = false;

        public bool isPlaying
        {
            get
            {
                if (!playing) return false;
                if (loop) return true;
                float duration = pitch > 0f ? clip.length / pitch : clip.length;
                if (Time.time - startTime < duration) return true;
                playing = false;
                return false;
            }
        }
    }
}

namespace UnityEngine.Audio
{
    public class AudioMixerGroup : Object
    {
    }

    public class AudioMixerSnapshot : Object
    {
        // Host: the snapshot last transitioned to, and the duration asked for.
        public static AudioMixerSnapshot Active { get; private set; }
        public static float LastTransitionTime { get; private set; }

        static AudioMixerSnapshot()
        {
            EngineHost.OnReset += () => { Active = null; LastTransitionTime = 0f; };
        }

        public void TransitionTo(float timeToReach)
        {
            Active = this;
            LastTransitionTime = timeToReach;
        }
    }
}
