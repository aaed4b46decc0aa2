/*
 * Base for dialogue node items; labels default to the nicified asset name.
 */
using UnityEngine;

public abstract class DialogueElement : ScriptableObject, ICopyable<DialogueElement>
{
    public virtual string Label => name.Nicify();

    #region ICopyable

    public abstract DialogueElement Copy { get; }

    #endregion
}
