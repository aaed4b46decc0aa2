using System;
using UnityEngine;

/// <summary>
/// Axis-aligned 3D box stored as a center and a full size.
/// </summary>
[Serializable]
public struct Box
{
    public Vector3 center;
    public Vector3 size;

    public Box(Vector3 center, Vector3 size)
    {
        this.center = center;
        this.size = size;
    }

    /// <summary>
    /// The point itself when it is inside, else the nearest point on the box's surface.
    /// </summary>
    public Vector3 NearestPoint(Vector3 targetPoint)
    {
        Vector3 min = center - size / 2;
        Vector3 max = center + size / 2;
        return new Vector3(
            Mathf.Clamp(targetPoint.x, min.x, max.x),
            Mathf.Clamp(targetPoint.y, min.y, max.y),
            Mathf.Clamp(targetPoint.z, min.z, max.z));
    }
}
