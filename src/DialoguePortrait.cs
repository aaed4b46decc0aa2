/*
 * Manages one portrait slot: it instantiates a character's visual prefab under container and
 * drives its animations. A different character goes through ChangeCharacter with the appear
 * trigger; the same character goes through a two-step switch where StartSwitchPortrait stores the
 * animation and fires the switch trigger, and ApplySwitchPortrait later sets that stored trigger
 * on the portrait.
 */
using UnityEngine;

public class DialoguePortrait : MonoBehaviour
{
	public GameObject container;
	public Animator containerAnimator;
	public string appearAnimationTrigger = "Appear";
	public string switchAnimationTrigger = "Switch";

	public GameObject portrait;
	public Animator portraitAnimator;


	public string characterName;
	
	public void ClearPortrait() {
		if (portrait) {
			Destroy(portrait);
		}
		characterName = "";
	}

	public void ChangeCharacter(string characterName, GameObject characterObject, string animation) {
		ClearPortrait();
		
		this.characterName = characterName;
		containerAnimator.SetTrigger(appearAnimationTrigger);
		
		portrait = Instantiate(characterObject, container.transform);
		portraitAnimator = portrait.GetComponent<Animator>();
		
		// Empty and "Null" both mean no animation, matching the default in DefineSpeaker.
		if (!string.IsNullOrEmpty(animation) && animation != "Null") {
			portraitAnimator.SetTrigger(animation);
		}
	}
	
	private string preparedAnimation;
	
	public void StartSwitchPortrait(string animation) {
		if (!string.IsNullOrEmpty(animation) && animation != "Null") {
			preparedAnimation = animation;
			containerAnimator.SetTrigger(switchAnimationTrigger);
		}
	}

	public void ApplySwitchPortrait () {
		// Uses the animation stored by the last StartSwitchPortrait; before any such call it is
		// null.
		portraitAnimator.SetTrigger(preparedAnimation);
	}

	public void SetPortrait(DefineSpeaker defineSpeaker) {
		// Speakers are matched by display name.
		if (defineSpeaker.GetName() == characterName) {
			StartSwitchPortrait(defineSpeaker.animation);
		} else {
			ChangeCharacter(defineSpeaker.GetName(), defineSpeaker.speaker.visual, defineSpeaker.animation);
		}
	}
}
