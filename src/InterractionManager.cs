using UnityEngine;
using UnityEngine.InputSystem;

/// <summary>
/// Holds the gate the player stands in (SceneGates that need interaction register it) and uses
/// it on the interact input, which InputManager hands to Interact.
/// </summary>
public class InterractionManager : MonoBehaviour
{
    SceneGate gate;

    public SceneGate Gate
    {
        get
        {
            return gate;
        }
        set
        {
            gate = value;
        }
    }

    public void Interact(InputAction action)
    {
        if (action.WasPressedThisFrame())
        {
            Interact();
        }
    }

    /// <summary>
    /// A gate destroyed with its scene counts as none.
    /// </summary>
    public void Interact()
    {
        if (gate)
        {
            gate.UseGate();
        }
    }
}
