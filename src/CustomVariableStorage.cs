/*
 * Routes the Yarn dialogue runtime's variable reads and writes to GameManager's saved variables,
 * converting between Yarn values and the save system's variable types.
 */
using System;
using UnityEngine;
using Yarn;

public class CustomVariableStorage : Yarn.Unity.VariableStorageBehaviour
{
    public override void SetValue(string variableName, Value value) {
        switch(value.type) {
            case Yarn.Value.Type.Number: {
                GameManager.SetVariable(variableName, value.AsNumber);
                break;
            }
            case Yarn.Value.Type.String: {
                GameManager.SetVariable(variableName, value.AsString);
                break;
            }
            case Yarn.Value.Type.Bool: {
                GameManager.SetVariable(variableName, value.AsBool);
                break;
            }
            default: {
                // Values of any other Yarn type, such as null, are stored through the name-only
                // overload.
                GameManager.SetVariable(variableName);
                break;
            }
        }
    }

    public override Value GetValue (string variableName) {
        SaveSystem.SaveValue value = GameManager.Instance.GetSaveValue(variableName);
        
        switch(value.type) {
            case VariableType.Number: {
                return new Yarn.Value(value.asFloat);
            }
            case VariableType.String: {
                return new Yarn.Value(value.asString);
            }
            case VariableType.Bool: {
                return new Yarn.Value(value.asBool);
            }
            // Vector, Null and any other save types have no Yarn equivalent here, so null is
            // returned.
            default: {
                return null;
            }
        }        
    }

    /// <summary>
    /// Empty, so a reset request leaves GameManager's variables untouched.
    /// </summary>
    public override void ResetToDefaults() { }
}
