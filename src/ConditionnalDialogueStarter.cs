using UnityEngine;

/// <summary>
/// A dialogue that starts only where its condition holds (SceneGate checks condtion first).
/// </summary>
[System.Serializable]
public class ConditionnalDialogueStarter
{
    public Condition condtion = new Condition();
    public DialogueTree dialogueTree;
    public string startNode;

    public void StartDialogue()
    {
        GameManager.Instance.dialogueManager.StartDialogue(dialogueTree, startNode);
    }
}
