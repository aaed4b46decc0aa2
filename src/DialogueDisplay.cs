/*
 * Dialogue element that shows a sprite or prefab as an image or as the background, as chosen by
 * displayType; Copy shares the same sprite and prefab assets.
 */
using UnityEngine;

public class DialogueDisplay : DialogueElement
{
    public enum DisplayType
    {
        image,
        background,
    }

    public DisplayType displayType;

    public Sprite sprite;


    public GameObject prefab = null;
    public override string Label => "<size=160%>❑</size>";



    #region ICopyable

    public override DialogueElement Copy
    {
        get
        {
            var copy = CreateInstance<DialogueDisplay>();

            copy.name = this.name;
            copy.displayType = this.displayType;
            copy.prefab = this.prefab;
            copy.sprite = this.sprite;

            return copy;
        } 
    }

    #endregion
}
