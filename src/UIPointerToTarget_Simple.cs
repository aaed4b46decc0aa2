/*
 * A version of the pointer aiming that also runs in edit mode. It places the pointer part way from
 * the zone's position toward a Transform target, moves it to the nearest point of the zone, and
 * rotates it to face the target. Update runs this only when all references are set and the pointer
 * is active; ScrollToPosition also calls PointerToTarget directly.
 */
using UnityEngine;

[ExecuteInEditMode]
public class UIPointerToTarget_Simple : MonoBehaviour
{
    public RectTransform pointerZone;
    public RectTransform pointer;
    [Range(0, 1)]
    public float xPositionAffecter = 0.75f;
    [Range(0, 1)]
    public float yPositionAffecter = 0.5f;
    public Transform target;

    private void Update()
    {
        if (
            target != null
            && pointerZone != null
            && pointer != null
            && pointer.gameObject.activeInHierarchy
        )
        {
            PointerToTarget();
        }
    }

    public void PointerToTarget()
    {
        float x = Mathf.Lerp(
            pointerZone.position.x,
            target.position.x,
            xPositionAffecter
        );

        float y = Mathf.Lerp(
            pointerZone.position.y,
            target.position.y,
            yPositionAffecter
        );

        Vector2 point = new Vector2(x, y);

        point = pointerZone.NearestPoint(point);

        pointer.position = new Vector3(point.x, point.y, pointer.position.z);

        // Direction is measured from the pointer's final position, after it has been moved onto
        // the zone.
        Vector2 direction = target.position - pointer.position;
        direction.Normalize();
        float angle = Vector2.SignedAngle(Vector2.up, direction);

        pointer.rotation = Quaternion.Euler(0, 0, angle);
    }

}
