/*
 * Switches a lens view on and off and chooses which of three lenses it shows. Turning it on or off
 * activates a camera and a lens container at once, then, after a short delay, sets the game mode
 * and tells the cursor manager the input type. Choosing a lens also turns the view on, shows only
 * that lens's container, sets the camera's culling mask and raises OnFilterChange. Input handlers
 * act only on a press or a performed callback, and most also require the lens to be available.
 * Cycling skips unavailable lenses, and a cooldown that Update counts down spaces out repeated
 * switches.
 */
using System;
using Cysharp.Threading.Tasks;
using Sirenix.OdinInspector;
using UnityEngine;

public class FilterManager : SaveSystem.SavableMonobehaviour
{

    /// <summary>
    /// Resolves through GameManager.Instance, so it can be used only while a GameManager exists.
    /// </summary>
    public static FilterManager Instance => GameManager.Instance.filterManager;

    public Camera filterCamera;
    /// <summary>
    /// FilterPosition tests this mask with HasFlag against the current mode mask to decide whether
    /// input may move the lens.
    /// </summary>
    public GameManager.GameModeMask filterMovementGameModes;

    public FilterPosition filtersContainer;

    /// <summary>
    /// With a GameManager present the truth lives in the game mode, so the local flag, the last
    /// value asked for, is only read here when no GameManager exists.
    /// </summary>
    public bool UseFilter 
    {
        get
        {
            if (GameManager.Instance == null)
                return useFilter;

            if (GameManager.Instance.Mode == GameManager.GameMode.filter)
                return true;

            return false;
        }
        set
        {
            SetUseFilter(value);
        }
    }

    public CursorManager cursorManager;

    /// <summary>
    /// Holds the last requested state. SetUseFilter reads it again after its delay to detect a
    /// newer call.
    /// </summary>
    bool useFilter;

    /// <summary>
    /// Camera and lens container switch at once, but the mode change waits a short while past the
    /// end of the frame before it is applied; turning off then leaves only the lens's own mode, so
    /// a mode set meanwhile (a dialogue) stays. A later call that switches the lens back in the
    /// meantime takes over, and the waiting one leaves mode and cursor alone.
    /// </summary>
    async void SetUseFilter(bool value)
    {
        filterCamera.gameObject.SetActive(value);
        filtersContainer.gameObject.SetActive(value);
        useFilter = value;
        // UseFilter reads the game mode here, not the flag just set. The delayed mode change
        // therefore runs only when the mode disagrees with value. Turning on from exploration
        // waits; turning on while already in filter mode goes straight to the cursor call.
        if (GameManager.Instance != null && UseFilter != value)
        {
            await UniTask.Yield(PlayerLoopTiming.LastPostLateUpdate);
            await UniTask.WaitForSeconds(.1f);
            await UniTask.Yield(PlayerLoopTiming.LastPostLateUpdate);
            if (useFilter != value)
                return;
            if (value)
                GameManager.Instance.Mode = GameManager.GameMode.filter;
            else if (GameManager.Instance.Mode == GameManager.GameMode.filter)
                GameManager.Instance.Mode = GameManager.GameMode.exploration;
        }

        // Passes the opposite of value. It runs after the delayed mode change, or at once when
        // there was nothing to wait for, and is skipped when a newer call has taken over.
        cursorManager.OnChangeInputType(!value);
    }

    /// <summary>
    /// Selects the paranormal lens as the Filter setter does, but bypasses SetUseFilter. So there
    /// is no delay, no cursor call and no OnFilterChange event, and the mode is set at once.
    /// </summary>
    public void SetParanormalWithourHidingCursor()
    {
        paranormalFilter.container.SetActive(true);
        pastFilter.container.SetActive(false);
        lieFilter.container.SetActive(false);
        filterCamera.cullingMask = paranormalFilter.layerMask;
        filter = FilterType.paranormal;

        filterCamera.gameObject.SetActive(true);
        filtersContainer.gameObject.SetActive(true);
        if (GameManager.Instance == null)
        {
            useFilter = true;
            return;
        }
        GameManager.Instance.Mode = GameManager.GameMode.filter;
    }

    /// <summary>
    /// Availability comes from each lens's saved flag; any value outside the three lenses gives
    /// false.
    /// </summary>
    public bool hasFilter(FilterType filterType)
    {
        switch (filterType)
        {
            case FilterType.paranormal:
                return paranormalFilter.isAvailable;
            case FilterType.past:
                return pastFilter.isAvailable;
            case FilterType.lie:
                return lieFilter.isAvailable;
        }

        return false;
    }

    /// <summary>
    /// Keeps the last chosen lens while the view is off, so LastFilter can reopen it.
    /// </summary>
    FilterType filter;
    public FilterType Filter
    {
        get => filter;
        set
        {
            // Switching the view on comes first and does not check availability. The input
            // handlers check it before calling.
            UseFilter = true;
            switch (value)
            {
                case FilterType.paranormal:
                    paranormalFilter.container.SetActive(true);
                    pastFilter.container.SetActive(false);
                    lieFilter.container.SetActive(false);
                    filterCamera.cullingMask = paranormalFilter.layerMask;
                    break;
                case FilterType.past:
                    paranormalFilter.container.SetActive(false);
                    pastFilter.container.SetActive(true);
                    lieFilter.container.SetActive(false);
                    filterCamera.cullingMask = pastFilter.layerMask;
                    break;
                case FilterType.lie:
                    paranormalFilter.container.SetActive(false);
                    pastFilter.container.SetActive(false);
                    lieFilter.container.SetActive(true);
                    filterCamera.cullingMask = lieFilter.layerMask;
                    break;
            }
            // The event fires before filter is updated, so a listener reading Filter still sees
            // the previous lens.
            OnFilterChange.Invoke(value);
            filter = value;
        }
    }

    /// <summary>
    /// Reapplies the stored lens, which turns the view back on and fires OnFilterChange again.
    /// </summary>
    public void LastFilter() => Filter = filter;

    FilterType previousFilter()
    {
        // The number of enum names is used as the cycle length, which matches only while the
        // values stay 0, 1, 2 with no gaps.
        var filterCount = Enum.GetNames(typeof(FilterType)).Length;
        for (int i = 0; i < filterCount; i++)
        {
            // Walks backward with wraparound and tests the current lens last. With past (1) and
            // three lenses: i=0 gives 0 (paranormal), i=1 gives -1+3=2 (lie), i=2 gives past. If
            // none is available, the current lens is returned.
            int index = (int)filter - 1 - i;
            if (index < 0)
                index += filterCount;

            var checkedFilter = (FilterType)index;
            if (hasFilter(checkedFilter))
                return checkedFilter;
        }
        return filter;
    }
    public void PreviousFilter() => Filter = previousFilter();

    FilterType nextFilter()
    {
        var filterCount = Enum.GetNames(typeof(FilterType)).Length;
        for (int i = 0; i < filterCount; i++)
        {
            // Walks forward with wraparound. With lie (2): i=0 gives 3-3=0, i=1 gives 1, i=2 gives
            // 2 (lie itself).
            int index = (int)filter + 1 + i;
            if (index >= filterCount)
                index -= filterCount;

            var checkedFilter = (FilterType)index;
            if (hasFilter(checkedFilter))
                return checkedFilter;
        }
        return filter;
    }
    public void NextFilter() => Filter = nextFilter();

    public enum FilterType
    {
        paranormal,
        past,
        lie,
    }

    /// <summary>
    /// Holds the data for one lens: the object shown, its saved availability, and the culling mask
    /// the camera uses while that lens is active.
    /// </summary>
    [Serializable]
    public struct FilterInfo
    {
        public GameObject container;
        public SaveSystem.SavableBool isAvailable;
        public LayerMask layerMask;
        public LayerMask filterTriggerMask;
    }

    public FilterInfo paranormalFilter;
    public FilterInfo pastFilter;
    public FilterInfo lieFilter;

    public UnityEngine.Events.UnityEvent<FilterType> OnFilterChange;
    /// <summary>
    /// Hides the camera and container directly, without SetUseFilter, so the game mode and cursor
    /// are left untouched.
    /// </summary>
    void Start()
    {
        filterCamera.gameObject.SetActive(false);
        filtersContainer.gameObject.SetActive(false);
        if (GameManager.Instance == null)
            useFilter = false;
    }

    public void SetNone()
    {
        UseFilter = false;
    }

    public void SetParanormal()
    {
        Filter = FilterType.paranormal;
    }

    public void SetPast()
    {
        Filter = FilterType.past;
    }

    public void SetLie()
    {
        Filter = FilterType.lie;
    }

    /// <summary>
    /// InputAction overloads are for polling and check WasPressedThisFrame. CallbackContext
    /// overloads are for input events and check performed.
    /// </summary>
    public void SetNone(UnityEngine.InputSystem.InputAction action)
    {
        if (action.WasPressedThisFrame())
            SetNone();
    }

    public void SetNone(UnityEngine.InputSystem.InputAction.CallbackContext context)
    {
        if (context.performed)
            SetNone();
    }

    /// <summary>
    /// Lens handlers also require the lens to be available; SetNone has no such gate.
    /// </summary>
    public void SetParanormal(UnityEngine.InputSystem.InputAction action)
    {
        if (action.WasPressedThisFrame() && paranormalFilter.isAvailable)
            SetParanormal();
    }

    public void SetParanormal(UnityEngine.InputSystem.InputAction.CallbackContext context)
    {
        if (context.performed && paranormalFilter.isAvailable)
            SetParanormal();
    }

    public void SetPast(UnityEngine.InputSystem.InputAction action)
    {
        if (action.WasPressedThisFrame() && pastFilter.isAvailable)
            SetPast();
    }

    public void SetPast(UnityEngine.InputSystem.InputAction.CallbackContext context)
    {
        if (context.performed && pastFilter.isAvailable)
            SetPast();
    }

    public void SetLie(UnityEngine.InputSystem.InputAction action)
    {
        if (action.WasPressedThisFrame() && lieFilter.isAvailable)
            SetLie();
    }

    public void SetLie(UnityEngine.InputSystem.InputAction.CallbackContext context)
    {
        if (context.performed && lieFilter.isAvailable)
            SetLie();
    }


    /// <summary>
    /// Cooldown in seconds. Every accepted press sets it to 0.1, even one that was blocked, so
    /// rapid presses keep extending the block.
    /// </summary>
    float allowSwtich;
    public void SwitchFilter(UnityEngine.InputSystem.InputAction.CallbackContext context)
    {
        if (context.performed)
        {
            if (allowSwtich == 0)
            {
                // A negative axis value steps back; zero or a positive value steps forward.
                if (context.ReadValue<float>() < 0)
                    PreviousFilter();
                else
                    NextFilter();
            }
            allowSwtich = .1f;
            
        }
        
    }

    public void SwitchFilter(UnityEngine.InputSystem.InputAction action)
    {
        if (action.WasPressedThisFrame())
        {
            if (allowSwtich == 0)
            {
                if (action.ReadValue<float>() < 0)
                    PreviousFilter();
                else
                    NextFilter();
            }
            allowSwtich = .1f;
        }
    }

    void Update()
    {
        // MoveTowards lands exactly on 0, so the equality tests hold. At 60 fps, 0.1 s runs out
        // after about 6 frames.
        if (allowSwtich != 0)
            allowSwtich = Mathf.MoveTowards(allowSwtich, 0, Time.deltaTime);
    }
}
