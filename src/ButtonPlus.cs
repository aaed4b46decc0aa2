/*
 * A Unity UI button that selects itself when the pointer enters it, so mouse hover and keyboard or
 * gamepad navigation share one highlighted state. Gaining selection raises onHighlight unless
 * ignoreSelection is set, and losing it raises onDeselect. Disabling the button clears it from the
 * event system's selection, and all four navigation directions use custom lookup helpers.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using TMPro;
using System.Collections.Generic;

public class ButtonPlus : UnityEngine.UI.Button, IPointerEnterHandler, ICanIgnoreSelection
{
    public bool ignoreSelection = false;
    public bool allowPointerEnterOnEnable = false;
    public TMP_Text label;
    public Image targetImage;
    public GameObject targetObject;

    public UnityEvent onHighlight;
    public UnityEvent onDeselect;

    public bool IgnoreSelection { get => ignoreSelection; set => ignoreSelection = value; }

    protected override void OnEnable()
    {
        base.OnEnable();

        // Runs only with mouse-and-keyboard input, so a button that appears under a resting cursor
        // becomes selected without the pointer having to move.
        if (allowPointerEnterOnEnable && EventSystem.current && GameManager.Instance && GameManager.Instance.InputType == GameManager.InputTypeEnum.mouseKeyboard)
        {
            PointerEventData pointerData = new PointerEventData(EventSystem.current);
            pointerData.position = Input.mousePosition;
            List<RaycastResult> results = new List<RaycastResult>();

            EventSystem.current.RaycastAll(pointerData, results);

            if (results.Count > 0)
            {
                // Only the front-most raycast hit counts, and a hit on this button or any of its
                // children selects it.
                if (results[0].gameObject.transform.IsChildOf(this.transform))
                {
                    Select();
                }
            }
        }
    }

    protected override void OnDisable()
    {
        base.OnDisable();
        // Clears the selection only when it is this button, so a hidden button does not stay
        // selected.
        Deselect();
    }

    public override void OnPointerEnter(PointerEventData eventData)
    {
        // Hovering moves the event system's selection onto this button, replacing whatever
        // navigation had selected.
        if (interactable && EventSystem.current.currentSelectedGameObject != base.gameObject)
        {
            Select();
        }
    }

    /// <summary>
    /// Left empty so the button stays selected and highlighted after the pointer leaves.
    /// </summary>
    public override void OnPointerExit(PointerEventData eventData)
    {
    }

    public override void OnSelect(BaseEventData eventData)
    {
        base.OnSelect(eventData);

        // Shows the Highlighted visual state rather than the Selected one.
        DoStateTransition(SelectionState.Highlighted, true);

        if (!ignoreSelection)
        {
        
            onHighlight.Invoke();
        }
    }

    public override void OnDeselect(BaseEventData eventData){

        base.OnDeselect(eventData);
        onDeselect.Invoke();
    }

    public void Deselect()
    {
        if (EventSystem.current && EventSystem.current.currentSelectedGameObject == gameObject)
        {
            EventSystem.current.SetSelectedGameObject(null);
        }
    }

    public void MakeInterractable()
    {
        interactable = true;
    }

    public void MakeNonInterractable()
    {
        interactable = false;
    }
    public override Selectable FindSelectableOnDown()
    {
        return UnityEngine.UI.SelectableSelectionUtility.CustomFindSelectableOnDown(this);
    }
    public override Selectable FindSelectableOnLeft()
    {
        return UnityEngine.UI.SelectableSelectionUtility.CustomFindSelectableOnLeft(this);
    }
    public override Selectable FindSelectableOnRight()
    {
        return UnityEngine.UI.SelectableSelectionUtility.CustomFindSelectableOnRight(this);
    }
    public override Selectable FindSelectableOnUp()
    {
        return UnityEngine.UI.SelectableSelectionUtility.CustomFindSelectableOnUp(this);
    }
}
