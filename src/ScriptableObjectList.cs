using System.Collections.Generic;
using System.Linq;
using UnityEngine;

/// <summary>
/// An asset holding a list of assets that can be found by their object name.
/// </summary>
public class ScriptableObjectList<T> : ScriptableObject where T : Object
{
    public List<T> itemList = new List<T>();

    /// <summary>
    /// Orders the items by name; subclasses order by their own key.
    /// </summary>
    public virtual void Sort()
    {
        itemList = itemList.OrderBy(item => item.name).ToList();
    }

    public bool hasItem(string name, out T item)
    {
        return itemList.ContainsObjectWithName(name, out item);
    }

    /// <summary>
    /// Null when no item has that name.
    /// </summary>
    public T GetItem(string name)
    {
        hasItem(name, out T item);
        return item;
    }
}
