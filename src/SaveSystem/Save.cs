/*
 * Holds one game save: a scene name, a gate name and a dictionary of SaveValue entries under
 * dotted keys such as "Spookypedia.Tutorial.Over". Writes go through Add or the SetVariable
 * overloads. Those overloads wrap a plain value in a typed SaveValue and replace any entry already
 * stored under the same key. Reads go through the Has* methods, which return false and a default
 * out value when the key is missing or holds another type. HasDomain treats the text before a dot
 * as a group and finds or lists the keys under it.
 */
using UnityEngine;
using System.Collections.Generic;
using Sirenix.OdinInspector;

namespace SaveSystem
{
    [System.Serializable]
    public class Save
    {
        public string scene;
        public string gate;

        /// <summary>
        /// The attribute is given '.', the same separator that HasDomain uses to group keys.
        /// </summary>
        [DictionaryHierarchyAttribute('.')]
        public SerializedDictionary<string, SaveValue> variables = new SerializedDictionary<string, SaveValue>();

        /// <summary>
        /// Starts with an empty dictionary; scene and gate stay null until they are set.
        /// </summary>
        public Save()
        {
            this.variables = new SerializedDictionary<string, SaveValue>();
        }
        /// <summary>
        /// Keeps the given dictionary itself, so changes made through this Save show up in the
        /// caller's dictionary and the reverse. The argument must not be null, since every lookup
        /// dereferences variables.
        /// </summary>
        public Save(SerializedDictionary<string, SaveValue> variables)
        {
            this.variables = variables;
        }
        /// <summary>
        /// Copies scene and gate and takes the dictionary from save.variables.Copy(), so the source
        /// save must have a non-null dictionary.
        /// </summary>
        public Save(Save save)
        {
            this.scene = save.scene;
            this.gate = save.gate;
            this.variables = save.variables.Copy();
        }

        /// <summary>
        /// Adds a Null-typed entry only when the key is absent; an existing entry is kept
        /// unchanged, unlike the two-argument Add, which overwrites.
        /// </summary>
        public void Add(string saveLocation)
        {
            if (!HasVariable(saveLocation))
            {
                SaveValue saveValue = new SaveValue();
                variables.Add(saveLocation, saveValue);
            }
        }

        /// <summary>
        /// Insert-or-replace, with the same effect as SetVariable(name, saveValue) but testing
        /// presence through HasVariable.
        /// </summary>
        public void Add(string saveLocation, SaveValue saveValue)
        {
            if (!HasVariable(saveLocation))
            {
                variables.Add(saveLocation, saveValue);
            }
            else
            {
                variables[saveLocation] = saveValue;
            }
        }

        /// <summary>
        /// Removing a key that is not present does nothing.
        /// </summary>
        public void Remove(string saveLocation)
        {
            if (HasVariable(saveLocation))
            {
                variables.Remove(saveLocation);
            }
        }

        public void SetVariable(string name, SaveValue saveValue)
        {
            if (variables.ContainsKey(name))
            {
                variables[name] = saveValue;
                return;
            }
            variables.Add(name, saveValue);
        }

        /// <summary>
        /// Creates a Null-typed placeholder only when the key is missing; an existing value of any
        /// type is left as it is.
        /// </summary>
        public void SetVariable(string name)
        {
            if (!variables.ContainsKey(name))
                this.SetVariable(name, new SaveValue());
        }

        /// <summary>
        /// The string pair is parsed by SaveValue(string, string): for example ("vector", "1,2")
        /// stores the Vector (1, 2, 0, 0), and an unknown type name stores a Null entry.
        /// </summary>
        public void SetVariable(string name, string valueType, string value)
            => this.SetVariable(name, new SaveValue(valueType, value));
        public void SetVariable(string name, float value)
            => this.SetVariable(name, new SaveValue(value));
        /// <summary>
        /// The int is held in asFloat, so it reads back through HasNumber as a float.
        /// </summary>
        public void SetVariable(string name, int value)
            => this.SetVariable(name, new SaveValue(value));
        public void SetVariable(string name, string value)
            => this.SetVariable(name, new SaveValue(value));
        public void SetVariable(string name, bool value)
            => this.SetVariable(name, new SaveValue(value));
        /// <summary>
        /// Vector2 and Vector3 are widened to Vector4 with zeros in the missing components, so
        /// HasVector returns (1, 2, 0, 0) for a stored Vector2 (1, 2).
        /// </summary>
        public void SetVariable(string name, Vector2 value)
            => this.SetVariable(name, new SaveValue(value));
        public void SetVariable(string name, Vector3 value)
            => this.SetVariable(name, new SaveValue(value));
        public void SetVariable(string name, Vector4 value) // Accepts position and rotation
            => this.SetVariable(name, new SaveValue(value));


        public bool HasVariable(string name)
        {
            if (variables.ContainsKey(name)) return true;
            return false;
        }


        /// <summary>
        /// saveValue is null whenever the result is false; the dictionary is read twice, once by
        /// ContainsKey and once by the indexer.
        /// </summary>
        public bool HasVariable(string name, out SaveValue saveValue)
        {
            if (variables.ContainsKey(name)) { saveValue = variables[name]; return true; }
            saveValue = null; return false;
        }
        /// <summary>
        /// The typed getters need both the key and a matching type: a key holding a Bool makes
        /// HasNumber return false with floatValue 0.
        /// </summary>
        public bool HasNumber(string name, out float floatValue)
        {
            if (HasVariable(name, out SaveValue saveValue) && saveValue.type == VariableType.Number) { floatValue = saveValue.asFloat; return true; }
            floatValue = 0; return false;
        }
        public bool HasString(string name, out string stringValue)
        {
            if (HasVariable(name, out SaveValue saveValue) && saveValue.type == VariableType.String) { stringValue = saveValue.asString; return true; }
            stringValue = ""; return false;
        }
        public bool HasBool(string name, out bool boolValue)
        {
            if (HasVariable(name, out SaveValue saveValue) && saveValue.type == VariableType.Bool) { boolValue = saveValue.asBool; return true; }
            boolValue = false; return false;
        }
        public bool HasVector(string name, out Vector4 vectorValue)
        {
            if (HasVariable(name, out SaveValue saveValue) && saveValue.type == VariableType.Vector) { vectorValue = saveValue.asVector; return true; }
            vectorValue = Vector4.zero;
            return false;
        }

        /// <summary>
        /// Matches on the prefix domain + ".", so "Spookypedia" finds "Spookypedia.Tutorial.Over".
        /// It does not find "SpookypediaX" or a key that is exactly "Spookypedia".
        /// </summary>
        public bool HasDomain(string domain)
        {
            foreach (string key in this.variables.Keys)
                if (key.StartsWith(domain + "."))
                    return true;
            return false;
        }
        /// <summary>
        /// Returns what follows the prefix in each matching key, so nested levels stay in the name:
        /// "Spookypedia.Tutorial.Over" under "Spookypedia" yields "Tutorial.Over". The list is
        /// empty, not null, when nothing matches.
        /// </summary>
        public bool HasDomain(string domain, out List<string> valuesName)
        {
            valuesName = new List<string>();
            foreach (string key in this.variables.Keys)
                if (key.StartsWith(domain + "."))
                    valuesName.Add(key.Remove(0, domain.Length + 1));
            if (valuesName.Count > 0)
                return true;
            return false;
        }
    }
}
