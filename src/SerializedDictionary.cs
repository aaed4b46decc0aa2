using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A Dictionary that can be marked for serialization, so saves and inspector tables can hold one.
/// The engine does not serialize a Dictionary, so its pairs go through the keys and values lists.
/// </summary>
[Serializable]
public class SerializedDictionary<TKey, TValue> : Dictionary<TKey, TValue>, ISerializationCallbackReceiver
{
    [SerializeField] List<TKey> keys = new List<TKey>();
    [SerializeField] List<TValue> values = new List<TValue>();

    public void OnBeforeSerialize()
    {
        keys.Clear();
        values.Clear();
        foreach (KeyValuePair<TKey, TValue> pair in this)
        {
            keys.Add(pair.Key);
            values.Add(pair.Value);
        }
    }

    public void OnAfterDeserialize()
    {
        Clear();
        for (int i = 0; i < keys.Count; i++)
            this[keys[i]] = values[i];
    }
}
