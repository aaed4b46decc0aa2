/*
 * Named spawn location that keeps itself in a static list while enabled. SpawnPosition casts a ray
 * straight down from SpawnProjector, which subclasses such as SceneGate can offset, and returns
 * the ground hit on the whatIsGround layers, or the projector point itself when nothing is hit.
 * Set stores this object's name as the save's gate.
 */
using UnityEngine;
using System.Collections.Generic;
using Sirenix.OdinInspector;

public class Spawnpoint : MonoBehaviour, INamed
{
    #region _Accessors

    /// <summary>
    /// Shared by every spawn point; holds only the enabled ones, through OnEnable and OnDisable.
    /// </summary>
    public static List<Spawnpoint> activeSpawnPoints = new List<Spawnpoint>();

    public enum FaceDirection
    {
        unchanged,
        left,
        right
    }
    public FaceDirection faceDirection;

    /// <summary>
    /// Reads and writes the GameObject's own name, which Set stores as the gate.
    /// </summary>
    public string Name
    {
        get { return name; }
        set { name = value; }
    }
    #endregion

    #region _Specific functions

    /// <summary>
    /// define where on the ground the player will be placed
    /// </summary>
    public LayerMask whatIsGround = 1 << 0;
    #endregion

    private void OnEnable()
    {
        activeSpawnPoints.Add(this);
    }

    private void OnDisable()
    {
        activeSpawnPoints.Remove(this);
    }
    public virtual Vector3 SpawnProjector() => transform.position;

    public virtual Vector3 SpawnPosition()
    {
        RaycastHit hitRay;
        // Example: projector at (0, 5, 0) above ground at y = 0 on a ground layer returns (0, 0,
        // 0); with no ground below, (0, 5, 0) is returned unchanged.
        Vector3 spawnprojector = SpawnProjector();
        if(Physics.Raycast(spawnprojector, Vector3.down, out hitRay, Mathf.Infinity, whatIsGround))
        {
            return hitRay.point;
        }
        else
        {
            return spawnprojector;
        }
    }

    public void Set()
    {
        GameManager.Instance.save.gate = name;
    }
}
