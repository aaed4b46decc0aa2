/*
 * A Toggle that takes selection when the pointer enters, shows the highlighted look whenever it is
 * selected, and reports its current isOn through onHighlight. Disabling it clears the EventSystem
 * selection if that selection is this toggle, and arrow navigation is delegated to
 * SelectableSelectionUtility.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class TogglePlus : Toggle
{
    public TMPro.TMP_Text label;
    public Image targetImage;
    public UnityEvent<bool> onHighlight;

    protected override void OnDisable()
    {
        base.OnDisable();
        Deselect();
    }
    
    public override void OnPointerEnter(PointerEventData eventData)
    {
        base.OnPointerEnter(eventData);
        Select();
    }

    public override void OnSelect(BaseEventData eventData)
    {
        base.OnSelect(eventData);

        // Forces the highlighted look even when selection comes from navigation rather than the
        // pointer.
        DoStateTransition(SelectionState.Highlighted, true);

        onHighlight.Invoke(isOn);
    }

    public void Deselect()
    {
        // Clears the selection only when this toggle is the selected object, so another control's
        // selection is left alone.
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
