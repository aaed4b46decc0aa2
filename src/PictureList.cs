/*
 * Gives a list of Pictures its own asset type and an entry in the Create menu.
 */
using UnityEngine;

[CreateAssetMenu(fileName = "NewPictureList", menuName = "Pictures/Picture List")]

public class PictureList : ScriptableObjectList<Picture>
{
    
}
