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

    public bool HasValue(string name, out SaveValue saveValue)
    {
        string fullName = keyword + "." + name;
        if (fullName == CommonVariables.Scene)
        {
            saveValue = new SaveValue(SceneManager.GetActiveScene().name);
            return true;
        }
        if (fullName == CommonVariables.Gate && GameManager.Instance)
        {
            saveValue = new SaveValue(GameManager.Instance.save.gate ?? "");
            return true;
        }
        saveValue = null;
        return false;
    }

    public bool HasNumber(string name, out float floatValue)
    {
        if (HasValue(name, out SaveValue saveValue) && saveValue.type == VariableType.Number)
        {
            floatValue = saveValue.asFloat;
            return true;
        }
        floatValue = 0;
        return false;
    }

    public bool HasString(string name, out string stringValue)
    {
        if (HasValue(name, out SaveValue saveValue) && saveValue.type == VariableType.String)
        {
            stringValue = saveValue.asString;
            return true;
        }
        stringValue = "";
        return false;
    }

    public bool HasBool(string name, out bool boolValue)
    {
        if (HasValue(name, out SaveValue saveValue) && saveValue.type == VariableType.Bool)
        {
            boolValue = saveValue.asBool;
            return true;
        }
        boolValue = false;
        return false;
    }

    public bool HasVector(string name, out Vector4 vectorValue)
    {
        if (HasValue(name, out SaveValue saveValue) && saveValue.type == VariableType.Vector)
        {
            vectorValue = saveValue.asVector;
            return true;
        }
        vectorValue = Vector4.zero;
        return false;
    }
}
