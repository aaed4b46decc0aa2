using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The 2D trigger: tells OnPlayerEnter and OnPlayerExit when GameManager's character enters or
/// leaves the collider seen from the front (x and y), checked each frame.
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
        if (triggerCollider == null)
        {
            triggerCollider = GetComponent<Collider2D>();
        }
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
        // ClosestPoint gives the point itself when it lies inside the collider.
        Vector2 point = GameManager.Instance.characterControl.transform.position;
        return triggerCollider.ClosestPoint(point) == point;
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
