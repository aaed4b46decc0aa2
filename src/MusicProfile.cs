/*
 * Asset naming the five clips that MusicManager assigns to its five track sources, each trackNN to
 * the source of the same name.
 */
using UnityEngine;

[CreateAssetMenu(fileName = "NewMusicProfile", menuName = "Audio/Music Profile")]
public class MusicProfile : ScriptableObject
{
    public AudioClip track01;
    public AudioClip track02;
    public AudioClip track03;
    public AudioClip track04;
    public AudioClip track05;
}
