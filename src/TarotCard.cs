/*
 * Asset describing one tarot card: display name, the dialogue preference type it stands for, a
 * full picture, a small icon and a description. Name reads and writes the asset's own name, which
 * card lookups by name use.
 */
using UnityEngine;
using UnityEngine.UI;

[CreateAssetMenu(fileName = "NewTarotCard", menuName = "Tarot Cards/Tarot Card")]
public class TarotCard : ScriptableObject, INamed
{
    public string Name
    {
        get { return name; }
        set { name = value; }
    }

    public string displayName = "Card Name";
    /// <summary>
    /// Key used by TarotCardList's indexer to match cards to character preferences.
    /// </summary>
    public Character.DialoguePrefrence.Type dialoguePreference;

    public Sprite visual;
    public Sprite icon;
    [TextArea(4,10)]
    public string description;
}
