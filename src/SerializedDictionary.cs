using System;
using System.Collections.Generic;

/// <summary>
/// A Dictionary that can be marked for serialization, so saves and inspector tables can hold one.
/// </summary>
[Serializable]
public class SerializedDictionary<TKey, TValue> : Dictionary<TKey, TValue>
{
}
