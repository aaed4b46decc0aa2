using System.Collections;
using UnityEngine;

/// <summary>
/// The screen that hides the scene while it changes. Its closure goes from 0 (open) to 1 (closed)
/// over transitionTime seconds, so it does not wait on any animation clip.
/// </summary>
public class TransitionScreenManager : MonoBehaviour
{
    public enum TransitionType
    {
        Slide,
        Fade
    }

    public float transitionTime = 0.5f;

    /// <summary>
    /// Optional: draws the screen from the "Closure" float and the "TransitionType" integer.
    /// </summary>
    public Animator animator;

    float closure;
    Coroutine transition;

    /// <summary>
    /// True until the screen has finished closing.
    /// </summary>
    public bool Open => closure < 1;

    public void CloseScreen(TransitionType transitionType, bool smooth)
    {
        Transition(transitionType, 1, smooth);
    }

    public void OpenScreen(TransitionType transitionType, bool smooth)
    {
        Transition(transitionType, 0, smooth);
    }

    /// <summary>
    /// A new transition replaces the running one and goes on from where the screen stands.
    /// </summary>
    void Transition(TransitionType transitionType, float target, bool smooth)
    {
        if (transition != null)
        {
            StopCoroutine(transition);
            transition = null;
        }
        if (animator)
        {
            animator.SetInteger("TransitionType", (int)transitionType);
        }

        if (smooth && transitionTime > 0 && closure != target)
        {
            transition = StartCoroutine(MoveClosure(target));
        }
        else
        {
            SetClosure(target);
        }
    }

    IEnumerator MoveClosure(float target)
    {
        while (closure != target)
        {
            yield return null;
            SetClosure(Mathf.MoveTowards(closure, target, Time.deltaTime / transitionTime));
        }
        transition = null;
    }

    void SetClosure(float value)
    {
        closure = value;
        if (animator)
        {
            animator.SetFloat("Closure", closure);
        }
    }
}
