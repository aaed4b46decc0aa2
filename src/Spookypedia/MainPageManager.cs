/*
 * Runs the article index page. It sorts the articles by Path, gives each one a pre-placed button
 * in its category, and wires that button to show the article through ArticleDisplayManager. Tag
 * buttons edit a shared SpookypediaTagRequest, and then the spirit, ghost and poltergeist buttons
 * are shown or hidden by tag match. While GameManager reports a tutorial, only the tag button
 * named by tutorialTag is accepted. Outside the tutorial, reaching two and then three tutorial
 * tags switches the game mode to tutorial and fires the matching events, the last one also setting
 * tutorialOver.
 */
using Cysharp.Threading.Tasks;
using SaveSystem;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace Spookypedia
{
    public class MainPageManager : SavableMonobehaviour
    {
        public ScrollRect scrollRect;

        /// <summary>
        /// Pairs a fixed button array with the articles assigned to it, with articles[i] shown by
        /// buttons[i]; SetArticlesList never lets articles.Count exceed buttons.Length. articles is
        /// null until SetArticlesList runs, and every method here needs it.
        /// </summary>
        [System.Serializable]
        public class Category
        {
            public GameObject container;
            public ButtonPlus[] buttons;
            public List<SpookypediaArticle> articles { get; set; }


            /// <summary>
            /// Buttons from index articles.Count onward have no article and are turned off: 3
            /// articles on 5 buttons hide buttons 3 and 4.
            /// </summary>
            public void HideUnusedButtons()
            {
                for (int i = articles.Count; i < buttons.Length; i++)
                    buttons[i].gameObject.SetActive(false);
            }

            /// <summary>
            /// When any tag is defined, articles with useTags off are hidden outright; otherwise
            /// visibility follows MatchTags. Buttons past articles.Count are left untouched.
            /// </summary>
            public void DisplayTagMatchingArticles(SpookypediaTagRequest tagsRequest, bool hasDefinedTags)
            {
                for (int i = 0; i < articles.Count; i++)
                {
                    if(hasDefinedTags && !articles[i].useTags)
                        buttons[i].gameObject.SetActive(false);
                    else if (SpookypediaTagsUtility.MatchTags(articles[i].tags, tagsRequest))
                        buttons[i].gameObject.SetActive(true);
                    else buttons[i].gameObject.SetActive(false);
                }
            }

            public void SetButtonsActive(bool active)
            {
                for (int i = 0; i < articles.Count; i++)
                    buttons[i].gameObject.SetActive(active);
            }

            /// <summary>
            /// Scans every button in array order, including those without an article, and returns
            /// the first one whose own active flag is set. activeSelf ignores whether its parents
            /// are active.
            /// </summary>
            public bool HasActiveButton(out ButtonPlus firstActiveButton)
            {
                foreach (ButtonPlus button in buttons)
                {
                    if (button.gameObject.activeSelf)
                    {
                        firstActiveButton = button;
                        return true;
                    }
                }
                firstActiveButton = null;
                return false;
            }
        }

        public Category miscellaneous;
        public Category spirits;
        public Category ghosts;
        public Category poltergeists;
        public StateButton[] tagButtons;
        public SpookypediaArticlesList articlesList;
        public ArticleDisplayManager articleDisplayManager;

        void Start()
        {
            SetArticlesList(articlesList.itemList);
        }

        public Category GetCategoryFromType(SpookypediaArticle.Type type)
        {
            switch(type)
            {
                case SpookypediaArticle.Type.miscellaneous:
                    return miscellaneous;
                case SpookypediaArticle.Type.spirit:
                    return spirits;
                case SpookypediaArticle.Type.ghost:
                    return ghosts;
                case SpookypediaArticle.Type.poltergeist:
                    return poltergeists;
                default:
                    return null;
            }
        }

        /// <summary>
        /// Shared by all the tag setters; each SetTag* method passes one field of it by ref, so the
        /// clicked button's state is written straight into this request.
        /// </summary>
        SpookypediaTagRequest tagRequest;

        public SpookypediaTag tutorialTagA;
        public Condition tutorialConditionA;
        public SpookypediaTag tutorialTagB;
        public Condition tutorialConditionB;
        public SpookypediaTag tutorialTagC;
        public Condition tutorialConditionC;

        /// <summary>
        /// Converted to string and compared with the clicked tag button's name while the tutorial
        /// is running.
        /// </summary>
        public SaveSystem.SavableString tutorialTag;
        public SaveSystem.SavableString tutorialFirstTagName;

        /// <summary>
        /// Built from false and "Spookypedia.Tutorial.Over"; once it is true, SetTag stops calling
        /// TestForTutorialEvents.
        /// </summary>
        public SaveSystem.SavableBool tutorialOver = new SaveSystem.SavableBool(false, "Spookypedia.Tutorial.Over");

        public UnityEvent invalidFirstTagTutorialEvent;
        public UnityEvent validFirstTagTutorialEvent;

        public UnityEvent secondTagTutorialEvent;
        public UnityEvent lastTagTutorialEvent;

        /// <summary>
        /// Set the first time two tutorial tags are active and never cleared here, so the
        /// second-tag event fires at most once per component instance.
        /// </summary>
        bool secondTagFound;

        public void SetButtonsActive(bool active)
        {
            miscellaneous.SetButtonsActive(active);
            spirits.SetButtonsActive(active);
            ghosts.SetButtonsActive(active);
            poltergeists.SetButtonsActive(active);
        }

        /// <summary>
        /// During the tutorial, a click on any tag button other than the expected one is undone
        /// with SetStateWithoutEvents(0) and leaves tagStatus unchanged. Outside the tutorial,
        /// every click is applied and then checked for tutorial progress until tutorialOver is set.
        /// </summary>
        void SetTag(ref TagStatus tagStatus, StateButton stateButton)
        {
            if(GameManager.Instance.InTutorial)
            {
                if(stateButton.name == (string)tutorialTag)
                {
                    // The button's integer State is cast directly to TagStatus, so the button's
                    // state numbering must match the enum's values.
                    tagStatus = (TagStatus)stateButton.State;
                    DisplayTagMatchingArticles();
                    validFirstTagTutorialEvent.Invoke();
                }
                else
                {
                    stateButton.SetStateWithoutEvents(0);
                    invalidFirstTagTutorialEvent.Invoke();
                }
            }
            else
            {
                tagStatus = (TagStatus)stateButton.State;
                DisplayTagMatchingArticles();
                if(!tutorialOver)
                    TestForTutorialEvents();
            }
        }
        public void SetTagEctoplasm(StateButton stateButton)
        {
            SetTag(ref tagRequest.ectoplasm, stateButton);
        }
        public void SetTagTangible(StateButton stateButton)
        {
            SetTag(ref tagRequest.tangible, stateButton);
        }
        public void SetCanHaunt(StateButton stateButton)
        {
            SetTag(ref tagRequest.canHaunt, stateButton);
        }
        public void SetTagIllusion(StateButton stateButton)
        {
            SetTag(ref tagRequest.illusion, stateButton);
        }
        public void SetTagPsychicInfluence(StateButton stateButton)
        {
            SetTag(ref tagRequest.psychicInfluence, stateButton);
        }
        public void SetTagTerritorial(StateButton stateButton)
        {
            SetTag(ref tagRequest.territorial, stateButton);
        }
        public void SetTagElectomagnetism(StateButton stateButton)
        {
            SetTag(ref tagRequest.electomagnetism, stateButton);
        }

        /// <summary>
        /// Resets the request, shows every assigned button and returns the tag buttons to state 0
        /// without firing events, leaving the page unfiltered. Null entries in tagButtons are
        /// skipped.
        /// </summary>
        public void ClearTags()
        {
            tagRequest = new SpookypediaTagRequest();

            SetButtonsActive(true);

            foreach (StateButton stateButton in tagButtons)
                stateButton?.SetStateWithoutEvents(0);
        }

        /// <summary>
        /// Filters only spirits, ghosts and poltergeists; the miscellaneous buttons keep their
        /// current state. ForceUpdateCanvases applies the layout changes in the same frame.
        /// </summary>
        void DisplayTagMatchingArticles()
        {
            bool hasDefinedTags = SpookypediaTagsUtility.HasDefinedTags(tagRequest);

            spirits.DisplayTagMatchingArticles(tagRequest, hasDefinedTags);
            ghosts.DisplayTagMatchingArticles(tagRequest, hasDefinedTags);
            poltergeists.DisplayTagMatchingArticles(tagRequest, hasDefinedTags);

            Canvas.ForceUpdateCanvases();
        }

        /// <summary>
        /// Counts each of the three tutorial tags whose Condition holds and that is set to withTag
        /// in the current request, so the result ranges from 0 to 3.
        /// </summary>
        int ValidatedTutorialTags()
        {
            int validatedTags = 0;

            if (tutorialConditionA && SpookypediaTagsUtility.HasTag(tagRequest, tutorialTagA, TagStatus.withTag))
                validatedTags++;
            if (tutorialConditionB && SpookypediaTagsUtility.HasTag(tagRequest, tutorialTagB, TagStatus.withTag))
                validatedTags++;
            if (tutorialConditionC && SpookypediaTagsUtility.HasTag(tagRequest, tutorialTagC, TagStatus.withTag))
                validatedTags++;

            return validatedTags;
        }

        /// <summary>
        /// Works in two stages. Until secondTagFound is set, only a count of exactly 2 advances.
        /// After that, a count of exactly 3 sets tutorialOver and fires the last event. A count of
        /// 3 reached while secondTagFound is still false fires nothing.
        /// </summary>
        void TestForTutorialEvents()
        {
            int validTagsCount = ValidatedTutorialTags();
            if(!secondTagFound)
            {
                if(validTagsCount == 2)
                {
                    secondTagFound = true;
                    GameManager.Instance.Mode = GameManager.GameMode.tutorial;
                    secondTagTutorialEvent.Invoke();
                }
            }
            else if (validTagsCount == 3)
            {
                tutorialOver.Value = true;
                GameManager.Instance.Mode = GameManager.GameMode.tutorial;
                lastTagTutorialEvent.Invoke();
            }
        }

        /// <summary>
        /// Set by each article button's click listener so that focus can return to the last opened
        /// article.
        /// </summary>
        public ButtonPlus lastButton { get; set; }

        /// <summary>
        /// Selection runs only after a yield to the end of the frame, and not at all while the
        /// tutorial is running.
        /// </summary>
        async void OnEnable()
        {
            await UniTask.Yield(PlayerLoopTiming.LastPostLateUpdate);
            if (!GameManager.Instance.InTutorial)
            {
                SelectButton();
            }
        }

        /// <summary>
        /// Priority order: the last clicked article button, then the first active button of
        /// spirits, ghosts, poltergeists and miscellaneous, and finally the first tag button.
        /// </summary>
        public void SelectButton()
        {
            if (lastButton)
                lastButton.Select();

            else if (spirits.HasActiveButton(out ButtonPlus firstActiveButton))
                firstActiveButton.Select();

            else if (ghosts.HasActiveButton(out firstActiveButton))
                firstActiveButton.Select();

            else if (poltergeists.HasActiveButton(out firstActiveButton))
                firstActiveButton.Select();

            else if (miscellaneous.HasActiveButton(out firstActiveButton))
                firstActiveButton.Select();

            else
                tagButtons[0].Select();
        }

        /// <summary>
        /// Must run before any other Category method, since it creates each articles list. Sorting
        /// by Path groups articles by the numeric type first, then by subcategory and name.
        /// </summary>
        public void SetArticlesList(List<SpookypediaArticle> spookypediaArticles)
        {
            spookypediaArticles = spookypediaArticles.OrderBy(obj => obj.Path).ToList();

            miscellaneous.articles = new List<SpookypediaArticle>();
            spirits.articles = new List<SpookypediaArticle>();
            ghosts.articles = new List<SpookypediaArticle>();
            poltergeists.articles = new List<SpookypediaArticle>();


            int previousPathCount = 0;
            HorizontalLayoutGroup previousButtonWithGroup = null;

            for (int i = 0; i < spookypediaArticles.Count; i++)
            {
                SpookypediaArticle article = spookypediaArticles[i];

                Category category = GetCategoryFromType(article.type);

                // Articles beyond a category's button count are not shown.
                if (category.articles.Count < category.buttons.Length)
                {
                    ButtonPlus button = category.buttons[category.articles.Count];
                    button.label.text = article.Name;
                    button.gameObject.SetActive(true);
                    // button and article are locals declared inside this iteration, so each
                    // listener captures its own pair.
                    button.onClick.AddListener(() => { lastButton = button; articleDisplayManager.DisplayArticle(article); });

                    category.articles.Add(article);

                    if(category == miscellaneous)
                    {
                        // Indent depth comes from the Path: "0.Sub.Name" splits into 3 parts and
                        // gives 1, while "0.Name" gives 0. A header counts one less, so
                        // "0.Sub._Name" gives 0.
                        int pathCount = article.Path.Split('.').Length - 2;
                        if (article.categoryHeader)
                            pathCount--;

                        // Indentation goes on the button's parent layout group at 50 units per
                        // level, so depth 1 gives a left padding of 50.
                        HorizontalLayoutGroup group = button.transform.parent.GetComponent<HorizontalLayoutGroup>();
                        if (group)
                            group.padding.left = pathCount * 50;

                        // Gives the previous row 25 units of top padding when this row is deeper
                        // and is at least the third miscellaneous article; otherwise it resets
                        // that padding to 0. Depths 0, 0, 1 give the second row a top padding of
                        // 25.
                        if (previousButtonWithGroup)
                        {
                            if (category.articles.Count > 2 && previousButtonWithGroup && pathCount > previousPathCount)
                                previousButtonWithGroup.padding.top = 25;
                            else
                                previousButtonWithGroup.padding.top = 0;
                        }

                        previousButtonWithGroup = group;
                        previousPathCount = pathCount;
                    }
                }
            }

            miscellaneous.HideUnusedButtons();

            spirits.HideUnusedButtons();
            ghosts.HideUnusedButtons();
            poltergeists.HideUnusedButtons();

            // Ends with ClearTags, so the page starts unfiltered with every assigned button shown.
            ClearTags();
        }

    }
}
