/*
 * Tracks which side of the screen is speaking and raises events when the speaker or side changes.
 * SetPortrait records the pending speaker and side and updates the portraits, and OnLineStart
 * compares the pending values with the previous ones and fires events only on a change, so
 * SetPortrait comes before OnLineStart for each line.
 */
using UnityEngine;
using UnityEngine.Events;

public class DialoguePortraitManager : MonoBehaviour
{
	public DialoguePortrait playerCharacterPortrait;
	public DialoguePortrait interlocutorPortrait;

	private enum SpeakerSide {
		Null,
		Center,
		PlayerCharacter,
		Interlocutor
	}

	private string previousSpeaker = "";
	private SpeakerSide previousSpeakerSide = SpeakerSide.Null;

	private string newSpeaker = "";
	/// <summary>
	/// Starts different from previousSpeakerSide, so the first OnLineStart fires
	/// onCenterStartTalking even if SetPortrait was never called.
	/// </summary>
	private SpeakerSide newSpeakerSide = SpeakerSide.Center;

	public UnityEvent<string> newCharacterStartTalking;
	public UnityEvent onPlayerCharacterStartTalking;
	public UnityEvent onInterlocutorStartTalking;
	public UnityEvent onCenterStartTalking;

	public void SetPortrait(DefineSpeaker defineSpeaker) {
		newSpeaker = defineSpeaker.GetName();

		// Name-only speakers go to the center and leave both portraits as they are.
		if (defineSpeaker.speakerType == DefineSpeaker.SpeakerType.NameOnly) {
			newSpeakerSide = SpeakerSide.Center;
			return;
		}

		// The player side is chosen only when the player portrait already shows this name; any
		// other character replaces the interlocutor portrait.
		if (defineSpeaker.GetName() == playerCharacterPortrait.characterName) {
			newSpeakerSide = SpeakerSide.PlayerCharacter;
			playerCharacterPortrait.StartSwitchPortrait(defineSpeaker.animation);
		} else {
			newSpeakerSide = SpeakerSide.Interlocutor;
			interlocutorPortrait.SetPortrait(defineSpeaker);
		}
	}

	public void OnLineStart() {
		if (previousSpeaker != newSpeaker) {
			previousSpeaker = newSpeaker;
			newCharacterStartTalking.Invoke(newSpeaker);
		}
		
		if (previousSpeakerSide != newSpeakerSide) {
			previousSpeakerSide = newSpeakerSide;
			switch (newSpeakerSide) {
				case SpeakerSide.Center: {
					onCenterStartTalking.Invoke();
					break;
				}
				case SpeakerSide.PlayerCharacter: {
					onPlayerCharacterStartTalking.Invoke();
					break;
				}
				case SpeakerSide.Interlocutor: {
					onInterlocutorStartTalking.Invoke();
					break;
				}
			}
		}
	}

	public void ClearPreviousSpeakerInfo() {
		// After this the next OnLineStart fires the side event again, and the name event too
		// unless the pending speaker is empty.
		previousSpeaker = "";
		previousSpeakerSide = SpeakerSide.Null;
	}
}
