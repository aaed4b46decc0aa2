/*
 * Finds a sound group by name and plays it, going through the asset when soundListScriptableObject
 * is set and otherwise searching the inline soundGroups array. Both overloads return null when no
 * group matches.
 */
using System;
using UnityEngine;
using UnityEngine.Audio;

[Serializable]
public class SoundList
{
    public SoundListScriptableObject soundListScriptableObject;
    public SoundGroup[] soundGroups;

    public System.Threading.Tasks.Task Play(string name, AudioMixerGroup output = null)
    {
        // When the asset is set, the inline array is not consulted at all.
        if (soundListScriptableObject != null)
        {
            return soundListScriptableObject.Play(name, output);
        }
        else
        {
            if (soundGroups.ContainsName(name,out SoundGroup soundGroup))
            {
                return soundGroup.Play(output);
            }
            return null;
        }
    }
    
    public System.Threading.Tasks.Task Play(string name, int index, AudioMixerGroup output = null)
    {
        if (soundListScriptableObject != null)
        {
            return soundListScriptableObject.Play(name, index, output);

        }
        else
        {
            if (soundGroups.ContainsName(name,out SoundGroup soundGroup))
            {
                return soundGroup.Play(index, output);
            }
            return null;
        }
    }
}
