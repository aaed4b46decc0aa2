/*
 * Asset describing one article: its illustration, names, type, optional subcategory, tag flags,
 * and paragraphs with nested subparagraphs. Name chooses the shown name, and Path builds the sort
 * key used by the article list and the main page.
 */
using Sirenix.OdinInspector;
using Sirenix.Utilities;
using UnityEngine;

namespace Spookypedia
{
    [CreateAssetMenu(fileName = "NewArticleList", menuName = "Spookypedia/Article")]
    public class SpookypediaArticle : ScriptableObject
    {
        /// <summary>
        /// The declared order fixes the number Path starts with: miscellaneous 0, ghost 1, spirit
        /// 2, poltergeist 3. Sorting by Path therefore puts ghosts before spirits.
        /// </summary>
        public enum Type { miscellaneous, ghost, spirit, poltergeist }

        [Space(10)]
        public Sprite illustration;
        [Space(5)]
        public bool differentDisplayName;
        public string displayName;
        [Space(7)]
        public string otherNames;
        [Space(7)]
        public Type type;
        [Space(7)]
        public bool hasSubCategory;
        public string subCategory;
        [Space(7)]
        public bool categoryHeader;
        public SpookypediaTags tags;
        public bool useTags = true;
        public Paragraph[] paragraphs;

        [System.Serializable]
        public struct Paragraph
        {
            public string title;
            [TextArea(3, 10)] public string content;
            public Subparagraph[] subParagraphs;
        }
        [System.Serializable]
        public struct Subparagraph
        {
            public string title;
            [TextArea(3, 10)] public string content;
        }

        public string Name 
        { 
            get
            {
                if (differentDisplayName) return displayName;
                return name.Nicify();
            } 
            // Null or empty turns the custom name off without clearing displayName; any other
            // value turns it on and stores it.
            set
            {
                if (value == null || value == "")
                    differentDisplayName = false;
                else
                {
                    differentDisplayName = true;
                    displayName = value;
                }
            }
        }

        /// <summary>
        /// Builds type[.subCategory].[_]Name: a ghost named "Banshee" in subcategory "Irish" gives
        /// "1.Irish.Banshee", or "1.Irish._Banshee" when it is a category header.
        /// </summary>
        public string Path
        {
            get
            {
                string path = ((int)type).ToString();
                if (hasSubCategory)
                    path += "." + subCategory;
                path += ".";
                if (categoryHeader)
                    path += "_";
                path += Name;
                return path;
            }
        }
    }
}
