/*
 * Extends EventTrigger so that its configured pointer, drag, selection and navigation triggers
 * fire only when both the current input type and the current game mode fall inside this
 * component's masks. Otherwise each overridden handler returns without calling the base, and the
 * event is dropped. It also relays every game mode change to one of two UnityEvents, depending on
 * whether the new mode is inside the mask.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;

public class ModalEventTrigger : EventTrigger
{
    /// <summary>
    /// The everything defaults cover all mode bits (255) and all input bits (7), so an unconfigured
    /// trigger behaves like a plain EventTrigger.
    /// </summary>
    public GameManager.GameModeMask gameMode = GameManager.GameModeMask.everything;
    public GameManager.InputTypeMaskEnum inputType = GameManager.InputTypeMaskEnum.everything;

    public UnityEvent enterGameModeEvent;
    public UnityEvent quitGameModeEvent;

    /// <summary>
    /// Subscribes only while enabled. GameManager.Instance must already exist here, and a disabled
    /// trigger hears no mode changes.
    /// </summary>
    private void OnEnable()
    {
        GameManager.Instance.GameModeChangeEvent += OnGameModeChange;
    }

    private void OnDisable()
    {
        GameManager.Instance.GameModeChangeEvent -= OnGameModeChange;
    }

    void OnGameModeChange()
    {
        // Runs on every change, not only when the mask boundary is crossed. With mask
        // dialogue|menu, going from dialogue to menu runs enterGameModeEvent again, and going from
        // exploration to loading runs quitGameModeEvent again.
        if (gameMode.HasFlag(GameManager.Instance.ModeMask))
        {
            enterGameModeEvent.Invoke();
        }
        else
        {
            quitGameModeEvent.Invoke();
        }
    }

    public override void OnBeginDrag(PointerEventData data)
    {
        // Every handler below uses this same gate. With inputType gamepad (4) and current input
        // mouseKeyboard (1), 4 & 1 is 0, so HasFlag is false and the drag is dropped. Both masks
        // are read when the event arrives, so a mode change applies from the next event on.
        if (inputType.HasFlag(GameManager.Instance.InputTypeMask) && gameMode.HasFlag(GameManager.Instance.ModeMask))
        {
            base.OnBeginDrag(data);
        }
    }
    public override void OnCancel(BaseEventData data)
    {
        if (inputType.HasFlag(GameManager.Instance.InputTypeMask) && gameMode.HasFlag(GameManager.Instance.ModeMask))
        {
            base.OnCancel(data);
        }
    }
    public override void OnDeselect(BaseEventData data)
    {
        if (inputType.HasFlag(GameManager.Instance.InputTypeMask) && gameMode.HasFlag(GameManager.Instance.ModeMask))
        {
            base.OnDeselect(data);
        }
    }
    public override void OnDrag(PointerEventData data)
    {
        if (inputType.HasFlag(GameManager.Instance.InputTypeMask) && gameMode.HasFlag(GameManager.Instance.ModeMask))
        {
            base.OnDrag(data);
        }
    }
    public override void OnDrop(PointerEventData data)
    {
        if (inputType.HasFlag(GameManager.Instance.InputTypeMask) && gameMode.HasFlag(GameManager.Instance.ModeMask))
        {
            base.OnDrop(data);
        }
    }
    public override void OnEndDrag(PointerEventData data)
    {
        if (inputType.HasFlag(GameManager.Instance.InputTypeMask) && gameMode.HasFlag(GameManager.Instance.ModeMask))
        {
            base.OnEndDrag(data);
        }
    }
    public override void OnInitializePotentialDrag(PointerEventData data)
    {
        if (inputType.HasFlag(GameManager.Instance.InputTypeMask) && gameMode.HasFlag(GameManager.Instance.ModeMask))
        {
            base.OnInitializePotentialDrag(data);
        }
    }
    public override void OnMove(AxisEventData data)
    {
        if (inputType.HasFlag(GameManager.Instance.InputTypeMask) && gameMode.HasFlag(GameManager.Instance.ModeMask))
        {
            base.OnMove(data);
        }
    }
    public override void OnPointerClick(PointerEventData data)
    {
        if (inputType.HasFlag(GameManager.Instance.InputTypeMask) && gameMode.HasFlag(GameManager.Instance.ModeMask))
        {
            base.OnPointerClick(data);
        }
    }
    public override void OnPointerDown(PointerEventData data)
    {
        if (inputType.HasFlag(GameManager.Instance.InputTypeMask) && gameMode.HasFlag(GameManager.Instance.ModeMask))
        {
            base.OnPointerDown(data);
        }
    }
    public override void OnPointerEnter(PointerEventData data)
    {
        if (inputType.HasFlag(GameManager.Instance.InputTypeMask) && gameMode.HasFlag(GameManager.Instance.ModeMask))
        {
            base.OnPointerEnter(data);
        }
    }
    public override void OnPointerExit(PointerEventData data)
    {
        if (inputType.HasFlag(GameManager.Instance.InputTypeMask) && gameMode.HasFlag(GameManager.Instance.ModeMask))
        {
            base.OnPointerExit(data);
        }
    }
    public override void OnPointerUp(PointerEventData data)
    {
        if (inputType.HasFlag(GameManager.Instance.InputTypeMask) && gameMode.HasFlag(GameManager.Instance.ModeMask))
        {
            base.OnPointerUp(data);
        }
    }
    public override void OnScroll(PointerEventData data)
    {
        if (inputType.HasFlag(GameManager.Instance.InputTypeMask) && gameMode.HasFlag(GameManager.Instance.ModeMask))
        {
            base.OnScroll(data);
        }
    }
    public override void OnSelect(BaseEventData data)
    {
        if (inputType.HasFlag(GameManager.Instance.InputTypeMask) && gameMode.HasFlag(GameManager.Instance.ModeMask))
        {
            base.OnSelect(data);
        }
    }
    /// <summary>
    /// Submit and cancel from navigation go through the same input-type test, so a trigger limited
    /// to mouseKeyboard ignores a gamepad submit.
    /// </summary>
    public override void OnSubmit(BaseEventData data)
    {
        if (inputType.HasFlag(GameManager.Instance.InputTypeMask) && gameMode.HasFlag(GameManager.Instance.ModeMask))
        {
            base.OnSubmit(data);
        }
    }
    /// <summary>
    /// The event system sends this every frame to the selected object, so the gate is also checked
    /// every frame while the object stays selected.
    /// </summary>
    public override void OnUpdateSelected(BaseEventData data)
    {
        if (inputType.HasFlag(GameManager.Instance.InputTypeMask) && gameMode.HasFlag(GameManager.Instance.ModeMask))
        {
            base.OnUpdateSelected(data);
        }
    }
}
