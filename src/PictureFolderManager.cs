/*
 * A picture list displayer with an optional header label and toggle.
 */
using TMPro;

public class PictureFolderManager : PictureListDisplayer
{
    public TextMeshProUGUI label;
    public TogglePlus HeaderToggle;

    public string Label
    {
        get
        {
            // Without a label the getter returns null and the setter does nothing.
            if (label != null)
                return label.text;
            return null;
        }
        set
        {
            if (label != null)
                label.text = value;
        }
    }
}
