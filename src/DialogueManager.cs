using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.InputSystem;

/// <summary>
/// Plays a DialogueTree node by node and drives the dialogue UI it is given. GameManager holds one
/// per DialogueType; only one plays at a time.
/// </summary>
public class DialogueManager : MonoBehaviour
{
    public static DialogueManager activeDialogue;
    public static bool InDialogue => activeDialogue != null;

    // UI parts; a manager may lack some of them (no portraits in a simple dialogue box).
    public GameObject dialogueBox;
    public GameObject textBox;
    public DialogueBoxDisplay dialogueBoxDisplay;
    public NameTagManager nameTagManager;
    public DialoguePortraitManager portraitManager;
    public UIPointerToTarget pointer;
    public SimpleChoiceBox choiceBox;
    public DialogueDisplayManager displayManager;

    /// <summary>
    /// Set by the first Proceed while a line is still appearing; DialogueBoxDisplay reads it to
    /// show the rest of the line at once.
    /// </summary>
    [HideInInspector] public bool userRequestedNextLine;
    [HideInInspector] public DialogueBranchInfo dialogueBranchInfo;
    public bool hasQuit => waitingForChoice && dialogueBranchInfo.quit != null;

    private DialogueTree currentTree;
    private Coroutine routine;
    private int runId;
    private readonly List<DialogueCommand> endCommands = new List<DialogueCommand>();
    private readonly List<DialogueTree> referencedTrees = new List<DialogueTree>();

    private int lineId;
    private bool lineShowing, lineFinished, proceedRequested;

    private bool waitingForChoice, choiceSkipped, choiceButtonsJoined;
    private BaseNode chosenNode;

    private bool jump;
    private BaseNode jumpTarget;

    /// <summary>
    /// A dialogue already playing, here or on another manager, ends first.
    /// </summary>
    public void StartDialogue(DialogueTree dialogueTree, string startNode)
    {
        if (dialogueTree == null || !dialogueTree.HasNodeNamed(startNode, out BaseNode node))
        {
            Debug.LogError("The dialogue " + (dialogueTree ? dialogueTree.name : "null") + " has no node named " + startNode);
            return;
        }

        if (InDialogue) activeDialogue.EndDialogue();

        activeDialogue = this;
        currentTree = dialogueTree;
        endCommands.Clear();
        dialogueBranchInfo = NoChoices();

        GameManager.Instance.Mode = GameManager.Instance.InTutorial ? GameManager.GameMode.tutorialDialogue : GameManager.GameMode.dialogue;

        if (dialogueBox) dialogueBox.SetActive(true);
        if (textBox) textBox.SetActive(true);

        routine = StartCoroutine(Run(node, ++runId));
    }

    public void EndDialogue()
    {
        if (activeDialogue != this) return;

        runId++;
        if (routine != null) StopCoroutine(routine);
        routine = null;
        Finish();
    }

    /// <summary>
    /// The first press while a line appears shows all of it; the next goes on.
    /// </summary>
    public void Proceed()
    {
        if (!lineShowing) return;

        if (!lineFinished) userRequestedNextLine = true;
        else proceedRequested = true;
    }

    /// <summary>
    /// For InputManager, which calls its listeners on every frame a key is held: only the release
    /// counts.
    /// </summary>
    public void Proceed(InputAction action)
    {
        if (action.WasReleasedThisFrame()) Proceed();
    }

    #region Choices

    /// <summary>
    /// The choice shown by the choice box's button of that index: the definitive choices, then the
    /// investigation ones.
    /// </summary>
    public void MakeChoice(int index)
    {
        if (!waitingForChoice) return;

        if (index < dialogueBranchInfo.definitive.Count) Choose(dialogueBranchInfo.definitive[index].output?.item);
        else MakeInvestigationChoice(index - dialogueBranchInfo.definitive.Count);
    }

    /// <summary>
    /// Marks the choice as visited in the branch's saved record before following it.
    /// </summary>
    public void MakeInvestigationChoice(int index)
    {
        if (!waitingForChoice || index >= dialogueBranchInfo.investigation.Count) return;

        string sourceIndex = dialogueBranchInfo.investigationIndexes[index] + "|";
        if (!dialogueBranchInfo.visitedChoices.Contains("|" + sourceIndex))
        {
            dialogueBranchInfo.visitedChoices += sourceIndex;
            dialogueBranchInfo.SaveInvestigationVariable();
        }

        Choose(dialogueBranchInfo.investigation[index].output?.item);
    }

    public void MakePictureChoice(string pictureName)
    {
        if (!waitingForChoice) return;

        DialogueChoice choice = dialogueBranchInfo.pictures.Find(c => c.name == pictureName || c.choiceLine == pictureName);
        Choose(choice != null ? choice.output?.item : dialogueBranchInfo.defaultPicture);
    }

    public void MakeQuitChoice()
    {
        if (!waitingForChoice) return;

        Choose(dialogueBranchInfo.quit);
    }

    public void SkipChoice()
    {
        if (!waitingForChoice) return;

        choiceSkipped = true;
        waitingForChoice = false;
    }

    private void Choose(BaseNode node)
    {
        chosenNode = node;
        waitingForChoice = false;
    }

    #endregion

    #region Playing

    private IEnumerator Run(BaseNode node, int id)
    {
        while (node != null && id == runId)
        {
            BaseNode next = null;
            switch (node)
            {
                case DialogueNode dialogueNode:
                    SaveVisit(dialogueNode, dialogueNode.saveNodeVisit);
                    jump = false;
                    for (int i = 0; i < dialogueNode.elements.Count && !jump && id == runId; i++)
                    {
                        yield return PlayElement(dialogueNode, i);
                    }
                    next = jump ? jumpTarget : dialogueNode.output?.item;
                    break;

                case ChoiceNode choiceNode:
                    SaveVisit(choiceNode, choiceNode.saveNodeVisit);
                    yield return WaitForChoice(new DialogueBranchInfo(BranchOf(choiceNode), choiceNode.NodeVisitVariableName(currentTree) + ".Investigation"));
                    next = choiceSkipped ? choiceNode.output?.item : chosenNode;
                    // A choice merged in from a referenced node may lead into that node's tree.
                    if (next != null && !currentTree.nodes.Contains(next))
                    {
                        DialogueTree tree = referencedTrees.Find(t => t.nodes.Contains(next));
                        if (tree) currentTree = tree;
                    }
                    break;

                case RelayNode relayNode:
                    DialogueTree targetTree = relayNode.differentTree ? relayNode.dialogueTree : currentTree;
                    if (targetTree != null && targetTree.HasNodeNamed(relayNode.targetNode, out next))
                    {
                        currentTree = targetTree;
                    }
                    else
                    {
                        Debug.LogError("The dialogue " + (targetTree ? targetTree.name : "null") + " has no node named " + relayNode.targetNode);
                    }
                    break;

                default:
                    next = node.output?.item;
                    break;
            }
            node = next;
        }

        if (id == runId)
        {
            routine = null;
            Finish();
        }
    }

    private IEnumerator PlayElement(DialogueNode node, int index)
    {
        switch (node.elements[index])
        {
            case DefineSpeaker defineSpeaker:
                SetSpeaker(defineSpeaker);
                break;
            case DialogueLine line:
                yield return PlayLine(line);
                break;
            case DialogueWait wait:
                yield return Wait(wait);
                break;
            case DialogueCommand command:
                yield return RunCommand(command);
                break;
            case DialogueDisplay display:
                if (displayManager) displayManager.DisplayVisual(display);
                break;
            case SetVariable setVariable:
                if (!setVariable.isConditionnal || setVariable.condition.Result) setVariable.RunSetVariable();
                break;
            case VariableTest test:
                if (test.condition.Result) Jump(test.output?.item);
                break;
            case DialogueBranch branch:
                yield return WaitForChoice(new DialogueBranchInfo(branch, node.NodeVisitVariableName(currentTree) + ".Investigation" + index));
                if (!choiceSkipped) Jump(chosenNode);
                break;
        }
    }

    private void Jump(BaseNode node)
    {
        jump = true;
        jumpTarget = node;
    }

    private void SaveVisit(BaseNode node, bool saveNodeVisit)
    {
        if (saveNodeVisit) GameManager.SetVariable(node.NodeVisitVariableName(currentTree), true);
    }

    private void SetSpeaker(DefineSpeaker defineSpeaker)
    {
        if (dialogueBoxDisplay) dialogueBoxDisplay.SetSpeaker(defineSpeaker);
        if (nameTagManager)
        {
            if (defineSpeaker.displayName) nameTagManager.SetLabelText(defineSpeaker);
            else nameTagManager.LabelText = "";
        }
        if (portraitManager) portraitManager.SetPortrait(defineSpeaker);
        if (pointer)
        {
            pointer.SetInterractableAsTarget(defineSpeaker);
            // Through the setter, so the pointer shows only when the speaker has a target.
            pointer.Target = pointer.Target;
        }
    }

    private IEnumerator PlayLine(DialogueLine line)
    {
        if (portraitManager) portraitManager.OnLineStart();
        dialogueBoxDisplay.SetCharacterFont();

        int id = ++lineId;
        userRequestedNextLine = false;
        lineFinished = false;
        proceedRequested = false;
        lineShowing = true;

        // The id keeps a line cut short by the end of a dialogue from finishing a later one.
        dialogueBoxDisplay.StartShowText(line.line, () => { if (id == lineId) lineFinished = true; });

        while (!lineFinished || !proceedRequested)
        {
            yield return null;
        }

        lineShowing = false;
        userRequestedNextLine = false;
    }

    private IEnumerator Wait(DialogueWait wait)
    {
        GameObject hidden = wait.hideDialogueBox ? dialogueBox : wait.hideTextBox ? textBox : null;

        if (hidden) hidden.SetActive(false);
        yield return new WaitForSeconds(wait.duration);
        if (hidden) hidden.SetActive(true);
    }

    private IEnumerator RunCommand(DialogueCommand command)
    {
        if (command.type == DialogueCommand.Type.EndDialogueAction)
        {
            endCommands.Add(command);
            yield break;
        }

        bool hide = command.hideDialogueBox && dialogueBox;

        if (hide) dialogueBox.SetActive(false);
        yield return Perform(command);
        if (hide && activeDialogue == this) dialogueBox.SetActive(true);
    }

    /// <summary>
    /// Runs a command behind the screen closed with a fade when it asks for it, and waits for its
    /// action when asked.
    /// </summary>
    private IEnumerator Perform(DialogueCommand command)
    {
        CommandManager commandManager = GameManager.Instance.commandManager;
        TransitionScreenManager screen = GameManager.Instance.transitionScreenManager;

        if (command.fadeToBlack)
        {
            screen.CloseScreen(TransitionScreenManager.TransitionType.Fade, true);
            while (screen.Open)
            {
                yield return null;
            }
        }
        commandManager.Invoke(command);
        while (command.waitForActionToEnd && commandManager.ActionRunning)
        {
            yield return null;
        }
        if (command.fadeToBlack) screen.OpenScreen(TransitionScreenManager.TransitionType.Fade, true);
    }

    private IEnumerator PerformAll(DialogueCommand[] commands)
    {
        foreach (DialogueCommand command in commands)
        {
            yield return Perform(command);
        }
    }

    /// <summary>
    /// A branch that offers nothing at all is skipped.
    /// </summary>
    private IEnumerator WaitForChoice(DialogueBranchInfo branchInfo)
    {
        dialogueBranchInfo = branchInfo;
        chosenNode = null;
        choiceSkipped = false;

        if (!branchInfo.HasNonPictureChoices && branchInfo.pictures.Count == 0 && branchInfo.defaultPicture == null && branchInfo.quit == null)
        {
            choiceSkipped = true;
            yield break;
        }

        waitingForChoice = true;

        if (choiceBox && branchInfo.HasNonPictureChoices)
        {
            JoinChoiceButtons();
            choiceBox.DisplayChoices(branchInfo);
        }

        while (waitingForChoice)
        {
            yield return null;
        }

        if (choiceBox) choiceBox.HideChoices();
        dialogueBranchInfo = NoChoices();
    }

    /// <summary>
    /// Button i of the choice box takes the choice it shows; joined once, at the first branch.
    /// </summary>
    private void JoinChoiceButtons()
    {
        if (choiceButtonsJoined) return;
        choiceButtonsJoined = true;

        for (int i = 0; i < choiceBox.options.Count; i++)
        {
            int index = i;
            choiceBox.options[i].onClick.AddListener(() => MakeChoice(index));
        }
    }

    /// <summary>
    /// The node's choices, followed by those of the choice nodes it references whose condition
    /// holds.
    /// </summary>
    private DialogueBranch BranchOf(ChoiceNode choiceNode)
    {
        DialogueBranch branch = ScriptableObject.CreateInstance<DialogueBranch>();
        branch.name = choiceNode.name;
        branch.Definitive = new List<DialogueChoice>(choiceNode.definitive);
        branch.Investigation = new List<DialogueChoice>(choiceNode.investigation);
        branch.Pictures = new List<DialogueChoice>(choiceNode.pictures);
        branch.defaultPicture = choiceNode.defaultPicture ?? new BaseNode.Output(null);
        branch.quit = choiceNode.quit ?? new BaseNode.Output(null);

        referencedTrees.Clear();
        foreach (ChoiceNodeReference reference in choiceNode.choiceNodeReferences)
        {
            if (reference == null || (reference.isConditionnal && !reference.condition.Result)) continue;

            DialogueTree tree = reference.differentTree ? reference.targetTree : currentTree;
            if (tree != null && tree.HasNodeNamed(reference.targetChoiceNode, out BaseNode node) && node is ChoiceNode referenced)
            {
                branch.Definitive.AddRange(referenced.definitive);
                branch.Investigation.AddRange(referenced.investigation);
                branch.Pictures.AddRange(referenced.pictures);
                referencedTrees.Add(tree);
            }
        }

        return branch;
    }

    private static DialogueBranchInfo NoChoices()
    {
        DialogueBranch none = ScriptableObject.CreateInstance<DialogueBranch>();
        none.defaultPicture = new BaseNode.Output(null);
        none.quit = new BaseNode.Output(null);
        return new DialogueBranchInfo(none, "");
    }

    /// <summary>
    /// Clears the UI and ends in exploration, or in tutorial for a tutorial dialogue, then runs the
    /// end commands in their order as immediate ones run (behind their fade, each waiting for its
    /// action when asked), so a command that changes the mode or the scene has the last word.
    /// </summary>
    private void Finish()
    {
        activeDialogue = null;
        lineShowing = false;
        waitingForChoice = false;
        userRequestedNextLine = false;
        dialogueBranchInfo = NoChoices();

        if (choiceBox) choiceBox.HideChoices();
        if (displayManager) displayManager.Clear();
        if (nameTagManager) nameTagManager.LabelText = "";
        if (portraitManager)
        {
            portraitManager.ClearPreviousSpeakerInfo();
            if (portraitManager.interlocutorPortrait) portraitManager.interlocutorPortrait.ClearPortrait();
        }
        if (pointer) pointer.Target = null;
        if (dialogueBox) dialogueBox.SetActive(false);

        GameManager.Instance.Mode = GameManager.Instance.InTutorial ? GameManager.GameMode.tutorial : GameManager.GameMode.exploration;

        StartCoroutine(PerformAll(endCommands.ToArray()));
        endCommands.Clear();
    }

    #endregion
}
