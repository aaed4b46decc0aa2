using UnityEngine;

/// <summary>
/// A PlayerTrigger on a box: the player is inside when its position lies in the BoxCollider.
/// </summary>
[RequireComponent(typeof(BoxCollider))]
public class PlayerTrigger_3D : PlayerTrigger
{
    public BoxCollider boxCollider;

    protected override bool Contains(Vector3 point)
    {
        if (boxCollider == null)
        {
            boxCollider = GetComponent<BoxCollider>();
        }
        return boxCollider.ClosestPoint(point) == point;
    }
}
