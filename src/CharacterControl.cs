using UnityEngine;
using static ObjectMovement.IMovable;

/// <summary>
/// The player character that GameManager places at spawn points and that triggers and gates
/// watch.
/// </summary>
public class CharacterControl : MonoBehaviour
{
    public LayerMask whatIsGround = 1 << 0;

    /// <summary>
    /// SnapToGround casts down from this height above the feet, so feet slightly under the ground
    /// still find it.
    /// </summary>
    public float groundCheckHeight = 0.5f;

    /// <summary>
    /// Flipped on x to face left; the art faces right.
    /// </summary>
    public Transform visual;

    [SerializeField] Direction lookDirection = Direction.right;

    public Direction LookDirection
    {
        get
        {
            return lookDirection;
        }
        set
        {
            lookDirection = value;
            if (visual)
            {
                Vector3 scale = visual.localScale;
                scale.x = Mathf.Abs(scale.x) * (value == Direction.left ? -1 : 1);
                visual.localScale = scale;
            }
        }
    }

    /// <summary>
    /// Puts the feet on the ground below; with no ground under it, the character stays where it is.
    /// </summary>
    public void SnapToGround()
    {
        if (Physics.Raycast(transform.position + Vector3.up * groundCheckHeight, Vector3.down, out RaycastHit hit, Mathf.Infinity, whatIsGround))
        {
            transform.position = hit.point;
        }
    }
}
