using UnityEngine;

/// <summary>
/// Follows the target (the player when none is set) with an offset, easing towards it each frame.
/// </summary>
public class CameraMovement : MonoBehaviour
{
    public Camera cam;
    public Transform target;
    public Vector3 offset = new Vector3(0, 2, -10);

    /// <summary>
    /// Share of the distance covered per second; 0 stops the camera.
    /// </summary>
    public float followSpeed = 5;

    Transform Target
    {
        get
        {
            if (target)
            {
                return target;
            }
            if (GameManager.Instance && GameManager.Instance.characterControl)
            {
                return GameManager.Instance.characterControl.transform;
            }
            return null;
        }
    }

    private void LateUpdate()
    {
        Transform followed = Target;
        if (followed)
        {
            transform.position = Vector3.Lerp(transform.position, followed.position + offset, followSpeed * Time.deltaTime);
        }
    }

    /// <summary>
    /// Jumps to the target at once, used after a teleport so the camera does not travel across the
    /// scene.
    /// </summary>
    public void InstantToTarget()
    {
        Transform followed = Target;
        if (followed)
        {
            transform.position = followed.position + offset;
        }
    }
}
