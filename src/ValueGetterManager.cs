using SaveSystem;
using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// Gives values that the game computes rather than stores. GameManager sends it the variable names
/// that start with keyword and a dot, without that prefix: with keyword "_scene", the names of
/// CommonVariables, "_scene.name" and "_scene.gate", reach it as "name" and "gate".
/// </summary>
public class ValueGetterManager : MonoBehaviour
{
    public string keyword = "_scene";

    /// <summary>
    /// The current values, under their full names, read through Save's own typed look-ups.
    /// </summary>
    Save CurrentValues()
    {
        Save values = new Save();
        values.SetVariable(CommonVariables.Scene, SceneManager.GetActiveScene().name);
        if (GameManager.Instance)
        {
            values.SetVariable(CommonVariables.Gate, GameManager.Instance.save.gate ?? "");
        }
        return values;
    }

    public bool HasValue(string name, out SaveValue saveValue) => CurrentValues().HasVariable(keyword + "." + name, out saveValue);

    public bool HasNumber(string name, out float floatValue) => CurrentValues().HasNumber(keyword + "." + name, out floatValue);

    public bool HasString(string name, out string stringValue) => CurrentValues().HasString(keyword + "." + name, out stringValue);

    public bool HasBool(string name, out bool boolValue) => CurrentValues().HasBool(keyword + "." + name, out boolValue);

    public bool HasVector(string name, out Vector4 vectorValue) => CurrentValues().HasVector(keyword + "." + name, out vectorValue);
}
