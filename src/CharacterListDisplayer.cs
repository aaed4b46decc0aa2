/*
 * Extends the generic picture list so each character button also gets its three small preference
 * card sprites, with the small card container shown only when the entry's showPreferences flag is
 * true.
 */
using UnityEngine;

public class CharacterListDisplayer : PictureListDisplayerBase<CharacterSelectorButton, CharacterDisplayInfo>
{
    public override void SetPicture(int index, CharacterDisplayInfo displayInfo)
    {
        // The base call fills the shared picture data first, then the preference extras are set on
        // the same container.
        base.SetPicture(index, displayInfo);
        pictureContainers[index].container.smallCard1.sprite = displayInfo.dialoguePreferenceA;
        pictureContainers[index].container.smallCard2.sprite = displayInfo.dialoguePreferenceB;
        pictureContainers[index].container.smallCard3.sprite = displayInfo.dialoguePreferenceC;
        pictureContainers[index].container.smallCardsContainer.SetActive(displayInfo.showPreferences);
    }
}
