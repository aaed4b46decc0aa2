using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.Events;
using TMPro;
using Cysharp.Threading.Tasks;
using UnityEngine.UI;

public class SimpleChoiceBox : MonoBehaviour
{
	public GameObject optionsContainer;
	
	public List<ButtonPlus> options;

	/// <summary>
	/// Shows one button per definitive choice, then one per investigation choice, hiding extra
	/// buttons; choices beyond the button count are not shown.
	/// </summary>
	public void DisplayChoices(DialogueBranchInfo dialogueBranchInfo) {
		optionsContainer.SetActive(true);
		List<DialogueChoice> choices = dialogueBranchInfo.definitive.Concat(dialogueBranchInfo.investigation).ToList();
		
		for (int i = 0; i < options.Count; i++) {
			if (i < choices.Count) {
				options[i].gameObject.SetActive(true);
				options[i].label.text = choices[i].choiceLine;
			} else {
				options[i].gameObject.SetActive(false);
			}
		}

		#pragma warning disable CS4014 //Fire and forget process, don't need to wait result
		// Expects at least one button in options.
		SelectableUtility.SelectWhenActive(options[0]); // Focus on first option, only way to open dialog box correctly from sleep mode
		#pragma warning restore
	}

	public void HideChoices() {
		optionsContainer.SetActive(false);
	}
}
