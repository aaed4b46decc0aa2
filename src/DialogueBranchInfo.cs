/*
 * Builds the runtime view of a dialogue branch: it filters the branch's definitive, picture and
 * investigation choices down to those that are non-null, active and whose condition passes, and
 * tracks investigation progress in a save variable. That progress is one string of pipe-delimited
 * indexes, written when no saved value exists yet and parsed back otherwise. The constructor reads
 * the save before filtering investigation choices, because that value decides which of the two
 * paths runs.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using SaveSystem;
using UnityEngine;
using UnityEngine.Events;

[Serializable]
public class DialogueBranchInfo
{
    public string savedInvestigationVariablePath;
    public string alreadySeenChoices;
    public string visitedChoices;
    
    public List<DialogueChoice> definitive = new List<DialogueChoice>();
    public List<DialogueChoice> investigation = new List<DialogueChoice>();
    public List<int> investigationIndexes = new List<int>();
    public List<DialogueChoice> pictures = new List<DialogueChoice>();
    public BaseNode defaultPicture;
    public BaseNode quit;


    public void SaveInvestigationVariable()
    {
        if (string.IsNullOrEmpty(savedInvestigationVariablePath)) return;

        // Example of the stored form: "_alreadySeen|0|2|_visited|". An empty path skips saving.
        string savedVariable = "_alreadySeen" + alreadySeenChoices + "_visited" + visitedChoices;
        
        SaveExtensions.SaveAsSaveValue(savedVariable, savedInvestigationVariablePath);
    }

    public DialogueBranchInfo(DialogueBranch dialogueBranch, string savedInvestigationVariablePath)
    {
        this.savedInvestigationVariablePath = savedInvestigationVariablePath;
        
        definitive = GetValidChoices(dialogueBranch.Definitive);
            
        pictures = GetValidChoices( dialogueBranch.Pictures);
            
        // The out value selects between the first-visit path and the restore path in
        // GetInvestigationChoices.
        GameManager.Instance.save.HasString( savedInvestigationVariablePath, out string savedInvestigationVariable);
            
        investigation = GetInvestigationChoices(dialogueBranch.Investigation, savedInvestigationVariable);

        defaultPicture = dialogueBranch.defaultPicture.item;
        quit = dialogueBranch.quit.item;
        
    }

    /// <summary>
    /// Keeps choices in source order; the callback gets the source index, not the position in the
    /// result. Example: [inactive A, B, C] returns [B, C] and calls back with 1, then 2.
    /// </summary>
    List<DialogueChoice> GetValidChoices( List<DialogueChoice> sourceDialogueChoices, UnityAction<int> actionPerValidChoice = null)
    {
        List<DialogueChoice> validChoices = new List<DialogueChoice>();

        if (sourceDialogueChoices.Count == 0) return validChoices;
        
        for (int i = 0; i < sourceDialogueChoices.Count; i++)
        {
            if (sourceDialogueChoices[i] == null || !sourceDialogueChoices[i].isActive ||
                !sourceDialogueChoices[i].ConditionResult) continue;
        
            validChoices.Add(sourceDialogueChoices[i]);
            actionPerValidChoice?.Invoke(i);
        }

        return validChoices;
    }

    List<DialogueChoice> GetInvestigationChoices(List<DialogueChoice> sourceInvestigationList, string savedInvestigationVariable)
    {
        if (sourceInvestigationList.Count == 0) return new List<DialogueChoice>();
        
        // No saved value yet: both strings start as "|", each valid index is recorded in
        // investigationIndexes and appended as "i|", so valid indexes 0 and 2 give "|0|2|", and
        // the result is then saved.
        if (string.IsNullOrEmpty(savedInvestigationVariable))
        {
            List<DialogueChoice> investigationChoiceList = new List<DialogueChoice>();

            alreadySeenChoices = "|";
            visitedChoices = "|";
            
            
            investigationIndexes = new List<int>();
            
            UnityAction<int> addToValidChoices = i => investigationIndexes.Add(i);
            // Delegates run in the order added, so the index list and the seen string grow
            // together.
            addToValidChoices += (i) => alreadySeenChoices += i + "|";

            investigationChoiceList =  GetValidChoices(sourceInvestigationList, addToValidChoices);
            
            SaveInvestigationVariable();

            return investigationChoiceList;
            
        }
        
         
        // Restores the stored strings without writing them back; "_alreadySeen|0|2|_visited|"
        // yields "|0|2|" and "|".
        Regex alreadySeenRegex = new Regex("(?:_alreadySeen)(.*)(?:_visited)");
        alreadySeenChoices = alreadySeenRegex.Match(savedInvestigationVariable).Groups[1].Value;
        
        Regex visitedRegex = new Regex("(?:_visited)(.*)$");
        visitedChoices = visitedRegex.Match(savedInvestigationVariable).Groups[1].Value;
        
        investigationIndexes = new List<int>();
            
        // investigationIndexes stays parallel to the returned list, holding each kept choice's
        // source index.
        return GetValidChoices(sourceInvestigationList, (index) => investigationIndexes.Add(index));
    }
    
    /// <summary>
    /// Picture choices are not counted.
    /// </summary>
    public bool HasNonPictureChoices
    {
        get
        {
            if (definitive.Count > 0)
                return true;
            if (investigation.Count > 0)
                return true;

            return false;
        }
    }
}

public static class DialogueBranchInfoUtility
{
    /// <summary>
    /// Projects each info to its dialogueChoice through the ExtractListFromCollection extension.
    /// </summary>
    public static List<DialogueChoice> dialogueChoices(this IEnumerable<InvestigationChoiceInfo> investigationChoiceInfos)
    {
        return investigationChoiceInfos.ExtractListFromCollection(item => item.dialogueChoice);
    }
    
}

[Serializable]
public struct InvestigationChoiceInfo
{
    public DialogueChoice dialogueChoice;
    public int index;
    public bool visited;
    public bool isNew;

    public InvestigationChoiceInfo(DialogueChoice dialogueChoice, int index, bool visited, bool isNew)
    {
        this.dialogueChoice = dialogueChoice;
        this.index = index;
        this.visited = visited;
        this.isNew = isNew;
    }
    
}
