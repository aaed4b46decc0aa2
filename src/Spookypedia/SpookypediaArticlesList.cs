/*
 * Article list asset whose Sort orders the items by Path, the same key MainPageManager sorts by,
 * and replaces itemList with the new sorted list.
 */
using System.Collections.Generic;
using Sirenix.OdinInspector;
using System.Linq;
using UnityEngine;

namespace Spookypedia
{
    [CreateAssetMenu(fileName = "NewArticleList", menuName = "Spookypedia/Article List")]
    public class SpookypediaArticlesList : ScriptableObjectList<SpookypediaArticle>
    {
        [HideInInspector] public bool showTagsTable;

        public override void Sort()
        {
            itemList = itemList.OrderBy(obj => obj.Path).ToList();
        }
    }
}
