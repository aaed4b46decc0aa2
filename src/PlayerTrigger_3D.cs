using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Tells OnPlayerEnter and OnPlayerExit when GameManager's character enters or leaves the box,
/// checked each frame. Only a change of side fires, so each crossing fires once.
/// </summary>
[RequireComponent(typeof(BoxCollider))]
public class PlayerTrigger_3D : MonoBehaviour
{
    static List<PlayerTrigger_3D> activeTriggers = new List<PlayerTrigger_3D>();

    public BoxCollider boxCollider;
    bool playerInside;

    /// <summary>
    /// A trigger that appears around the player counts it as already inside, not as entering.
    /// </summary>
    protected virtual void OnEnable()
    {
        if (boxCollider == null)
        {
            boxCollider = GetComponent<BoxCollider>();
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
        // ClosestPoint gives the point itself when it lies inside the box.
        Vector3 point = GameManager.Instance.characterControl.transform.position;
        return boxCollider.ClosestPoint(point) == point;
    }

    /// <summary>
    /// After a teleport: every trigger takes the side the player now stands on, without firing.
    /// </summary>
    public static void InitializeAll()
    {
        foreach (PlayerTrigger_3D trigger in activeTriggers)
        {
            trigger.playerInside = trigger.PlayerIsInside();
        }
    }

    public virtual void OnPlayerEnter() { }

    public virtual void OnPlayerExit() { }
}
