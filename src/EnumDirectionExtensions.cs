/*
 * Maps each EnumDirection to a unit axis vector and rotates it into world space by a Transform's
 * rotation or a given Quaternion, optionally normalizing the result.
 */
using UnityEngine;

public static class EnumDirectionExtensions
{
    public static Vector3 GetDirection(this EnumDirection enumDirection)
    {
        switch (enumDirection)
        {
            case EnumDirection.x:
                return new Vector3(1, 0, 0);
            case EnumDirection.y:
                return new Vector3(0, 1, 0);
            case EnumDirection.z:
                return new Vector3(0, 0, 1);
            case EnumDirection.negX:
                return new Vector3(-1, 0, 0);
            case EnumDirection.negY:
                return new Vector3(0, -1, 0);
            case EnumDirection.negZ:
                return new Vector3(0, 0, -1);
            default:
                // Any value not listed above falls back to +x.
                return new Vector3(1, 0, 0);
        }
    }

    public static Vector3 GetLocalDirection(this EnumDirection enumDirection, Transform transform, bool normalize = true)
    {
        // TransformDirection applies only the transform's rotation, not its scale or position.
        Vector3 worldDirection = transform.TransformDirection(enumDirection.GetDirection());

        if (normalize)
        {
            worldDirection = worldDirection.normalized;
        }

        return worldDirection;
    }

    public static Vector3 GetLocalDirection(this EnumDirection enumDirection, Quaternion rotation, bool normalize = true)
    {
        Vector3 worldDirection = rotation * enumDirection.GetDirection();

        if (normalize)
        {
            worldDirection = worldDirection.normalized;
        }

        return worldDirection;
    }

    public static Vector3 LocalEnumDirection(this Transform transform, EnumDirection enumDirection, bool normalize = true)
    {
        // Same result as GetLocalDirection, written as an extension on the Transform instead.
        return enumDirection.GetLocalDirection(transform, normalize);
    }
}
