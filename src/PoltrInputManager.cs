/*
 * Routes named input actions to UnityEvents set in the inspector. In tutorial game mode, an event
 * can replace its base action with tutorial events tagged for the current tutorial. Any
 * SetTutorialType overload sets tutorialType first, and InvokeInputEvent finds the event by name
 * and passes that type to it.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.InputSystem;

public class PoltrInputManager : MonoBehaviour
{
    /// <summary>
    /// Each value is a single bit equal to the matching TutorialTypeFlags member, so casting from
    /// one enum to the other keeps the meaning.
    /// </summary>
    public enum TutorialType
    {
        cards = 1 << 0,
        filters = 1 << 1,
        spookypedia = 1 << 2
    }

    [System.Flags]
    public enum TutorialTypeFlags
    {
        cards = 1 << 0,
        filters = 1 << 1,
        spookypedia = 1 << 2,
        /// <summary>
        /// (1 &lt;&lt; 3) - 1 = 7 sets all three bits, so HasFlag is true for any single tutorial
        /// type.
        /// </summary>
        everything = (1 << 3) - 1
    }

    public List<InputEvent> inputEvents;
    public TutorialType tutorialType = TutorialType.cards;

    public void SetTutorialType(TutorialType type)
    {
        tutorialType = type;
    }

    /// <summary>
    /// The int is the enum's bit value, not a position: 1 selects cards, 2 filters and 4
    /// spookypedia. Other numbers are cast without a check.
    /// </summary>
    public void SetTutorialType(int typeIndex)
    {
        tutorialType = (TutorialType)typeIndex;
    }

    public void SetTutorialType(string typeName)
    {
        // An unknown name leaves tutorialType unchanged.
        if(System.Enum.TryParse(typeName, out TutorialType type))
        {
            tutorialType = type;
        }
    }

    public void InvokeInputEvent(string name)
    {
        if (inputEvents.ContainsName(name, out InputEvent found))
        {
            found.Invoke(tutorialType);
        }
        else
        {
            Debug.LogWarning("No input event named " + name + " was found");
        }
    }

    [System.Serializable]
    public class TutorialEvent
    {
        public UnityEvent tutorialEvent;
        public TutorialTypeFlags tutorialType = TutorialTypeFlags.everything;

        public void Invoke()
        {
            tutorialEvent.Invoke();
        }
    }

    [System.Serializable]
    public class InputEvent : INamed
    {
        public string name = "name";
        public UnityEvent baseEvent;
        public bool differentEventsInTutorials;
        public List<TutorialEvent> tutorialEvents;

        public string Name
        {
            get
            {
                return name;
            }
            set
            {
                name = value;
            }
        }

        public void Invoke(TutorialType tutorialType)
        {
            TutorialTypeFlags tutorialTypeFlags = (TutorialTypeFlags)tutorialType;
            // When both conditions hold, every tutorial event whose flags include the current type
            // fires and baseEvent does not, so if no tag matches, nothing fires.
            if (GameManager.Instance.Mode == GameManager.GameMode.tutorial && differentEventsInTutorials)
            {
                foreach (TutorialEvent tutorialEvent in tutorialEvents)
                {
                    if (tutorialEvent.tutorialType.HasFlag(tutorialTypeFlags))
                    {
                        tutorialEvent.Invoke();
                    }
                }
            }
            else
            {
                baseEvent.Invoke();
            }
        }
    }
}
