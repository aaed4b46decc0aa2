using UnityEngine;
using UnityEngine.Events;

/// <summary>
/// Runs dialogue commands by name with their parameter, from the commands set in the scene, as
/// EventManager does for events.
/// </summary>
public class CommandManager : MonoBehaviour
{
    public SerializedDictionary<string, UnityEvent<string>> commands = new SerializedDictionary<string, UnityEvent<string>>();

    /// <summary>
    /// A listener whose action takes time calls StartAction, then EndAction once done; commands
    /// set to wait for their action wait until none is running.
    /// </summary>
    private int runningActions;
    public bool ActionRunning => runningActions > 0;
    public void StartAction() => runningActions++;
    public void EndAction() => runningActions = Mathf.Max(0, runningActions - 1);

    /// <summary>
    /// An unknown name logs an error and does nothing.
    /// </summary>
    public void Invoke(DialogueCommand dialogueCommand)
    {
        if (!commands.TryGetValue(dialogueCommand.commandeName, out UnityEvent<string> command))
        {
            Debug.LogError("The command " + dialogueCommand.commandeName + " was not found");
            return;
        }

        command.Invoke(dialogueCommand.parametre);
    }
}
