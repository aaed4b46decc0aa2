using System;
using System.Collections.Generic;
using System.Linq;
using SaveSystem;
using Spookypedia;
using TMPro;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Xunit;
using Taste = Character.Taste;
using P = Character.DialoguePrefrence.Type;
using M = CardsAppManager.ModeEnum;
using AT = Spookypedia.SpookypediaArticle.Type;
using ST = Spookypedia.SpookypediaTag;
using Tmp = TMPro.TextMeshProUGUI;

public class CardsAndSpookypediaTests
{
    readonly List<string> log = new List<string>();
    GameManager game;

    static PointerEventData Ptr => new PointerEventData(EventSystem.current);
    static void Click(Component c) => ((IPointerClickHandler)c).OnPointerClick(Ptr);
    static T Ui<Taste>(GameObject parent, string name) where T : Component => TestScene.Add<Taste>(parent, name);
    void Logs(UnityEvent e, string key) => e.AddListener(() => log.Add(key));

    static Sprite Spr(string name)
    {
        Sprite s = Sprite.Create(new Texture2D(4, 2), new Rect(0, 0, 4, 2), Vector2.zero);
        s.name = name;
        return s;
    }

    #region Cards
    CardsAppManager app;
    CharactersManager chars;
    PoltrManager poltr;
    CardsMeaningDisplayer meaning;
    ButtonPlus flatteryCard, meaningsButton;
    readonly Dictionary<Taste, Toggle> toggles = new Dictionary<Taste, Toggle>();
    readonly List<CharacterSelectorButton> slots = new List<CharacterSelectorButton>();
    Character ann, bob;

    // prefs: "humor+ flattery-": a type and its reaction (+ upright, - turned).
    static Character Chara(string name, Taste a, Taste b, Taste c, string prefs)
    {
        var ch = ScriptableObject.CreateInstance<Character>();
        ch.name = name;
        (ch.tasteA, ch.tasteB, ch.tasteC) = (a, b, c);
        ch.picture = Spr(name + "Picture");
        ch.icon = Spr(name + "Icon");
        var p = prefs.Split(' ');
        var dp = new[] { ch.dialoguePrefrenceA, ch.dialoguePrefrenceB, ch.dialoguePrefrenceC };
        for (int i = 0; i < 3; i++)
        {
            dp[i].type = Enum.Parse<P>(p[i].TrimEnd('+', '-'));
            dp[i].reaction = p[i].EndsWith("+");
        }
        return ch;
    }

    TarotCard Card(P t) => app.cards[t];

    void BootCards()
    {
        ann = Chara("Ann", Taste.music, Taste.nature, Taste.books, "humor+ flattery- honesty+");
        bob = Chara("Bob", Taste.sweets, Taste.sport, Taste.art, "curiosity- humor+ flattery+");
        var cid = Chara("Cid", Taste.none, Taste.music, Taste.art, "humor+ humor+ humor+");
        var dan = Chara("Dan", Taste.music, Taste.sport, Taste.art, "humor+ humor+ humor+");
        var state = ScriptableObject.CreateInstance<SaveState>();
        state.save = new Save { scene = "Town", gate = "Gate" };
        state.save.SetVariable("Characters.Ann", false);
        state.save.SetVariable("Characters.Bob", true);
        state.save.SetVariable("Characters.Cid", false);
        game = TestScene.Boot(g =>
        {
            GameObject root = g.gameObject;
            chars = g.charactersManager = root.AddComponent<CharactersManager>();
            chars.characterList = ScriptableObject.CreateInstance<CharacterList>();
            chars.characterList.itemList.AddRange(new[] { cid, ann, dan, bob });
            poltr = g.poltrManager = Ui<PoltrManager>(root, "Poltr");
            poltr.animator = poltr.gameObject.AddComponent<Animator>();

            GameObject phone = TestScene.Child(root, "Cards");
            app = g.cardsAppManager = phone.AddComponent<CardsAppManager>();
            app.cards = ScriptableObject.CreateInstance<TarotCardList>();
            foreach (P t in new[] { P.humor, P.flattery, P.honesty, P.curiosity })
            {
                var card = ScriptableObject.CreateInstance<TarotCard>();
                (card.name, card.dialoguePreference, card.displayName, card.description) = (t.ToString(), t, "The " + t, t + " text");
                (card.visual, card.icon) = (Spr(t + "Visual"), Spr(t + "Icon"));
                app.cards.itemList.Add(card);
            }
            app.characterSelection = TestScene.Child(phone, "CharacterPage");
            app.tasteSelection = TestScene.Child(phone, "TastePage");
            app.cardsResult = TestScene.Child(phone, "ResultPage");
            app.cardsMeaning = TestScene.Child(phone, "MeaningPage");
            app.cardsMeaning.SetActive(false);

            app.characterListDisplayer = Ui<CharacterListDisplayer>(app.characterSelection, "List");
            app.characterListDisplayer.pictureContainers = new CharacterListDisplayer.PictureContainer[3];
            for (int i = 0; i < 3; i++)
            {
                var slot = Ui<CharacterSelectorButton>(app.characterListDisplayer.gameObject, "Slot" + i);
                slot.targetImage = slot.gameObject.AddComponent<Image>();
                slot.gameObject.AddComponent<AspectRatioFitter>();
                slot.smallCardsContainer = TestScene.Child(slot.gameObject, "SmallCards");
                slot.smallCard1 = Ui<Image>(slot.smallCardsContainer, "1");
                slot.smallCard2 = Ui<Image>(slot.smallCardsContainer, "2");
                slot.smallCard3 = Ui<Image>(slot.smallCardsContainer, "3");
                app.characterListDisplayer.pictureContainers[i].container = slot;
                slots.Add(slot);
            }
            app.firstCharacterButton = slots[0];
            app.backButton = Ui<ButtonPlus>(phone, "Back");
            app.backButton.onClick.AddPersistentListener(app.BackButton);
            app.validateButton = Ui<ButtonPlus>(app.tasteSelection, "Validate");
            app.validateButton.onClick.AddPersistentListener(app.ValidateButton);
            app.portrait = Ui<Image>(app.tasteSelection, "Portrait");
            foreach (Taste t in new[] { Taste.music, Taste.nature, Taste.books, Taste.sweets, Taste.sport })
            {
                var toggle = toggles[t] = app.tasteToggles[t] = Ui<Toggle>(app.tasteSelection, t.ToString());
                var hook = toggle.gameObject.AddComponent<TasteSelectionToggle>();
                (hook.cardsAppManager, hook.taste) = (app, t);
                toggle.onValueChanged.AddPersistentListener(hook.SelectTaste);
            }
            app.firstTasteButton = toggles[Taste.music];
            app.card1 = Ui<Image>(app.cardsResult, "Card1");
            app.card2 = Ui<Image>(app.cardsResult, "Card2");
            app.card3 = Ui<Image>(app.cardsResult, "Card3");
            meaningsButton = Ui<ButtonPlus>(app.cardsResult, "Meanings");
            meaningsButton.onClick.AddPersistentListener(app.ShowCardsMeaning);

            meaning = Ui<CardsMeaningDisplayer>(app.cardsMeaning, "Meaning");
            meaning.illustration = Ui<Image>(app.cardsMeaning, "Illustration");
            meaning.nameLabel = Ui<Tmp>(app.cardsMeaning, "Name");
            meaning.description = Ui<Tmp>(app.cardsMeaning, "Description");
            meaning.firstSelectedButton = Ui<ButtonPlus>(app.cardsMeaning, "HumorCard");
            meaning.firstSelectedButton.onHighlight.AddPersistentListener(() => meaning.DisplayCard("humor"));
            flatteryCard = Ui<ButtonPlus>(app.cardsMeaning, "FlatteryCard");
            flatteryCard.onHighlight.AddPersistentListener(() => meaning.DisplayCard("flattery"));

            app.tutorialCharacterName = "Ann";
            Logs(app.wrongTastesEvent, "wrongTastes");
            Logs(app.WrongCharacterEvent, "wrongCharacter");
            Logs(app.RightCharacterEvent, "rightCharacter");
            Logs(app.TutorialQuitTasteEvent, "quitTaste");
            Logs(app.tutorialRightTastesEvent, "tutorialRight");
        }, preload: state);
    }

    [Fact]
    public void ListShowsMetCharactersWithTastesAndKnownCardsShowAtOnce()
    {
        BootCards();
        Assert.Equal(GameManager.GameMode.exploration, game.Mode);
        Assert.Equal(new[] { "Ann", "Bob" }, chars.CharactersMetWithTastesAndPreferencesNames());
        Assert.Same(ann.picture, slots[0].targetImage.sprite);
        Assert.Same(bob.picture, slots[1].targetImage.sprite);
        Assert.False(slots[2].gameObject.activeSelf);
        Assert.False(slots[0].smallCardsContainer.activeSelf);
        Assert.True(slots[1].smallCardsContainer.activeSelf);
        Assert.Same(Card(P.curiosity).icon, slots[1].smallCard1.sprite);

        Click(slots[1]);
        Assert.Equal(M.cardResult, app.Mode);
        Assert.True(app.cardsResult.activeSelf);
        Assert.False(app.characterSelection.activeSelf || app.tasteSelection.activeSelf);
        Assert.Same(bob.icon, app.portrait.sprite);
        Assert.Same(Card(P.curiosity).visual, app.card1.sprite);
        Assert.Same(Card(P.flattery).visual, app.card3.sprite);
        Assert.True(app.card1.transform.localRotation == Quaternion.Euler(0, 0, 180));
        Assert.True(app.card2.transform.localRotation == Quaternion.identity);
    }

    [Fact]
    public void PickingKeepsLastThreeTastesAndOnlyTheRightThreeDrawTheCards()
    {
        BootCards();
        Click(slots[0]);
        Assert.Equal(M.tasteSelection, app.Mode);
        Assert.True(app.tasteSelection.activeSelf);
        foreach (Taste t in new[] { Taste.music, Taste.nature, Taste.books, Taste.sweets })
            Click(toggles[t]);
        Assert.Equal(new[] { Taste.nature, Taste.books, Taste.sweets }, app.selectedTastes);
        Assert.False(toggles[Taste.music].isOn);
        Assert.True(toggles[Taste.sweets].isOn);

        Click(app.validateButton);
        Assert.Equal(new[] { "wrongTastes" }, log);
        Assert.Equal(M.tasteSelection, app.Mode);
        Assert.False(chars.CharacterCardsKnown("Ann"));

        Click(app.backButton);
        Click(slots[0]);
        Assert.Empty(app.selectedTastes);
        Assert.DoesNotContain(toggles.Values, t => t.isOn);
        foreach (Taste t in new[] { Taste.books, Taste.music, Taste.nature })
            Click(toggles[t]);
        Click(app.validateButton);
        Assert.Single(log);
        Assert.Equal(M.cardResult, app.Mode);
        Assert.Same(Card(P.humor).visual, app.card1.sprite);
        Assert.True(app.card2.transform.localRotation == Quaternion.Euler(0, 0, 180));
        Assert.True(GameManager.HasBool("Characters.Ann", out bool drawn) && drawn);
        Assert.True(slots[0].smallCardsContainer.activeSelf);
        Click(app.backButton);
        Click(slots[0]);
        Assert.Equal(M.cardResult, app.Mode);
    }

    [Fact]
    public void MeaningsPageShowsTheHighlightedCardAndBackGoesPageByPage()
    {
        BootCards();
        Click(slots[1]);
        Click(meaningsButton);
        Assert.Equal(M.cardsMeaning, app.Mode);
        Assert.True(app.cardsMeaning.activeSelf && !app.cardsResult.activeSelf);
        Assert.Same(Card(P.humor).visual, meaning.illustration.sprite);
        Assert.Equal("THE HUMOR", meaning.nameLabel.text);
        Assert.Equal("humor text", meaning.description.text);
        flatteryCard.OnPointerEnter(Ptr);
        Assert.Equal("THE FLATTERY", meaning.nameLabel.text);
        meaning.DisplayCard("nothing");
        Assert.Equal("flattery text", meaning.description.text);

        Click(app.backButton);
        Assert.Equal(M.cardResult, app.Mode);
        Assert.True(app.cardsResult.activeSelf && !app.cardsMeaning.activeSelf);
        Click(app.backButton);
        Assert.Equal(M.characterSelection, app.Mode);
        Click(slots[0]);
        Click(app.backButton);
        Assert.Equal(M.characterSelection, app.Mode);
        Assert.True(app.characterSelection.activeSelf);
        Click(app.backButton);
        Assert.Equal(PoltrManager.PoltrMode.mainPage, poltr.Mode);
        Assert.Equal(1, poltr.animator.GetInteger("State"));
    }

    [Fact]
    public void InTutorialOnlyTheTutorialCharacterCanBePicked()
    {
        BootCards();
        game.Mode = GameManager.GameMode.tutorial;
        Click(slots[1]);
        Assert.Equal(M.characterSelection, app.Mode);
        Click(slots[0]);
        Assert.Equal(M.tasteSelection, app.Mode);
        Click(app.backButton);
        Assert.Equal(M.tasteSelection, app.Mode);
        foreach (Taste t in new[] { Taste.books, Taste.music, Taste.nature })
            Click(toggles[t]);
        Click(app.validateButton);
        Assert.Equal(new[] { "wrongCharacter", "rightCharacter", "quitTaste", "tutorialRight" }, log);
    }

    [Fact]
    public void MetMeansSavedBoolAndUnknownNamesOrCardsGiveNothing()
    {
        BootCards();
        Assert.Equal(new[] { "Cid", "Ann", "Bob" }, chars.CharactersMet().Select(c => c.name));
        Assert.False(chars.CharacterMetWithTastesAndPreferences("Cid"));
        Assert.False(chars.CharacterMetWithTastesAndPreferences("Dan"));
        Assert.False(chars.CharacterMetWithTastesAndPreferences("Nobody"));
        Assert.False(chars.CharacterCardsKnown("Ann") || chars.CharacterCardsKnown("Dan"));
        GameManager.SetVariable("Characters.Dan", false);
        Assert.True(chars.CharacterMetWithTastesAndPreferences("Dan"));
        Assert.Null(app.CharacterChoice("Nobody"));
        Assert.Null(app.cards[P.mystery]);
        app.cards.itemList.Reverse();
        app.cards.Sort();
        Assert.Equal(new[] { "humor", "flattery", "honesty", "curiosity" }, app.cards.itemList.Select(c => c.name));
    }
    #endregion

    #region Spookypedia
    MainPageManager page;
    ArticleDisplayManager display;
    readonly Dictionary<SpookypediaTag, StateButton> tags = new Dictionary<SpookypediaTag, StateButton>();

    static SpookypediaArticle Article(string name, SpookypediaArticle.Type type, string tagNames = "", string sub = null, bool header = false)
    {
        var a = ScriptableObject.CreateInstance<SpookypediaArticle>();
        (a.name, a.type, a.hasSubCategory, a.subCategory, a.categoryHeader) = (name, type, sub != null, sub, header);
        a.tags = new SpookypediaTags
        {
            ectoplasm = tagNames.Contains("ecto"), tangible = tagNames.Contains("tang"),
            canHaunt = tagNames.Contains("haunt"), illusion = tagNames.Contains("illu"),
        };
        return a;
    }

    static MainPageManager.Category Category(GameObject parent, string name, int count, bool rows = false)
    {
        var c = new MainPageManager.Category { container = TestScene.Child(parent, name), buttons = new ButtonPlus[count] };
        for (int i = 0; i < count; i++)
        {
            GameObject holder = rows ? Ui<HorizontalLayoutGroup>(c.container, "Row").gameObject : c.container;
            c.buttons[i] = Ui<ButtonPlus>(holder, name + i);
            c.buttons[i].label = Ui<Tmp>(c.buttons[i].gameObject, "Label");
        }
        return c;
    }

    static Condition True() => new Condition { variableType = VariableType.Bool, variableA = "true" };

    void OpenSpookypedia()
    {
        var knocker = Article("Knocker", ATaste.poltergeist, "ecto tang haunt illu");
        knocker.illustration = Spr("KnockerArt");
        knocker.otherNames = "Rapper";
        knocker.paragraphs = new[]
        {
            new SpookypediaArticle.Paragraph { title = "About", content = "Intro", subParagraphs = new[] { new SpookypediaArticle.Subparagraph { title = "Origin", content = "Old" } } },
            new SpookypediaArticle.Paragraph { title = "Signs", content = " ", subParagraphs = new[] { new SpookypediaArticle.Subparagraph { title = "Sound", content = "Knocks" } } },
        };
        var lurker = Article("Lurker", ATaste.spirit);
        lurker.useTags = false;
        var articles = new List<SpookypediaArticle>
        {
            Article("Wisp", ATaste.spirit, "ecto"), Article("Zeta", ATaste.miscellaneous),
            Article("Shade", ATaste.ghost, "tang"), knocker, lurker,
            Article("Zombie", ATaste.ghost), Article("Alpha", ATaste.miscellaneous, "", "Basics"),
            Article("Banshee", ATaste.spirit, "ecto tang"), Article("Ashen", ATaste.ghost, "ecto"),
            Article("Echo", ATaste.spirit), Article("Rules", ATaste.miscellaneous, "", "Basics", true),
        };
        game = TestScene.Boot(g =>
        {
            GameObject root = new GameObject("Spookypedia");
            root.SetActive(false);
            page = root.AddComponent<MainPageManager>();
            page.articlesList = ScriptableObject.CreateInstance<SpookypediaArticlesList>();
            page.articlesList.itemList = articles;
            page.miscellaneous = Category(root, "Misc", 4, true);
            page.spirits = Category(root, "Spirits", 5);
            page.ghosts = Category(root, "Ghosts", 2);
            page.poltergeists = Category(root, "Poltergeists", 2);
            var setters = new UnityAction<StateButton>[] { page.SetTagEctoplasm, page.SetTagTangible, page.SetCanHaunt,
                page.SetTagIllusion, page.SetTagPsychicInfluence, page.SetTagTerritorial, page.SetTagElectomagnetism };
            page.tagButtons = new StateButton[7];
            foreach (SpookypediaTag t in Enum.GetValues(typeof(SpookypediaTag)))
            {
                var b = tags[t] = page.tagButtons[(int)t] = Ui<StateButton>(root, t.ToString());
                b.stateCount = 3;
                b.onClick.AddPersistentListener(setters[(int)t]);
            }
            (page.tutorialTagA, page.tutorialTagB, page.tutorialTagC) = (STaste.illusion, STaste.territorial, STaste.electomagnetism);
            (page.tutorialConditionA, page.tutorialConditionB, page.tutorialConditionC) = (True(), True(), True());
            page.tutorialTag = new SavableString("electomagnetism", "Spookypedia.Tutorial.Tag");
            page.validFirstTagTutorialEvent.AddListener(() => log.Add("valid"));
            page.invalidFirstTagTutorialEvent.AddListener(() => log.Add("invalid"));
            page.secondTagTutorialEvent.AddListener(() => log.Add("second"));
            page.lastTagTutorialEvent.AddListener(() => log.Add("last"));

            GameObject article = TestScene.Child(root, "Article");
            display = page.articleDisplayManager = article.AddComponent<ArticleDisplayManager>();
            display.illustrationContainer = TestScene.Child(article, "IllustrationBox");
            display.illustration = Ui<Image>(display.illustrationContainer, "Illustration");
            display.illustrationAspectRatioFitter = display.illustration.gameObject.AddComponent<AspectRatioFitter>();
            display.titleText = Ui<Tmp>(article, "Title");
            display.otherNamesContainer = TestScene.Child(article, "OtherNames");
            display.otherNamesText = Ui<Tmp>(display.otherNamesContainer, "Text");
            display.typeText = Ui<Tmp>(article, "Type");
            display.tagsContainer = TestScene.Child(article, "Tags");
            display.tag1 = Ui<Tmp>(display.tagsContainer, "Tag1");
            display.tag2 = Ui<Tmp>(display.tagsContainer, "Tag2");
            display.tag3 = Ui<Tmp>(display.tagsContainer, "Tag3");
            (display.subtitleOpenningTag, display.subtitleClosingTag) = ("<b>", "</b>");
            display.paragraphContainers = new SpookypediaParagraph[3];
            for (int i = 0; i < 3; i++)
            {
                var p = display.paragraphContainers[i] = Ui<SpookypediaParagraph>(article, "Paragraph" + i);
                p.titleText = Ui<Tmp>(p.gameObject, "Title");
                p.contentText = Ui<Tmp>(p.gameObject, "Content");
            }
        });
        page.gameObject.SetActive(true);
        EngineHost.RunFrames(2);
    }

    static string[] Shown(MainPageManager.Category c) =>
        c.buttons.Where(b => b.gameObject.activeSelf).Select(b => b.label.text).ToArray();

    [Fact]
    public void OpeningFillsTheFourCategoriesInPathOrder()
    {
        OpenSpookypedia();
        Assert.Equal(new[] { "Banshee", "Echo", "Lurker", "Wisp" }, Shown(page.spirits));
        Assert.False(page.spirits.buttons[4].gameObject.activeSelf);
        Assert.Equal(new[] { "Ashen", "Shade" }, Shown(page.ghosts));
        Assert.Equal(new[] { "Knocker" }, Shown(page.poltergeists));
        Assert.Equal(3, Shown(page.miscellaneous).Length);
        int Indent(string label) => page.miscellaneous.buttons.First(b => b.label.text == label)
            .transform.parent.GetComponent<HorizontalLayoutGroup>().padding.left;
        Assert.Equal(new[] { 0, 50, 0 }, new[] { Indent("Rules"), Indent("Alpha"), Indent("Zeta") });
        Assert.True(Array.IndexOf(Shown(page.miscellaneous), "Alpha") < Array.IndexOf(Shown(page.miscellaneous), "Zeta"));
        Assert.Same(page.spirits.buttons[0].gameObject, EventSystem.current.currentSelectedGameObject);
        Assert.Empty(EngineHost.Errors);
    }

    [Fact]
    public void ClickingAnArticleButtonShowsThatArticle()
    {
        OpenSpookypedia();
        Click(page.poltergeists.buttons[0]);
        Assert.Same(page.poltergeists.buttons[0], page.lastButton);
        Assert.True(display.illustrationContainer.activeSelf);
        Assert.Equal("KnockerArt", display.illustration.sprite.name);
        Assert.Equal(2, display.illustrationAspectRatioFitter.aspectRatio);
        Assert.Equal("* KNOCKER *", display.titleText.text);
        Assert.True(display.otherNamesContainer.activeSelf);
        Assert.Equal("<b>Autres appellations :</b> Rapper", display.otherNamesText.text);
        Assert.Equal("Poltergeist", display.typeText.text);
        Assert.Equal(new[] { "Ectoplasme", "Tangible", "Can Haunt" }, new[] { display.tag1.text, display.tag2.text, display.tag3.text });
        Assert.True(display.tag3.gameObject.activeSelf);
        var p = display.paragraphContainers;
        Assert.Equal(("About", "Intro\n<b>Origin</b>\nOld"), (p[0].titleText.text, p[0].contentText.text));
        Assert.Equal(("Signs", " <b>Sound</b>\nKnocks"), (p[1].titleText.text, p[1].contentText.text));
        Assert.False(p[2].gameObject.activeSelf);
        Assert.Equal("-", p[2].contentText.text);

        // Fewer tags, no other names, no illustration, no paragraphs: those parts hide.
        Click(page.spirits.buttons[0]);
        Assert.Equal("* BANSHEE *", display.titleText.text);
        Assert.Equal("Esprit", display.typeText.text);
        Assert.True(display.tag2.gameObject.activeSelf && !display.tag3.gameObject.activeSelf);
        Assert.False(display.otherNamesContainer.activeSelf || display.illustrationContainer.activeSelf || p[0].gameObject.activeSelf);
        Click(page.spirits.buttons[1]);
        Assert.False(display.tagsContainer.activeSelf);
        Click(page.spirits.buttons[2]);
        Assert.False(display.tagsContainer.activeSelf);
    }

    [Fact]
    public void TagButtonsFilterSpiritsGhostsAndPoltergeists()
    {
        OpenSpookypedia();
        Click(tags[STaste.ectoplasm]);
        Assert.Equal(1, tags[STaste.ectoplasm].State);
        Assert.Equal(new[] { "Banshee", "Wisp" }, Shown(page.spirits));
        Assert.Equal(new[] { "Ashen" }, Shown(page.ghosts));
        Assert.Equal(new[] { "Knocker" }, Shown(page.poltergeists));
        Assert.Equal(3, Shown(page.miscellaneous).Length);
        Click(tags[STaste.tangible]);
        Assert.Equal(new[] { "Banshee" }, Shown(page.spirits));
        Assert.Empty(Shown(page.ghosts));
        Click(tags[STaste.ectoplasm]);
        Assert.Equal(2, tags[STaste.ectoplasm].State);
        Assert.Empty(Shown(page.spirits));
        Assert.Equal(new[] { "Shade" }, Shown(page.ghosts));
        Assert.Empty(Shown(page.poltergeists));
        Click(tags[STaste.ectoplasm]);
        Click(tags[STaste.tangible]);
        Click(tags[STaste.tangible]);
        Assert.Equal(0, tags[STaste.tangible].State);
        Assert.Equal(new[] { "Banshee", "Echo", "Lurker", "Wisp" }, Shown(page.spirits));
        Assert.Equal(new[] { "Ashen", "Shade" }, Shown(page.ghosts));
        Assert.Empty(log);
    }

    [Fact]
    public void TagTutorialRunsItsEventsAndSavesItsEnd()
    {
        OpenSpookypedia();
        Assert.True(GameManager.HasBool("Spookypedia.Tutorial.Over", out bool over) && !over);
        Click(tags[STaste.illusion]);
        Assert.Empty(log);
        Click(tags[STaste.territorial]);
        Assert.Equal(new[] { "second" }, log);
        Assert.Equal(GameManager.GameMode.tutorial, game.Mode);

        Click(tags[STaste.ectoplasm]);
        Assert.Equal(0, tags[STaste.ectoplasm].State);
        Click(tags[STaste.electomagnetism]);
        Assert.Equal(new[] { "second", "invalid", "valid" }, log);

        game.Mode = GameManager.GameMode.phoneMenu;
        Click(tags[STaste.ectoplasm]);
        Assert.Equal("last", log.Last());
        Assert.Equal(GameManager.GameMode.tutorial, game.Mode);
        Assert.True(GameManager.HasBool("Spookypedia.Tutorial.Over", out over) && over);
        game.Mode = GameManager.GameMode.phoneMenu;
        Click(tags[STaste.tangible]);
        Assert.Equal(4, log.Count);
    }
    #endregion
}
