/*
 * Moves a pointer graphic inside a zone toward an IPointerTarget and turns it to face the target
 * every frame. The pointer is hidden when the Target property is set to null. Targets can be
 * looked up by name among IPointerTarget instances or derived from a DefineSpeaker.
 */
using UnityEngine;

public class UIPointerToTarget : MonoBehaviour
{
    public RectTransform pointerZone;
    public RectTransform pointer;
    [Range(0, 1)]
    public float xPositionAffecter = 0.75f;
    [Range(0, 1)]
    public float yPositionAffecter = 0.5f;

    private IPointerTarget target;
    public IPointerTarget Target
    {
        get
        {
            return target;
        }
        set
        {
            // Only assignments through this property show or hide the pointer; SetTargetNull and
            // SetInterractableAsTarget write the field directly.
            target = value;
            SetPointerActiveIfTarget();
        }
    }

    private void OnEnable()
    {
        SetPointerActiveIfTarget();
    }

    private void Update()
    {
        if (target != null && pointer.gameObject.activeInHierarchy)
        {
            PointToTarget();
        }
    }

    private void SetPointerActiveIfTarget()
    {
        if (target == null)
        {
            pointer.gameObject.SetActive(false);
        }
        else
        {
            pointer.gameObject.SetActive(true);
        }
    }

    private void PointToTarget()
    {
        Rect pointerZoneRect = pointerZone.WorldSpaceRect();

        // The pointer sits part way from the zone's position toward the target. With zone x 0,
        // target x 400 and xPositionAffecter 0.75 it goes to 300, and is then clamped to the
        // zone's world rect.
        float x = Mathf.Lerp(
            pointerZone.position.x,
            target.PointerTargetPosition.x,
            xPositionAffecter
        );

        x = Mathf.Clamp(x, pointerZoneRect.min.x, pointerZoneRect.max.x);

        float y = Mathf.Lerp(
            pointerZone.position.y,
            target.PointerTargetPosition.y,
            yPositionAffecter
        );

        y = Mathf.Clamp(y, pointerZoneRect.min.y, pointerZoneRect.max.y);

        pointer.position = new Vector3(x, y, pointer.position.z);

        Vector2 direction = target.PointerTargetPosition - (Vector2)pointer.position;
        direction.Normalize();
        // This is the angle from straight up to the target, so the pointer's up axis faces it.
        float angle = Vector2.SignedAngle(Vector2.up, direction);

        pointer.rotation = Quaternion.Euler(0, 0, angle);
    }

    public void SetTargetNull()
    {
        target = null;
    }

    public void SetInterractableAsTarget(string name)
    {
        Debug.Log($"<color=blue>2</color>");

        if (string.IsNullOrEmpty(name))
        {
            SetTargetNull();
            return;
        }

        // A name with no matching instance clears the target.
        if (
            IPointerTarget.InstancesContainsName(name, out IPointerTarget interractable)
        )
        {
            target = interractable;
        }
        else
        {
            target = null;
        }
    }

    public void SetInterractableAsTarget(DefineSpeaker defineSpeaker)
    {
        Debug.Log($"<color=blue>1</color>");

        // Tutorial dialogue mode and a missing speaker both clear the target.
        if (
            GameManager.Instance.Mode == GameManager.GameMode.tutorialDialogue
            || defineSpeaker == null
        )
        {
            SetTargetNull();
            return;
        }

        // Character speakers are looked up by their object's name, and a missing speaker falls
        // back to an empty name, which clears the target. Other speaker types use speakerName.
        if (defineSpeaker.speakerType == DefineSpeaker.SpeakerType.Character)
        {
            if (defineSpeaker.speaker)
            {
                SetInterractableAsTarget(defineSpeaker.speaker.name);
            }
            else
            {
                SetInterractableAsTarget("");
            }
        }
        else
        {
            SetInterractableAsTarget(defineSpeaker.speakerName);
        }
    }
}
