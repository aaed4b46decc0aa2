/*
 * Puts a Picture's sprite on a button and sizes it to the sprite's proportions.
 */
using UnityEngine;
using UnityEngine.UI;

public class PictureButton : CustomButton
{
    public Image display;
    public AspectRatioFitter aspectRatioFitter;
    public string pictureName;

    public void SetPicture(Picture picture)
    {
        if (display != null && aspectRatioFitter != null)
        {
            pictureName = picture.name;
            display.sprite = picture.sprite;
            // texelSize is (1/width, 1/height), so y/x gives width/height: a 200x100 texture gives
            // 0.01/0.005 = 2.
            aspectRatioFitter.aspectRatio =
                picture.sprite.texture.texelSize.y / picture.sprite.texture.texelSize.x;
        }
        else
            Debug.LogError("All objects required for picture setting aren't set.");
    }
}
