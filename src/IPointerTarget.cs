using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A pointer target can be selected by a pointer and has a name.
/// </summary>
public interface IPointerTarget
{
    /// <summary>
    /// Shared by every implementer; each one has to add and remove itself.
    /// </summary>
    public static List<IPointerTarget> Instances = new List<IPointerTarget>();

    Vector2 PointerTargetPosition { get; }
    string TargetName { get; }
    GameObject gameObject { get; }

    /// <summary>
    /// Get the instance that has this name
    /// </summary>
    /// <param name="name">instance name to search for</param>
    /// <param name="pointerTarget">found instance</param>
    /// <returns>if it was found or not</returns>
    public static bool InstancesContainsName(string name, out IPointerTarget pointerTarget)
    {
        Debug.Log("search for " + name);
        foreach (var instance in Instances)
        {
            // Returns the first match in list order, so duplicate names resolve to whichever
            // registered first.
            if (instance.TargetName == name)
            {
                pointerTarget = instance;
                return true;
            }
        }

        // The out value is null whenever the method returns false.
        pointerTarget = null;
        return false;
    }
}
