using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Tells OnPlayerEnter and OnPlayerExit when GameManager's character enters or leaves the
/// collider, checked each frame. Only a change of side fires, so each crossing fires once. This
/// one checks a 2D collider seen from the front (x and y); PlayerTrigger_3D checks a box.
/// </summary>
public class PlayerTrigger : MonoBehaviour
{
    static List<PlayerTrigger> activeTriggers = new List<PlayerTrigger>();

    public Collider2D triggerCollider;
    bool playerInside;

    /// <summary>
    /// A trigger that appears around the player counts it as already inside, not as entering.
    /// </summary>
    protected virtual void OnEnable()
    {
        activeTriggers.Add(this);
        playerInside = PlayerIsInside();
    }

    protected virtual void OnDisable()
    {
        activeTriggers.Remove(this);
    }

    protected virtual void Update()
    {
        bool inside = PlayerIsInside();
        if (inside != playerInside)
        {
            playerInside = inside;
            if (inside)
            {
                OnPlayerEnter();
            }
            else
            {
                OnPlayerExit();
            }
        }
    }

    bool PlayerIsInside()
    {
        if (GameManager.Instance == null || GameManager.Instance.characterControl == null)
        {
            return false;
        }
        return Contains(GameManager.Instance.characterControl.transform.position);
    }

    /// <summary>
    /// ClosestPoint gives the point itself when it lies inside the collider.
    /// </summary>
    protected virtual bool Contains(Vector3 point)
    {
        if (triggerCollider == null)
        {
            triggerCollider = GetComponent<Collider2D>();
        }
        Vector2 point2D = point;
        return triggerCollider.ClosestPoint(point2D) == point2D;
    }

    /// <summary>
    /// After a teleport: every trigger takes the side the player now stands on, without firing.
    /// </summary>
    public static void InitializeAll()
    {
        foreach (PlayerTrigger trigger in activeTriggers)
        {
            trigger.playerInside = trigger.PlayerIsInside();
        }
    }

    public virtual void OnPlayerEnter() { }

    public virtual void OnPlayerExit() { }
}
