/*
 * When the player enters this trigger, records the linked spawn point as the save's gate, doing
 * nothing if none is assigned.
 */
using UnityEngine;

public class SpawnPointTrigger : PlayerTrigger_3D
{
    public Spawnpoint spawnpoint;
    public override void OnPlayerEnter()
    {
        if (spawnpoint)
        {
            spawnpoint.Set();
        }
    }
}
