/*
 * Each late update, maps the mouse's screen position to the matching point on a canvas's world
 * rectangle, clamped inside pixel margins. ClampedPosition also serves subclasses that move the
 * object by other means.
 */
using Sirenix.OdinInspector;
using UnityEngine;

public class FollowCursor : MonoBehaviour
{
    [Range(0, 100)]
    public float horizontalMargin = 5;

    [Range(0, 100)]
    public float verticalMargin = 5;

    public RectTransform canvas;

    public virtual void LateUpdate()
    {
        var corners = new Vector3[4];
        // Index 0 is the bottom-left corner and index 2 the top-right, so together they span the
        // whole rectangle.
        canvas.GetWorldCorners(corners);

        Vector2 mousePos = Input.mousePosition;
        mousePos.x /= Screen.width;
        // Normalises the position to 0..1: x 960 on a 1920-wide screen gives 0.5, the canvas's
        // horizontal middle.
        mousePos.y /= Screen.height;

        Vector2 screenPosition = corners[0];
        screenPosition.x = Mathf.Lerp(corners[0].x, corners[2].x, mousePos.x);
        screenPosition.y = Mathf.Lerp(corners[0].y, corners[2].y, mousePos.y);

        screenPosition = ClampedPosition(screenPosition, corners);

        transform.position = screenPosition;
    }
    
    public Vector2 ClampedPosition(Vector2 position, Vector3[] corners = null)
    {
        if (corners == null)
        {
            corners = new Vector3[4];
            // Without corners passed in, they are fetched here, so the method works on its own.
            canvas.GetWorldCorners(corners);
        }

        // Margins are in screen pixels: divided by screen size, then scaled to the canvas's world
        // size.
        Vector2 canvasSize = corners[2] - corners[0];
        // A 5-pixel margin on a 1000-pixel-wide screen, with a canvas 20 units wide, keeps x 0.1
        // units inside each edge.
        position.x = Mathf.Clamp(position.x,
            corners[0].x + horizontalMargin / Screen.width * canvasSize.x,
            corners[2].x - horizontalMargin / Screen.width * canvasSize.x);

        position.y = Mathf.Clamp(position.y,
            corners[0].y + verticalMargin / Screen.height * canvasSize.y,
            corners[2].y - verticalMargin / Screen.height * canvasSize.y);

        return position;
    }
}
