/*
 * Tests the game's custom UI controls and layout groups on a screen-space canvas, where world x
 * and y are screen pixels. Canvas boots the game and adds a raycast canvas. Ui builds each element
 * inactive, runs its setup and then enables it, so fields are set before the component's enable
 * code. Input goes through EventSystem helpers that move the pointer, click, submit, navigate,
 * scroll and drag. Layout tests force an immediate rebuild and compare anchored positions against
 * hand-computed numbers.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Xunit;

public class ControlsAndLayoutTests
{
    static EventSystem Es => EventSystem.current;
    /// <summary>
    /// Set by Canvas so that tests can change the game mode and input type.
    /// </summary>
    static GameManager game;

    // Boots the game and adds a screen-space canvas (world x/y = screen pixels).
    static Transform Canvas()
    {
        game = TestScene.Boot();
        var go = new GameObject("Canvas", typeof(RectTransform));
        go.AddComponent<Canvas>();
        // The GraphicRaycaster lets pointer events hit the Images that Ui adds.
        go.AddComponent<GraphicRaycaster>();
        return go.transform;
    }

    static RectTransform Rt(Transform parent, float x, float y, float w, float h)
    {
        var rt = (RectTransform)new GameObject("ui", typeof(RectTransform)).transform;
        // worldPositionStays false, then the size, then the world position. The centre sits at x,
        // y under the default pivot.
        rt.SetParent(parent, false);
        rt.sizeDelta = new Vector2(w, h);
        rt.position = new Vector3(x, y, 0);
        return rt;
    }

    // A UI element with an Image, set up before it is enabled (as a loaded scene is).
    static T Ui<T>(Transform parent, float x, float y, float w = 100, float h = 50, Action<T> setup = null) where T : Component
    {
        var go = Rt(parent, x, y, w, h).gameObject;
        go.SetActive(false);
        // Every element gets an Image as its raycast target. When T is Image, that Image serves.
        if (typeof(T) != typeof(Image)) go.AddComponent<Image>();
        T c = go.AddComponent<T>();
        setup?.Invoke(c);
        go.SetActive(true);
        return c;
    }

    /// <summary>
    /// Tolerance 0.01 for float layout results.
    /// </summary>
    static void Near(float expected, float actual) => Assert.InRange(actual, expected - 0.01f, expected + 0.01f);

    [Fact]
    public void PointerHoverSelectsAndClickUsesButtonToggleAndScrollbar()
    {
        var canvas = Canvas();
        int clicks = 0, highlights = 0, deselects = 0;
        bool? toggleLit = null;
        var button = Ui<ButtonPlus>(canvas, 200, 500, setup: b =>
        {
            b.onClick.AddListener(() => clicks++);
            b.onHighlight.AddListener(() => highlights++);
            b.onDeselect.AddListener(() => deselects++);
        });
        var toggle = Ui<TogglePlus>(canvas, 200, 300, setup: t => t.onHighlight.AddListener(v => toggleLit = v));
        var bar = Ui<ScrollbarPlus>(canvas, 200, 100, setup: s => s.ignoreSelection = true);

        // Hover alone selects the button and fires onHighlight once.
        Es.MovePointer(new Vector2(200, 500));
        Assert.Same(button.gameObject, Es.currentSelectedGameObject);
        Assert.Equal(1, highlights);
        Es.Click(new Vector2(200, 500));
        Assert.Equal(1, clicks);

        // Clicking the toggle selects it, turns it on and fires the button's onDeselect. The
        // toggle's onHighlight was last called with false.
        Es.Click(new Vector2(200, 300));
        Assert.Same(toggle.gameObject, Es.currentSelectedGameObject);
        Assert.Equal(1, deselects);
        Assert.False(toggleLit);
        Assert.True(toggle.isOn);

        // A scrollbar that ignores selection leaves the toggle selected on hover. Once that is
        // switched off, the pointer has to leave and come back to select it.
        Es.MovePointer(new Vector2(200, 100));
        Assert.Same(toggle.gameObject, Es.currentSelectedGameObject);
        bar.ignoreSelection = false;
        Es.MovePointer(new Vector2(600, 600));
        Es.MovePointer(new Vector2(200, 100));
        Assert.Same(bar.gameObject, Es.currentSelectedGameObject);

        // A non-interactable button doesn't take the selection on hover.
        button.interactable = false;
        Es.MovePointer(new Vector2(200, 500));
        Assert.Same(bar.gameObject, Es.currentSelectedGameObject);
        // Disabling the selected object clears the selection.
        bar.gameObject.SetActive(false);
        Assert.Null(Es.currentSelectedGameObject);
    }

    [Fact]
    public void GamepadNavigationPicksNearestInDirectionAndSkipsIgnored()
    {
        var canvas = Canvas();
        int clicks = 0;
        var start = Ui<ButtonPlus>(canvas, 500, 800, setup: b => b.onClick.AddListener(() => clicks++));
        var ignored = Ui<ButtonPlus>(canvas, 500, 600, setup: b => b.ignoreSelection = true);
        var below = Ui<TogglePlus>(canvas, 500, 400);
        var offAngle = Ui<ButtonPlus>(canvas, 800, 600);
        var bar = Ui<ScrollbarPlus>(canvas, 800, 800, setup: s => s.ignoreSelection = true);

        // Selection is set directly, and Submit then clicks the selected button.
        Es.SetSelectedGameObject(start.gameObject);
        Es.Submit();
        Assert.Equal(1, clicks);
        // offAngle is nearer than below in plain distance but lies 59 degrees off the way down.
        Es.Move(MoveDirection.Down);
        Assert.Same(below.gameObject, Es.currentSelectedGameObject);
        Es.Submit();
        Assert.True(below.isOn);
        // Up from below skips the ignored button and lands on start.
        Es.Move(MoveDirection.Up);
        Assert.Same(start.gameObject, Es.currentSelectedGameObject);
        // Right from start passes over the ignored bar at (800, 800) and takes offAngle at (800,
        // 600).
        Es.Move(MoveDirection.Right);
        Assert.Same(offAngle.gameObject, Es.currentSelectedGameObject);

        Es.SetSelectedGameObject(start.gameObject);
        // Once no longer ignored, the nearer objects win: ignored downward, the bar to the right.
        ignored.ignoreSelection = bar.ignoreSelection = false;
        Es.Move(MoveDirection.Down);
        Assert.Same(ignored.gameObject, Es.currentSelectedGameObject);
        Es.SetSelectedGameObject(start.gameObject);
        Es.Move(MoveDirection.Right);
        Assert.Same(bar.gameObject, Es.currentSelectedGameObject);
    }

    [Fact]
    public void StateButtonCyclesOnClickAndSubmitAndFiresOnlyOnChange()
    {
        var canvas = Canvas();
        var states = new List<int>();
        int highlights = 0;
        var sb = Ui<StateButton>(canvas, 500, 500, setup: s =>
        {
            s.stateCount = 3;
            s.intStateTransition = StateButton.IntStateTransition.Animation;
            s.gameObject.AddComponent<Animator>();
            // The listener receives the button, so it logs the state after each change.
            s.onClick.AddListener(b => states.Add(b.State));
            s.onHighlight.AddListener(b => highlights++);
        });
        // One frame passes before the pointer moves.
        EngineHost.RunFrame();
        Es.MovePointer(new Vector2(500, 500));
        Assert.Equal(1, highlights);
        Es.Click(new Vector2(500, 500));
        Es.Submit();
        sb.OnPointerClick(new PointerEventData(Es));
        // Click, submit and a direct pointer click each step the state: 0→1→2→0 with three states.
        Assert.Equal(new[] { 1, 2, 0 }, states);
        sb.State = 7;
        // Setting 7 fires nothing, and setting 2 fires. SetStateWithoutEvents changes the animator
        // but not the log.
        sb.State = 2;
        sb.SetStateWithoutEvents(1);
        Assert.Equal(new[] { 1, 2, 0, 2 }, states);
        Assert.Equal(1, sb.GetComponent<Animator>().GetInteger("State"));

        var started = Ui<StateButton>(canvas, 900, 900, setup: s =>
        {
            (s.startState, s.stateCount, s.intStateTransition) = (2, 3, StateButton.IntStateTransition.Animation);
            s.gameObject.AddComponent<Animator>();
        });
        EngineHost.RunFrame();
        // startState is applied to the animator's State integer after the first frame.
        Assert.Equal(2, started.GetComponent<Animator>().GetInteger("State"));
    }

    [Fact]
    public void CustomButtonSelectsOnMovingHoverAndValidatesByMouseOrController()
    {
        var canvas = Canvas();
        var log = new List<string>();
        Ui<CustomButton>(canvas, 500, 500, setup: c =>
        {
            c.axisName = "Submit";
            c.unselectOnExit = true;
            c.selectionEvent.AddListener(() => log.Add("select"));
            c.unselectionEvent.AddListener(() => log.Add("unselect"));
            c.validationEvent.AddListener(() => log.Add("valid"));
            c.choiceEvent.AddListener(() => log.Add("choice"));
        });
        // Hovering without mouse movement doesn't select, but leaving still fires unselect because
        // unselectOnExit is set. With Mouse X at 1, hovering selects, and the mouse release
        // validates.
        Es.MovePointer(new Vector2(500, 500));
        Es.MovePointer(new Vector2(900, 900));
        Input.SetAxis("Mouse X", 1);
        Es.MovePointer(new Vector2(500, 500));
        Input.SetMouseButtonUp(0);
        EngineHost.RunFrame();
        // Leaving again fires unselect. The mouse release off the button and the Submit release
        // then add only one more valid, choice pair between them.
        Es.MovePointer(new Vector2(900, 900));
        Input.SetMouseButtonUp(0);
        EngineHost.RunFrame();
        Input.SetButtonUp("Submit");
        EngineHost.RunFrame();
        Assert.Equal(new[] { "unselect", "select", "valid", "choice", "unselect", "valid", "choice" }, log);
    }

    [Fact]
    public void PointerEventForwardsAndModalEventTriggerGatesByModeAndDevice()
    {
        var canvas = Canvas();
        var log = new List<string>();
        var pe = Ui<PointerEvent>(canvas, 200, 200, setup: p =>
        {
            p.exitEventOnDisable = true;
            p.onEnter.AddListener(d => log.Add("enter"));
            p.onExit.AddListener(d => log.Add(d == null ? "exit-null" : "exit"));
            p.onDown.AddListener(d => log.Add("down"));
            p.onUp.AddListener(d => log.Add("up"));
            p.onClick.AddListener(d => log.Add("click"));
            p.onDisable.AddListener(() => log.Add("disable"));
        });
        // A click logs enter, down, up, click, and moving away logs exit. Disabling sends a second
        // exit with null data before onDisable, as exitEventOnDisable is set.
        Es.Click(new Vector2(200, 200));
        Es.MovePointer(new Vector2(900, 900));
        pe.gameObject.SetActive(false);
        Assert.Equal(new[] { "enter", "down", "up", "click", "exit", "exit-null", "disable" }, log);

        int clicks = 0, entered = 0, quit = 0;
        Ui<ModalEventTrigger>(canvas, 600, 200, setup: m =>
        {
            m.gameMode = GameManager.GameModeMask.exploration;
            m.inputType = GameManager.InputTypeMaskEnum.mouseKeyboard;
            var entry = new EventTrigger.Entry { eventID = EventTriggerType.PointerClick };
            entry.callback.AddListener(d => clicks++);
            m.triggers.Add(entry);
            m.enterGameModeEvent.AddListener(() => entered++);
            m.quitGameModeEvent.AddListener(() => quit++);
        });
        var at = new Vector2(600, 200);
        // Of four clicks, only the two in exploration with mouse and keyboard count. Leaving
        // exploration fires quit once, and returning fires enter once. Input type changes fire
        // neither.
        Es.Click(at);
        game.Mode = GameManager.GameMode.dialogue;
        Es.Click(at);
        game.Mode = GameManager.GameMode.exploration;
        game.InputType = GameManager.InputTypeEnum.gamepad;
        Es.Click(at);
        game.InputType = GameManager.InputTypeEnum.mouseKeyboard;
        Es.Click(at);
        Assert.Equal((2, 1, 1), (clicks, entered, quit));
    }

    [Fact]
    public void LineLayoutGroupWrapsChildrenIntoLines()
    {
        // Zero height: the layout sets the panel's height itself.
        var panel = Rt(Canvas(), 960, 540, 320, 0);
        var kids = Enumerable.Range(0, 4).Select(i => Rt(panel, 0, 0, 100, 50)).ToArray();
        var line = panel.gameObject.AddComponent<LineLayoutGroup>();
        line.padding = new RectOffset(10, 10, 4, 6);
        line.horizontalSpacing = 10;
        line.verticalSpacing = 8;
        // Inner width is 320−20 = 300, so two 100-wide children fit (210) and a third wouldn't
        // (320). Centres are 10+50 = 60 and 60+110 = 170. Rows are at 4+25 = 29 and 29+50+8 = 87.
        // The height is 4+50+8+50+6 = 118.
        LayoutRebuilder.ForceRebuildLayoutImmediate(panel);
        Assert.Equal(new[] { new Vector2(60, -29), new Vector2(170, -29), new Vector2(60, -87), new Vector2(170, -87) },
            kids.Select(k => k.anchoredPosition));
        Near(118, panel.sizeDelta.y);

        line.alignment = LineLayoutGroup.Alignment.justify;
        LayoutRebuilder.ForceRebuildLayoutImmediate(panel);
        // Justify spreads each line over the 300 width. The second child's right edge meets x 310,
        // putting its centre at 260.
        Near(260, kids[1].anchoredPosition.x);
        Near(260, kids[3].anchoredPosition.x);

        line.alignment = LineLayoutGroup.Alignment.right;
        LayoutRebuilder.ForceRebuildLayoutImmediate(panel);
        // Right alignment shifts the 210-wide line to start at 310−210 = 100, so the centres are
        // 150 and 260.
        Near(150, kids[0].anchoredPosition.x);
        Near(260, kids[3].anchoredPosition.x);

        // Children pivoted at their top-left corner sit with their tops on the line tops.
        var pivoted = Rt(Canvas(), 960, 540, 300, 0);
        // The third child, taller than the first line, wraps and leaves that line's height alone.
        var sizes = new[] { new Vector2(100, 40), new Vector2(120, 50), new Vector2(90, 70), new Vector2(60, 40) };
        var corners = sizes.Select(s => Rt(pivoted, 0, 0, s.x, s.y)).ToArray();
        foreach (var k in corners) k.pivot = new Vector2(0, 1);
        var topLeft = pivoted.gameObject.AddComponent<LineLayoutGroup>();
        (topLeft.padding, topLeft.horizontalSpacing, topLeft.verticalSpacing) = (new RectOffset(10, 10, 5, 5), 10, 8);
        // Inner width is 280. 100+10+120 = 230, and adding the 90-wide child would need 330, so it
        // wraps. The second line starts at 5 + 50 (tallest of line one) + 8 = 63. Its children sit
        // at x 10 and 10+90+10 = 110.
        LayoutRebuilder.ForceRebuildLayoutImmediate(pivoted);
        Assert.Equal(new[] { new Vector2(10, -5), new Vector2(120, -5), new Vector2(10, -63), new Vector2(110, -63) },
            corners.Select(k => k.anchoredPosition));
    }

    [Fact]
    public void ColumnLayoutGroupSpreadsChildrenOverColumns()
    {
        var panel = Rt(Canvas(), 960, 540, 400, 0);
        var kids = Enumerable.Range(0, 5).Select(i => Rt(panel, 0, 0, 80, 50)).ToArray();
        var columns = panel.gameObject.AddComponent<ColumnLayoutGroup>();
        columns.horizontalSpacing = 10;
        // Children come out 100 wide, and columns are 110 apart (100 plus spacing 10). Five
        // children fill three columns top-down, two rows deep, so the panel is 100 high.
        LayoutRebuilder.ForceRebuildLayoutImmediate(panel);
        Assert.Equal(new[] { new Vector2(50, -25), new Vector2(50, -75), new Vector2(160, -25), new Vector2(160, -75), new Vector2(270, -25) },
            kids.Select(k => k.anchoredPosition));
        Assert.All(kids, k => Assert.Equal(new Vector2(100, 50), k.sizeDelta));
        Near(100, panel.sizeDelta.y);

        columns.alignment = ColumnLayoutGroup.Alignment.Center;
        LayoutRebuilder.ForceRebuildLayoutImmediate(panel);
        // Centred, the three columns take 320 of 400, so everything shifts 40: 270 becomes 310.
        Near(310, kids[4].anchoredPosition.x);

        kids[0].sizeDelta = new Vector2(100, 200);
        foreach (var k in kids.Skip(1)) k.sizeDelta = new Vector2(100, 20);
        // With the first child 200 tall, it fills a column alone and the four 20-tall ones share a
        // second. The two centred columns (210 wide) start at 95, so the second column's centre is
        // 95+110+50 = 255.
        LayoutRebuilder.ForceRebuildLayoutImmediate(panel);
        Assert.Equal(new Vector2(255, -10), kids[1].anchoredPosition);
        Near(200, panel.sizeDelta.y);
    }

    [Fact]
    public void CurvedVerticalLayoutGroupBendsTheColumn()
    {
        var panel = Rt(Canvas(), 960, 540, 200, 300);
        var kids = Enumerable.Range(0, 3).Select(i => Rt(panel, 0, 0, 50, 100)).ToArray();
        var curve = panel.gameObject.AddComponent<CurvedVerticalLayoutGroup>();
        LayoutRebuilder.ForceRebuildLayoutImmediate(panel);
        // Children stack top-down with no spacing: centres at 50, 150 and 250 below the top.
        Assert.Equal(new[] { -50f, -150f, -250f }, kids.Select(k => k.anchoredPosition.y));
        // The expected x follows width × (2t−1)² plus half the child's width, where t is the
        // centre's share of the 300 height. For t = 1/6, that is 4/9 × 200 + 25; the middle child,
        // t = 1/2, sits at 25.
        Near(4f / 9 * 200 + 25, kids[0].anchoredPosition.x);
        Near(25, kids[1].anchoredPosition.x);
        Near(4f / 9 * 200 + 25, kids[2].anchoredPosition.x);

        curve.convexSide = CurvedVerticalLayoutGroup.ConvexSide.right;
        LayoutRebuilder.ForceRebuildLayoutImmediate(panel);
        // With the right side convex, the offsets mirror to width minus them: 200−0 for the middle
        // and 200 − 4/9·200 = 5/9·200 for the ends, plus the same 25.
        Near(225, kids[1].anchoredPosition.x);
        Near(5f / 9 * 200 + 25, kids[2].anchoredPosition.x);
    }

    [Fact]
    public void ScrollToPositionScrollsByWheelArrowsAndDragSnapsAndFollowsSelection()
    {
        var canvas = Canvas();
        var buttons = new ButtonPlus[6];
        ButtonPlus next = null, prev = null;
        var scroll = Ui<ScrollToPosition>(canvas, 960, 540, 200, 500, s =>
        {
            s.visibleRange = new Vector2Int(1, 3);
            s.frontRange = new Vector2(1, 3);
            // Five keyframes from the top (normalized y 1) down by quarters. On a 500-high panel
            // centred at 540, keyframe k sits at 290 + (1 − k/4)·500.
            s.transformDatas = Enumerable.Range(0, 5).Select(k => new ScrollToPosition.TransformData
            { position = new Vector2(0.5f, 1 - k * 0.25f), rotation = Quaternion.identity }).ToArray();
            next = Ui<ButtonPlus>(canvas, 1300, 300, setup: b => b.onClick.AddListener(() => s.AddToTargetScrollTime(1)));
            prev = Ui<ButtonPlus>(canvas, 1300, 800, setup: b => b.onClick.AddListener(() => s.AddToTargetScrollTime(-1)));
            s.nextArrow = next.gameObject;
            s.previousArrow = prev.gameObject;
            s.optionContainers = Enumerable.Range(0, 6).Select(i => new ScrollToPosition.OptionContainer
            { button = buttons[i] = Ui<ButtonPlus>(s.transform, 0, 0), indicator = Ui<Image>(canvas, 0, 0, 1, 1) }).ToArray();
            // In the editor, before OnEnable has run.
            foreach (var b in buttons)
            {
                var pointer = b.gameObject.AddComponent<UIPointerToTarget_Simple>();
                (pointer.pointerZone, pointer.pointer, pointer.target) = ((RectTransform)b.transform, Rt(b.transform, 0, 0, 1, 1), canvas);
            }
            // Positions are placed in edit mode, before enable; the first button is already at
            // slot 1.
            s.InitializePositionsEditMode();
            Near(665, buttons[0].transform.position.y);
        });
        // Keyframes 1..3 are the visible slots, at y 665, 540 and 415.
        Near(665, buttons[0].transform.position.y);
        // At scroll time 0 there is nothing before, so the previous arrow is hidden.
        Assert.False(prev.gameObject.activeSelf);
        var side = new Vector2(1040, 540);

        Es.SetSelectedGameObject(buttons[0].gameObject);
        // A wheel step of −20 ends at scroll time 2. The selection follows to the button now in
        // the top slot.
        Es.Scroll(side, new Vector2(0, -20));
        EngineHost.RunFrames(120);
        Assert.Equal(2f, scroll.ScrollTime);
        Near(665, buttons[2].transform.position.y);
        Assert.Same(buttons[2].gameObject, Es.currentSelectedGameObject);

        Es.Click(next.transform.position);
        EngineHost.RunFrames(120);
        Assert.Equal(3f, scroll.ScrollTime);
        // Six options with three visible slots give times 0 to 3. At 3 the next arrow hides.
        Assert.False(next.gameObject.activeSelf);
        Es.Click(prev.transform.position);
        Es.Click(prev.transform.position);
        EngineHost.RunFrames(120);
        Assert.Equal(1f, scroll.ScrollTime);

        // A larger wheel step is clamped at 3. A 14-pixel drag upward then snaps back to whole
        // time 2.
        Es.Scroll(side, new Vector2(0, -50));
        EngineHost.RunFrames(200);
        Assert.Equal(3f, scroll.ScrollTime);
        Es.Drag(side, side - new Vector2(0, 14), 2);
        EngineHost.RunFrames(200);
        Assert.Equal(2f, scroll.ScrollTime);

        // Selecting an option scrolls just far enough to show it. Option 5 lands in the lowest
        // visible slot at 415.
        scroll.Selected = 0;
        EngineHost.RunFrames(120);
        Assert.Equal(0f, scroll.ScrollTime);
        scroll.Selected = 5;
        EngineHost.RunFrames(120);
        Assert.Equal(3f, scroll.ScrollTime);
        Near(415, buttons[5].transform.position.y);

        foreach (var b in buttons.Skip(2)) b.gameObject.SetActive(false);
        (scroll.previousArrow, scroll.nextArrow) = (null, null);
        scroll.gameObject.SetActive(false);
        scroll.gameObject.SetActive(true);
        // With two options left, the scroll resets to 0 and the first option sits halfway between
        // slots 1 and 2: (665 + 540) / 2.
        Near(602.5f, buttons[0].transform.position.y);
        Assert.Equal(0f, scroll.ScrollTime);
        Assert.Empty(EngineHost.Errors);
    }

    [Fact]
    public void PointersAimAtNamedTargetOrSpeaker()
    {
        var canvas = Canvas();
        var zone = Rt(canvas, 500, 500, 200, 200);
        var arrow = Rt(zone, 500, 500, 20, 20);
        var ptr = Ui<UIPointerToTarget>(canvas, 0, 0, setup: p => { p.pointerZone = zone; p.pointer = arrow; });
        // With no target, the arrow stays hidden.
        Assert.False(arrow.gameObject.activeSelf);
        var ghost = new GameObject("Ghost").AddComponent<PointerTarget>();
        ghost.targetName = "t8bGhost";
        ghost.transform.position = new Vector3(1500, 500, 0);
        var speaker = ScriptableObject.CreateInstance<DefineSpeaker>();
        speaker.speakerType = DefineSpeaker.SpeakerType.NameOnly;
        speaker.speakerName = "t8bGhost";

        // A NameOnly speaker is matched to the PointerTarget with that targetName. Reassigning
        // Target refreshes the arrow on the next frame.
        ptr.SetInterractableAsTarget(speaker);
        ptr.Target = ptr.Target;
        EngineHost.RunFrame();
        Assert.True(arrow.gameObject.activeSelf);
        // The arrow sits on the zone's edge toward the target: 500 + 100 to the right, pointing
        // along +x.
        Near(600, arrow.position.x);
        Near(500, arrow.position.y);
        Near(1, arrow.up.x);

        // An unknown name clears the target, and so does a Character speaker. Reassigning the null
        // target hides the arrow.
        ptr.SetInterractableAsTarget("nobody");
        Assert.Null(ptr.Target);
        ptr.SetInterractableAsTarget("t8bGhost");
        Assert.Same(ghost, ptr.Target);
        speaker.speakerType = DefineSpeaker.SpeakerType.Character;
        ptr.SetInterractableAsTarget(speaker);
        Assert.Null(ptr.Target);
        ptr.Target = ptr.Target;
        Assert.False(arrow.gameObject.activeSelf);

        var simpleArrow = Rt(zone, 500, 500, 20, 20);
        var simple = new GameObject("Simple").AddComponent<UIPointerToTarget_Simple>();
        simple.pointerZone = zone;
        simple.pointer = simpleArrow;
        simple.target = ghost.transform;
        ghost.transform.position = new Vector3(500, 100, 0);
        EngineHost.RunFrame();
        // A target straight below puts the simple arrow on the bottom edge (500 − 100), pointing
        // down.
        Near(400, simpleArrow.position.y);
        Near(-1, simpleArrow.up.y);
    }

    [Fact]
    public void ScreenSizeFitterFitsOrEnvelopesParentAtScreenAspect()
    {
        var parent = Rt(Canvas(), 960, 540, 1000, 1000);
        float aspect = Camera.main.aspect;
        var fitted = Rt(parent, 960, 540, 10, 10);
        fitted.gameObject.SetActive(false);
        var fitter = fitted.gameObject.AddComponent<ScreenSizeFitter>();
        FieldInfo mode = typeof(ScreenSizeFitter).GetField("m_AspectMode", BindingFlags.NonPublic | BindingFlags.Instance);
        // m_AspectMode is private, so reflection sets it to the enum values 3 and 4.
        mode.SetValue(fitter, Enum.ToObject(mode.FieldType, 3));
        fitted.gameObject.SetActive(true);
        // With mode 3 on a 1000×1000 parent, the width matches the parent and the height is 1000 /
        // aspect.
        Near(1000, fitted.rect.width);
        Near(1000 / aspect, fitted.rect.height);

        mode.SetValue(fitter, Enum.ToObject(mode.FieldType, 4));
        // With mode 4, after the parent becomes 800×1000, the height matches 1000 and the width is
        // 1000 × aspect. The size follows without running a frame.
        parent.sizeDelta = new Vector2(800, 1000);
        Near(1000 * aspect, fitted.rect.width);
        Near(1000, fitted.rect.height);
    }

    [Fact]
    public void TextMeshTextSetterSetsAGroupsTexts()
    {
        Canvas();
        var a = new GameObject("A").AddComponent<TextMeshPro>();
        var b = new GameObject("B").AddComponent<TextMeshPro>();
        var setter = new GameObject("Setter").AddComponent<TextMeshTextSetter>();
        setter.textSetters = new SerializedDictionary<string, TextMeshTextSetter.TextSetter>
        {
            ["title"] = new TextMeshTextSetter.TextSetter { textMeshes = new List<TextMeshPro> { a, b }, text = "Stored" }
        };
        // One key sets every mesh in its group; without a text argument, the stored text is used.
        setter.SetText("title");
        Assert.Equal(("Stored", "Stored"), (a.text, b.text));
        setter.SetText("title", "New");
        // An unknown key, with or without text, changes nothing and throws nothing.
        setter.SetText("missing", "x");
        setter.SetText("missing");
        Assert.Equal(("New", "New"), (a.text, b.text));
    }
}
