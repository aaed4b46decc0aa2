/*
 * Tests two phone apps. The cards app lets the player choose a met character, pick three tastes,
 * then see that character's three tarot cards and their meanings. Spookypedia lists articles by
 * category, shows one article, filters lists by tag buttons and runs a tag tutorial. BootCards and
 * OpenSpookypedia build every UI object by hand inside boot callbacks and wire the persistent
 * listeners a scene would hold. They hook the apps' UnityEvents into the shared log, so each test
 * can compare which events fired and in what order.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using SaveSystem;
using Spookypedia;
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
	/// <summary>
	/// Keys of logged events in firing order; tests compare the whole list.
	/// </summary>
	readonly List<string> log = new();
	GameManager game;

	static PointerEventData Ptr => new PointerEventData(EventSystem.current);
	/// <summary>
	/// Going through IPointerClickHandler gives buttons, toggles and character slots the same click
	/// path.
	/// </summary>
	static void Click(Component c) => ((IPointerClickHandler)c).OnPointerClick(Ptr);
	static T Ui<T>(GameObject parent, string name = "UI") where T : Component => TestScene.Add<T>(parent, name);
	void Logs(UnityEvent e, string key) => e.AddListener(() => log.Add(key));
	/// <summary>
	/// A card turned 180° about z stands for a negative reaction in the prefs.
	/// </summary>
	static bool Rotated(Image card) => card.transform.localRotation == Quaternion.Euler(0, 0, 180);

	static T So<T>(string name = "") where T : ScriptableObject
	{
		T asset = ScriptableObject.CreateInstance<T>();
		asset.name = name;
		return asset;
	}

	static GameObject Go(GameObject parent, string name = "GO") => TestScene.Child(parent, name);
	/// <summary>
	/// Each call makes a distinct sprite, so the Same assertions can tell sprites apart.
	/// </summary>
	static Sprite Spr() => Sprite.Create(new Texture2D(4, 2), new Rect(0, 0, 4, 2), Vector2.zero);

	CardsAppManager app;
	CharactersManager chars;
	PoltrManager poltr;
	CardsMeaningDisplayer meaning;
	ButtonPlus flatteryCard, meaningsButton;
	readonly Dictionary<Taste, Toggle> toggles = new();
	readonly List<CharacterSelectorButton> slots = new();
	Character ann, bob;

	// prefs "humor+ flattery- ...": card type and reaction (+ upright, - turned).
	static Character Chara(string name, Taste a, Taste b, Taste c, string prefs = "humor+ humor+ humor+")
	{
		var character = So<Character>(name);
		(character.tasteA, character.tasteB, character.tasteC) = (a, b, c);
		(character.picture, character.icon) = (Spr(), Spr());
		// Split on spaces; the loop below reads the first three words.
		var words = prefs.Split(' ');
		var preferences = new[] { character.dialoguePrefrenceA, character.dialoguePrefrenceB, character.dialoguePrefrenceC };
		// For example, "flattery-" gives type flattery with reaction false; only a trailing "+"
		// gives true.
		for (int i = 0; i < 3; i++)
			(preferences[i].type, preferences[i].reaction) = (Enum.Parse<P>(words[i].TrimEnd('+', '-')), words[i].EndsWith("+"));
		return character;
	}

	/// <summary>
	/// Looks up the app's card asset for a preference type.
	/// </summary>
	TarotCard Card(P t) => app.cards[t];

	// The save holds Ann met (cards not drawn), Bob met with his cards drawn, Cid met without tastes; Dan unmet.
	void BootCards()
	{
		// Ann's right tastes are music, nature and books. Her cards are humor upright, flattery
		// turned and honesty upright.
		ann = Chara("Ann", Taste.music, Taste.nature, Taste.books, "humor+ flattery- honesty+");
		bob = Chara("Bob", Taste.sweets, Taste.sport, Taste.art, "curiosity- humor+ flattery+");
		var cid = Chara("Cid", Taste.none, Taste.music, Taste.art);
		var dan = Chara("Dan", Taste.music, Taste.sport, Taste.art);
		var state = So<SaveState>();
		state.save = new Save { scene = "Town", gate = "Gate" };
		// Each "Characters.Name" bool holds whether the cards were drawn. Dan has no variable, so
		// he counts as unmet.
		foreach (var (name, met) in new[] { ("Ann", false), ("Bob", true), ("Cid", false) })
			state.save.SetVariable("Characters." + name, met);
		game = TestScene.Boot(g =>
		{
			GameObject root = g.gameObject;
			chars = g.charactersManager = root.AddComponent<CharactersManager>();
			chars.characterList = So<CharacterList>();
			// This list order sets the order CharactersMet returns: Cid, Ann, Bob.
			chars.characterList.itemList.AddRange(new[] { cid, ann, dan, bob });
			poltr = g.poltrManager = Ui<PoltrManager>(root);
			// The Animator lets the back-button test read the "State" integer.
			poltr.animator = poltr.gameObject.AddComponent<Animator>();

			GameObject phone = Go(root);
			app = g.cardsAppManager = phone.AddComponent<CardsAppManager>();
			app.cards = So<TarotCardList>();
			foreach (P t in new[] { P.humor, P.flattery, P.honesty, P.curiosity })
			{
				// The asset name matches the string that the meaning buttons pass to DisplayCard.
				var card = So<TarotCard>(t.ToString());
				(card.dialoguePreference, card.displayName, card.description) = (t, "The " + t, t + " text");
				(card.visual, card.icon) = (Spr(), Spr());
				app.cards.itemList.Add(card);
			}
			GameObject chosing = app.characterSelection = Go(phone);
			GameObject tastes = app.tasteSelection = Go(phone);
			GameObject result = app.cardsResult = Go(phone);
			GameObject meanings = app.cardsMeaning = Go(phone);
			// The meanings page starts hidden until ShowCardsMeaning opens it.
			meanings.SetActive(false);

			var list = app.characterListDisplayer = Ui<CharacterListDisplayer>(chosing);
			// There are only three slots. The third stays hidden until a third displayable
			// character is added.
			list.pictureContainers = new CharacterListDisplayer.PictureContainer[3];
			for (int i = 0; i < 3; i++)
			{
				var slot = list.pictureContainers[i].container = Ui<CharacterSelectorButton>(list.gameObject);
				slot.targetImage = slot.gameObject.AddComponent<Image>();
				slot.gameObject.AddComponent<AspectRatioFitter>();
				GameObject small = slot.smallCardsContainer = Go(slot.gameObject);
				(slot.smallCard1, slot.smallCard2, slot.smallCard3) = (Ui<Image>(small), Ui<Image>(small), Ui<Image>(small));
				slots.Add(slot);
			}
			app.firstCharacterButton = slots[0];
			app.backButton = Ui<ButtonPlus>(phone);
			app.backButton.onClick.AddPersistentListener(app.BackButton);
			app.validateButton = Ui<ButtonPlus>(tastes);
			app.validateButton.onClick.AddPersistentListener(app.ValidateButton);
			app.portrait = Ui<Image>(tastes);
			// Art has no toggle; all of Ann's right tastes do.
			foreach (Taste t in new[] { Taste.music, Taste.nature, Taste.books, Taste.sweets, Taste.sport })
			{
				var toggle = toggles[t] = app.tasteToggles[t] = Ui<Toggle>(tastes, t.ToString());
				var hook = toggle.gameObject.AddComponent<TasteSelectionToggle>();
				(hook.cardsAppManager, hook.taste) = (app, t);
				// Each toggle reports its own taste through a TasteSelectionToggle hook.
				toggle.onValueChanged.AddPersistentListener(hook.SelectTaste);
			}
			app.firstTasteButton = toggles[Taste.music];
			(app.card1, app.card2, app.card3) = (Ui<Image>(result), Ui<Image>(result), Ui<Image>(result));
			meaningsButton = Ui<ButtonPlus>(result);
			meaningsButton.onClick.AddPersistentListener(app.ShowCardsMeaning);

			meaning = Ui<CardsMeaningDisplayer>(meanings);
			meaning.illustration = Ui<Image>(meanings);
			(meaning.nameLabel, meaning.description) = (Ui<Tmp>(meanings), Ui<Tmp>(meanings));
			meaning.firstSelectedButton = Ui<ButtonPlus>(meanings);
			// When the meanings page opens, this first button is highlighted, so humor is shown
			// first.
			meaning.firstSelectedButton.onHighlight.AddPersistentListener(() => meaning.DisplayCard("humor"));
			flatteryCard = Ui<ButtonPlus>(meanings);
			flatteryCard.onHighlight.AddPersistentListener(() => meaning.DisplayCard("flattery"));

			// In tutorial mode only Ann may be picked.
			app.tutorialCharacterName = "Ann";
			foreach (var (e, key) in new[] { (app.wrongTastesEvent, "wrongTastes"), (app.WrongCharacterEvent, "wrongChar"),
				(app.RightCharacterEvent, "rightChar"), (app.tutorialRightTastesEvent, "tutorialRight") })
				Logs(e, key);
		}, preload: state);
	}

	[Fact]
	public void ListShowsMetCharactersWithTastesAndKnownCardsShowAtOnce()
	{
		BootCards();
		// Cid counts as met, but his taste "none" keeps him off the slots. Ann and Bob fill the
		// first two slots.
		Assert.Equal(new[] { "Cid", "Ann", "Bob" }, chars.CharactersMet().Select(c => c.name));
		Assert.Equal(new[] { ann.picture, bob.picture }, slots.Take(2).Select(s => s.targetImage.sprite));
		Assert.Equal(new[] { true, true, false }, slots.Select(s => s.gameObject.activeSelf));
		// Only Bob's slot shows the small cards, because only his cards were drawn.
		Assert.Equal(new[] { false, true }, slots.Take(2).Select(s => s.smallCardsContainer.activeSelf));
		// Bob's first preference is curiosity, so its icon comes first.
		Assert.Same(Card(P.curiosity).icon, slots[1].smallCard1.sprite);

		// An unknown name is left out and the known names around it are listed.
		app.SetCharacterList(new List<string> { "Ann", "Nobody", "Bob" });
		Assert.Equal(new[] { true, true, false }, slots.Select(s => s.gameObject.activeSelf));
		// "Nobody" is ignored, and Dan takes the third slot.
		app.AddCharacter("Nobody");
		app.AddCharacter("Dan");
		Assert.Equal(new[] { ann.picture, bob.picture, chars.characterList.GetItem("Dan").picture }, slots.Select(s => s.targetImage.sprite));

		// A character whose cards are known skips taste picking. Bob's card1 is curiosity, turned
		// because of "curiosity-"; card2 is humor, upright.
		Click(slots[1]);
		Assert.Equal(M.cardResult, app.Mode);
		Assert.True(app.cardsResult.activeSelf && !app.characterSelection.activeSelf);
		Assert.Same(bob.icon, app.portrait.sprite);
		Assert.Same(Card(P.curiosity).visual, app.card1.sprite);
		Assert.True(Rotated(app.card1) && !Rotated(app.card2));
	}

	[Fact]
	public void PickingKeepsLastThreeTastesAndOnlyTheRightThreeDrawTheCards()
	{
		BootCards();
		Click(slots[0]);
		// Each pick past three drops the oldest, so music falls out and its toggle turns off.
		foreach (Taste t in new[] { Taste.music, Taste.nature, Taste.books, Taste.sweets })
			Click(toggles[t]);
		Assert.Equal(new[] { Taste.nature, Taste.books, Taste.sweets }, app.selectedTastes);
		Assert.True(!toggles[Taste.music].isOn && toggles[Taste.sweets].isOn);
		// Ann's tastes don't match, so only wrongTastes fires. The app stays on tastes and the
		// cards aren't drawn.
		Click(app.validateButton);
		Assert.Equal(new[] { "wrongTastes" }, log);
		Assert.Equal(M.tasteSelection, app.Mode);
		Assert.False(chars.CharacterCardsKnown("Ann"));

		Click(app.backButton);
		Click(slots[0]);
		// A name not in the list leaves Ann selected. Reopening her has already cleared the picked
		// tastes and toggles.
		app.SelectCharacter("Nobody");
		Assert.Same(ann, app.selectedCharacter);
		Assert.Empty(app.selectedTastes);
		Assert.DoesNotContain(toggles.Values, t => t.isOn);
		// The right three tastes in any order draw the cards. No further event is logged outside
		// the tutorial.
		foreach (Taste t in new[] { Taste.books, Taste.music, Taste.nature })
			Click(toggles[t]);
		Click(app.validateButton);
		Assert.Single(log);
		Assert.Equal(M.cardResult, app.Mode);
		// Ann's second card is flattery, turned because of "flattery-".
		Assert.True(Rotated(app.card2));
		// Drawing stores true under Ann's variable and shows her slot's small cards.
		Assert.True(GameManager.HasBool("Characters.Ann", out bool drawn) && drawn);
		Assert.True(slots[0].smallCardsContainer.activeSelf);
	}

	[Fact]
	public void MeaningsPageShowsTheHighlightedCardAndBackGoesPageByPage()
	{
		BootCards();
		Click(slots[1]);
		Click(meaningsButton);
		Assert.True(app.cardsMeaning.activeSelf && !app.cardsResult.activeSelf);
		Assert.Same(Card(P.humor).visual, meaning.illustration.sprite);
		// The label is the card's display name in upper case.
		Assert.Equal(("THE HUMOR", "humor text"), (meaning.nameLabel.text, meaning.description.text));
		// Hovering a card button highlights it and shows that card.
		flatteryCard.OnPointerEnter(Ptr);
		Assert.Equal(("THE FLATTERY", "flattery text"), (meaning.nameLabel.text, meaning.description.text));

		// Back goes one page at a time: meanings to result, result to character list, tastes to
		// list.
		Click(app.backButton);
		Assert.True(app.cardsResult.activeSelf && !app.cardsMeaning.activeSelf);
		Click(app.backButton);
		Assert.Equal(M.characterSelection, app.Mode);
		Click(slots[0]);
		Click(app.backButton);
		Assert.True(app.characterSelection.activeSelf);
		// Back from the character list returns to the phone's main page, setting its animator
		// State to 1.
		Click(app.backButton);
		Assert.Equal(PoltrManager.PoltrMode.mainPage, poltr.Mode);
		Assert.Equal(1, poltr.animator.GetInteger("State"));
	}

	[Fact]
	public void InTutorialOnlyTheTutorialCharacterCanBePicked()
	{
		BootCards();
		game.Mode = GameManager.GameMode.tutorial;
		// In tutorial mode a wrong pick fires wrongChar and stays on the list. Ann fires
		// rightChar, and the right tastes fire tutorialRight.
		Click(slots[1]);
		Assert.Equal(M.characterSelection, app.Mode);
		Click(slots[0]);
		Assert.Equal(M.tasteSelection, app.Mode);
		foreach (Taste t in new[] { Taste.books, Taste.music, Taste.nature })
			Click(toggles[t]);
		Click(app.validateButton);
		Assert.Equal(new[] { "wrongChar", "rightChar", "tutorialRight" }, log);
	}

	MainPageManager page;
	ArticleDisplayManager display;
	/// <summary>
	/// Buttons are indexed by the tag enum's integer value.
	/// </summary>
	StateButton Tag(ST t) => page.tagButtons[(int)t];

	static SpookypediaArticle Article(string name, AT type, string tagNames = "", string sub = null)
	{
		var a = So<SpookypediaArticle>(name);
		(a.type, a.hasSubCategory, a.subCategory) = (type, sub != null, sub);
		// Each flag is set when its short form appears anywhere in tagNames.
		a.tags = new SpookypediaTags { ectoplasm = tagNames.Contains("ecto"), tangible = tagNames.Contains("tang"),
			canHaunt = tagNames.Contains("haunt"), illusion = tagNames.Contains("illu") };
		return a;
	}

	static MainPageManager.Category Category(GameObject parent, int count)
	{
		// Each button gets a label text, which Shown reads back.
		var c = new MainPageManager.Category { container = Go(parent), buttons = new ButtonPlus[count] };
		for (int i = 0; i < count; i++)
		{
			c.buttons[i] = Ui<ButtonPlus>(c.container);
			c.buttons[i].label = Ui<Tmp>(c.buttons[i].gameObject);
		}
		return c;
	}

	static SpookypediaArticle.Paragraph Paragraph(string title, string content, string subTitle, string subContent) =>
		new SpookypediaArticle.Paragraph { title = title, content = content,
			subParagraphs = new[] { new SpookypediaArticle.Subparagraph { title = subTitle, content = subContent } } };

	// Builds the app closed, then opens it (its object turns active).
	void OpenSpookypedia()
	{
		// Knocker carries all four tags; only three tag slots exist to show them.
		var knocker = Article("Knocker", AT.poltergeist, "ecto tang haunt illu");
		(knocker.illustration, knocker.otherNames) = (Spr(), "Rapper");
		// The second paragraph's content is a single space. The test expects its subtitle to
		// follow on the same line, while "Intro" is followed by a newline.
		knocker.paragraphs = new[] { Paragraph("About", "Intro", "Origin", "Old"), Paragraph("Signs", " ", "Sound", "Knocks") };
		var lurker = Article("Lurker", AT.spirit);
		// With useTags off, Lurker is left out whenever a tag filter is on and shown again when
		// all filters are off.
		lurker.useTags = false;
		// The articles are listed unsorted; each category comes out sorted by name.
		var articles = new List<SpookypediaArticle>
		{
			Article("Wisp", AT.spirit, "ecto"), Article("Zeta", AT.miscellaneous), Article("Shade", AT.ghost, "tang"),
			knocker, lurker, Article("Zombie", AT.ghost), Article("Alpha", AT.miscellaneous, "", "Basics"),
			Article("Banshee", AT.spirit, "ecto tang"), Article("Ashen", AT.ghost, "ecto"), Article("Echo", AT.spirit),
		};
		game = TestScene.Boot(g =>
		{
			GameObject root = new GameObject("Spookypedia");
			// The root starts inactive, so the page's enable step runs when it turns active below.
			root.SetActive(false);
			page = root.AddComponent<MainPageManager>();
			(page.articlesList = So<SpookypediaArticlesList>()).itemList = articles;
			(page.miscellaneous, page.spirits, page.ghosts, page.poltergeists) = (Category(root, 3), Category(root, 5), Category(root, 2), Category(root, 2));
			// The setters are indexed by enum value, so their order must follow the SpookypediaTag
			// enum.
			var setters = new UnityAction<StateButton>[] { page.SetTagEctoplasm, page.SetTagTangible, page.SetCanHaunt,
				page.SetTagIllusion, page.SetTagPsychicInfluence, page.SetTagTerritorial, page.SetTagElectomagnetism };
			page.tagButtons = new StateButton[7];
			foreach (ST t in Enum.GetValues(typeof(ST)))
			{
				var b = page.tagButtons[(int)t] = Ui<StateButton>(root, t.ToString());
				// Three states per tag: 0 off, 1 requires the tag, 2 excludes it, as
				// TagButtonsFilter traces.
				b.stateCount = 3;
				b.onClick.AddPersistentListener(setters[(int)t]);
			}
			(page.tutorialTagA, page.tutorialTagB, page.tutorialTagC) = (ST.illusion, ST.territorial, ST.electomagnetism);
			Condition always = new Condition { variableType = VariableType.Bool, variableA = "true" };
			(page.tutorialConditionA, page.tutorialConditionB, page.tutorialConditionC) = (always, always, always);
			// The tutorial's expected tag is read from this savable string.
			page.tutorialTag = new SavableString("electomagnetism", "Spookypedia.Tutorial.Tag");
			foreach (var (e, key) in new[] { (page.validFirstTagTutorialEvent, "valid"), (page.invalidFirstTagTutorialEvent, "invalid"),
				(page.secondTagTutorialEvent, "second"), (page.lastTagTutorialEvent, "last") })
				Logs(e, key);

			GameObject article = Go(root);
			display = page.articleDisplayManager = article.AddComponent<ArticleDisplayManager>();
			display.illustrationContainer = Go(article);
			display.illustration = Ui<Image>(display.illustrationContainer);
			display.illustrationAspectRatioFitter = display.illustration.gameObject.AddComponent<AspectRatioFitter>();
			(display.titleText, display.typeText) = (Ui<Tmp>(article), Ui<Tmp>(article));
			display.otherNamesContainer = Go(article);
			display.otherNamesText = Ui<Tmp>(display.otherNamesContainer);
			GameObject tagRow = display.tagsContainer = Go(article);
			(display.tag1, display.tag2, display.tag3) = (Ui<Tmp>(tagRow), Ui<Tmp>(tagRow), Ui<Tmp>(tagRow));
			(display.subtitleOpenningTag, display.subtitleClosingTag) = ("<b>", "</b>");
			display.paragraphContainers = new SpookypediaParagraph[3];
			for (int i = 0; i < 3; i++)
			{
				var p = display.paragraphContainers[i] = Ui<SpookypediaParagraph>(article);
				(p.titleText, p.contentText) = (Ui<Tmp>(p.gameObject), Ui<Tmp>(p.gameObject));
			}
		});
		page.gameObject.SetActive(true);
		// Two frames let the lists fill and the first button be selected.
		EngineHost.RunFrames(2);
	}

	/// <summary>
	/// Returns the labels of the category's active buttons, in button order.
	/// </summary>
	static string[] Shown(MainPageManager.Category c) =>
		c.buttons.Where(b => b.gameObject.activeSelf).Select(b => b.label.text).ToArray();

	[Fact]
	public void OpeningFillsTheFourCategoriesInPathOrder()
	{
		OpenSpookypedia();
		Assert.Equal(new[] { "Banshee", "Echo", "Lurker", "Wisp" }, Shown(page.spirits));
		Assert.Equal(new[] { "Ashen", "Shade" }, Shown(page.ghosts));
		Assert.Equal(new[] { "Knocker" }, Shown(page.poltergeists));
		string[] misc = Shown(page.miscellaneous);
		// Alpha, the one with a subcategory, must come before Zeta.
		Assert.Equal(2, misc.Length);
		Assert.True(Array.IndexOf(misc, "Alpha") < Array.IndexOf(misc, "Zeta"));
		// The first spirit button gets the selection on opening.
		Assert.Same(page.spirits.buttons[0].gameObject, EventSystem.current.currentSelectedGameObject);
		Assert.Empty(EngineHost.Errors);
	}

	[Fact]
	public void ClickingAnArticleButtonShowsThatArticle()
	{
		OpenSpookypedia();
		Click(page.poltergeists.buttons[0]);
		Assert.True(display.illustrationContainer.activeSelf);
		Assert.Same(page.poltergeists.articles[0].illustration, display.illustration.sprite);
		// The title is upper-cased between asterisks, and the other names get a bold French
		// prefix.
		Assert.Equal("* KNOCKER *", display.titleText.text);
		Assert.True(display.otherNamesContainer.activeSelf);
		Assert.Equal(("<b>Autres appellations :</b> Rapper", "Poltergeist"), (display.otherNamesText.text, display.typeText.text));
		// Only the first three of Knocker's four tags fit; illusion is dropped.
		Assert.Equal(new[] { "Ectoplasme", "Tangible", "Can Haunt" }, new[] { display.tag1.text, display.tag2.text, display.tag3.text });
		var paragraphs = display.paragraphContainers;
		Assert.Equal(("About", "Intro\n<b>Origin</b>\nOld"), (paragraphs[0].titleText.text, paragraphs[0].contentText.text));
		Assert.Equal(("Signs", " <b>Sound</b>\nKnocks"), (paragraphs[1].titleText.text, paragraphs[1].contentText.text));
		// An unused paragraph slot is hidden and its content reset to "-".
		Assert.True(!paragraphs[2].gameObject.activeSelf && paragraphs[2].contentText.text == "-");

		Click(page.spirits.buttons[0]);
		// Banshee has no illustration, other names or paragraphs, so those parts hide. With two
		// tags, tag3 hides too.
		Assert.Equal(("* BANSHEE *", "Esprit"), (display.titleText.text, display.typeText.text));
		Assert.True(display.tag2.gameObject.activeSelf && !display.tag3.gameObject.activeSelf);
		Assert.False(display.otherNamesContainer.activeSelf || display.illustrationContainer.activeSelf || paragraphs[0].gameObject.activeSelf);
		Click(page.spirits.buttons[1]);
		// Echo has no tags, so the whole tag row hides.
		Assert.False(display.tagsContainer.activeSelf);
	}

	[Fact]
	public void TagButtonsFilterSpiritsGhostsAndPoltergeists()
	{
		OpenSpookypedia();
		// With ectoplasm required, spirits show Banshee and Wisp. Lurker hides because its useTags
		// is off.
		Click(Tag(ST.ectoplasm));
		Assert.Equal(new[] { "Banshee", "Wisp" }, Shown(page.spirits));
		Assert.Equal(new[] { "Ashen" }, Shown(page.ghosts));
		Assert.Equal(new[] { "Knocker" }, Shown(page.poltergeists));
		// Requiring tangible too leaves spirits with Banshee, which has both tags. No ghost has
		// both.
		Click(Tag(ST.tangible));
		Assert.Equal(new[] { "Banshee" }, Shown(page.spirits));
		Assert.Empty(Shown(page.ghosts));
		// Ectoplasm moves to state 2, meaning excluded. With tangible still required, only Shade
		// remains; Knocker's ectoplasm hides it.
		Click(Tag(ST.ectoplasm));
		Assert.Equal(2, Tag(ST.ectoplasm).State);
		Assert.Empty(Shown(page.spirits));
		Assert.Equal(new[] { "Shade" }, Shown(page.ghosts));
		Assert.Empty(Shown(page.poltergeists));
		// Ectoplasm goes 2→0 and tangible 1→2→0. With no filters, the full lists return. The
		// tutorial's tags were never clicked, so the log stays empty.
		foreach (ST t in new[] { ST.ectoplasm, ST.tangible, ST.tangible })
			Click(Tag(t));
		Assert.Equal(new[] { "Banshee", "Echo", "Lurker", "Wisp" }, Shown(page.spirits));
		Assert.Empty(log);
	}

	[Fact]
	public void TagTutorialRunsItsEventsAndSavesItsEnd()
	{
		OpenSpookypedia();
		// Illusion is the first tutorial tag and logs nothing. Territorial fires "second" and
		// switches to tutorial mode.
		Click(Tag(ST.illusion));
		Assert.Empty(log);
		Click(Tag(ST.territorial));
		Assert.Equal(new[] { "second" }, log);
		Assert.Equal(GameManager.GameMode.tutorial, game.Mode);

		// In tutorial mode only the saved tutorial tag's button is taken.
		Click(Tag(ST.ectoplasm));
		// The refused click leaves the button at 0 and fires the invalid event. Electomagnetism
		// then fires the valid one.
		Assert.Equal(0, Tag(ST.ectoplasm).State);
		Click(Tag(ST.electomagnetism));
		Assert.Equal(new[] { "second", "invalid", "valid" }, log);

		game.Mode = GameManager.GameMode.phoneMenu;
		// Back in the phone menu, any tag click ends the tutorial. It fires "last", enters
		// tutorial mode and saves Over as true.
		Click(Tag(ST.ectoplasm));
		Assert.Equal("last", log.Last());
		Assert.Equal(GameManager.GameMode.tutorial, game.Mode);
		Assert.True(GameManager.HasBool("Spookypedia.Tutorial.Over", out bool over) && over);
		game.Mode = GameManager.GameMode.phoneMenu;
		// After the end, clicks fire no tutorial events.
		Click(Tag(ST.tangible));
		Assert.Equal(4, log.Count);
	}
}
