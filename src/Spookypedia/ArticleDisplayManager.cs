/*
 * Fills one article page of the UI from a SpookypediaArticle. DisplayArticle shows or hides the
 * illustration, writes the title, the other names, the type label and up to three tags, then fills
 * the fixed set of paragraph containers. The labels for types and tags come from serialized
 * fields, so the shown wording is set on the component. SelectFirstRoutine waits until the end of
 * the frame, sets the vertical scrollbar to 1 and focuses the first active entry of firstSelected.
 */
using Cysharp.Threading.Tasks;
using Sirenix.Utilities;
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace Spookypedia
{
    public class ArticleDisplayManager : MonoBehaviour
    {
        public ScrollRect scrollRect;

        public GameObject illustrationContainer;
        public Image illustration;
        public AspectRatioFitter illustrationAspectRatioFitter;

        public TMP_Text titleText;
        public GameObject otherNamesContainer;
        public TMP_Text otherNamesText;

        public TMP_Text typeText;

        public GameObject tagsContainer;
        public TMP_Text tag1;
        public TMP_Text tag2;
        public TMP_Text tag3;

        public SpookypediaParagraph[] paragraphContainers;

        public string otherNamesLabel = "<b>Autres appellations :</b>";
        public string miscellaneous = "";
        public string spirit = "Esprit";
        public string ghost = "Fantôme";
        public string poltergeist = "Poltergeist";

        public string ectoplasm = "Ectoplasme";
        public string tangible = "Tangible";
        public string canHaunt = "Can Haunt";
        public string illusion = "Illusion";
        public string psychicInfluence = "Influence Psychique";
        public string territorial = "Territorial";
        public string electomagnetism = "Effets électromagnétiques";

        /// <summary>
        /// Inserted verbatim before and after each subparagraph title by SetParagraphes.
        /// </summary>
        [TextArea] public string subtitleOpenningTag;
        [TextArea] public string subtitleClosingTag;

        /// <summary>
        /// Tried in order by SelectFirst; the first one that is active in the hierarchy gets focus,
        /// and if none is active nothing is selected.
        /// </summary>
        public Selectable[] firstSelected;

        /// <summary>
        /// Any enum value outside the four listed cases gives an empty label.
        /// </summary>
        string GetTypeName(SpookypediaArticle.Type type)
        {
            switch (type)
            {
                case SpookypediaArticle.Type.miscellaneous:
                    return miscellaneous;
                case SpookypediaArticle.Type.spirit:
                    return spirit;
                case SpookypediaArticle.Type.ghost:
                    return ghost;
                case SpookypediaArticle.Type.poltergeist:
                    return poltergeist;
                default:
                    return "";
            }
        }

        /// <summary>
        /// Collects the label of each set flag in a fixed order, from ectoplasm to electomagnetism.
        /// SetTags shows only the first three, so with ectoplasm, illusion, territorial and
        /// electomagnetism set, the last one is not shown.
        /// </summary>
        List<string> TagNames(SpookypediaTags tags)
        {
            List<string> list = new List<string>();
            if (tags.ectoplasm) list.Add(ectoplasm);
            if (tags.tangible) list.Add(tangible);
            if (tags.canHaunt) list.Add(canHaunt);
            if (tags.illusion) list.Add(illusion);
            if (tags.psychicInfluence) list.Add(psychicInfluence);
            if (tags.territorial) list.Add(territorial);
            if (tags.electomagnetism) list.Add(electomagnetism);
            return list;
        }

        /// <summary>
        /// async void, so the caller does not wait for it. Yielding to LastPostLateUpdate puts the
        /// scroll reset and the selection after that frame's late updates.
        /// </summary>
        public async void SelectFirstRoutine()
        {
            await UniTask.Yield(PlayerLoopTiming.LastPostLateUpdate);
            scrollRect.verticalScrollbar.value = 1;
            SelectFirst();
        }
        
        void SelectFirst()
        {
            foreach (Selectable selectable in firstSelected)
            {
                if (selectable.gameObject.activeInHierarchy)
                {
                    selectable.Select();
                    return;

                }
            }
        }

        /// <summary>
        /// Each part of the page is either rewritten or hidden, so no text from the previously
        /// shown article stays visible. article.paragraphs must be non-null.
        /// </summary>
        public void DisplayArticle(SpookypediaArticle article)
        {
            SetIllustration(article.illustration);
            SetHeader(article);
            SetParagraphes(article.paragraphs);
        }

        void SetIllustration(Sprite sprite)
        {
            // Uses Unity's object truth test, so a null or destroyed sprite hides the whole
            // illustration container.
            if (sprite)
            {
                illustrationContainer.SetActive(true);
                illustration.sprite = sprite;
                illustrationAspectRatioFitter.SetRatio(illustration.sprite);
            }
            else
                illustrationContainer.SetActive(false);
        }

        void SetHeader(SpookypediaArticle article)
        {
            // Name gives the display name or the asset-derived name, so the name "Banshee" shows
            // as "* BANSHEE *".
            titleText.text = "* " + article.Name.ToUpper() + " *";

            if (string.IsNullOrEmpty(article.otherNames))
                otherNamesContainer.SetActive(false);
            else
            {
                otherNamesContainer.SetActive(true);
                // The label and the names are joined by a single space.
                otherNamesText.text = otherNamesLabel + " " +article.otherNames;
            }

            typeText.text = GetTypeName(article.type);

            SetTags(article);
        }

        void SetTags(SpookypediaArticle article)
        {
            // With useTags off, the whole tag row is hidden even if some flags are set.
            if (!article.useTags)
            {
                tagsContainer.SetActive(false);
                return;
            }

            List <string> tagNames = TagNames(article.tags);
            if (tagNames.Count < 1)
                tagsContainer.SetActive(false);
            else
            {
                tagsContainer.SetActive(true);
                

                // There are three fixed text slots: one tag shows only tag1, and two tags hide
                // tag3. Tags past the third are dropped, and tag1 is never toggled on its own.
                tag1.text = tagNames[0];
                if (tagNames.Count < 2)
                {
                    tag2.gameObject.SetActive(false);
                    tag3.gameObject.SetActive(false);
                }
                else
                {
                    tag2.gameObject.SetActive(true);
                    tag2.text = tagNames[1];
                    if (tagNames.Count < 3)
                        tag3.gameObject.SetActive(false);
                    else
                    {
                        tag3.gameObject.SetActive(true);
                        tag3.text = tagNames[2];
                    }
                }
            }
        }

        /// <summary>
        /// Walks the fixed paragraphContainers rather than the article's paragraphs. Article
        /// paragraphs beyond the container count are not shown, and containers beyond the article's
        /// count are reset to "-" and hidden.
        /// </summary>
        void SetParagraphes(SpookypediaArticle.Paragraph[] paragraphs)
        {
            for (int i = 0; i < paragraphContainers.Length; i++)
            {
                if (i < paragraphs.Length)
                {
                    string content = paragraphs[i].content;
                    // For each subparagraph, appends a newline (only when the text so far is not
                    // blank), then the wrapped title, another newline and its content. Content "A"
                    // with one subparagraph ("T", "B") becomes "A\n" + open + "T" + close + "\nB".
                    // subParagraphs must be non-null.
                    foreach (SpookypediaArticle.Subparagraph subparagraph in paragraphs[i].subParagraphs)
                    {
                        if (!content.IsNullOrWhitespace())
                            content += "\n";
                        content += subtitleOpenningTag + subparagraph.title + subtitleClosingTag;
                        content += "\n";
                        content += subparagraph.content;
                    }
                    paragraphContainers[i].Title = paragraphs[i].title;
                    paragraphContainers[i].Content = content;

                    paragraphContainers[i].gameObject.SetActive(true);
                }
                else
                {
                    paragraphContainers[i].Title = "-";
                    paragraphContainers[i].Content = "-";

                    paragraphContainers[i].gameObject.SetActive(false);
                }
            }
        }
    }
}
