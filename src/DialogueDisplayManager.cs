/*
 * Shows dialogue visuals: a background prefab instantiated under backgroundContainer and a sprite
 * in an animated image container. Both setters are async void and wait across frames, so callers
 * return before the visual has changed.
 */
using UnityEngine;
using UnityEngine.UI;
using Cysharp.Threading.Tasks;

public class DialogueDisplayManager : MonoBehaviour
{
	public Transform backgroundContainer;
	public GameObject backgroundObject;
	public GameObject imageContainer;
	public string closeImageTrigger = "Close";
	public Animator imageAnimator;
	public Image image;
	
	public AspectRatioFitter aspectRatioFitter;

	private bool imageDisplaying = false;

	public async void SetBackground(GameObject backgroundObject) {
		// The parameter shadows the field, so this.backgroundObject is the instance currently
		// shown. With a BackgroundDestroyer that has an animator, that component is left to
		// destroy the object and the loop waits until Unity reports it destroyed; otherwise it is
		// destroyed at once.
		if (this.backgroundObject) {
			BackgroundDestroyer backgroundDestroyer = this.backgroundObject.GetComponent<BackgroundDestroyer>();
			if (backgroundDestroyer && backgroundDestroyer.animator) {
				backgroundDestroyer.IntitateDestroyBackground();
				while (this.backgroundObject) { // Background takes over destroying this reference once animation is over
					await UniTask.Yield(PlayerLoopTiming.LastPostLateUpdate);
				}
			} else {
				Destroy(this.backgroundObject);
			}
		}

		// A null argument, as passed by Clear, only removes the old background.
		if (backgroundObject) {
			this.backgroundObject = Instantiate(backgroundObject, backgroundContainer);
		}
	}

	public async void SetImage(Sprite sprite) {
		//Avoid animation conflict
		while (imageDisplaying) {
			await UniTask.Yield(PlayerLoopTiming.LastPostLateUpdate);
		}
		
		imageDisplaying = true;

		if (imageContainer.activeInHierarchy) //if image already displayed
		{
			imageAnimator.SetTrigger(closeImageTrigger); // Play close image animation
			// The loop ends only when imageContainer becomes inactive in the hierarchy; nothing in
			// this class deactivates it here.
			while (imageContainer.activeInHierarchy) { //Wait for close image animation to finish
				await UniTask.Yield(PlayerLoopTiming.LastPostLateUpdate);
			}
		}
		
		image.sprite = sprite;
		// A null sprite leaves the container hidden after any close animation.
		if (sprite != null) {
			imageContainer.SetActive(true);
			aspectRatioFitter.SetRatio(sprite);
		}

		imageDisplaying = false;
	}

	public void DisplayVisual(DialogueDisplay dialogueDisplay) {
		switch (dialogueDisplay.displayType)
		{
			case DialogueDisplay.DisplayType.image: {
				SetImage(dialogueDisplay.sprite);
				break;
			}
			case DialogueDisplay.DisplayType.background: {
				SetBackground(dialogueDisplay.prefab);
				break;
			}
		}
	}

	public void Clear() {
		SetBackground(null);
		// Hides the image immediately, without the close animation.
		image.sprite = null;
		imageContainer.SetActive(false);
	}
}
