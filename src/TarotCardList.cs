/*
 * Asset list of tarot cards that sorts cards by preference type and finds a card by preference
 * type.
 */
using System.Linq;
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;

[CreateAssetMenu(fileName = "NewTarotCardList", menuName = "Tarot Cards/Tarot Card List")]
public class TarotCardList : ScriptableObjectList<TarotCard>
{
    public override void Sort()
    {
        // Orders cards by the enum value of their preference type, replacing itemList with a new
        // list.
        itemList = itemList.OrderBy(card => card.dialoguePreference).ToList();
    }

    /// <summary>
    /// Linear search returning the first card with the given type, so with duplicates the earliest
    /// wins, and null when none matches.
    /// </summary>
    public TarotCard this[Character.DialoguePrefrence.Type dialoguePreference]
    {
        get
        {
            foreach (var card in itemList)
            {
                if (card.dialoguePreference == dialoguePreference)
                {
                    return card;
                }
            }
            return null;
        }
    }

}
