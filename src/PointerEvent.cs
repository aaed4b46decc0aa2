/*
 * Forwards the EventSystem pointer callbacks and the component's enable and disable messages to
 * UnityEvents assigned in the inspector. The pointer callbacks pass the PointerEventData on, so
 * behaviour can be wired in the scene without code.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.Serialization;
using UnityEngine.Events;

/// <summary>
/// Call UnityEvents from pointer events
/// </summary>
public class PointerEvent : MonoBehaviour, IPointerEnterHandler, IPointerExitHandler, IPointerClickHandler,
    IPointerDownHandler, IPointerUpHandler
{

    public UnityEvent<PointerEventData> onEnter;
    /// <summary>
    /// When true, disabling the component also raises onExit with null data, so onExit listeners
    /// must accept a null argument.
    /// </summary>
    public bool exitEventOnDisable;
    public UnityEvent<PointerEventData> onExit;
    public UnityEvent<PointerEventData> onClick;
    public UnityEvent<PointerEventData> onDown;
    public UnityEvent<PointerEventData> onUp;
    public UnityEvent onEnable;
    public UnityEvent onDisable;


    public void OnPointerEnter(PointerEventData pointerEventData)
    {
        onEnter?.Invoke(pointerEventData);
    }

    public void OnPointerExit(PointerEventData pointerEventData)
    {
        onExit?.Invoke(pointerEventData);
    }

    public void OnPointerClick(PointerEventData pointerEventData)
    {
        onClick?.Invoke(pointerEventData);
    }

    public void OnPointerDown(PointerEventData pointerEventData)
    {
        onDown?.Invoke(pointerEventData);
    }

    public void OnPointerUp(PointerEventData pointerEventData)
    {
        onUp?.Invoke(pointerEventData);
    }

    /// <summary>
    /// Runs each time the component becomes enabled and active, including its first activation.
    /// </summary>
    private void OnEnable()
    {
        onEnable?.Invoke();
    }

    private void OnDisable()
    {
        
        if (exitEventOnDisable)
            onExit?.Invoke(null);
        
        onDisable.Invoke();
    }
}
