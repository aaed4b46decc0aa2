/*
 * Shows one tarot card's picture, upper-cased display name and description, looked up by card name
 * in the card app's tarot list, and focuses a first button whenever the panel is enabled.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class CardsMeaningDisplayer : MonoBehaviour
{
    public Image illustration;
    public TMP_Text nameLabel;
    public TMP_Text description;
    public ButtonPlus firstSelectedButton;

    /// <summary>
    /// An unknown name leaves the previous card on screen.
    /// </summary>
    public void DisplayCard(string name)
    {
        TarotCard card;
        if (GameManager.Instance.cardsAppManager.cards.itemList.ContainsName(name, out card))
        {
            illustration.sprite = card.visual;
            nameLabel.text = card.displayName.ToUpper();
            description.text = card.description;
        }
    }

    /// <summary>
    /// Besides selecting the button, invokes its onHighlight listeners at once, so they run without
    /// waiting for pointer or navigation input.
    /// </summary>
    private void OnEnable()
    {
        firstSelectedButton.Select();
        firstSelectedButton.onHighlight.Invoke();
    }


}
