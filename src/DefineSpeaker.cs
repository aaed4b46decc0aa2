/*
 * Dialogue element naming the current speaker, either as a Character asset or as plain text, with
 * whether to show the name and which portrait animation to trigger.
 */
using UnityEngine;
using TMPro;
using Yarn;

public class DefineSpeaker : DialogueElement
{
	public enum SpeakerType
	{
		Character,
		NameOnly
	}
	public SpeakerType speakerType;
	
	public Character speaker;
	public bool displayName = true;
	public string animation = "Null";

	public string speakerName;

	public override string Label {
		get { return "웃"; }
	}

	public string GetName() {
		switch (speakerType) {
			case SpeakerType.Character:
				// A Character speaker with no asset assigned yields an empty name, which the name
				// tag setters treat as hidden.
				if (speaker == null) {
					return "";
				}
				return speaker.DisplayName;
			case SpeakerType.NameOnly:
				return speakerName;
			default:
				return "";
		}
	}
	
	public override DialogueElement Copy {
		get {
			DefineSpeaker newElement = CreateInstance<DefineSpeaker>();
			newElement.name = name;
			
			//Set its properties
			newElement.speakerType = speakerType;
			newElement.displayName = displayName;
			// The copy shares the same Character reference.
			newElement.speaker = speaker;
			newElement.animation = animation;
			
			newElement.speakerName = speakerName;

			return newElement;
		}
	}
}
