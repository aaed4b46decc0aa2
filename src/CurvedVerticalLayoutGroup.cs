using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Arrange each child elements in a vertical style to take the form of a circle arc.
/// </summary>
public class CurvedVerticalLayoutGroup : VerticalLayoutGroup
{
    /// <summary>
    /// side of the curve where the elements are the closest to the center
    /// </summary>
    public ConvexSide convexSide;

    public override void CalculateLayoutInputHorizontal()
    {
        // This layout doesn't affect horizontal layout calculations.
    }

    public override void CalculateLayoutInputVertical()
    {
        // This layout doesn't affect vertical layout calculations.
    }

    public override void SetLayoutVertical()
    {
        // This layout doesn't affect vertical layout setup.
    }

    public override void SetLayoutHorizontal()
    {
        // The base vertical pass lays out the positions first; the width is then recomputed from
        // each child's vertical position.
        base.CalculateLayoutInputHorizontal();
        base.CalculateLayoutInputVertical();
        base.SetLayoutVertical();
        rectTransform.WorldSpaceRect();

        float width = rectTransform.sizeDelta.x;
        float height = rectTransform.sizeDelta.y;
        for (int i = 0; i < rectChildren.Count; i++)
        {
            RectTransform child = rectChildren[i];
            // Children sit below the top, so t runs from 0 to about -1; 2t+1 then maps the middle
            // to 0 and the ends to 1.
            float t = child.anchoredPosition.y / height;
            t = Mathf.Abs(-t * 2 - 1);
            // Squaring gives a parabola: for convexSide left, a child at mid height gets width 0
            // and a child at the ends gets the full width.
            t = Mathf.Pow(t, 2);
            if (convexSide == ConvexSide.right)
                t = 1 - t;
            
            float newSize = t * width;
            SetChildAlongAxis(child, 0, newSize);
        }
    }

    public enum ConvexSide
    {
        left,
        right
    }

}
