/*
 * A selectable button that cycles through stateCount integer states on click or submit, wrapping
 * to 0 after the last. Each change clamps the state, pushes it into an Animator integer parameter
 * when the Animation transition is chosen, and raises onClick. SetStateWithoutEvents skips that
 * event. Pointer entry selects the button, selection forces the highlighted look and raises
 * onHighlight, and disabling drops the EventSystem selection. Arrow navigation goes through
 * SelectableSelectionUtility.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class StateButton : Selectable,
    IPointerClickHandler,
    ISubmitHandler
{
#region StateIntTransition
    public enum IntStateTransition
    {
        None,
        Animation,
    }
#endregion

    [Min(0)]
    public int startState;
    [Min(1)]
    public int stateCount = 2;
    public string stateIntParameter = "State";

    private int state;

    public int State
    {
        get
        {
            return state;
        }
        set
        {
            // Out-of-range values are clamped, and onClick fires only when the value actually
            // changes.
            value = Mathf.Clamp(value, 0, stateCount - 1);

            if (value != state)
            {
                state = value;

                DoIntStateTransition();

                onClick.Invoke(this);
            }
        }
    }

    /// <summary>
    /// Always reapplies the animator value, even when the state is unchanged, and never raises
    /// onClick.
    /// </summary>
    public void SetStateWithoutEvents(int value)
    {
        state = Mathf.Clamp(value, 0, stateCount - 1);
        DoIntStateTransition();
    }

    public IntStateTransition intStateTransition;

    public UnityEvent<StateButton> onClick;
    public bool allowPointerEnterOnEnable;

    public void DoIntStateTransition()
    {
        // Uses the Selectable's animator, so an Animator is needed when Animation is chosen.
        if (intStateTransition == IntStateTransition.Animation)
            animator.SetInteger(stateIntParameter, state);
    }

    protected override void Start()
    {
        base.Start();
        // startState is applied without clamping and without raising onClick.
        state = startState;
        DoIntStateTransition();
    }

    protected override void OnEnable()
    {
        base.OnEnable();
        DoIntStateTransition();

        // With mouse and keyboard input, a button that appears under the cursor is selected at
        // once, provided the top raycast hit at the mouse position is this object or one of its
        // children.
        if (
            allowPointerEnterOnEnable
            && EventSystem.current
            && GameManager.Instance
            && GameManager.Instance.InputType == GameManager.InputTypeEnum.mouseKeyboard
        )
        {
            PointerEventData pointerEvent =
                new(EventSystem.current);
            pointerEvent.position = Input.mousePosition;
            List<RaycastResult> raycastResults = new();
            EventSystem.current.RaycastAll(pointerEvent, raycastResults);

            if (raycastResults.Count > 0)
            {
                if (raycastResults[0].gameObject.transform.IsChildOf(transform))
                {
                    Select();
                }
            }
        }
    }

    protected override void OnDisable()
    {
        base.OnDisable();
        Deselect();
    }

    public override void OnPointerEnter(PointerEventData eventData)
    {
        Select();
    }

    public void OnSubmit(BaseEventData eventData)
    {
        SetNextState();
    }

    public void OnPointerClick(PointerEventData eventData)
    {
        SetNextState();
    }

    public void SetNextState()
    {
        // Wraps around: with stateCount 3, state 2 goes to 0.
        int newState = State + 1;

        if (newState >= stateCount)
        {
            newState = 0;
        }

        State = newState;
    }

    /// <summary>
    /// Empty, so moving the pointer off leaves the button selected.
    /// </summary>
    public override void OnPointerExit(PointerEventData eventData)
    {
    }

    public UnityEvent<StateButton> onHighlight;
    public Image targetImage;
    public TMPro.TMP_Text label;

    public override void OnSelect(BaseEventData eventData)
    {
        base.OnSelect(eventData);

        DoStateTransition(SelectionState.Highlighted, true);

        // Re-clamps in case stateCount was lowered after the state was set.
        state = Mathf.Clamp(state, 0, stateCount - 1);

        onHighlight.Invoke(this);
    }

    public void Deselect()
    {
        if (
            EventSystem.current
            && EventSystem.current.currentSelectedGameObject == gameObject
        )
        {
            EventSystem.current.SetSelectedGameObject(null);
        }
    }

    public override Selectable FindSelectableOnDown()
    {
        return SelectableSelectionUtility.CustomFindSelectableOnDown(
            this
        );
    }

    public override Selectable FindSelectableOnLeft()
    {
        return SelectableSelectionUtility.CustomFindSelectableOnLeft(
            this
        );
    }

    public override Selectable FindSelectableOnRight()
    {
        return SelectableSelectionUtility.CustomFindSelectableOnRight(
            this
        );
    }

    public override Selectable FindSelectableOnUp()
    {
        return SelectableSelectionUtility.CustomFindSelectableOnUp(
            this
        );
    }
}
