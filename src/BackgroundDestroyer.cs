using System.Collections;
using UnityEngine;

/// <summary>
/// Plays a dialogue background's exit, then destroys it, so DialogueDisplayManager can put the
/// next background in.
/// </summary>
public class BackgroundDestroyer : MonoBehaviour
{
    public Animator animator;
    public string exitTrigger = "Exit";
    public float exitDuration = 0.5f;

    public void IntitateDestroyBackground()
    {
        animator.SetTrigger(exitTrigger);
        StartCoroutine(DestroyAfterExit());
    }

    private IEnumerator DestroyAfterExit()
    {
        yield return new WaitForSeconds(exitDuration);
        Destroy(gameObject);
    }
}
