/*
 * Turns pointer hover and a named input button into selection, unselection and validation
 * UnityEvents for a UI element. Pointer callbacks track hovering, and Update polls each frame for
 * a release of either the left mouse button while hovering or the named button, both leading to
 * OnValidation.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.Events;
using TMPro;
public class CustomButton : MonoBehaviour, IPointerEnterHandler, IPointerExitHandler
{
	public Animator animator;
	public TextMeshProUGUI textMesh;
	public string axisName;

	public UnityEvent selectionEvent;
	public UnityEvent unselectionEvent;
	public bool unselectOnExit;
	public UnityEvent validationEvent;
	[HideInInspector] public UnityEvent choiceEvent = new UnityEvent();

	private bool isHovering = false;
	
	// Mouse
	public void OnPointerEnter (PointerEventData eventData)
	{
		// Hovering is recorded only when CommonVariables.IsMouseMoving(0.01f) returns true;
		// otherwise entering does nothing and a later click is not treated as validation.
		if (CommonVariables.IsMouseMoving(0.01f)) {
			isHovering = true;
			OnSelection();
		}
	}

	public void OnPointerExit (PointerEventData eventData)
	{
		isHovering = false;
		if (unselectOnExit) {
			OnUnselection();
		}
	}

	void Update () {
		// Controller
		if (axisName != "" && Input.GetButtonUp(axisName)) {
			OnValidation();
		}
		
		// Mouse
		if (isHovering && Input.GetMouseButtonUp(0)) {
			OnValidation();
		}
	}

	public void OnSelection()
	{
		selectionEvent.Invoke();
	}

	public void OnUnselection()
	{
		unselectionEvent.Invoke();
	}

	public void OnValidation()
	{
		validationEvent.Invoke();
		// choiceEvent is created in its field initializer rather than the inspector and runs after
		// validationEvent.
		choiceEvent.Invoke();
	}


	//Set true/false animator properties
	public void SetBoolTrue(string name)
	{
		if (animator == null) {
			Debug.Log("Animator is not set");
			return;
		}
		animator.SetBool(name, true);
	}

	public void SetBoolFalse(string name)
	{
		if (animator == null) {
			Debug.Log("Animator is not set");
			return;
		}
		animator.SetBool(name, false);
	}

}
