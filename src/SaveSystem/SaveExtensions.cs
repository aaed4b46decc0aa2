using UnityEngine;

namespace SaveSystem
{
    /// <summary>
    /// Shorthand for wrapping primitives and vectors in SaveValue, and for writing them to or
    /// reading them from the current game save by name.
    /// </summary>
    public static class SaveExtensions
    {
        #region Convert To Save Value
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
        /// Writes through the static GameManager.SetVariable, so this depends on whichever save
        /// GameManager is using at that point.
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
        /// The value parameter is a copy passed by value, so an assignment here can't reach the
        /// caller's variable; also, every overload in this region checks for VariableType.Bool.
        /// </summary>
        public static void LoadFromSaveValue(this float value, string variableName)
        {
            if (GameManager.HasVariable(variableName, out SaveValue saveValue) && saveValue.type == VariableType.Bool)
                value = saveValue.asFloat;
        }
        public static void LoadFromSaveValue(this int value, string variableName)
        {
            if (GameManager.HasVariable(variableName, out SaveValue saveValue) && saveValue.type == VariableType.Bool)
                value = (int)saveValue.asFloat;
        }
        public static void LoadFromSaveValue(this bool value, string variableName)
        {
            if (GameManager.HasVariable(variableName, out SaveValue saveValue) && saveValue.type == VariableType.Bool)
                value = saveValue.asBool;
        }
        public static void LoadFromSaveValue(this string value, string variableName)
        {
            if (GameManager.HasVariable(variableName, out SaveValue saveValue) && saveValue.type == VariableType.Bool)
                value = saveValue.asString;
        }
        public static void LoadFromSaveValue(this Vector2 value, string variableName)
        {
            if (GameManager.HasVariable(variableName, out SaveValue saveValue) && saveValue.type == VariableType.Bool)
                value = saveValue.asVector;
        }
        public static void LoadFromSaveValue(this Vector3 value, string variableName)
        {
            if (GameManager.HasVariable(variableName, out SaveValue saveValue) && saveValue.type == VariableType.Bool)
                value = saveValue.asVector;
        }
        public static void LoadFromSaveValue(this Vector4 value, string variableName)
        {
            if (GameManager.HasVariable(variableName, out SaveValue saveValue) && saveValue.type == VariableType.Bool)
                value = saveValue.asVector;
        }
        #endregion

    }

}
