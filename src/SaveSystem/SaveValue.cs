/*
 * One saved value, tagged by VariableType and backed by a separate field for each kind. Only the
 * field named by type carries meaning; the others keep their defaults. The constructors set type
 * and that field, and the string-pair constructor parses text input. GetStringValue turns the
 * active field back into text.
 */
using UnityEngine;

namespace SaveSystem
{
    [System.Serializable]
    public class SaveValue
    {
        public VariableType type;
        public float asFloat;
        public string asString;
        public bool asBool;
        public Vector4 asVector;

        public SaveValue()
        {
            this.type = VariableType.Null;
        }
        /// <summary>
        /// valueType is lowercased before matching, so "Number" and "NUMBER" both work; it must not
        /// be null. A number that fails to parse is stored as 0.
        /// </summary>
        public SaveValue(string valueType, string value)
        {
            switch (valueType.ToLower())
            {
                case "number":
                    type = VariableType.Number;
                    if (float.TryParse(value, out float resultNumber))
                        asFloat = resultNumber;
                    else
                        asFloat = 0;
                    break;
                case "string":
                    type = VariableType.String;
                    asString = value;
                    break;
                case "bool":
                    type = VariableType.Bool;
                    // Only the exact lowercase "true" gives true; "True" or "1" give false.
                    if (value == "true")
                        asBool = true;
                    else asBool = false;
                    break;
                case "vector":
                    type = VariableType.Vector;
                    // Splits on commas and reads at most four parts; missing or unparsable parts
                    // stay 0. So "1,x,3" gives (1, 0, 3, 0), and "1,2,3,4,5" ignores the 5.
                    string[] vector = value.Split(',');
                    float[] vectorValue = new float[4];
                    int maximum = Mathf.Min(vector.Length, 4);
                    for(int i = 0; i < maximum; i++)
                        if (float.TryParse(vector[i], out float resultFloat))
                            vectorValue[i] = resultFloat;
                    asVector = new Vector4(vectorValue[0], vectorValue[1], vectorValue[2], vectorValue[3]);
                    break;
                default:
                    type = VariableType.Null;
                    break;
            }
        }
        public SaveValue(float value)
        {
            type = VariableType.Number;
            asFloat = value;
        }
        public SaveValue(int value)
        {
            type = VariableType.Number;
            asFloat = value;
        }
        public SaveValue(string value)
        {
            type = VariableType.String;
            asString = value;
        }
        public SaveValue(bool value)
        {
            type = VariableType.Bool;
            asBool = value;
        }
        public SaveValue(Vector2 value)
        {
            type = VariableType.Vector;
            asVector = value;
        }
        public SaveValue(Vector3 value) // for 2d or 3d position
        {
            type = VariableType.Vector;
            asVector = value;
        }
        public SaveValue(Vector4 value) // for 2d or 3d position and rotation
        {
            type = VariableType.Vector;
            asVector = value;
        }

        /// <summary>
        /// Number, Bool and Vector text comes from each type's own ToString. Null and any unlisted
        /// type give an empty string.
        /// </summary>
        public string GetStringValue()
        {
            switch (type)
            {
                case VariableType.Number:
                    return asFloat.ToString();
                case VariableType.String:
                    return asString.ToString();
                case VariableType.Bool:
                    return asBool.ToString();
                case VariableType.Vector:
                    return asVector.ToString();
                case VariableType.Null:
                    return string.Empty;
                default:
                    return string.Empty;
            }
        }
    }
}
