/*
 * Selectable button carrying the small card images a character list entry fills.
 */
using UnityEngine.UI;
using UnityEngine;

public class CharacterSelectorButton : ButtonPlus
{
    public GameObject smallCardsContainer;
    public Image smallCard1;
    public Image smallCard2;
    public Image smallCard3;
}
