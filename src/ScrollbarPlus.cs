using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

/// <summary>
/// Scrollbar but like... you know. Plus :)
/// </summary>
public class ScrollbarPlus : Scrollbar, ICanIgnoreSelection
{
    /// <summary>
    /// Only this serialized field is checked on hover; the IgnoreSelection property is separate
    /// from it.
    /// </summary>
    public bool ignoreSelection;
    
    public bool IgnoreSelection { get; set; }

    protected override void OnDisable()
    {
        base.OnDisable();
        // Clears the EventSystem selection so the disabled scrollbar does not stay selected.
        Deselect();
    }

    public override void OnPointerEnter(PointerEventData eventData)
    {
        if (ignoreSelection)
            return;
            
        // Hover selects the scrollbar and shows it highlighted, unless ignoreSelection is set.
        Select();
        OnSelect(eventData);
    }

    /// <summary>
    /// Left empty so the highlight stays after the pointer leaves.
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
