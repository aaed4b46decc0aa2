// Stand-in for TextMeshPro's text components (not the real library): text, visible count, font
// settings, and textInfo counted from the text with rich-text tags left out. Nothing is drawn.
using System.Text.RegularExpressions;
using UnityEngine.UI;

namespace TMPro
{
    public abstract class TMP_Text : Graphic
    {
        static readonly Regex richTextTag = new Regex(@"<(/?[A-Za-z#][^<>]*|/)>");

        string m_text = "";
        TMP_TextInfo m_textInfo;

        public string text
        {
            get => m_text;
            set { m_text = value ?? ""; m_textInfo = null; }
        }

        public int maxVisibleCharacters = 99999;
        public TMP_FontAsset font;
        public float fontSize = 36f;
        public TMP_StyleSheet styleSheet;

        public TMP_TextInfo textInfo => m_textInfo ??= new TMP_TextInfo(richTextTag.Replace(m_text, ""));
    }

    public class TMP_TextInfo
    {
        public int characterCount;
        public TMP_CharacterInfo[] characterInfo;

        public TMP_TextInfo(string visibleText)
        {
            characterCount = visibleText.Length;
            characterInfo = new TMP_CharacterInfo[characterCount];
            for (int i = 0; i < characterCount; i++)
                characterInfo[i].character = visibleText[i];
        }
    }

    public struct TMP_CharacterInfo
    {
        public char character;
    }

    public class TextMeshProUGUI : TMP_Text
    {
    }

    public class TextMeshPro : TMP_Text
    {
    }
}
