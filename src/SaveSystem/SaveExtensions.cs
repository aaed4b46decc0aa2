/*
 * Extension methods that move plain values in and out of the save system in one call. ToSaveValue
 * wraps a value in a typed SaveValue without storing it. SaveAsSaveValue passes the value and a
 * key to GameManager.SetVariable. LoadFromSaveValue asks GameManager.HasVariable for the key and
 * overwrites the caller's value only when the stored type matches, so the caller's current value
 * serves as the default.
 */
using UnityEngine;

namespace SaveSystem
{
    public static class SaveExtensions
    {
        #region Convert To Save Value
        /// <summary>
        /// Each ToSaveValue picks the SaveValue constructor for its own type. An int becomes a
        /// Number held as a float, and Vector2 and Vector3 become a Vector padded with zeros.
        /// </summary>
        public static SaveValue ToSaveValue(this float value)
        {
            return new SaveValue(value);
        }
        public static SaveValue ToSaveValue(this int value)
        {
            return new SaveValue(value);
        }
        public static SaveValue ToSaveValue(this bool value)
        {
            return new SaveValue(value);
        }
        public static SaveValue ToSaveValue(this string value)
        {
            return new SaveValue(value);
        }
        public static SaveValue ToSaveValue(this Vector2 value)
        {
            return new SaveValue(value);
        }
        public static SaveValue ToSaveValue(this Vector3 value)
        {
            return new SaveValue(value);
        }
        public static SaveValue ToSaveValue(this Vector4 value)
        {
            return new SaveValue(value);
        }
        #endregion

        #region Save As SaveValue In Current Save
        /// <summary>
        /// The value is the receiver and the key is the argument, so a call reads as
        /// value.SaveAsSaveValue("Group.Name").
        /// </summary>
        public static void SaveAsSaveValue(this float value, string valueName)
        {
            GameManager.SetVariable(valueName, value);
        }
        public static void SaveAsSaveValue(this int value, string valueName)
        {
            GameManager.SetVariable(valueName, value);
        }
        public static void SaveAsSaveValue(this bool value, string valueName)
        {
            GameManager.SetVariable(valueName, value);
        }
        public static void SaveAsSaveValue(this string value, string valueName)
        {
            GameManager.SetVariable(valueName, value);
        }
        public static void SaveAsSaveValue(this Vector2 value, string valueName)
        {
            GameManager.SetVariable(valueName, value);
        }
        public static void SaveAsSaveValue(this Vector3 value, string valueName)
        {
            GameManager.SetVariable(valueName, value);
        }
        public static void SaveAsSaveValue(this Vector4 value, string valueName)
        {
            GameManager.SetVariable(valueName, value);
        }
        #endregion

        #region Get Save Into Variable
        /// <summary>
        /// Each overload loads only a stored value of its own type into the caller's variable. A
        /// string can't be passed by reference this way, so its overload returns the loaded text, or
        /// the given one when none is stored.
        /// </summary>
        public static void LoadFromSaveValue(this ref float value, string variableName)
        {
            if (GameManager.HasVariable(variableName, out SaveValue saveValue) && saveValue.type == VariableType.Number)
                value = saveValue.asFloat;
        }
        /// <summary>
        /// Numbers are stored as floats, so the cast truncates toward zero: a stored 2.9 loads as
        /// 2, and -2.9 loads as -2.
        /// </summary>
        public static void LoadFromSaveValue(this ref int value, string variableName)
        {
            if (GameManager.HasVariable(variableName, out SaveValue saveValue) && saveValue.type == VariableType.Number)
                value = (int)saveValue.asFloat;
        }
        public static void LoadFromSaveValue(this ref bool value, string variableName)
        {
            if (GameManager.HasVariable(variableName, out SaveValue saveValue) && saveValue.type == VariableType.Bool)
                value = saveValue.asBool;
        }
        /// <summary>
        /// The result must be assigned back, as in text = text.LoadFromSaveValue(key); calling it
        /// without using the result changes nothing.
        /// </summary>
        public static string LoadFromSaveValue(this string value, string variableName)
        {
            if (GameManager.HasVariable(variableName, out SaveValue saveValue) && saveValue.type == VariableType.String)
                value = saveValue.asString;
            return value;
        }
        /// <summary>
        /// A Vector entry is always stored as a Vector4, and assigning it to a Vector2 keeps only x
        /// and y, so (1, 2, 3, 4) loads as (1, 2).
        /// </summary>
        public static void LoadFromSaveValue(this ref Vector2 value, string variableName)
        {
            if (GameManager.HasVariable(variableName, out SaveValue saveValue) && saveValue.type == VariableType.Vector)
                value = saveValue.asVector;
        }
        /// <summary>
        /// Loading into a Vector3 keeps x, y and z and drops w.
        /// </summary>
        public static void LoadFromSaveValue(this ref Vector3 value, string variableName)
        {
            if (GameManager.HasVariable(variableName, out SaveValue saveValue) && saveValue.type == VariableType.Vector)
                value = saveValue.asVector;
        }
        public static void LoadFromSaveValue(this ref Vector4 value, string variableName)
        {
            if (GameManager.HasVariable(variableName, out SaveValue saveValue) && saveValue.type == VariableType.Vector)
                value = saveValue.asVector;
        }
        #endregion

    }

}
