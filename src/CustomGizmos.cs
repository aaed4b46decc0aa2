/*
 * Wire-frame gizmo helpers built from Gizmos.DrawLine and DrawRay: a closed polyline, a disc
 * approximated by 64 segments, and cylinders and cones drawn as four side lines with optional disc
 * caps from DrawWireDisc. The cylinder overloads all end in the orientation-based one, which takes
 * its up, right and forward axes from the rotation.
 */
using UnityEngine;
public static class CustomGizmos
{
    public static void DrawWireShape(params Vector3[] points)
    {
        // Joins each point to the next, then the last back to the first to close the shape; at
        // least one point is needed, and a single point gives one zero-length line.
        for (int i = 1; i < points.Length; i++)
        {
            Gizmos.DrawLine(points[i - 1], points[i]);
        }

        Gizmos.DrawLine(points.Last(), points[0]);
    }

    public static void DrawWireDisc(Vector3 center, Vector3 normal, float radius)
    {
        int partitions = 64;
        var angleStep = 360f / partitions;

        normal.Normalize();

        Vector3 startPoint = default;

        if (normal.x != 0)
        {
            // Picks a vector whose dot product with the normal is zero by fixing two components at
            // 1 and solving for the third, dividing by a nonzero component; normal (0,1,0) gives
            // (1,0,1).
            startPoint = new Vector3(-(normal.y + normal.z) / normal.x, 1, 1);
        }
        else if (normal.y != 0)
        {
            startPoint = new Vector3(1, -(normal.x + normal.z) / normal.y, 1);
        }
        else if (normal.z != 0)
        {
            startPoint = new Vector3(1, 1, -(normal.x + normal.y) / normal.z);
        }
        else
        {
            // A zero normal has no perpendicular, so nothing is drawn.
            return;
        }

        startPoint = startPoint.normalized * radius;

        for (int i = 0; i < partitions; i++)
        {
            // Each step rotates the previous rim point by 360/64 = 5.625 degrees about the normal
            // and draws the chord, so 64 chords close the circle.
            Vector3 newPosition = Quaternion.AngleAxis(angleStep, normal) * startPoint;

            Gizmos.DrawLine(center + startPoint, center + newPosition);
            startPoint = newPosition;
        }
    }

    /// <summary>
    /// Four side lines start at plus and minus right and forward of the base and run along the
    /// orientation's up for height. Caps are optional discs at both ends. A left-out orientation
    /// stands upright.
    /// </summary>
    public static void DrawCylinder(Vector3 startPosition, float height, float radius, Quaternion orientation = default, bool displayCap = true)
    {
        // default(Quaternion) has all four components zero rather than being the identity, so it
        // is swapped before it rotates the axes.
        if (orientation.Equals(default(Quaternion)))
            orientation = Quaternion.identity;
        Vector3 heightDirection = orientation * Vector3.up;
        Vector3 right = orientation * Vector3.right;
        Vector3 forward = orientation * Vector3.forward;

        Vector3 firstPosition = startPosition;
        Vector3 secondPosition = firstPosition + heightDirection * height;

        Vector3 rightPosition = firstPosition + right * radius;
        Vector3 forwardPosition = firstPosition + forward * radius;

        Vector3 negPositionRightPosition = firstPosition - right * radius;
        Vector3 negPositionForwardPosition = firstPosition - forward * radius;

        Gizmos.DrawRay(rightPosition, heightDirection * height);
        Gizmos.DrawRay(forwardPosition, heightDirection * height);
        Gizmos.DrawRay(negPositionRightPosition, heightDirection * height);
        Gizmos.DrawRay(negPositionForwardPosition, heightDirection * height);

        if (displayCap)
        {
            DrawWireDisc(firstPosition, heightDirection, radius);
            DrawWireDisc(secondPosition, heightDirection, radius);
        }
    }

    public static void DrawCylinder(Vector3 startPosition, float height, float radius, bool displayCap)
    {
        DrawCylinder(startPosition, height, radius, Quaternion.identity, displayCap);
    }

    public static void DrawCylinder(Vector3 startPosition, Vector3 endPosition, float radius, bool displayCap = true)
    {
        // The height is the distance between the points and FromToRotation turns up onto the
        // segment, so the cylinder runs from start to end; equal points give zero height.
        float height = Vector3.Distance(startPosition, endPosition);

        Vector3 heightDirection = endPosition - startPosition;
        Quaternion orientation = Quaternion.FromToRotation(Vector3.up, heightDirection);

        DrawCylinder(startPosition, height, radius, orientation, displayCap);
    }

    public static void DrawCone(Vector3 startPosition, float startRadius, Vector3 endPosition, float endRadius, bool displayCap = true)
    {
        // If the two ends coincide this direction is zero, and DrawWireDisc then skips both caps.
        Vector3 heightDirection = (endPosition - startPosition).normalized;

        Quaternion orientation = Quaternion.FromToRotation(Vector3.up, heightDirection);

        Vector3 right = orientation * Vector3.right;
        Vector3 forward = orientation * Vector3.forward;

        Vector3 startRightPosition = startPosition + right * startRadius;
        Vector3 startForwardPosition = startPosition + forward * startRadius;
        Vector3 startNegRightPosition = startPosition - right * startRadius;
        Vector3 startNegForwardPosition = startPosition - forward * startRadius;

        Vector3 endRightPosition = endPosition + right * endRadius;
        Vector3 endForwardPosition = endPosition + forward * endRadius;
        Vector3 endNegRightPosition = endPosition - right * endRadius;
        Vector3 endNegForwardPosition = endPosition - forward * endRadius;

        // Each side line links matching rim points at the two ends, so differing radii make the
        // lines slant into a cone outline.
        Gizmos.DrawLine(startRightPosition, endRightPosition);
        Gizmos.DrawLine(startForwardPosition, endForwardPosition);
        Gizmos.DrawLine(startNegRightPosition, endNegRightPosition);
        Gizmos.DrawLine(startNegForwardPosition, endNegForwardPosition);

        if (displayCap)
        {
            DrawWireDisc(startPosition, heightDirection, startRadius);
            DrawWireDisc(endPosition, heightDirection, endRadius);
        }
    }
}
