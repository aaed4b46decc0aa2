/*
 * Defines picture assets: an abstract base with a name, a display name and virtual accessors, and
 * a concrete Picture that returns its serialized fields.
 */
using UnityEngine;
using Object = UnityEngine.Object;

public abstract class BasePicture : ScriptableObject, INamed
{
    public bool differentDisplayName;
    public string displayName;
    public string Name
    {
        get => name;
        set => name = value;
    }

    public string DisplayName
    {
        get
        {
            // Without the override flag, the asset name passed through Nicify is shown; with it,
            // displayName is returned as is, even when empty.
            if (!differentDisplayName)
                return name.Nicify();
            return displayName;
        }
    }

    /// <summary>
    /// These are get-only auto-properties, so a subclass that doesn't override them returns null,
    /// or normal for the picture type.
    /// </summary>
    public virtual string Folder { get; }
    public virtual Sprite GetSprite { get; }
    public virtual PictureType GetPictureType { get; }
    public virtual DialogueTree GetDialogueTree { get; }
    public virtual string StartNode { get; }

    public enum PictureType
    {
        normal,
        supernatural,
        past,
        lie,
    }
}

[CreateAssetMenu(fileName = "NewPicture", menuName = "Pictures/Picture")]
public class Picture : BasePicture
{
    [Space(10)] public PictureType pictureType;
    public string folder;
    
    [Space(25)] public Sprite sprite;
    
    public DialogueTree dialogueTree;
    public string startNode;

    public override string Folder => folder;
    public override Sprite GetSprite => sprite;

    public override PictureType GetPictureType => pictureType;

    public override DialogueTree GetDialogueTree => dialogueTree;

    public override string StartNode => startNode;
}
