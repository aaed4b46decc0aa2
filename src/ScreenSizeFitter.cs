/*
 * Resizes its RectTransform so its proportions follow the main camera's aspect ratio rather than a
 * fixed ratio, in edit mode as well as play mode. UpdateRect is the single entry point and runs on
 * enable, on parent change, on dimension change and when the mode is set. It clears previously
 * driven properties, then either derives one axis from the other or, in the fit and envelope
 * modes, stretches the rect over its parent and sizes one axis. The tracker marks the properties
 * it writes as driven, so the editor shows them as controlled by this component.
 */
using System;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

/// <summary>
/// Resizes a RectTransform to fit a specified aspect ratio. The ratio is based on the screen size
/// </summary>

[ExecuteAlways]
[RequireComponent(typeof(RectTransform))]
[AddComponentMenu("Layout/Screen Size Fitter", 142)]
[DisallowMultipleComponent]
public class ScreenSizeFitter : UIBehaviour
{
    private enum AspectMode
    {
        None,
        WidthControlsHeight,
        HeightControlsWidth,
        FitInParent,
        EnvelopeParent
    }

    [SerializeField] [HideInInspector] private AspectMode m_AspectMode = AspectMode.None;

    private AspectMode aspectMode
    {
        get { return m_AspectMode; }
        set
        {
            m_AspectMode = value;
            UpdateRect();
        }
    }

    /// <summary>
    /// Reads Camera.main on every access; Camera.aspect is width over height, so a 1920x1080 view
    /// gives about 1.78.
    /// </summary>
    public float ScreenAspectRatio => Camera.main.aspect;

    [NonSerialized] private RectTransform m_Rect;

    private RectTransform rectTransform
    {
        get
        {
            // The field is NonSerialized, so after deserialization the cache is empty and is
            // refilled on first access.
            if (m_Rect == null)
                m_Rect = GetComponent<RectTransform>();
            return m_Rect;
        }
    }

    private DrivenRectTransformTracker m_Tracker;

    // field to know if the object has a parent which might be the canvas on top
    private bool hasParent = false;

    private void UpdateRect()
    {
        // Does nothing while inactive or on a root canvas that is not world space, because such a
        // canvas sets its own rect.
        if (!IsActive() || !IsComponentValidOnObject())
            return;


        // Releasing earlier driven properties first means that after a mode switch only the
        // current mode's properties stay driven.
        m_Tracker.Clear();

        switch (aspectMode)
        {
            case AspectMode.HeightControlsWidth:
            {
                m_Tracker.Add(this, rectTransform, DrivenTransformProperties.SizeDeltaX);
                // For example, a height of 500 with aspect 1.6 sets the width to 800.
                rectTransform.SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal,
                    rectTransform.rect.height * ScreenAspectRatio);
                break;
            }
            case AspectMode.WidthControlsHeight:
            {
                m_Tracker.Add(this, rectTransform, DrivenTransformProperties.SizeDeltaY);
                // For example, a width of 800 with aspect 1.6 sets the height to 500.
                rectTransform.SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical,
                    (rectTransform.rect.width / ScreenAspectRatio));
                break;
            }
            case AspectMode.FitInParent:
            case AspectMode.EnvelopeParent:
            {
                FitParent();
                break;
            }
        }
    }

    private Vector2 GetParentSize()
    {
        RectTransform parent = rectTransform.parent as RectTransform;
        if (parent)
            return parent.rect.size;

        // Zero without a RectTransform parent, in which case sizeDelta equals the requested size.
        return Vector2.zero;
    }


    private float GetSizeDeltaToProduceSize(float size, int axis)
    {
        // Under stretched anchors the rect size is the parent size times the anchor span plus
        // sizeDelta, so the anchored part is subtracted; a target of 600 with a parent of 400 and
        // a full span gives 200.
        return size - GetParentSize()[axis] * (rectTransform.anchorMax[axis] - rectTransform.anchorMin[axis]);
    }

    private void FitParent()
    {
        // if the object don't have a parent (which might happens when it's directly in a canvas) do nothing
        if (!hasParent)
            return;
        
        // Full-stretch anchors and a zero position make the rect start at exactly the parent's
        // size; only one axis's sizeDelta then moves away from it.
        m_Tracker.Add(this, rectTransform,
            DrivenTransformProperties.AnchoredPosition | DrivenTransformProperties.Anchors |
            DrivenTransformProperties.SizeDelta);
        rectTransform.anchorMin = Vector2.zero;
        rectTransform.anchorMax = Vector2.one;
        rectTransform.anchoredPosition = Vector2.zero;

        Vector2 sizeDelta = Vector2.zero;
        Vector2 parentSize = GetParentSize();
        // The XOR flips the choice for FitInParent. With a parent of 1000x500 and aspect 1.6,
        // 500*1.6=800 is under 1000, so EnvelopeParent sets the height to 625 to cover the width,
        // while FitInParent sets the width to 800 to fit the height.
        float currentAspectRatio = ScreenAspectRatio;
        // Will the screen fits in the parent horizontally
        if ((parentSize.y * currentAspectRatio < parentSize.x) ^ (m_AspectMode == AspectMode.FitInParent))
            sizeDelta.y = GetSizeDeltaToProduceSize(parentSize.x / currentAspectRatio, 1);
        else
            sizeDelta.x = GetSizeDeltaToProduceSize(parentSize.y * currentAspectRatio, 0);

        rectTransform.sizeDelta = sizeDelta;
    }

    protected override void OnEnable()
    {
        base.OnEnable();
        // assign the correct bool value
        hasParent = rectTransform.parent ? true : false;
        UpdateRect();
    }

    protected override void OnDisable()
    {
        m_Tracker.Clear();
        // Asks the layout system to recompute the rect now that this component no longer drives
        // it.
        LayoutRebuilder.MarkLayoutForRebuild(rectTransform);
        base.OnDisable();
    }

    protected override void OnTransformParentChanged()
    {
        base.OnTransformParentChanged();
        // update correct bool value
        hasParent = rectTransform.parent ? true : false;
        // hasParent is refreshed just before this, so FitParent sees the new parent.
        UpdateRect();
    }

    /// <summary>
    /// Method called by the editor scripts to determine if we should show a warning
    /// </summary>
    /// <returns></returns>
    public bool IsComponentValidOnObject()
    {
        Canvas canvas = gameObject.GetComponent<Canvas>();
        if (canvas && canvas.isRootCanvas && canvas.renderMode != RenderMode.WorldSpace)
            return false;

        return true;
    }

    protected override void OnRectTransformDimensionsChange()
    {
        // Recomputes whenever the rect's dimensions change, for example when a stretched parent is
        // resized.
        UpdateRect();
    }
}
