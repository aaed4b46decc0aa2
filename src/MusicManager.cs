/*
 * Plays five AudioSources together as one layered track, taking their clips from the current
 * MusicProfile, and switches profiles through coroutines. isPlaying and isFadingOut are shared
 * between the routines: a fade-out holds isFadingOut until the sources stop, and a play request
 * made meanwhile waits for it to clear. Fading uses two mixer snapshots, musicOff to fade down and
 * musicOn restored instantly on play.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Audio;

public class MusicManager : MonoBehaviour
{
    public static MusicManager Instance => GameManager.Instance.musicManager;

    
    public AudioMixerSnapshot musicOn;
    public AudioMixerSnapshot musicOff;

    public AudioSource track01;
    public AudioSource track02;
    public AudioSource track03;
    public AudioSource track04;
    public AudioSource track05;
    [HideInInspector]
    public bool isPlaying = false;

    public MusicProfile musicProfile { get; private set; }
    bool isFadingOut = false;



    public void FadeOut(float fadeDuration = 1f)
    {
        StartCoroutine(FadeOutRoutine(fadeDuration));
    }

    public IEnumerator FadeOutRoutine(float fadeDuration = 1f)
    {
        isFadingOut = true;
        // The snapshot fade and the wait share fadeDuration, so the sources stop just as the fade
        // completes.
        musicOff.TransitionTo(fadeDuration);
        yield return new WaitForSeconds(fadeDuration);
        Stop();
        isFadingOut = false;
    }

    public void Stop()
    {
        track01.Stop();
        track02.Stop();
        track03.Stop();
        track04.Stop();
        track05.Stop();
        
        isPlaying = false;
    }

    public void Play()
    {
        // Mid-fade, hand off to PlayRoutine, which waits for the fade to end before starting the
        // current profile.
        if (isFadingOut)
        {
            Play(musicProfile);
            return;
        }
        
        if (!isPlaying)
        {
            track01.clip = musicProfile.track01;
            track02.clip = musicProfile.track02;
            track03.clip = musicProfile.track03;
            track04.clip = musicProfile.track04;
            track05.clip = musicProfile.track05;

            // Resets the mixer instantly, undoing an earlier musicOff fade.
            musicOn.TransitionTo(0);
            
            // All five start in the same call so the layers begin together.
            track01.Play();
            track02.Play();
            track03.Play();
            track04.Play();
            track05.Play();

            isPlaying = true;
        }
    }

    public void Play(MusicProfile musicProfile, bool fadeout = true)
    {
        StartCoroutine(PlayRoutine(musicProfile, fadeout));
    }

    public IEnumerator PlayRoutine(MusicProfile musicProfile, bool fadeout = true, float waitTime = 0f)
    {
        Debug.Log("Play " + musicProfile.name.Nicify());


        //if music is fading out, wait for end before playing next music
        if (isFadingOut)
        {
            // Polls at each frame end until FadeOutRoutine clears the flag.
            while (isFadingOut)
            {
                yield return new WaitForEndOfFrame();
            }
        }
        
        //ignore the new musicprofile if it is the one already playing
        if (!isPlaying)
        {
            // Nothing playing: wait waitTime, which is zero when reached through Play(profile,
            // fadeout), then start.
            yield return new WaitForSeconds(waitTime);
            this.musicProfile = musicProfile;
            Play();
        }
        else if (musicProfile != this.musicProfile)
        {
            // Different profile: fade out over the default one second or stop at once, wait, then
            // play the new one; the same profile while playing is ignored.
            if (fadeout)
            {
                yield return FadeOutRoutine();
            }
            else
            {
                Stop();
            }

            yield return new WaitForSeconds(waitTime);

            this.musicProfile = musicProfile;
            Play();
        }
    }
}
