using System;

/// <summary>
/// A conditionnal starter whose condition can be switched off, and which starts its dialogue on
/// the manager of its DialogueType.
/// </summary>
[Serializable]
public class ConditionnalDialogueStarter_Togglable : ConditionnalDialogueStarter, IConditionnal
{
    public bool useCondition;
    public DialogueType dialogueType;

    public ConditionnalDialogueStarter_Togglable(DialogueType dialogueType)
    {
        this.dialogueType = dialogueType;
    }

    public bool MeetsCondtion => !useCondition || condtion.Result;

    /// <summary>
    /// Does nothing while the condition fails.
    /// </summary>
    public new void StartDialogue()
    {
        if (!MeetsCondtion) return;

        DialogueManager manager = dialogueType switch
        {
            DialogueType.SimpleDialogue => GameManager.Instance.simpleDialogueManager,
            DialogueType.CenterBox => GameManager.Instance.centerDialogueBoxManager,
            _ => GameManager.Instance.dialogueManager,
        };
        manager.StartDialogue(dialogueTree, startNode);
    }
}
