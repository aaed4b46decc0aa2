/*
 * Scene component that owns one Save and forwards each variable write, add and remove call to it
 * unchanged. Anything holding this component therefore works on that Save's dictionary. The
 * Variables property exposes the same dictionary for direct reads and replacement.
 */
using UnityEngine;

namespace SaveSystem
{
    public class SaveManager : MonoBehaviour
    {
        public Save save = new Save();

        /// <summary>
        /// Reads and writes save.variables directly, so assigning it replaces the dictionary of the
        /// current save object, and replacing save changes what this property reaches.
        /// </summary>
        [HideInInspector]
        public SerializedDictionary<string, SaveValue> Variables { get => save.variables; set => save.variables = value; }

        public void SetVariable(string name, string type, string value)
            => save.SetVariable(name, type, value);
        public void SetVariable(string name)
            => save.SetVariable(name);
        public void SetVariable(string name, float value)
            => save.SetVariable(name, value);
        public void SetVariable(string name, int value)
            => save.SetVariable(name, value);
        public void SetVariable(string name, string value)
            => save.SetVariable(name, value);
        public void SetVariable(string name, bool value)
            => save.SetVariable(name, value);
        public void SetVariable(string name, Vector2 value)
            => save.SetVariable(name, value);
        public void SetVariable(string name, Vector3 value)
            => save.SetVariable(name, value);
        public void SetVariable(string name, Vector4 value)
            => save.SetVariable(name, value);

        public void AddSaveVariable(string saveLocation)
            => save.Add(saveLocation);

        public void AddSaveVariable(string saveLocation, SaveValue saveValue) 
            => save.Add(saveLocation, saveValue);

        public void RemoveSaveVariable(string saveLocation) 
            => save.Remove(saveLocation);


        private string saveLocation = "";
        private SaveValue saveValue = new SaveValue();
        private void SetVariable()
        {
            AddSaveVariable(saveLocation, saveValue);
        }
    }
}
