/*
 * Keeps named commands, each a UnityEvent with optional gates. A command looked up by name runs
 * only if the current game mode is in its mask, when it is modal, and if its condition holds, when
 * it has one. An unknown name logs an error and runs nothing.
 */
using System;
using UnityEngine;
using UnityEngine.Events;
using Sirenix.OdinInspector;

public class EventManager : MonoBehaviour
{
    [Serializable]
    public struct Command
    {
        public bool isModal;
        [ShowIf("isModal")]
        public GameManager.GameModeMask gameModeMask;

        public bool hasCondition;
        [ShowIf("hasCondition")]
        public Condition condition;

        public UnityEvent commandEvent;

        public void Invoke()
        {
            // HasFlag is true when the mask contains the current mode's bit. With mask
            // exploration|dialogue (3) and mode dialogue (2), 3 & 2 == 2, so the command runs;
            // with mode menu (4) it is skipped. GameManager.Instance is read only when isModal is
            // set.
            if (!isModal || gameModeMask.HasFlag(GameManager.Instance.ModeMask))
            {
                if (!hasCondition || condition.Result)
                {
                    commandEvent.Invoke();
                }
            }
        }
    }

    public SerializedDictionary<string, Command> commands;

    public void Invoke(string commandName)
    {
        if (!commands.TryGetValue(commandName, out Command command))
        {
            Debug.LogError("The event " + commandName + " was not found");
            return;
        }

        command.Invoke();
    }

    /// <summary>
    /// Same lookup, error and gating as Invoke.
    /// </summary>
    public void InvokeEvent(string commandName)
    {
        if (!commands.TryGetValue(commandName, out Command command))
        {
            Debug.LogError("The event " + commandName + " was not found");
            return;
        }

        command.Invoke();
    }
}
