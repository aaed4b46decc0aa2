/*
 * Asset holding named sound groups; Play finds a group through ContainsName and plays its next
 * sound or a given index, returning null when no group matches.
 */
using UnityEngine;
using UnityEngine.Audio;


[CreateAssetMenu(fileName = "NewSoundList", menuName = "Audio/Sound List")]
public class SoundListScriptableObject : ScriptableObject
{
    public SoundGroup[] soundGroups;

    public System.Threading.Tasks.Task Play(string name, AudioMixerGroup output = null)
    {
        if (soundGroups.ContainsName(name,out SoundGroup soundGroup))
        {
            return soundGroup.Play(output);
        }
        return null;
    }
    
    public System.Threading.Tasks.Task Play(string name, int index, AudioMixerGroup output = null)
    {
        if (soundGroups.ContainsName(name,out SoundGroup soundGroup))
        {
            return soundGroup.Play(index, output);
        }
        return null;
    }
}
