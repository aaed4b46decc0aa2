using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;

/// <summary>
/// Remembers what the EventSystem selected, so that a selection lost when a menu closes can be
/// given back.
/// </summary>
public class EventSystemHelper : MonoBehaviour
{
    public int storedCount = 8;
    List<GameObject> storedSelections = new List<GameObject>();

    private void Update()
    {
        if (EventSystem.current == null)
        {
            return;
        }
        GameObject selected = EventSystem.current.currentSelectedGameObject;
        if (selected && (storedSelections.Count == 0 || storedSelections[storedSelections.Count - 1] != selected))
        {
            storedSelections.Remove(selected);
            storedSelections.Add(selected);
            if (storedSelections.Count > storedCount)
            {
                storedSelections.RemoveAt(0);
            }
        }
    }

    /// <summary>
    /// Selects the latest stored object, other than the current selection, that is still active.
    /// </summary>
    public void SelectStoredSelection()
    {
        GameObject current = EventSystem.current.currentSelectedGameObject;
        for (int i = storedSelections.Count - 1; i >= 0; i--)
        {
            GameObject stored = storedSelections[i];
            if (stored && stored != current && stored.activeInHierarchy)
            {
                EventSystem.current.SetSelectedGameObject(stored);
                return;
            }
        }
    }
}
