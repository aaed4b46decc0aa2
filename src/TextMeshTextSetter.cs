/*
 * Holds named groups of TextMeshPro objects and writes the same text to every mesh in a group,
 * either a given string or the group's stored text; keys that are not present are ignored.
 */
using System;
using System.Collections.Generic;
using TMPro;
using UnityEngine;

public class TextMeshTextSetter : MonoBehaviour
{
    [Serializable]
    public struct TextSetter
    {
        public List<TextMeshPro> textMeshes;
        [TextArea]
        public string text;

        /// <summary>
        /// Overwrites each mesh's text and leaves the stored text field unchanged.
        /// </summary>
        public void SetText(string text)
        {
            foreach (TextMeshPro textMesh in textMeshes)
                textMesh.text = text;
        }

        public void SetText()
        {
            SetText(text);
        }
    }

    public SerializedDictionary<string, TextSetter> textSetters;

    public void SetText(string key, string text)
    {
        if (textSetters.ContainsKey(key))
        {
            textSetters[key].SetText(text);
        }
    }

    public void SetText(string key)
    {
        if (textSetters.ContainsKey(key))
        {
            textSetters[key].SetText();
        }
    }
}
