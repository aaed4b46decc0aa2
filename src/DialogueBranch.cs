using System.Collections.Generic;
using UnityEngine;

// This branch has all choices possible for a dialogue
public class DialogueBranch : DialogueElement
{
	public List<DialogueChoice> Definitive = new List<DialogueChoice>();
	public List<DialogueChoice> Investigation = new List<DialogueChoice>();
	public List<DialogueChoice> Pictures = new List<DialogueChoice>();
	
	public BaseNode.Output defaultPicture; //Color of conversation when no picture or silence
	public BaseNode.Output quit; //Output when the player close the choice box

	public override string Label {
		get { return "?"; }
	}

	public override string ToString() {
		string s = "---Choices---";
		
		s += "\n-Definitive";
		foreach (DialogueChoice choice in Definitive) {
			s += "\n   \"" + choice.choiceLine + "\"";
		}

		s += "\n-Investigation";
		foreach (DialogueChoice choice in Investigation) {
			s += "\n   \"" + choice.choiceLine + "\"";
		}

		s += "\n-Picutres";
		foreach (DialogueChoice choice in Pictures) {
			s += "\n   \"" + choice.choiceLine + "\"";
		}

		return s;
	}

	/// <summary>
	/// Choice lists are copied, and the outputs rebuilt from the same items.
	/// </summary>
	public override DialogueElement Copy {
		get {
			DialogueBranch newElement = CreateInstance<DialogueBranch>();
			newElement.name = name;
			
			//Set its properties
			newElement.Definitive = Definitive.Copy();
			newElement.Investigation = Investigation.Copy();
			newElement.Pictures = Pictures.Copy();

			newElement.defaultPicture = new BaseNode.Output(defaultPicture.item);
			newElement.quit = new BaseNode.Output(quit.item);

			return newElement;
		}
	}
}
