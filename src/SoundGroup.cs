/*
 * Named list of Sounds played in rotation: the parameterless Play uses the current index and then
 * advances it, wrapping from the last sound back to the first.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using UnityEngine;
using UnityEngine.Audio;

[Serializable]
public class SoundGroup : INamed
{
    public string name;
    public List<Sound> sounds;
    private int index = 0;
    
    public string Name
    {
        get => name;
        set => name = value;
    }

    /// <summary>
    /// With three sounds the index runs 0, 1, 2, 0, and so on.
    /// </summary>
    public void IncreaseIndex()
    {
        if (index == sounds.Count-1)
        {
            index = 0;
        }
        else
        {
            index += 1;
        }
    }
    
    public Task Play(AudioMixerGroup output = null)
    {
        // The task is taken before advancing, so this call plays the sound at the old index.
        Task playTask = Play(index, output);
        IncreaseIndex();
        return playTask;
    }

    public Task Play(int index , AudioMixerGroup output = null)
    {
        if (index < 0 || index >= sounds.Count)
        {
            Debug.LogWarning("Sound index out of range");
            // Out of range returns a null Task rather than throwing.
            return null;
        }
        return sounds[index].Play(output);
    }

    private void AddClips(params AudioClip[] clips)
    {
        if (sounds == null)
        {
            sounds = new List<Sound>();
        }
        foreach (var clip in clips)
        {
            sounds.Add(new Sound(clip));
        }
    }
}
