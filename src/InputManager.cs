/*
 * Each frame, polls configured actions from the default action map of an InputActionAsset. For
 * each action that is held or was released this frame, it invokes every listener whose game mode
 * mask includes the current mode, passing the action. The name arrays feed the inspector dropdowns
 * that pick the map and the actions by index.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.InputSystem;
using System.Collections.Generic;
using Sirenix.OdinInspector;

[DefaultExecutionOrder(100)]
public class InputManager : MonoBehaviour
{
    [System.Serializable]
    public class ModalActionEvent
    {
        public GameManager.GameModeMask gameMode;
        public UnityEvent<InputAction> actionEvent;


        [TextArea]
        public string debugMessage;
    }
    [System.Serializable]
    public class Input
    {
        [IntEnumPopup("@actionNames")] public int action;
        [HideInInspector]
        public string[] actionNames = new string[] { "missing" };
        public List<ModalActionEvent> events;
    }
    public List<Input> inputs = new List<Input>();

    public InputActionAsset actionAsset;

    [HideInInspector] public string[] actionNames;
    [IntEnumPopup("@ActionMapNames")] public int defaultMap;

    public string[] ActionMapNames
    {
        get
        {
            if (actionAsset == null)
            {
                return new string[0];
            }
            string[] names = new string[actionAsset.actionMaps.Count];
            for (int i = 0; i < names.Length; i++)
            {
                names[i] = actionAsset.actionMaps[i].name;
            }
            return names;
        }
    }

    public string[] ActionNames
    {
        get
        {
            // Returns an empty list when no asset is set or defaultMap is past the last map, for
            // example index 2 with two maps.
            if (actionAsset == null || defaultMap > actionAsset.actionMaps.Count - 1)
            {
                return new string[0];
            }
            string[] names = new string[actionAsset.actionMaps[defaultMap].actions.Count];
            for (int i = 0; i < names.Length; i++)
            {
                names[i] = actionAsset.actionMaps[defaultMap].actions[i].name;
            }
            return names;
        }
    }

    private void Update()
    {
        foreach (var input in inputs)
        {
            performInput(input);
        }
    }
    void performInput(Input input)
    {
        // Actions are addressed by index within the map, so reordering actions or maps in the
        // asset changes which action an entry reads.
        InputAction actionReference = actionAsset.actionMaps[defaultMap].actions[input.action];

        // inProgress is true while the action is started or performed, so listeners run on every
        // frame the control is held and once more on the frame it is released.
        if (actionReference.inProgress || actionReference.WasReleasedThisFrame())
        {


            foreach (var actionEvent in input.events)
            {
                if (actionEvent.gameMode.HasFlag(GameManager.Instance.ModeMask))
                {
                    actionEvent.actionEvent.Invoke(actionReference);
                    if (!string.IsNullOrEmpty(actionEvent.debugMessage))
                    {
                        Debug.Log(actionEvent.debugMessage);
                    }
                }
            }
        }
    }
}
