/*
 * Tests scene components that the engine drives through events, timers and tweens. Each test
 * builds only the bare GameObjects it needs, steps simulated time with EngineHost, and checks
 * transforms, events, and the audio heard through the AudioManager's sources. The nested
 * TalkScreen subclass lets the tests start the teaser screen's story talk and skip button
 * directly, and BuildTalkScreen sets that screen up the way a scene would. The audio helpers match
 * clips by name, not by loaded asset.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// Components that a scene or prefab attaches and the engine calls; no script of the game calls them.
/// </summary>
public class SceneComponentsTests : GameTest
{
    /// <summary>The next-app teaser screen, with the story talk that UIController gives its screens.</summary>
    class TalkScreen : NextAppControll
    {
        /// <summary>
        /// The lines are appended to storyTalk, then played with the end behaviour and callback
        /// given.
        /// </summary>
        public void Talk(bool hideAtEnd, Action onEnd, params StoryAnimationTalk[] lines)
        {
            storyTalk.AddRange(lines);
            PlayStoryTalk(hideAtEnd, onEnd);
        }

        public void Skip(Action onSkip)
        {
            ShowSkip(onSkip);
        }
    }

    static void Near(float expected, float actual)
    {
        // Allows 0.01 either side, which absorbs float error in tweened positions and scales.
        Assert.InRange(actual, expected - 0.01f, expected + 0.01f);
    }

    static bool Playing(string clip)
    {
        // The null check keeps sources that have no clip from throwing.
        return AudioManager.Instance.GetComponents<AudioSource>().Any(s => s.isPlaying && s.clip != null && s.clip.name == clip);
    }

    static bool Played(string clip)
    {
        // Reads each source's play log, so it reports a clip that has already stopped.
        return AudioManager.Instance.GetComponents<AudioSource>().Any(s => s.m_playLog.Any(c => c.name == clip));
    }

    [Fact]
    public void ProgressorClampsThePercentAndGrowsTheBarOnItsAxis()
    {
        Progressor h = Fill<Progressor>(Node("Bar"));
        h.setProgress(50);
        // The bar tweens: at 50 % it reaches an x scale of 0.5 within 0.6 s.
        EngineHost.Run(0.6f);
        Assert.Equal(new Vector3(0.5f, 1, 1), h.progressBar.localScale);
        // 150 is clamped to a full bar and -20 to an empty one.
        h.setProgress(150);
        EngineHost.Run(0.6f);
        Near(1, h.progressBar.localScale.x);
        h.setProgress(-20);
        EngineHost.Run(0.6f);
        Near(0, h.progressBar.localScale.x);

        Progressor v = Fill<Progressor>(Node("VBar"));
        v.progressorType = Progressor.ProgressorType.Vertical;
        v.setProgress(30);
        EngineHost.Run(0.6f);
        Assert.Equal(new Vector3(1, 0.3f, 1), v.progressBar.localScale);
        // reset drops the bar's axis to 0 at once; the other axes stay at 1.
        v.reset();
        Assert.Equal(new Vector3(1, 0, 1), v.progressBar.localScale);
        // A reset right after setProgress(80) does not cancel the running tween: the bar first
        // reads 0 and then reaches 0.8.
        h.setProgress(80);
        h.reset();
        Assert.Equal(new Vector3(0, 1, 1), h.progressBar.localScale);
        EngineHost.Run(0.6f);
        Near(0.8f, h.progressBar.localScale.x);
    }

    [Fact]
    public void UITouchScaleGrowsOnPressReturnsOnReleaseAndIgnoresPressesWhileDisabled()
    {
        GameObject btn = Node("Btn");
        UITouchScale touch = btn.AddComponent<UITouchScale>();
        touch.baseScale = new Vector3(2, 2, 2);
        btn.transform.localScale = touch.baseScale;
        // One frame passes before the first press.
        EngineHost.Step();

        ExecuteEvents.Execute(btn, Pointer(Vector3.zero), ExecuteEvents.pointerDownHandler);
        EngineHost.Run(0.2f);
        // A press grows the base scale by 10 %, from 2 to 2.2, within 0.2 s.
        Assert.Equal(new Vector3(2.2f, 2.2f, 2.2f), btn.transform.localScale);
        ExecuteEvents.Execute(btn, Pointer(Vector3.zero), ExecuteEvents.pointerUpHandler);
        EngineHost.Run(0.2f);
        Assert.Equal(touch.baseScale, btn.transform.localScale);

        // A press released on the very next frame still settles back at the base scale.
        ExecuteEvents.Execute(btn, Pointer(Vector3.zero), ExecuteEvents.pointerDownHandler);
        EngineHost.Step();
        ExecuteEvents.Execute(btn, Pointer(Vector3.zero), ExecuteEvents.pointerUpHandler);
        EngineHost.Run(0.2f);
        Assert.Equal(touch.baseScale, btn.transform.localScale);

        // With the component disabled, a press leaves the scale at its base.
        touch.enabled = false;
        ExecuteEvents.Execute(btn, Pointer(Vector3.zero), ExecuteEvents.pointerDownHandler);
        EngineHost.Run(0.2f);
        Assert.Equal(touch.baseScale, btn.transform.localScale);
    }

    [Fact]
    public void SpriteFrameAnimPlaysTheLauncherFramesInOrderOncePerFrameTimeThenRaisesOnCompelete()
    {
        GameObject go = Node("Launcher");
        SpriteRenderer sr = go.AddComponent<SpriteRenderer>();
        SpriteFrameAnim anim = go.AddComponent<SpriteFrameAnim>();
        anim.Frames = new List<Sprite>();
        anim.FrameTime = 0.1f;
        int completes = 0;
        anim.OnCompelete += () => completes++;
        EngineHost.Step(0.04f);
        // Until its frames have loaded, the renderer is fully transparent.
        Assert.Equal(0f, sr.color.a);

        Assert.True(EngineHost.RunUntil(() => anim.CanPlay, 5f));
        // The frames load as textures named 1 to 49, each 100 pixels wide.
        Assert.Equal(Enumerable.Range(1, 49).Select(i => i.ToString()), anim.Frames.Select(f => f.texture.name));
        Assert.All(anim.Frames, f => Assert.Equal(100, f.texture.width));

        var shown = new List<string>();
        var steps = new List<int>();
        // The loop records each new frame name and how many 0.04 s steps it stays on screen. The
        // bound of 50 names stops it if OnCompelete never fires.
        while (completes == 0 && shown.Count <= 50)
        {
            EngineHost.Step(0.04f);
            string name = sr.sprite.texture.name;
            if (shown.Count == 0 || shown[shown.Count - 1] != name)
            {
                shown.Add(name);
                steps.Add(0);
            }
            steps[steps.Count - 1]++;
        }
        Assert.Equal(anim.Frames.Select(f => f.texture.name), shown);
        // With a FrameTime of 0.1 and steps of 0.04, a frame changes on the third step: 0.04,
        // 0.08, then 0.12 ≥ 0.1. So frames 2 to 48 each last 3 steps; the first and last frames
        // are skipped because their timing is partial.
        Assert.All(steps.Skip(1).Take(47), n => Assert.Equal(3, n));
        Assert.Equal(Color.white, sr.color);
        EngineHost.Run(0.5f, 0.04f);
        Assert.Equal(1, completes);
        Assert.False(anim.CanPlay);
        // After completing, the animation stays on frame 49 and can no longer play.
        Assert.Equal("49", sr.sprite.texture.name);
    }

    [Fact]
    public void ScrollMapMovesItsContentWithinItsBoundsAtOnceOrTweened()
    {
        GameObject canvas = Node("Canvas");
        // With the canvas scaled to 0.01, the content's world positions come out in scene units.
        canvas.transform.localScale = Vector3.one * 0.01f;
        ScrollMap map = Fill<ScrollMap>(Node("ScrollMap", canvas.transform));
        EngineHost.Step();
        Transform content = map.mapContent;

        map.moveLeft(false);
        Near(7.68f, content.position.x);
        map.moveRight(false);
        Near(-7.68f, content.position.x);
        // Page 0 sits at 7.68 and page 1 at 0. Page 3 ends at -7.68, the same place as moveRight,
        // because the content is clamped to its bounds.
        map.moveToPage(0, false);
        Near(7.68f, content.position.x);
        map.moveToPage(1, false);
        Near(0f, content.position.x);
        map.moveToPage(3, false);
        Near(-7.68f, content.position.x);

        map.moveToPage(1, false);
        // centerTarget(3) moves the content to -3. The target at -20 would need +20, which is
        // clamped to 7.68.
        map.centerTarget(3f, false);
        Near(-3f, content.position.x);
        map.centerTarget(-20f, false);
        Near(7.68f, content.position.x);

        map.moveRight(true, 1f);
        EngineHost.Run(0.5f);
        // Half-way through the 1 s tween the content is strictly inside the bounds.
        Assert.InRange(content.position.x, -7.6f, 7.6f);
        // A new tween to page 1 takes over from the running one and lands at 0 within 0.6 s.
        map.moveToPage(1, true, 0.5f);
        EngineHost.Run(0.6f);
        Near(0f, content.position.x);
    }

    [Fact]
    public void CharacterIconWalksPointByPointOrJumpsAndRaisesOnMoveEnd()
    {
        CharacterIcon icon = Node("Icon").AddComponent<CharacterIcon>();
        icon.keyPoints = new[] { new Vector3(0, 0, 0), new Vector3(1, 0, 0), new Vector3(1, 2, 0) };
        int ends = 0;
        icon.OnMoveEnd += () => ends++;
        // The true flag jumps the icon there at once.
        icon.moveToIndex(0, true);
        // Index 5 is beyond the three key points, so nothing changes and the icon does not move.
        icon.moveToIndex(5, false);
        Assert.Equal(0, icon.CurrentIndex);
        Assert.False(icon.Moving);

        icon.moveToIndex(2, false);
        // The walk passes every point in order: after 0.3 s the icon is at index 1 and still
        // moving.
        EngineHost.Run(0.3f);
        Assert.True(icon.Moving);
        Assert.Equal(1, icon.CurrentIndex);
        Assert.Equal(0, ends);
        // After 1.1 s in all it is at the last point and OnMoveEnd has fired once.
        EngineHost.Run(0.8f);
        Assert.Equal(new Vector3(1, 2, 0), icon.transform.position);
        Assert.Equal(2, icon.CurrentIndex);
        Assert.False(icon.Moving);
        Assert.Equal(1, ends);

        // A jump moves the icon at once and does not raise OnMoveEnd, so the count stays at 1.
        icon.moveToIndex(0, true);
        Assert.Equal(Vector3.zero, icon.transform.position);
        Assert.Equal(0, icon.CurrentIndex);
        Assert.Equal(1, ends);
    }

    [Fact]
    public void PhotoCardFliesUnderTheCanvasRaisesOnShowEndAndRemovesItself()
    {
        // The prefab builder adds the Image that showCard sets the numbered sprite on.
        Prefab<PhotoCard>("photoCard", c => c.gameObject.AddComponent<Image>());
        GameObject canvas = Node("Canvas");
        PhotoCard card = PhotoCard.createCard();
        bool ended = false;
        // This records whether the card still exists when OnShowEnd fires.
        card.OnShowEnd += () => ended = card != null;
        card.showCard(3, new Vector3(-4, 0, 0), new Vector3(2, 1, 0), 1f);
        // The card is placed under the scene's object named Canvas as soon as it is shown.
        Assert.Same(canvas.transform, card.transform.parent);
        EngineHost.Step();
        Assert.Equal("photoCard3", card.GetComponent<Image>().sprite.name);
        EngineHost.Run(0.5f);
        // Half-way through the 1 s flight, the card is strictly between its start and end points.
        Assert.InRange(card.transform.position.x, -3.9f, 1.9f);
        Assert.False(ended);
        EngineHost.Run(0.6f);
        // OnShowEnd fires while the card still exists; after that the card is destroyed and the
        // canvas is left with no children.
        Assert.True(ended);
        Assert.True(card == null);
        Assert.Equal(0, canvas.transform.childCount);
    }

    [Fact]
    public void PlateSlidesInAndOutAndLaysSpritesUpToItsCapacity()
    {
        // The plate starts inactive at x = -9. Its sprite is built from a 400x100 texture, and it
        // is filled before it wakes.
        GameObject go = Node("Plate", null, new Vector3(-9, 0, 0));
        go.SetActive(false);
        go.AddComponent<SpriteRenderer>().sprite = Sprite.Create(new Texture2D(400, 100), new Rect(0, 0, 400, 100), Vector2.one * 0.5f);
        Plate plate = Fill<Plate>(go);
        plate.emptySprite.gameObject.AddComponent<SpriteRenderer>();
        int shows = 0, showEnds = 0, hides = 0, placed = 0;
        plate.OnShowPlate.AddListener(() => shows++);
        plate.OnHidePlate.AddListener(() => hides++);
        plate.OnShowEnd += () => showEnds++;
        go.SetActive(true);
        EngineHost.Step();

        plate.showPlate();
        // A second showPlate while the first is running adds no show event and no second end.
        plate.showPlate();
        EngineHost.Run(0.9f);
        // The plate slides in to x = -2.62 within 0.9 s.
        Near(-2.62f, go.transform.position.x);
        Assert.True(plate.isShowEnd);
        Assert.Equal(1, shows);
        Assert.Equal(1, showEnds);

        plate.capacy = 3;
        Sprite[] sprites = { Resources.Load<Sprite>("a"), Resources.Load<Sprite>("b"), Resources.Load<Sprite>("c"), Resources.Load<Sprite>("d") };
        // The first sprite is placed without the drop effect; the second, with the effect on,
        // falls from above while rotated.
        plate.setSpriteInPlate(sprites[0], () => placed++);
        plate.showSetSpriteEffect = true;
        plate.setSpriteInPlate(sprites[1], () => placed++);
        Transform dropping = plate.spritesLayer.GetChild(1);
        EngineHost.Run(0.25f);
        Assert.True(dropping.position.y > 0.1f);
        Assert.NotEqual(0f, dropping.localEulerAngles.z);
        // After 0.25 s only the first placement has called back.
        Assert.Equal(1, placed);
        // A second drop before the first lands: each calls its own callback once.
        int thirdPlaced = 0;
        plate.setSpriteInPlate(sprites[2], () => thirdPlaced++);
        EngineHost.Run(0.6f);
        Assert.Equal(2, placed);
        Assert.Equal(1, thirdPlaced);
        plate.showSetSpriteEffect = false;
        // The fourth sprite is over the capacy of 3. It is not placed and its callback never runs.
        plate.setSpriteInPlate(sprites[3], () => placed++);
        Assert.Equal(2, placed);
        Assert.Equal(3, plate.spritesLayer.childCount);
        for (int i = 0; i < 3; i++)
        {
            Transform t = plate.spritesLayer.GetChild(i);
            Assert.Same(sprites[i], t.GetComponent<SpriteRenderer>().sprite);
            // The placed sprites lie one unit apart from x = -3.62, at y = 0 with no rotation.
            Near(-3.62f + i, t.position.x);
            Near(0f, t.position.y);
            Assert.Equal(0f, t.localEulerAngles.z);
        }

        plate.hidePlate();
        // The hide event fires at once and isShowing clears at once. The sprites remain for at
        // least 0.5 s and are gone by the end of the slide-out at x = -7.12.
        Assert.Equal(1, hides);
        Assert.False(plate.isShowing);
        EngineHost.Run(0.5f);
        Assert.Equal(3, plate.spritesLayer.childCount);
        EngineHost.Run(0.6f);
        Near(-7.12f, go.transform.position.x);
        Assert.Equal(0, plate.spritesLayer.childCount);

        // Hidden while still sliding in: the slide-in stops and never ends the show.
        plate.showPlate();
        EngineHost.Run(0.3f);
        plate.hidePlate();
        EngineHost.Run(1.1f);
        Near(-7.12f, go.transform.position.x);
        Assert.False(plate.isShowEnd);
        Assert.Equal(1, showEnds);
    }

    [Fact]
    public void BookButtonEventSwallowsTheClickThatEndsADrag()
    {
        GameObject page = Node("Page");
        BookButtonEvent book = page.AddComponent<BookButtonEvent>();
        // The CanvasGroup is present straight after AddComponent, with nothing else added.
        Assert.NotNull(page.GetComponent<CanvasGroup>());
        // The field is read by reflection under its exact name, so renaming _draged breaks this
        // test.
        FieldInfo dragged = typeof(BookButtonEvent).GetField("_draged", BindingFlags.NonPublic | BindingFlags.Instance);
        PointerEventData p = Pointer(Vector3.zero);

        // Unity's order on release after a drag: up, click, then end drag.
        ExecuteEvents.Execute(page, p, ExecuteEvents.pointerDownHandler);
        ExecuteEvents.Execute(page, p, ExecuteEvents.dragHandler);
        Assert.True((bool)dragged.GetValue(book));
        // The drag flag is still set when the click arrives, so the click can see that it ends a
        // drag.
        Assert.True(ExecuteEvents.Execute(page, p, ExecuteEvents.pointerClickHandler));
        ExecuteEvents.Execute(page, p, ExecuteEvents.endDragHandler);
        // The end of the drag clears the flag, and a plain click afterwards leaves it clear.
        Assert.False((bool)dragged.GetValue(book));
        Click(page);
        Assert.False((bool)dragged.GetValue(book));
    }

    TalkScreen BuildTalkScreen()
    {
        Canvases();
        GameObject root = Node("NextApp");
        // The root is kept inactive while the screen is filled and its skip button hidden. One
        // step then lets it start.
        root.SetActive(false);
        TalkScreen screen = Fill<TalkScreen>(root);
        screen.voices = Enumerable.Range(1, 5).Select(i => Resources.Load<AudioClip>("NextApp/v" + i)).ToArray();
        screen.btnSkip.SetActive(false);
        root.SetActive(true);
        EngineHost.Step();
        return screen;
    }

    [Fact]
    public void StoryTalkShowsEachSpeakerWithLineNameAndVoiceThenHidesAndNextClosesIt()
    {
        TalkScreen screen = BuildTalkScreen();
        Sprite evelyn = Resources.Load<Sprite>("LvStory/evelynName");
        Sprite jason = Resources.Load<Sprite>("LvStory/jasonName");
        int ends = 0;
        // Each line gives the side, the text, the voice, the name sprite and two timings. The
        // first line uses 0.5 where the second uses 0.
        screen.Talk(true, () => ends++,
            new StoryAnimationTalk(StoryAnimationTalk.Side.Left, "Shall we go?", "Lv1/evelyn2", null, evelyn, false, 0.5f, 1.5f),
            new StoryAnimationTalk(StoryAnimationTalk.Side.Right, "Sounds great!", "Lv1/jason2", null, jason, false, 0f, 1.5f));
        EngineHost.Step();
        TalkUIController talk = TalkUIController.instance;
        Assert.Same(GameObject.Find("Level/CanvasUI").transform, talk.transform.parent);
        // The talk box is placed under the UI canvas at an anchored position of (0, 215).
        Assert.Equal(new Vector2(0, 215), ((RectTransform)talk.transform).anchoredPosition);

        EngineHost.Run(0.6f);
        Assert.True(talk.leftBox.gameObject.activeSelf);
        Assert.Equal("Shall we go?", talk.leftText.text);
        // A left-side speaker's name sprite appears on rightName, and the left avatar is hidden.
        Assert.Same(evelyn, talk.rightName.GetComponent<Image>().sprite);
        Assert.False(talk.leftAvatar.gameObject.activeSelf);
        Assert.True(Playing("evelyn2"));
        Assert.True(Played("pop_up_open"));
        EngineHost.Run(0.9f);
        Assert.Equal(Vector3.one, talk.leftBox.localScale);
        Near(180, talk.rightName.anchoredPosition.x);

        // By 2.1 s the second line has replaced the first, on the right side, with its name on
        // leftName.
        EngineHost.Run(0.6f);
        Assert.False(talk.leftBox.gameObject.activeSelf);
        Assert.True(talk.rightBox.gameObject.activeSelf);
        Assert.Equal("Sounds great!", talk.rightText.text);
        Assert.Same(jason, talk.leftName.GetComponent<Image>().sprite);
        Assert.True(Playing("jason2"));
        Assert.Equal(0, ends);

        // When the talk ends with hideAtEnd, onEnd fires once, the controller is disabled, the
        // name hides, the box scales to zero and the close sound plays.
        EngineHost.Run(2f);
        Assert.Equal(1, ends);
        Assert.False(talk.enabled);
        Assert.False(talk.leftName.gameObject.activeSelf);
        Assert.Equal(Vector3.zero, talk.rightBox.localScale);
        Assert.True(Played("pop_up_close"));

        screen.Talk(false, () => ends++,
            new StoryAnimationTalk(StoryAnimationTalk.Side.Left, "Bye!", "Lv1/haley1", null, null, false, 0f, 0.5f));
        EngineHost.Run(0.7f);
        // With hideAtEnd false, the same instance is reused and re-enabled.
        Assert.Same(talk, TalkUIController.instance);
        Assert.True(talk.enabled);
        Assert.Equal("Bye!", talk.leftText.text);
        Assert.Equal(2, ends);
        int nexts = 0;
        // The handler creates a new talk box during the click.
        talk.onNext += () =>
        {
            nexts++;
            TalkUIController.Create().ShowRight("And then?", null);
        };
        // A Button is added here so that Click reaches OnClickNext.
        talk.btnNext.gameObject.AddComponent<Button>().onClick.AddListener(talk.OnClickNext);
        talk.ShowNextBtn();
        EngineHost.Run(0.6f);
        Click(talk.btnNext.gameObject);
        Assert.Equal(1, nexts);
        Assert.True(Played("button"));
        // After Next, the old box is destroyed and the one made by Create becomes the instance.
        Assert.True(talk == null);
        Assert.Equal("And then?", TalkUIController.instance.rightText.text);
    }

    [Fact]
    public void SkipStopsTheStoryTalkAndItsVoice()
    {
        TalkScreen screen = BuildTalkScreen();
        int ends = 0, skips = 0;
        screen.Skip(() => skips++);
        screen.Talk(true, () => ends++,
            new StoryAnimationTalk(StoryAnimationTalk.Side.Right, "Ouch!", "Lv1/haley1", null, null, false, 0f, 3f),
            new StoryAnimationTalk(StoryAnimationTalk.Side.Left, "Later", "Lv1/evelyn1", null, null, false, 0f, 1f));
        EngineHost.Run(0.5f);
        TalkUIController talk = TalkUIController.instance;
        Assert.Equal("Ouch!", talk.rightText.text);
        Assert.True(screen.btnSkip.activeSelf);
        Assert.True(Playing("haley1"));

        // Pressing skip calls the skip callback once, hides the button, destroys the talk box and
        // stops its voice.
        Press(screen.btnSkip);
        Assert.Equal(1, skips);
        Assert.False(screen.btnSkip.activeSelf);
        Assert.True(talk == null);
        Assert.False(Playing("haley1"));
        // Even after 4 s, onEnd never fires and no later line or voice starts.
        EngineHost.Run(4f);
        Assert.Equal(0, ends);
        Assert.True(TalkUIController.instance == null);
        Assert.False(Played("evelyn1"));
    }

    [Fact]
    public void APopViewWithNoContentGrowsItselfFromTheStartPoint()
    {
        PopView view = Node("Pop", null, new Vector3(1, 1, 0)).AddComponent<PopView>();
        int ends = 0;
        view.OnShowEnd += () => ends++;
        // With no content, the view itself starts at the start point.
        view.show(new Vector3(-2, 0, 0));
        Assert.Equal(new Vector3(-2, 0, 0), view.transform.position);
        EngineHost.Run(0.6f);
        Assert.Equal(1, ends);
        // By 0.6 s it is back at its own position and scale, and OnShowEnd has fired once.
        Assert.Equal(new Vector3(1, 1, 0), view.transform.position);
        Assert.Equal(Vector3.one, view.transform.localScale);
    }

    [Fact]
    public void ReplayButtonShownAgainPulsesOnce()
    {
        ReplayController replay = Node("Replay").AddComponent<ReplayController>();
        // The button is shown, pressed and hidden three times over.
        for (int i = 0; i < 3; i++)
        {
            replay.showReplayBtn();
            EngineHost.Run(1f);
            Press(replay.gameObject);
            Assert.False(replay.gameObject.activeSelf);
        }
        replay.showReplayBtn();
        EngineHost.Run(1f);
        // KillAll returns the number of tweens it kills. After the fourth show exactly one pulse
        // is running, so the earlier shows left no tweens behind.
        Assert.Equal(1, DG.Tweening.DOTween.KillAll());
    }
}
