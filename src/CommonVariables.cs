/*
 * Shared variable-name strings for the scene and gate, plus a mouse-motion check.
 */
using UnityEngine;


public static class CommonVariables
{
    public static string Scene => "_scene.name";

    public static string Gate => "_scene.gate";
    
    
    public static bool IsMouseMoving(float threshold)
    {
        var mouseDeltaPosition = new Vector2(Input.GetAxis("Mouse X"), Input.GetAxis("Mouse Y"));
        // Example: deltas (0.3, 0.4) have magnitude 0.5, so a threshold of 0.5 reports movement.
        if (mouseDeltaPosition.magnitude < threshold)
            return false;
        return true;
    }

}
