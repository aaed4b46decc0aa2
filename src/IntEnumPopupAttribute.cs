using UnityEngine;

/// <summary>
/// Shows an int in the inspector as a popup of names; namesGetter names the member that gives
/// them ("@member").
/// </summary>
public class IntEnumPopupAttribute : PropertyAttribute
{
    public string namesGetter;

    public IntEnumPopupAttribute(string namesGetter)
    {
        this.namesGetter = namesGetter;
    }
}
