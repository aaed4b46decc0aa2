using UnityEngine;

/// <summary>
/// Shows a bool in the inspector as a switch between two labels, the false one first.
/// </summary>
public class BooleanSwitchAttribute : PropertyAttribute
{
    public string falseLabel;
    public string trueLabel;

    public BooleanSwitchAttribute(string falseLabel, string trueLabel)
    {
        this.falseLabel = falseLabel;
        this.trueLabel = trueLabel;
    }
}
