using TMPro;
using UnityEngine;

namespace Spookypedia
{
    /// <summary>
    /// One paragraph slot of an article page: a title and its text.
    /// </summary>
    public class SpookypediaParagraph : MonoBehaviour
    {
        public TMP_Text titleText;
        public TMP_Text contentText;

        public string Title
        {
            set => titleText.text = value;
        }

        public string Content
        {
            set => contentText.text = value;
        }
    }
}
