using TMPro;
using UnityEngine;

/// <summary>
/// A character asset: its dialogue portrait, its pictures in the phone, the three tastes and three
/// dialogue preferences the cards app guesses, and an optional text appearance for its lines.
/// The asset name is the character's name (in the save and in the lists).
/// </summary>
[CreateAssetMenu(fileName = "NewCharacter", menuName = "Pictures/Character")]
public class Character : BasePicture
{
    /// <summary>
    /// none means the taste is not set; such a character is left out of the cards app.
    /// </summary>
    public enum Taste
    {
        none,
        music,
        nature,
        books,
        sweets,
        sport,
        art,
        animals,
        fashion,
        technology,
        cooking,
        travel,
        games
    }

    /// <summary>
    /// How a character takes one kind of dialogue: type is the tarot card (TarotCard.dialoguePreference),
    /// reaction true is a good reaction (card upright), false a bad one (card upside down).
    /// </summary>
    [System.Serializable]
    public class DialoguePrefrence
    {
        /// <summary>
        /// none means the preference is not set; TarotCardList has no card for it.
        /// </summary>
        public enum Type
        {
            none,
            humor,
            flattery,
            honesty,
            curiosity,
            empathy,
            authority,
            mystery
        }

        public Type type;
        public bool reaction = true;
    }

    /// <summary>
    /// A value that is used only when enabled; otherwise the default applies.
    /// </summary>
    [System.Serializable]
    public class Optional<T>
    {
        public bool enabled;
        public T value;
    }

    [Space(10)] public GameObject visual;
    public Sprite icon;
    public Sprite picture;

    public DialogueTree dialogueTree;
    public string startNode;

    [Space(10)] public Taste tasteA;
    public Taste tasteB;
    public Taste tasteC;

    [Space(10)] public DialoguePrefrence dialoguePrefrenceA = new DialoguePrefrence();
    public DialoguePrefrence dialoguePrefrenceB = new DialoguePrefrence();
    public DialoguePrefrence dialoguePrefrenceC = new DialoguePrefrence();

    [Space(10)] public Optional<TMP_FontAsset> customFont = new Optional<TMP_FontAsset>();
    public Optional<float> customFontSize = new Optional<float>();
    public Optional<TMP_StyleSheet> customStyleSheet = new Optional<TMP_StyleSheet>();

    public bool HasTastesAndPreferences =>
        tasteA != Taste.none && tasteB != Taste.none && tasteC != Taste.none
        && dialoguePrefrenceA.type != DialoguePrefrence.Type.none
        && dialoguePrefrenceB.type != DialoguePrefrence.Type.none
        && dialoguePrefrenceC.type != DialoguePrefrence.Type.none;

    public override string Folder => "Characters";
    public override Sprite GetSprite => picture;
    public override DialogueTree GetDialogueTree => dialogueTree;
    public override string StartNode => startNode;
}
