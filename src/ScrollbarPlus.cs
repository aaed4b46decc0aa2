/*
 * A scrollbar that takes selection when hovered rather than on click, can opt out of hover
 * selection through a flag also exposed via ICanIgnoreSelection, and drops selection when
 * disabled.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

/// <summary>
/// Scrollbar but like... you know. Plus :)
/// </summary>
public class ScrollbarPlus : Scrollbar, ICanIgnoreSelection
{
    /// <summary>
    /// Checked on hover, and through IgnoreSelection by the directional search.
    /// </summary>
    public bool ignoreSelection;
    
    public bool IgnoreSelection { get => ignoreSelection; set => ignoreSelection = value; }

    protected override void OnDisable()
    {
        base.OnDisable();
        // Clears the EventSystem selection only if it points at this object, so a disabled
        // scrollbar does not stay selected.
        Deselect();
    }

    public override void OnPointerEnter(PointerEventData eventData)
    {
        if (ignoreSelection)
            return;
            
        Select();
        OnSelect(eventData);
    }

    /// <summary>
    /// Left empty, so the base class's exit handling is skipped when the pointer leaves.
    /// </summary>
    public override void OnPointerExit(PointerEventData eventData)
    {
    }

    public override void OnSelect(BaseEventData eventData)
    {
        base.OnSelect(eventData);
        DoStateTransition(SelectionState.Highlighted, true);
    }

    public void Deselect()
    {
        if (EventSystem.current && EventSystem.current.currentSelectedGameObject == gameObject)
            EventSystem.current.SetSelectedGameObject(null);
    }
}
