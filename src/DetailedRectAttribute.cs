/*
 * Marks a serialized field for a custom property drawer; it carries no data.
 */
using UnityEngine;

public class DetailedRectAttribute : PropertyAttribute
{
    public DetailedRectAttribute() { }
}
