/// <summary>
/// Three dialogue kinds; Dialogue, the first, is the zero default value.
/// </summary>
public enum DialogueType
{
    Dialogue,
    SimpleDialogue,
    CenterBox
}
