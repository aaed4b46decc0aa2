/*
 * Stores one separator character, given at construction, in a public field for code that reads the
 * attribute.
 */
using System;

public class DictionaryHierarchyAttribute : Attribute
{
    public char separatorValue;

    public DictionaryHierarchyAttribute(char separator)
    {
        separatorValue = separator;
    }
}
