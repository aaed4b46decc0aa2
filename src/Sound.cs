/*
 * Serializable clip with volume, pitch and loop settings that can play itself through a temporary
 * GameObject. Play returns a Task that completes after the source stops and the object is
 * destroyed.
 */
using System;
using System.Threading.Tasks;
using Cysharp.Threading.Tasks;
using Sirenix.OdinInspector;
using UnityEngine;
using UnityEngine.Audio;
using UnityEngine.Serialization;

[Serializable]
public class Sound
{
    public AudioClip clip;

    [Range(0, 1)] public float volume = 1;
    [Range(0.1f, 3)] public float pitch = 1;

    public bool loop = false;

    public Sound(AudioClip clip = null, float volume = 1, float pitch = 1, bool loop = false)
    {
        this.clip = clip;
        this.volume = volume;
        this.pitch = pitch;
        this.loop = loop;
    }

    public async Task Play(AudioMixerGroup output = null)
    {
        // A new object per call, so overlapping plays each get their own source.
        GameObject soundSourceObject = new GameObject("One Shot Sound");

        AudioSource source = soundSourceObject.AddComponent<AudioSource>();

        source.clip = clip;
        source.volume = volume;
        source.pitch = pitch;
        if (output != null)
        {
            source.outputAudioMixerGroup = output;
        }

        source.Play();

        while (source.isPlaying)
        {
            // Checks isPlaying once per frame at the end of the player loop.
            await UniTask.Yield(PlayerLoopTiming.LastPostLateUpdate);
        }

        // Destroy is used in play mode; outside it DestroyImmediate is used, since deferred
        // destruction only runs in play mode.
        if (Application.isPlaying)
        {
            UnityEngine.Object.Destroy(soundSourceObject);
        }
        else
        {
            UnityEngine.Object.DestroyImmediate(soundSourceObject);
        }
    }
}
