/*
 * Makes an object clickable only while one global filter type is active, by enabling its child 2D
 * colliders only when the filter manager's filter matches filterType. A click runs optional
 * Inspector listeners, optionally adds a named picture and waits until the pictures manager clears
 * its busy flag, then may start a dialogue and wait until it ends. Which dialogue runs depends on
 * whether the picture was added.
 */
using UnityEngine;
using UnityEngine.Events;

/// <summary>
/// What's written on it all doesn't work if different things are used at the same time
/// </summary>
public class FilterEvent : MonoBehaviour
{
    public FilterManager.FilterType filterType;
    /// <summary>
    /// True when the global filter equals this object's filter type.
    /// </summary>
    public bool FilterTypeIsMatch => GameManager.Instance.filterManager.Filter == filterType;

    public UnityEvent clickEvent;

    public bool addPicture = true;
    public string pictureName;
    public bool launchDialogue = true;
    /// <summary>
    /// Used after a click, as long as its condition holds.
    /// </summary>
    public ConditionnalDialogueStarter_Togglable dialogue = new ConditionnalDialogueStarter_Togglable(DialogueType.SimpleDialogue);

    public UnityEvent afterPictureEvent;

    /// <summary>
    /// When true, secondDialogue replaces dialogue after a click whose picture AddPicture did not
    /// add.
    /// </summary>
    public bool differentDialogueWhenPictureAlreadyObtained = false;

    public ConditionnalDialogueStarter_Togglable secondDialogue = new ConditionnalDialogueStarter_Togglable(DialogueType.SimpleDialogue);
    private Collider2D[] colliders;

    private void OnMouseUp()
    {
        // Clicks count only in the filter game mode and with a matching filter.
        if (GameManager.Instance.Mode == GameManager.GameMode.filter && FilterTypeIsMatch)
        {
            OnClick();
        }
    }
    /// <summary>
    /// async void, so OnMouseUp returns at once and the rest runs across later FixedUpdate ticks;
    /// the filter is cleared before anything else.
    /// </summary>
    public async void OnClick()
    {
        GameManager.Instance.filterManager.SetNone();
        // Runs and turns off filter use only when the event has listeners set in the Inspector;
        // listeners added from code aren't counted.
        if (clickEvent.GetPersistentEventCount() > 0)
        {
            GameManager.Instance.filterManager.UseFilter = false;
            clickEvent.Invoke();
        }
        if (addPicture)
        {
            // Raised before AddPicture; after a successful add the loop below waits for other code
            // to lower it.
            GameManager.Instance.picturesManager.PictureIsBeingAdded = true;
            if (GameManager.Instance.picturesManager.AddPicture(pictureName, true))
            {
                GameManager.Instance.filterManager.UseFilter = false;
                // Yields one FixedUpdate before polling, then keeps yielding until the pictures
                // manager lowers PictureIsBeingAdded.
                await Cysharp.Threading.Tasks.UniTask.Yield(Cysharp.Threading.Tasks.PlayerLoopTiming.FixedUpdate);
                while(GameManager.Instance.picturesManager.PictureIsBeingAdded)
                    await Cysharp.Threading.Tasks.UniTask.Yield(Cysharp.Threading.Tasks.PlayerLoopTiming.FixedUpdate);
                afterPictureEvent.Invoke();
                GameManager.Instance.picturesManager.PictureIsBeingAdded = false;
                if (launchDialogue && dialogue.MeetsCondtion)
                {
                    dialogue.StartDialogue();
                    // Waits for the dialogue to finish before leaving this branch.
                    while (DialogueManager.InDialogue)
                        await Cysharp.Threading.Tasks.UniTask.Yield(Cysharp.Threading.Tasks.PlayerLoopTiming.FixedUpdate);
                }
            }

            else
            {
                // AddPicture returned false, so the busy flag is lowered here with no waiting.
                GameManager.Instance.picturesManager.PictureIsBeingAdded = false;
                if (launchDialogue)
                {
                    if (differentDialogueWhenPictureAlreadyObtained)
                    {
                        if (secondDialogue.MeetsCondtion)
                        {
                            secondDialogue.StartDialogue();
                            while (DialogueManager.InDialogue)
                                await Cysharp.Threading.Tasks.UniTask.Yield(Cysharp.Threading.Tasks.PlayerLoopTiming.FixedUpdate);
                        }
                    }
                    else
                    {
                        if (dialogue.MeetsCondtion)
                        {
                            dialogue.StartDialogue();
                            while (DialogueManager.InDialogue)
                                await Cysharp.Threading.Tasks.UniTask.Yield(Cysharp.Threading.Tasks.PlayerLoopTiming.FixedUpdate);
                        }
                    }
                }
            }
        }
        else
        {
            // No picture to add: only the first dialogue can run, still subject to its condition.
            if (launchDialogue && dialogue.MeetsCondtion)
            {
                dialogue.StartDialogue();
                while (DialogueManager.InDialogue)
                    await Cysharp.Threading.Tasks.UniTask.Yield(Cysharp.Threading.Tasks.PlayerLoopTiming.FixedUpdate);
            }
        }
        await Cysharp.Threading.Tasks.UniTask.Yield(Cysharp.Threading.Tasks.PlayerLoopTiming.FixedUpdate);

    }

    /// <summary>
    /// Awake runs before OnEnable, so the colliders are cached before ManageCollider uses them
    /// there; the array includes colliders on this object and its children.
    /// </summary>
    void Awake()
    {
        colliders = GetComponentsInChildren<Collider2D>();
        ManageCollider(GameManager.Instance.filterManager.Filter);
    }

    void OnEnable()
    {
        // Listens only while enabled, so disabled objects do not toggle their colliders; the
        // filter may have changed meanwhile, so the colliders follow it again here.
        GameManager.Instance.filterManager.OnFilterChange.AddListener(ManageCollider);
        ManageCollider(GameManager.Instance.filterManager.Filter);
    }

    void OnDisable()
    {
        // Stops following filter changes while disabled; OnEnable resyncs on return.
        GameManager.Instance.filterManager.OnFilterChange.RemoveListener(ManageCollider);
    }

    /// <summary>
    /// Enables every cached collider when the given filter matches this object's type and disables
    /// them all otherwise.
    /// </summary>
    void ManageCollider(FilterManager.FilterType filterType)
    {
        foreach (var collider in colliders)
        {
            collider.enabled = filterType == this.filterType;
        }
    }
}
