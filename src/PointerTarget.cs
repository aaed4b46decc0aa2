using UnityEngine;

/// <summary>
/// A pointer target that can be picked and has a name
/// </summary>
public class PointerTarget : MonoBehaviour, IPointerTarget
{
    public string targetName;
    GameObject IPointerTarget.gameObject => gameObject;
    /// <summary>
    /// Truncates the world position to its x and y.
    /// </summary>
    public Vector2 PointerTargetPosition => transform.position;
    public string TargetName => targetName;

    /// <summary>
    /// Enabling and disabling keep the shared Instances list in step with active targets.
    /// </summary>
    private void OnEnable()
    {
        IPointerTarget.Instances.Add(this);
    }

    private void OnDisable()
    {
        IPointerTarget.Instances.Remove(this);
    }
}
