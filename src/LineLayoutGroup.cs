using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using LayoutUtility = UnityEngine.UI.LayoutUtility;

/// <summary>
/// Layout children in line to match the size of the rect transform.
/// </summary>
public class LineLayoutGroup : LayoutGroup
{
    public Alignment alignment;

    /// <summary>
    /// Horizontal space in-between children.
    /// </summary>
    public float horizontalSpacing;

    /// <summary>
    /// Vertical space in-between lines.
    /// </summary>
    public float verticalSpacing;

    /// <summary>
    /// Make the elements width conform to their preferred width
    /// </summary>
    public bool fitChildrenContent;

    /// <summary>
    /// Rebuilt on every horizontal input pass; ApplyLayout reads the values left by the most recent
    /// pass.
    /// </summary>
    public List<LineInfo> linesInfo { get; set; }

    private int lastLineIndex => linesInfo.Count - 1;
    private LineInfo LastLine => linesInfo[lastLineIndex];
    public ChildInfo[] childrenInfos { get; set; }

    public override void CalculateLayoutInputHorizontal()
    {
        base.CalculateLayoutInputHorizontal();
        CalculateLayout();
    }

    public override void CalculateLayoutInputVertical()
    {
        // This layout doesn't affect vertical layout calculations.
    }

    public override void SetLayoutHorizontal()
    {
        ApplyLayout();
    }

    public override void SetLayoutVertical()
    {
        // This layout doesn't affect vertical layout setup.
    }

    /// <summary>
    /// Generate layout information for children.
    /// </summary>
    private void CalculateLayout()
    {
        // Lines wrap against the inner width, after padding is removed.
        float maximumLineWidth = rectTransform.rect.size.x - padding.left - padding.right;
        float layoutPanelHeight = padding.top + padding.bottom;

        // Create the list of layouts for line
        linesInfo = new List<LineInfo>();

        // Create a layout info for each child.
        childrenInfos = new ChildInfo[rectChildren.Count];

        if (rectChildren.Count > 0)
            linesInfo.Add(new LineInfo(new Vector2(padding.left, -padding.top)));

        float lineWidth = 0;

        // Measure each child and how this would impact the panel dimensions.
        for (int i = 0; i < rectChildren.Count; i++)
        {
            RectTransform child = rectChildren[i];

            if (fitChildrenContent)
                child.sizeDelta = new Vector2(LayoutUtility.GetPreferredWidth(child), child.sizeDelta.y);

            childrenInfos[i] = new ChildInfo();
            ChildInfo childInfo = childrenInfos[i];

            // Recorded before the width is added; it is reset below if the child moves to a new
            // line.
            childInfo.leftPosition = lineWidth;

            // Update line
            // Records the line width before this child is added, less the spacing after the last
            // child.
            LastLine.size.x = lineWidth - horizontalSpacing;

            lineWidth += child.rect.size.x;

            // This horizontal position doesn't fit in maximum allowed width, create a new layout.
            if (i > 0 && lineWidth > maximumLineWidth)
            {
                lineWidth = 0;
                childInfo.leftPosition = 0;
                layoutPanelHeight += LastLine.size.y + verticalSpacing;
                LineInfo newLineInfo = new LineInfo(LastLine.topLeftCorner, child.rect.size);
                newLineInfo.topLeftCorner.y -= LastLine.size.y + verticalSpacing;
                newLineInfo.size = child.rect.size;

                linesInfo.Add(newLineInfo);
                lineWidth += child.rect.size.x;
            }

            // Only the line that the child ends on takes its height.
            LastLine.size.y = Mathf.Max(LastLine.size.y, child.rect.size.y);

            childInfo.lineIndex = lastLineIndex;

            lineWidth += horizontalSpacing;
        }

        if (linesInfo.Count > 0)
        {
            layoutPanelHeight += LastLine.size.y;

            LastLine.size.x = lineWidth - horizontalSpacing;
        }

        // Match rect transform
        rectTransform.anchorMax = new Vector2(rectTransform.anchorMax.x, rectTransform.anchorMin.y);
        rectTransform.sizeDelta = new Vector2(rectTransform.sizeDelta.x, layoutPanelHeight);

        // Allow the layout element above this one to modify it's minimum height
        SetLayoutInputForAxis(layoutPanelHeight, layoutPanelHeight, -1, 1);

        CalculateAlignment();
    }

    /// <summary>
    /// Justify alignment for layout lines.
    /// </summary>
    private void CalculateAlignment()
    {
        if (alignment == Alignment.center || alignment == Alignment.right)
        {
            for (int i = 0; i < linesInfo.Count; i++)
            {
                LineInfo layout = linesInfo[i];
                // Uses the line width recorded above; in this branch each line is shifted as a
                // whole, and no child is moved within its line.
                float extraSpace = rectTransform.rect.size.x - layout.size.x - padding.left - padding.right;
                if (alignment == Alignment.center)
                {
                    extraSpace = extraSpace / 2;
                }

                layout.topLeftCorner.x += extraSpace;
            }
        }
        else if (alignment == Alignment.justify || alignment == Alignment.justifyLeft)
        {
            int elementCountToStretch = 0;
            for (int lineIndex = 0; lineIndex < linesInfo.Count; lineIndex++)
            {
                // justifyLeft leaves the last line unstretched; lines are walked in order because
                // children are grouped by lineIndex.
                if (alignment == Alignment.justify || lineIndex < linesInfo.Count - 1)
                {
                    int localElementCountToStretch = 0;
                    while (elementCountToStretch + localElementCountToStretch < this.childrenInfos.Length &&
                           this.childrenInfos[elementCountToStretch + localElementCountToStretch].lineIndex ==
                           lineIndex)
                    {
                        localElementCountToStretch++;
                    }

                    if (localElementCountToStretch > 1)
                    {
                        LineInfo layout = linesInfo[lineIndex];
                        float extraSpace = rectTransform.rect.size.x - layout.size.x - padding.left - padding.right;
                        // Example: 60 of spare width across 4 children gives 20, so the children
                        // after the first shift by 20, 40 and 60.
                        extraSpace = extraSpace / (localElementCountToStretch - 1);
                        for (int element = 1; element < localElementCountToStretch; element++)
                        {
                            childrenInfos[elementCountToStretch + element].leftPosition += extraSpace * element;
                        }
                    }

                    elementCountToStretch += localElementCountToStretch;
                }
            }
        }
    }

    /// <summary>
    /// Position children.
    /// </summary>
    private void ApplyLayout()
    {
        for (int i = 0; i < rectChildren.Count; i++)
        {
            RectTransform child = rectChildren[i];

            ChildInfo childInfo = childrenInfos[i];
            Vector2 widgetPosition = linesInfo[childInfo.lineIndex].topLeftCorner;
            widgetPosition.x += childInfo.leftPosition;
            widgetPosition.x += child.rect.size.x * child.pivot.x;
            widgetPosition.y -= child.rect.size.y * (1 - child.pivot.y);
            child.anchoredPosition = widgetPosition;
        }
    }


    /// <summary>
    /// Stores information about a line for line layout.
    /// </summary>
    [Serializable]
    public class LineInfo
    {
        public Vector2 topLeftCorner;
        public Vector2 size;

        public LineInfo(Vector2 topLeftCorner, Vector2 size)
        {
            this.topLeftCorner = topLeftCorner;
            this.size = size;
        }

        public LineInfo(Vector2 topLeftCorner)
        {
            this.topLeftCorner = topLeftCorner;
            size = Vector2.zero;
        }

        public LineInfo()
        {
            topLeftCorner = Vector2.zero;
            size = Vector2.zero;
        }
    }

    /// <summary>
    /// Contain additional information about children in view of line layout.
    /// </summary>
    [Serializable]
    public class ChildInfo
    {
        public int lineIndex;
        public float leftPosition;
    }

    /// <summary>
    /// Position of the elements inside each line.
    /// </summary>
    public enum Alignment
    {
        left,
        center,
        right,
        justify,
        justifyLeft,
    }
}
