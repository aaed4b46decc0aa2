using System;
using System.Threading.Tasks;
using Cysharp.Threading.Tasks;
using UnityEngine;
using UnityEngine.Audio;
using UnityEngine.Events;
using TMPro;
/// <summary>
/// Shows dialogue text one letter at a time with blips, then finishes quickly once the player asks
/// for the next line.
/// </summary>
public class DialogueBoxDisplay : MonoBehaviour
{
	public DialogueManager dialogueManager;
	public TMP_Text textMesh;

	public AudioMixerGroup output;
	public SoundList soundList;

	public bool onlyOneSoundAtOnce;
	private Task playSoundTask;

	public int textSpeed = 50; // Time in ms to wait before showing the next character
	public string defaultCharacterSoundGroup = "Default";

	[Serializable]
	public class SpecialCharacter {
		public char name;
		public bool differentSound;
		public string sound;
		public float speedMultiplier = 1;
	}

	public SpecialCharacter[] specialCharacters;


	//Basic character itentity for when no speaker set
	public TMP_FontAsset baseFont;
	public float baseFontSize;
	public TMP_StyleSheet baseStyleSheet;

	//Character change
	private Character previousSpeaker;
	private Character currentSpeaker;


	//Name tag management
	public GameObject NameTagContainer;
	public TextMeshProUGUI nameTagText;

	private void PlayTextSound(string soundName)
	{
		if (Application.isPlaying) {
			// With onlyOneSoundAtOnce, a default blip starts only once the previous one has
			// finished; special character sounds always play.
			if (onlyOneSoundAtOnce && soundName == defaultCharacterSoundGroup) {
				if (playSoundTask == null || playSoundTask.IsCompleted) {
					playSoundTask = soundList.Play(soundName, output);
				}
			} else {
				soundList.Play(soundName, output);
			}
		}
	}

	// Change the dialogue text
	// the onFinish method will be called when the text is fully displayed
	public async void ShowText(string text, UnityAction onFinish)
	{
		Debug.Log("Start ShowText");
		// Characters are hidden first so the full text never flashes before the reveal.
		textMesh.text = text;
		textMesh.maxVisibleCharacters = 0;

		//Wait for textmesh to be ready to get the textInfo textMesh.textInfo.characterCount return 0 if called too quickly 
		for (float t=0;t < 1f;t += Time.deltaTime) {
			//use UniTask for Awaiter implementation to avoid Garbage Colelction
			await UniTask.Yield(PlayerLoopTiming.LastPostLateUpdate);

			// Stops waiting once the text is active; after about one second of frames it goes on
			// regardless.
			if (textMesh.isActiveAndEnabled) {
				break;
			}
		}
		

		// Read after the wait, since the count can still be 0 right after setting the text.
		int maxCharacters = textMesh.textInfo.characterCount;
		Debug.Log($"ShowText:\n{text}\n{maxCharacters} characters");

		// Reveal the characters one by one, unless no speed is set
		if (textSpeed > 0) {
			for (int i = 0; i < maxCharacters; i++) {
			
				//Force the line to stay longer on screen (don't skip)
				if (i <= 2) { dialogueManager.userRequestedNextLine = false; }

				// If the player requested the next line, stop revealing and speed up
				if (dialogueManager.userRequestedNextLine) {
					break;
				}

				
				string soundName;
	        
				// Get delay between characters to match chosen text speed
				int speed = GetCharacterSpeed(textMesh.textInfo.characterInfo[i].character, out soundName);
				PlayTextSound(soundName);
				// Shows up to and including character i, then waits that character's delay in ms.
				textMesh.maxVisibleCharacters = i + 1;
				await Task.Delay(speed);
			}
		}

		// Fast-forward after a skip: 7 characters per step, e.g. 30 left shows in 5 steps.
		while (textMesh.maxVisibleCharacters < maxCharacters) {
			// Increment the number of characters we're showing by a fixed amount
			textMesh.maxVisibleCharacters = Mathf.Min(textMesh.maxVisibleCharacters + 7, maxCharacters);

			// Wait a very quick time before continuing
			await Task.Delay(1);
		}

		//Make sure everything taken care (In case user request next line, but not enough time has passed to show all characters)
		textMesh.maxVisibleCharacters = maxCharacters + 1;

		// onFinish runs only after every character is visible.
		onFinish?.Invoke();
	}

	/// <summary>
	/// Special characters scale the delay, e.g. textSpeed 50 with multiplier 4 gives 200 ms; the
	/// sound name is always set.
	/// </summary>
	private int GetCharacterSpeed(char character, out string soundName) {
		SpecialCharacter specialCharacter = Array.Find(specialCharacters, sc => sc.name == character); // Manage the special speed for a specific character like puntuation marks
		
		soundName = defaultCharacterSoundGroup;
		if (specialCharacter != null) {
			if (specialCharacter.differentSound) {
				soundName = specialCharacter.sound;
			}
			return Mathf.RoundToInt(textSpeed * specialCharacter.speedMultiplier);
		} else {
			return textSpeed;
		}
	}


	// Support for unity event that don't accept return values (like UnityEngine.Events.UnityEvent)
	public void StartShowText(string text, UnityAction onFinish) {
		ShowText(text, onFinish);
	}

	// Support for unity event that don't accept return values (like UnityEngine.Events.UnityEvent)
	public void StartShowText(string text) {
		ShowText(text, null);
	}

	// To display text and proceed at the same time
	public void StartShowTextAndProceed(string text) {
		// Without a manager the text still shows but nothing proceeds afterwards.
		if (dialogueManager == null) {
			ShowText(text, null);
			Debug.LogError("Can't Proceed with null dialogueManager");
			return;
		}
		UnityAction action = dialogueManager.Proceed;	
		ShowText(text, action);
	}

	public void test(string st, bool bl) {

	}


	public void SetSpeaker(DefineSpeaker defineSpeaker) {
		if (defineSpeaker.speakerType == DefineSpeaker.SpeakerType.Character) {
			currentSpeaker = defineSpeaker.speaker;
		} else {
			// Any non-character speaker uses the base font settings.
			currentSpeaker = null;
		}
	}

	// This code allow the writer to choose custom text character appearance for each one
	// Set text font and size to the current speaker text appearance
	public void SetCharacterFont() {
		// Font settings change only when the speaker changes, so repeated lines from one speaker
		// leave them alone.
		if (previousSpeaker != currentSpeaker) {
			previousSpeaker = currentSpeaker;

			if (currentSpeaker == null) {
				textMesh.font = baseFont;
				textMesh.fontSize = baseFontSize;
				textMesh.styleSheet = baseStyleSheet;
				return;
			}
			
			// A custom font counts only when enabled and set; otherwise the base font is used.
			if (currentSpeaker.customFont.enabled && currentSpeaker.customFont.value != null) {
				textMesh.font = currentSpeaker.customFont.value;
			} else {
				textMesh.font = baseFont;
			}

			if (currentSpeaker.customFontSize.enabled) {
				textMesh.fontSize = currentSpeaker.customFontSize.value;
			} else {
				textMesh.fontSize = baseFontSize;
			}
			if (currentSpeaker.customStyleSheet.enabled) {
				textMesh.styleSheet = currentSpeaker.customStyleSheet.value;
			} else {
				textMesh.styleSheet = baseStyleSheet;
			}
		}
	}



	//Name tag
	public void ShowNameTag(bool ShowNameTag) {
		NameTagContainer.SetActive(ShowNameTag);
	}

	public void SetNameTag(string name) {
		// Null or empty names hide the whole tag container.
		if (string.IsNullOrEmpty(name)) {
			NameTagContainer.SetActive(false);
			return;
		}
		nameTagText.text = name;
		NameTagContainer.SetActive(true);
	}

	public void SetNameTag(DefineSpeaker defineSpeaker) {
		if (defineSpeaker.displayName) {
			SetNameTag(defineSpeaker.GetName());
		} else {
			SetNameTag("");
		}
	}

	public void SetNameTag(Character character, string animation) {
		SetNameTag(character);
	}

	/// <summary>
	/// A null character hides the name tag.
	/// </summary>
	public void SetNameTag(Character character) {
		string nameTagText = null;
		if (character != null) {
			nameTagText = character.name;
		}
		SetNameTag(nameTagText);
	}
}
