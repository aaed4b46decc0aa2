/*
 * Forwards a taste toggle's on or off state to the card app together with this toggle's taste.
 */
using UnityEngine;

public class TasteSelectionToggle : MonoBehaviour
{
    public CardsAppManager cardsAppManager;
    public Character.Taste taste;
    public void SelectTaste(bool value)
    {
        cardsAppManager.SelectTaste(taste, value);
    }

}
