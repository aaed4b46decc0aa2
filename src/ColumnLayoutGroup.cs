using UnityEngine;
using UnityEngine.UI;
/// <summary>
/// Layout children in multiple columns.
/// </summary>
public class ColumnLayoutGroup : LayoutGroup
{
    /// <summary>
    /// Min height that needs to be taken by a group of element, after checking if an element can fit in a group
    /// an other group is created if minGroupHeight is not reached
    /// </summary>
    [Min(1)] public float minGroupHeight = 100;

    /// <summary>
    /// With of a single column.
    /// </summary>
    [Min(1)] public float columnWidth = 100;

    /// <summary>
    /// Horizontal space in-between columns.
    /// </summary>
    public float horizontalSpacing;

    /// <summary>
    /// Vertical space in-between elements.
    /// </summary>
    public float verticalSpacing;

    /// <summary>
    /// Does the column height should fit their content or simply the elements height
    /// </summary>
    public bool fitContentHeight;

    /// <summary>
    /// Position of the elements inside the columns.
    /// </summary>
    public Alignment alignment;

    /// <summary>
    /// Number of columns.
    /// </summary>
    private int columnCount;

    /// <summary>
    /// X coordinate for the left most column.
    /// </summary>
    private float columnsLeftEnd;

    /// <summary>
    /// Height each columns have in common.
    /// </summary>
    private float baseColumnHeight;

    /// <summary>
    /// Actual width of the columns.
    /// </summary>
    private float processedColumnWidth;

    public override void CalculateLayoutInputHorizontal()
    {
        base.CalculateLayoutInputHorizontal();
        CalculateColumns();
        ApplyLayout();
    }

    public override void CalculateLayoutInputVertical()
    {
        // This layout doesn't affect vertical layout calculations.
    }

    public override void SetLayoutHorizontal()
    {
        // This layout doesn't affect horizontal layout setup.
    }

    public override void SetLayoutVertical()
    {
        // This layout doesn't affect vertical layout setup.
    }

    /// <summary>
    /// Determine number of columns to fit all children.
    /// </summary>
    private void CalculateColumns()
    {
        // Upper bound on columns for the available width; the counting loop below stops once it is
        // reached.
        int maxNumberColumns = MaxColumnCount();
        columnCount = 1;
        float curGroupSize = 0;
        for (int i = 0; i < rectChildren.Count; i++)
        {
            RectTransform child = rectChildren[i];

            if (curGroupSize != 0)
                curGroupSize += verticalSpacing;
                
            if (fitContentHeight == false)
                curGroupSize += child.rect.height;
            else
                curGroupSize += LayoutUtility.GetPreferredHeight(child);
            
            // A group closes once its stacked height reaches minGroupHeight, and every closed
            // group adds one column.
            if (curGroupSize >= minGroupHeight)
            {
                columnCount++;
                curGroupSize = 0;
            }

            if (columnCount == maxNumberColumns)
                break;
        }

        // Compute height base for columns.
        float totalHeight = 0f;
        for (int i = 0; i < rectChildren.Count; i++)
        {
            RectTransform child = rectChildren[i];

            // Spacing is added once per child, including the first, so one spacing is taken back
            // after the division below.
            totalHeight += verticalSpacing;
            if (fitContentHeight == false)
                totalHeight += child.rect.height;
            else
                totalHeight += LayoutUtility.GetPreferredHeight(child);
        }

        // Example: 240 total height over 3 columns gives 80, minus a spacing of 10 gives 70 per
        // column.
        baseColumnHeight = totalHeight / columnCount;
        baseColumnHeight -= verticalSpacing;

        // Offset created by columns only.
        float columnsWidth = columnWidth;
        // Three columns of 100 with spacing 10 give a total width of 320.
        for (int i = 1; i < columnCount; i++)
        {
            columnsWidth += horizontalSpacing + columnWidth;
        }

        processedColumnWidth = columnWidth;
        switch (alignment)
        {
            case Alignment.Left:
                columnsLeftEnd = padding.left;
                break;
            case Alignment.Center:
                // Adding left and subtracting right padding, halved, centres the block between them.
                columnsLeftEnd = (padding.left - padding.right) / 2f;
                columnsLeftEnd += (rectTransform.rect.width - columnsWidth) / 2;
                break;
            case Alignment.Right:
                columnsLeftEnd = rectTransform.rect.width - columnsWidth - padding.right;
                break;
            case Alignment.Justify:
                // Justify ignores columnWidth and shares the inner width, less the gaps, equally
                // between the columns.
                processedColumnWidth = rectTransform.rect.size.x - padding.left - padding.right;
                processedColumnWidth -= horizontalSpacing * (columnCount - 1);
                processedColumnWidth /= columnCount;
                columnsLeftEnd = padding.left;
                break;
        }
    }

    private int MaxColumnCount()
    {
        // Clamped here as well as by the Min attribute, so values set from script cannot produce a
        // zero-width loop that never ends.
        columnWidth = Mathf.Max(columnWidth, 1);
        minGroupHeight = Mathf.Max(minGroupHeight, 1);
        float xSpace = rectTransform.rect.width;
        xSpace -= padding.left;
        xSpace -= padding.right;
        int multipleColumns = 1;
        // Room for two columns is removed first; each further pass adds a column only while space
        // remains, so the result is at least 1.
        xSpace -= 2 * columnWidth;
        while (xSpace > 0)
        {
            multipleColumns++;
            xSpace -= columnWidth;
            xSpace -= horizontalSpacing;
        }

        return multipleColumns;
    }

    /// <summary>
    /// Position columns.
    /// </summary>
    private void ApplyLayout()
    {
        // Starts at the base height, so the panel is never shorter than one computed column.
        float columnExtraHeight = baseColumnHeight;
        Vector2 columnPosition = new Vector2(columnsLeftEnd, -1 * padding.top);
        float trackHeight = 0;
        int multipleColumnIndex = 0;
        // Position widget accordingly.
        Vector2 nextWidgetPosition = columnPosition;
        for (int i = 0; i < rectChildren.Count; i++)
        {
            RectTransform child = rectChildren[i];

            // Set anchors aligned at the top-left.
            child.anchorMin = new Vector2(0, 1);
            child.anchorMax = new Vector2(0, 1);

            // Without fitContentHeight the child keeps its own height; only the width is forced.
            float newHeight = child.sizeDelta.y;
            if (fitContentHeight == true)
                newHeight = LayoutUtility.GetPreferredHeight(child);
            
            child.sizeDelta = new Vector2(processedColumnWidth, newHeight);
            
            Vector2 widgetPosition = nextWidgetPosition;
            // Converts the top-left slot into an anchoredPosition for any pivot.
            widgetPosition.x += child.rect.size.x * child.pivot.x;
            widgetPosition.y -= child.rect.size.y * (1 - child.pivot.y);
            child.anchoredPosition = widgetPosition;

            nextWidgetPosition.y -= child.rect.size.y + verticalSpacing;

            // Account track height.
            trackHeight += child.rect.size.y + verticalSpacing;

            // Start rendering next column.
            if (trackHeight >= baseColumnHeight && multipleColumnIndex < columnCount - 1)
            {
                multipleColumnIndex++;
                columnExtraHeight = Mathf.Max(columnExtraHeight, trackHeight);
                trackHeight = 0;
                nextWidgetPosition.x += processedColumnWidth + horizontalSpacing;
                nextWidgetPosition.y = -padding.top;
            }
        }

        // Extends panel height to contain all columns.
        columnExtraHeight = Mathf.Max(columnExtraHeight, trackHeight);
        columnExtraHeight += padding.top + padding.bottom;

        // Match rect transform
        rectTransform.anchorMax = new Vector2(rectTransform.anchorMax.x, rectTransform.anchorMin.y);
        rectTransform.sizeDelta = new Vector2(rectTransform.sizeDelta.x, columnExtraHeight);
    }

    /// <summary>
    /// Position of the elements inside each column.
    /// </summary>
    public enum Alignment
    {
        Left,
        Center,
        Right,
        Justify
    }
}
