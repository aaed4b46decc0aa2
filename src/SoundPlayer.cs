/*
 * Component that plays sounds from its SoundList by group name, in rotation or at a chosen index,
 * with no mixer group.
 */
using UnityEngine;
using UnityEngine.Audio;

public class SoundPlayer : MonoBehaviour
{
    public SoundList soundList = new SoundList();

    public System.Threading.Tasks.Task PlaySound(string soundName)
    {
        return soundList.Play(soundName);
    }
    
    public System.Threading.Tasks.Task PlaySound(string soundName, int index)
    {
        return soundList.Play(soundName, index);
    }
    
}
