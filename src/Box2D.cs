/*
 * An axis-aligned 2D box kept as a center and full size, with gizmo drawing, point containment,
 * nearest-point, distance and box-against-box queries, plus wrappers around Physics2D overlap and
 * box-cast calls. Overloads that take an origin add it to the center, usually by building a
 * shifted copy and calling the plain version, so the box can be stored locally and placed at query
 * time.
 */
using System;
using UnityEngine;

[Serializable]
public struct Box2D
{
    public Vector2 center;
    public Vector2 size;

    public Box2D(Vector2 center, Vector2 size)
    {
        this.center = center;
        this.size = size;
    }

    public Box2D(Box box)
    {
        center = box.center;
        size = box.size;
    }

    public void DrawWireGizmo(Vector3 position)
    {
        Gizmos.DrawWireCube((Vector3)center + position, size);
    }

    public void DrawSolidGizmo(Vector3 position)
    {
        Gizmos.DrawCube((Vector3)center + position, size);
    }

    public void DrawGizmo(Vector3 position)
    {
        // The caller's color is cached and restored before the outline, so the fill uses a third
        // of its alpha and Gizmos.color is unchanged when this returns.
        Color cacheColor = Gizmos.color;
        Color transparentColor = cacheColor;
        transparentColor.a /= 3;

        Gizmos.color = transparentColor;
        DrawSolidGizmo(position);

        Gizmos.color = cacheColor;
        DrawWireGizmo(position);
    }

    public void DrawWireGizmo()
    {
        DrawWireGizmo(Vector3.zero);
    }

    public void DrawSolidGizmo()
    {
        DrawSolidGizmo(Vector3.zero);
    }

    public void DrawGizmo()
    {
        DrawGizmo(Vector3.zero);
    }

    public Vector2 Min
    {
        get
        {
            // Half the size lies either side of the center; center (1,1) and size (4,2) give Min
            // (-1,0) and Max (3,2).
            return center - size / 2;
        }
    }

    public Vector2 Max
    {
        get
        {
            return center + size / 2;
        }
    }

    public bool Contains(Vector3 point)
    {
        Vector2 min = Min;
        Vector2 max = Max;

        // Only x and y are tested and the bounds are strict, so a point exactly on an edge counts
        // as outside.
        if (point.x > min.x && point.x < max.x && point.y > min.y && point.y < max.y )
        {
            return true;
        }

        return false;
    }

    public bool Contains(Vector2 origin, Vector2 point)
    {
        Box2D Box2D = new Box2D(origin + center, size);

        return Box2D.Contains(point);
    }

    public bool OverlapBox(Vector2? origin = null, float angle = 0, LayerMask? layerMask = null, float minDepth = Mathf.NegativeInfinity, float maxDepth = Mathf.Infinity)
    {
        if(origin == null)
        {
            origin = Vector2.zero;
        }

        if(layerMask == null)
        {
            layerMask = Physics2D.AllLayers;
        }

        // True when at least one collider in the mask overlaps; a null origin means zero and a
        // null mask means all layers.
        return Physics2D.OverlapBox(origin.Value + center, size, angle, layerMask.Value, minDepth, maxDepth) != null;
    }

    public Collider2D[] OverlapBoxAll(Vector2? origin = null, float angle = 0, LayerMask? layerMask = null,
                                      float minDepth = Mathf.NegativeInfinity, float maxDepth = Mathf.Infinity)
    {

        if (origin == null)
        {
            origin = Vector2.zero;
        }

        if (layerMask == null)
        {
            layerMask = Physics2D.AllLayers;
        }

        return Physics2D.OverlapBoxAll(origin.Value + center, size, angle, layerMask.Value, minDepth, maxDepth);
    }

    public RaycastHit2D Cast(Vector2 origin, Vector2 size, float angle, Vector2 direction, float distance = Mathf.Infinity, LayerMask? layerMask = null, float minDepth = Mathf.NegativeInfinity)
    {
        if(layerMask == null)
        {
            layerMask = Physics2D.AllLayers;
        }

        // The size argument shadows the field, so the cast sweeps a box of the passed size,
        // centered at this box's center plus origin.
        return Physics2D.BoxCast(center + origin, size, angle, direction, distance, layerMask.Value, minDepth);
    }

    public Vector2 NearestPoint(Vector3 targetPoint)
    {
        Vector2 min = Min;
        Vector2 max = Max;

        Vector2 nearestPoint = targetPoint;

        // Clamping each axis into Min..Max gives the closest point; with Min (-1,0), Max (3,2) and
        // target (5,-1) the result is (3,0), and a point inside comes back unchanged.
        nearestPoint.x = Mathf.Clamp(nearestPoint.x, min.x, max.x);
        nearestPoint.y = Mathf.Clamp(nearestPoint.y, min.y, max.y);

        return nearestPoint;
    }

    public Vector3 NearestPoint(Vector2 origin, Vector2 targetPoint)
    {
        Box Box = new Box(origin + center, size);

        return Box.NearestPoint(targetPoint);
    }

    public float ShortestDistance(Vector2 targetPoint)
    {
        // Zero for any point inside or on the box.
        return Vector2.Distance(targetPoint, NearestPoint(targetPoint));
    }

    public float ShortestDistance(Vector2 origin, Vector2 targetPoint)
    {
        Box2D Box2D = new Box2D(origin + center, size);

        return Box2D.ShortestDistance(targetPoint);
    }

    public bool Intersect(Box2D targetBox, out Vector2 nearestPoint)
    {
        // Takes the target's point nearest this center and tests it with the strict Contains;
        // centers (0,0) and (3,0), both size (2,2), give (2,0), which is outside, so false.
        nearestPoint = targetBox.NearestPoint(center);

        return Contains(nearestPoint);
    }

    public bool Intersect(Vector2 origin, Box targetBox, out Vector2 nearestPoint)
    {
        nearestPoint = targetBox.NearestPoint(origin + center);

        return Contains(origin, nearestPoint);
    }

    public bool Intersect(Box2D targetBox)
    {
        Vector2 nearestPoint;

        return Intersect(targetBox, out nearestPoint);
    }

    public bool Intersect(Vector3 origin, Box targetBox)
    {
        Vector2 nearestPoint;

        return Intersect(origin, targetBox, out nearestPoint);
    }

    public static explicit operator Box(Box2D box2D)
    {
        return new Box(box2D.center, box2D.size);
    }
}
