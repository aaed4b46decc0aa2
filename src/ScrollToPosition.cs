/*
 * Lays out a list of option buttons along a path of keyframed slots and scrolls them by a
 * fractional scroll time. Initialize gathers the containers whose buttons are active. SetScroll
 * places each one at its active index plus visibleRange.x minus the scroll time, sampling
 * position, rotation and scale from transformDatas, then reorders siblings and recolours
 * indicators. Scroll wheel, drag and the Selected setter all feed a target scroll time. One async
 * loop per component eases toward that target, pulling overshoot back into range and snapping to a
 * whole option once it settles.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Cysharp.Threading.Tasks;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

[RequireComponent(typeof(RectTransform))]
public class ScrollToPosition
    : MonoBehaviour,
        IScrollHandler,
        IBeginDragHandler,
        IDragHandler,
        IEndDragHandler
{
    public Color outOfRangeIndicatorColor = Color.white;
    public Color inRangeIndicatorColor = Color.white;
    public Color selectedIndicatorColor = Color.white;

    /// <summary>
    /// Rebuilt by Initialize from optionContainers; the indices used by Selected, scrollTime and
    /// the colour methods refer to this list, not to optionContainers.
    /// </summary>
    private List<OptionContainer> activeOptionContainers = new List<OptionContainer>();
    public OptionContainer[] optionContainers;
    /// <summary>
    /// Keyframes indexed by slot, with positions given as fractions of this RectTransform's rect;
    /// EvaluateTransform interpolates a fractional slot between neighbouring keyframes.
    /// </summary>
    public TransformData[] transformDatas = new TransformData[0];
    public Vector2 baseScale = Vector2.one;

    public float baseSpeed = 0.1f;
    public float distanceFactor = 15;

    public float scrollingSpeed = 0.1f;
    public float dragingSpeed = 0.1f;

    /// <summary>
    /// True when every active option fits in the visible slots; options are then centred, and wheel
    /// and drag input are ignored.
    /// </summary>
    private bool allOptionsFitInRange;

    public GameObject previousArrow;
    public GameObject nextArrow;

    private RectTransform rectTransform;

    public ButtonPlus FirstActiveButton => activeOptionContainers.Count > 0
        ? activeOptionContainers[0].button
        : null;

    /// <summary>
    /// Returns at once when there are no active options. Otherwise it yields at the end of each
    /// frame while its loop condition holds, adding Time.deltaTime to the elapsed time, and then
    /// selects the first active button.
    /// </summary>
    public async void SelectFirstActiveButton(float maxDuration)
    {
        if (activeOptionContainers == null || activeOptionContainers.Count == 0)
            return;

        float time = 0f;
        ButtonPlus firstActiveButton = FirstActiveButton;

        if (firstActiveButton.isActiveAndEnabled)
        {
            while (firstActiveButton != null && (!firstActiveButton.isActiveAndEnabled || time <= maxDuration))
            {
                await UniTask.Yield(PlayerLoopTiming.LastPostLateUpdate);
                time += Time.deltaTime;
            }
        }
        firstActiveButton.Select();
    }

    public void Initialize()
    {
        // Only containers whose button GameObject is itself active (activeSelf) are kept;
        // activeIndex records each one's place in the active list so base indices can be mapped to
        // it later.
        activeOptionContainers.Clear();

        foreach (OptionContainer c in optionContainers)
        {
            if (c.button.gameObject.activeSelf)
            {
                activeOptionContainers.Add(c);
                c.indicator.gameObject.SetActive(true);
                c.activeIndex = activeOptionContainers.Count - 1;
            }
            else
            {
                c.indicator.gameObject.SetActive(false);
            }
        }

        // Selection and scroll restart at the first option; assigning ScrollTime runs SetScroll,
        // which lays out the buttons and sets the arrows again.
        selected = 0;

        // The visible slot count is inclusive: visibleRange (1, 5) gives 5 slots, so up to five
        // options fit.
        allOptionsFitInRange = activeOptionContainers.Count <= visibleRange.y - visibleRange.x + 1;

        if (previousArrow)
            previousArrow.SetActive(!allOptionsFitInRange);
        if (nextArrow)
            nextArrow.SetActive(!allOptionsFitInRange);
        targetScrollTime = 0;
        ScrollTime = 0;
    }

    /// <summary>
    /// Only meaningful for containers that were active at the last Initialize, since only those get
    /// an activeIndex there.
    /// </summary>
    private int BaseIndexToActiveIndex(int index)
    {
        return optionContainers[index].activeIndex;
    }

    private OptionContainer ActiveContainerFromBaseIndex(int index)
    {
        return activeOptionContainers[BaseIndexToActiveIndex(index)];
    }

    public RectTransform RectTransform
    {
        get
        {
            if (!rectTransform)
            {
                rectTransform = transform as RectTransform;
            }
            return rectTransform;
        }
    }

    private int selected;

    /// <summary>
    /// visibleRange holds the first and last visible slot indices, inclusive; frontRange bounds the
    /// slot around which buttons are ranked for drawing order.
    /// </summary>
    public Vector2Int visibleRange;
    public Vector2 frontRange;

    public int Selected
    {
        get { return selected; }
        set
        {
            // Clamped to the active list. If the selection lies before the scroll time, the view
            // scrolls so that it becomes the first visible option and returns at once, which
            // leaves reordering and recolouring to SetScroll. In play mode the scroll is animated
            // through SetTargetScrollTime; outside play mode ScrollTime is set directly.
            selected = Mathf.Clamp(value, 0, activeOptionContainers.Count - 1);

            if (selected < scrollTime)
            {
                if (Application.isPlaying)
                {
                    SetTargetScrollTime(selected);
                }
                else
                {
                    ScrollTime = selected;
                }
                return;
            }
            else
            {
                // This is the scroll time that makes the selection the last visible option. With
                // visibleRange (1, 5) and selection 8 it is 8 - 4 = 4, and it is applied only when
                // larger than the current scroll time.
                float minTime = (selected - (visibleRange.y - visibleRange.x));

                if (minTime > scrollTime)
                {
                    if (Application.isPlaying)
                    {
                        SetTargetScrollTime(minTime);
                    }
                    else
                    {
                        ScrollTime = minTime;
                    }
                }
            }
            OrderButtons();

            ColorIndicators();
        }
    }

    public void SetSelectedFromBaseIndex(int index)
    {
        Selected = BaseIndexToActiveIndex(index);
    }

    private int MaxScrollTime
    {
        get
        {
            // The last active index, minus visibleRange.x, minus the keyframe slots after
            // visibleRange.y, floored at 0. With 10 options, 7 keyframes and visibleRange (1, 5)
            // the result is 9 - 1 - (6 - 5) = 7.
            int result = activeOptionContainers.Count - 1;
            result -= visibleRange.x;

            int unusableTransformData = transformDatas.Length - 1 - visibleRange.y;
            result -= unusableTransformData;
            result = Mathf.Max(0, result);

            return result;
        }
    }

    /// <summary>
    /// The option index shown at slot visibleRange.x. At 2.5, option 2 sits half a slot before that
    /// slot and option 3 half a slot after it.
    /// </summary>
    private float scrollTime;

    public float ScrollTime
    {
        get
        {
            if (!rectTransform)
            {
                rectTransform = transform as RectTransform;
            }
            return scrollTime;
        }
        set
        {
            if (!rectTransform)
            {
                rectTransform = transform as RectTransform;
            }
            // Every assignment re-lays out the buttons through SetScroll.
            scrollTime = value;
            SetScroll(scrollTime);
        }
    }
    /// <summary>
    /// Input and selection aim at this value, while scrollTime trails it frame by frame. The flag
    /// below keeps a single easing loop running, so later calls only move the target.
    /// </summary>
    private float targetScrollTime;
    private bool smoothSetTimeInProcess;

    public async void SetTargetScrollTime(float targetScrollTime)
    {   
        this.targetScrollTime = targetScrollTime;

        if (!smoothSetTimeInProcess)
        {
            smoothSetTimeInProcess = true;

            // The loop keeps running during a drag even after the scroll has caught up, so new
            // drag deltas are followed without starting another loop.
            while (dragging || scrollTime != this.targetScrollTime)
            {
                // A target outside 0..MaxScrollTime is itself eased back toward the nearest bound
                // each frame, so input can overshoot the ends and then spring back.
                if (this.targetScrollTime < 0)
                {
                    this.targetScrollTime = ExtraMath.DistanceBasedMoveToward(
                        this.targetScrollTime,
                        0,
                        baseSpeed,
                        distanceFactor,
                        true
                    );
                }
                else
                {
                    int maxScrollTime = MaxScrollTime;
                    if (this.targetScrollTime > maxScrollTime)
                    {
                        this.targetScrollTime = ExtraMath.DistanceBasedMoveToward(
                            this.targetScrollTime,
                            maxScrollTime,
                            baseSpeed,
                            distanceFactor,
                            true
                        );
                    }
                }

                // The shown scroll moves toward the target via ExtraMath.DistanceBasedMoveToward
                // with baseSpeed and distanceFactor; assigning ScrollTime re-lays out the buttons.
                ScrollTime = ExtraMath.DistanceBasedMoveToward(
                    scrollTime,
                    this.targetScrollTime,
                    baseSpeed,
                    distanceFactor,
                    true
                );

                // One step per frame, after late update.
                await UniTask.Yield(PlayerLoopTiming.LastPostLateUpdate);

                // Once settled with no drag, the target snaps to the nearest whole option. If that
                // changes it, for example 3.4 becoming 3, the loop runs again to move there.
                if (!dragging && scrollTime == this.targetScrollTime)
                {
                    this.targetScrollTime = Mathf.Round(scrollTime);
                }
            }

            // After the scroll stops, a selected button left outside the visible slots passes
            // selection to an option at the nearer edge.
            BringSelectionInRange();

            smoothSetTimeInProcess = false;
        }
    }

    /// <summary>
    /// Adds to the target, not to the current scroll, so repeated calls accumulate even while an
    /// animation is running.
    /// </summary>
    public void AddToTargetScrollTime(int toAdd)
    {
        SetTargetScrollTime(targetScrollTime + toAdd);
    }

    public void SetScroll(float time)
    {
        // When all options fit they are centred. visibleRange (1, 5) gives 5 slots, and 3 options
        // give (5 - 3) / 2 = 1, so at time 0 they sit in slots 2, 3 and 4.
        float selectableOffset = 0;

        if (allOptionsFitInRange)
        {
            selectableOffset = visibleRange.y - visibleRange.x + 1;
            selectableOffset -= activeOptionContainers.Count;

            selectableOffset /= 2;
        }

        for (int i = 0; i < activeOptionContainers.Count; i++)
        {
            float xTransform = i + visibleRange.x - time;

            TransformData positionData =
                EvaluateTransform(xTransform + selectableOffset);
            // The stored time leaves out the centring offset; OrderButtons and
            // ColorUnselectedIndicator compare it against frontRange and visibleRange.
            activeOptionContainers[i].time = xTransform;
            activeOptionContainers[i].button.transform.position =
                EvaluateWorldPosition(positionData);
            activeOptionContainers[i].button.transform.rotation =
                positionData.rotation;
            activeOptionContainers[i].button.transform.localScale =
                positionData.scale;
        }

        OrderButtons();

        ColorIndicators();

        // Each arrow shows whether scrolling is possible in its direction from the current time,
        // overriding what Initialize set.
        if (previousArrow)
            previousArrow.SetActive(time > 0);
        if (nextArrow)
            nextArrow.SetActive(time < MaxScrollTime);
    }

    /// <summary>
    /// The class has no ExecuteInEditMode, so outside play mode Unity does not call Awake or
    /// OnEnable; this runs them by hand. Each active button needs a UIPointerToTarget_Simple among
    /// its children.
    /// </summary>
    public void InitializePositionsEditMode()
    {
        Awake();
        Initialize();

        foreach (OptionContainer element in activeOptionContainers)
        {
            element.button
                .GetComponentInChildren<UIPointerToTarget_Simple>()
                .PointerToTarget();
        }
    }

    private void Awake()
    {
        rectTransform = transform as RectTransform;
    }

    private void OnEnable()
    {
        Initialize();
    }

    public void OnScroll(PointerEventData data)
    {
        if (!allOptionsFitInRange)
        {
            // Wheel up (positive scrollDelta.y) lowers the target, moving toward earlier options.
            targetScrollTime += -data.scrollDelta.y * scrollingSpeed;
            SetTargetScrollTime(targetScrollTime);
        }
    }

    private float previousMouseY;
    private bool dragging;

    public void OnBeginDrag(PointerEventData data)
    {
        if (!allOptionsFitInRange)
        {
            dragging = true;
            // Positions are in screen pixels. Each OnDrag adds the vertical change times
            // dragingSpeed, so dragging up 100 pixels at 0.1 adds 10 to the target.
            previousMouseY = data.position.y;
        }
    }

    public void OnDrag(PointerEventData data)
    {
        if (!allOptionsFitInRange)
        {
            float currentMouseY = data.position.y;
            float deltaMouseY = currentMouseY - previousMouseY;
            previousMouseY = currentMouseY;

            targetScrollTime += deltaMouseY * dragingSpeed;
            SetTargetScrollTime(targetScrollTime);

            // Keeps keyboard or gamepad selection on a visible option while dragging.
            BringSelectionInRange();
        }
    }

    public void OnEndDrag(PointerEventData data)
    {
        if (!allOptionsFitInRange)
            dragging = false;
    }

    public TransformData EvaluateTransform(float time)
    {
        // Clamping holds samples beyond either end on the first or last keyframe. A value clamped
        // to the top equals its floor and returns early, so floor + 1 stays inside the array. Time
        // 2.3 gives a blend 30% of the way from keyframe 2 to keyframe 3.
        time = Mathf.Clamp(time, 0, transformDatas.Length - 1);
        float floor = Mathf.Floor(time);

        if (time == floor)
        {
            return transformDatas[(int)floor];
        }

        time -= floor;
        return TransformData.Lerp(
            transformDatas[(int)floor],
            transformDatas[((int)floor) + 1],
            time
        );
    }

    public Vector3 EvaluateLocalPosition(TransformData positionData)
    {
        if (rectTransform == null)
        {
            rectTransform = RectTransform;
        }

        Rect rect = rectTransform.rect;
        // Keyframe positions are fractions of the rect: with xMin -100 and xMax 100, x 0.75 gives
        // 50, and values outside 0..1 extrapolate. Depth becomes the local z.
        float x = Mathf.LerpUnclamped(rect.xMin, rect.xMax, positionData.position.x);
        float y = Mathf.LerpUnclamped(rect.yMin, rect.yMax, positionData.position.y);
        return new Vector3(x, y, positionData.depth);
    }

    public Vector3 EvaluateWorldPosition(TransformData transformData)
    {
        Vector3 localPosition = EvaluateLocalPosition(transformData);
        Vector3 worldPosition = rectTransform.localToWorldMatrix.MultiplyPoint(localPosition);
        return worldPosition;
    }

    /// <summary>
    /// Inverse of EvaluateLocalPosition: it turns a local point back into rect fractions and passes
    /// z through as depth.
    /// </summary>
    public Vector3 LocalPositionToTransformDataPosition(Vector3 localPosition)
    {
        Rect rect = rectTransform.rect;
        float x = ExtraMath.InverseLerpUnclamped(rect.xMin, rect.xMax, localPosition.x);
        float y = ExtraMath.InverseLerpUnclamped(rect.yMin, rect.yMax, localPosition.y);
        return new Vector3(x, y, localPosition.z);
    }

    public Vector3 WorldPositionToTransformDataPosition(Vector3 worldPosition)
    {
        Vector3 localPosition = rectTransform.worldToLocalMatrix.MultiplyPoint(worldPosition);
        return LocalPositionToTransformDataPosition(localPosition);
    }

    private void OrderButtons()
    {
        List<Pair<int, float>> indexTimePairs = new List<Pair<int, float>>();

        for (int i = 0; i < activeOptionContainers.Count; i++)
        {
            float time = activeOptionContainers[i].time;
            // This is the slot the selected option occupies, clamped into frontRange; every button
            // is ranked by its distance from it.
            float intendedFocusTime = selected - scrollTime + visibleRange.x;
            intendedFocusTime = Mathf.Clamp(intendedFocusTime, frontRange.x, frontRange.y);

            float dist = Mathf.Abs(intendedFocusTime - time);

            indexTimePairs.Add(i, dist);
        }

        // Sorted nearest first, and each button is then moved to the front of the sibling list.
        // The farthest therefore ends up first and the nearest last, and UI draws later siblings
        // on top.
        indexTimePairs = indexTimePairs.OrderBy(n => n.y).ToList();

        foreach (Pair<int, float> pair in indexTimePairs)
        {
            activeOptionContainers[pair.x].button.transform.SetAsFirstSibling();
        }
    }

    private void BringSelectionInRange()
    {
        // Acts only when the EventSystem currently has the selected option's button selected.
        OptionContainer optionContainer = activeOptionContainers[selected];

        if (
            EventSystem.current
            && optionContainer.button
            && EventSystem.current.currentSelectedGameObject == optionContainer.button.gameObject
        )
        {
            // If the selection is more than half a slot before the first visible option, the
            // option at round(scrollTime) is selected instead. With scrollTime 3.4 and selection
            // 2, 2 < 2.9, so option 3 is selected.
            if (selected < scrollTime - 0.5f)
            {
                int newSelectedIndex = Mathf.RoundToInt(scrollTime);

                if (newSelectedIndex >= 0 && newSelectedIndex < activeOptionContainers.Count)
                {
                    optionContainer = activeOptionContainers[newSelectedIndex];
                    optionContainer.button.Select();
                }

                return;
            }

            float maxTime = scrollTime + (visibleRange.y - visibleRange.x);

            // If the selection is more than half a slot past the last visible option, the option
            // at round(scrollTime + visibleRange.y - visibleRange.x) is selected instead.
            if (selected > maxTime + 0.5f)
            {
                int newSelectedIndex = Mathf.RoundToInt(maxTime);

                if (newSelectedIndex >= 0 && newSelectedIndex < activeOptionContainers.Count)
                {
                    optionContainer = activeOptionContainers[newSelectedIndex];
                    optionContainer.button.Select();
                }

                return;
            }
        }
    }

    public void ColorIndicator(int index)
    {
        ColorIndicator(activeOptionContainers[index]);
    }

    public void ColorIndicator(OptionContainer optionContainer)
    {
        // The selected colour wins when the EventSystem has this button selected; otherwise the
        // option's slot time decides.
        if (
            EventSystem.current
            && EventSystem.current.currentSelectedGameObject
            && EventSystem.current.currentSelectedGameObject == optionContainer.button.gameObject
        )
        {
            optionContainer.indicator.color = selectedIndicatorColor;

            return;
        }

        ColorUnselectedIndicator(optionContainer);
    }

    public void ColorUnselectedIndicator(int index)
    {
        ColorUnselectedIndicator(activeOptionContainers[index]);
    }

    public void ColorUnselectedIndicatorFromBaseIndex(int index)
    {
        ColorUnselectedIndicator(ActiveContainerFromBaseIndex(index));
    }
    
    public void ColorUnselectedIndicator(OptionContainer optionContainer)
    {
        // Outside the visible slots the colour blends by the distance past the edge. Color.Lerp
        // clamps t, so an option one slot out is fully the out-of-range colour, and time 0.75 with
        // visibleRange.x 1 is 25% of the way.
        if (optionContainer.time < visibleRange.x)
        {
            float t = visibleRange.x - optionContainer.time;

            optionContainer.indicator.color = Color.Lerp(
                inRangeIndicatorColor,
                outOfRangeIndicatorColor,
                t
            );

            return;
        }

        if (optionContainer.time > visibleRange.y)
        {
            float t = optionContainer.time - visibleRange.y;

            optionContainer.indicator.color = Color.Lerp(
                inRangeIndicatorColor,
                outOfRangeIndicatorColor,
                t
            );
            return;
        }

        optionContainer.indicator.color = inRangeIndicatorColor;
    }

    public void ColorIndicators()
    {
        for (int i = 0; i < activeOptionContainers.Count; i++)
        {
            ColorIndicator(i);
        }
    }

    private void OnDrawGizmos()
    {
        if (!rectTransform)
        {
            rectTransform = transform as RectTransform;
        }

        Gizmos.color = new Color(1, 1, 0, 0.25f);

        foreach (TransformData transformData in transformDatas)
        {
            DrawPositionDataGizmo(transformData);
        }
    }

    private void DrawPositionDataGizmo(TransformData transformData)
    {
        Vector3 gizmoPosition = EvaluateWorldPosition(transformData);
        // The keyframe rotation is normalized and combined with this object's rotation, and the
        // scale is multiplied by baseScale, so each wire cube shows roughly where a button would
        // sit.
        Quaternion gizmoRotation = transformData.rotation.normalized * transform.rotation;
        Vector3 gizmoScale = transformData.scale;
        gizmoScale *= baseScale;

        Gizmos.matrix = Matrix4x4.TRS(gizmoPosition, gizmoRotation, gizmoScale);
        Gizmos.DrawWireCube(Vector3.zero, Vector3.one);
    }

    [Serializable]
    public class OptionContainer
    {
        public ButtonPlus button;
        public Image indicator;
        /// <summary>
        /// time is the slot the option last occupied in SetScroll, without the centring offset;
        /// activeIndex is set by Initialize. Neither is saved with the component.
        /// </summary>
        [NonSerialized]
        public float time;

        [NonSerialized]
        public int activeIndex;
    }

    [Serializable]
    public class TransformData
    {
        /// <summary>
        /// Position is a fraction of the parent rect, where (0.5, 0.5) is its centre.
        /// </summary>
        public Vector2 position = new(0.5f, 0.5f);
        public float depth;

        public Quaternion rotation;
        public Vector3 scale = Vector3.one;

        public static TransformData Lerp(TransformData a, TransformData b, float t)
        {
            TransformData c = new TransformData();

            c.position = Vector2.Lerp(a.position, b.position, t);

            c.depth = Mathf.Lerp(a.depth, b.depth, t);

            // Equal rotations are copied unchanged; otherwise Quaternion.Lerp blends them and
            // normalizes the result.
            if (a.rotation.Equals(b.rotation))
            {
                c.rotation = a.rotation;
            }
            else
            {
                c.rotation = Quaternion.Lerp(a.rotation, b.rotation, t);
            }

            c.scale = Vector3.Lerp(a.scale, b.scale, t);

            return c;
        }
    }
}
