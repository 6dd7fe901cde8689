/*
 * Plays level 3 through BathRoomController and its five tools on a scene built by hand. StartLevel
 * makes the object tree, wires each tool to its targets and runs the intro, and every test calls
 * it first because the fields below are set nowhere else. Tool use is sent as drag events through
 * ExecuteEvents, with one EngineHost.Step after each press, move or release. Results are read back
 * from the check-list ticks, the Animator's trigger log, the AudioSources' play logs, the spots'
 * alpha and the count of live FingerTips hints.
 */
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// Level 3, the bath room: the scene as it would hold the controller, the patient and the five
/// tools, played through the game's own classes.
/// </summary>
public class BathRoomTests : GameTest
{
    BathRoomController c;
    Animator anim;
    Transform checkList;
    Bone2D.Slot tearL, tearR, dirt1, dirt2, eyeL, eyeR;
    Transform hair;
    RenderTexturePainter foam, mask;
    Sprite towelIcon, towelUse;

    // Builds the scene, starts level 3 from the save a finished level 2 leaves, and runs the book
    // and the character's slide until the tools are out.
    void StartLevel()
    {
        GameData.Instance.setMaxAvailableId(4);
        GameData.Instance.CurrentLevelId = 3;
        Node("TopCanvas");
        GameObject root = Node("Level");
        // The root stays inactive until every field below is wired, and is only switched on at the
        // end, so under Unity's rules no Awake or OnEnable runs on it before then.
        root.SetActive(false);
        Node("CanvasUI", root.transform);

        GameObject character = Node("character", root.transform);
        UIEffect effect = character.AddComponent<UIEffect>();
        // The character starts 10 units to the left and slides in: StartLevel expects x at -10
        // after one second and at 0 once the intro is over.
        effect.autoShow = false;
        effect.appearDirection = UIEffect.AppearDirection.Left;
        effect.appearOffset = 10;
        GameObject npcGo = Node("npc", character.transform);
        BathRoomNPC npc = npcGo.AddComponent<BathRoomNPC>();
        anim = npcGo.AddComponent<Animator>();
        // Spot centres lie at least 0.5 apart and each box is 0.4 wide, so no two spot colliders
        // overlap.
        tearL = Spot("tear_l", npcGo, -0.5f, 0.5f);
        tearR = Spot("tear_r", npcGo, 0.5f, 0.5f);
        eyeL = Spot("eye_left", npcGo, -0.5f, 1f);
        eyeR = Spot("eye_right", npcGo, 0.5f, 1f);
        dirt1 = Spot("dirt1", npcGo, -0.5f, -0.5f);
        dirt2 = Spot("dirt2", npcGo, 0.5f, -0.5f);
        hair = Node("hair", npcGo.transform, new Vector3(0, 2, 0)).transform;
        hair.gameObject.AddComponent<BoxCollider2D>();
        // Both fields are private on BathRoomNPC and are written by reflection; a misspelt or
        // renamed field makes GetField return null and SetValue throw.
        Set(npc, "m_animator", anim);
        Set(npc, "tears", new[] { tearL, tearR });
        foam = Canvas("faceFoam", npcGo);
        mask = Canvas("faceMask", npcGo);

        GameObject plate = Node("ToolsPlate", root.transform, new Vector3(-4, 0, 0));
        GameObject buttons = Node("buttons", root.transform);
        checkList = Node("checkList", buttons.transform).transform;
        string[] names = { "paper", "hairHand", "eyeWash", "cottonBall", "faceClean" };
        var tools = new List<GameObject>();
        // Tool i sits in slot i at y = 3 - 1.5i on the plate (3, 1.5, 0, -1.5, -3) and gets a
        // check-list entry of the same name holding a hidden tick.
        for (int i = 0; i < names.Length; i++)
        {
            tools.Add(Node(names[i], Node("slot" + i, plate.transform, new Vector3(0, 3 - 1.5f * i, 0)).transform));
            Node("tick", Node(names[i], checkList).transform).SetActive(false);
        }

        c = Fill<BathRoomController>(root);
        c.characterEffect = effect;
        c.npc = npc;
        c.toolsPlate = plate.AddComponent<ToolsPlate>();
        c.publicBtnListController = Fill<PublicBtnListController>(buttons);
        c.publicBtnListController.checkList = checkList;
        // Both drops start fully transparent, so an alpha of 1 in the eye-wash checks can only
        // come from a wash.
        c.leftEyeDrop.color = new Color(1, 1, 1, 0);
        c.rightEyeDrop.color = new Color(1, 1, 1, 0);
        c.paperTool = Cleaner(tools[0], tearL, tearR);
        c.hairHandTool = tools[1].AddComponent<CollisionEnterTool>();
        c.hairHandTool.colliders = new Collider2D[] { hair.GetComponent<Collider2D>() };
        c.eyeWashTool = tools[2].AddComponent<BathRoomEyeWash>();
        c.eyeWashTool.colliders = new[] { eyeL.GetComponent<Collider2D>(), eyeR.GetComponent<Collider2D>() };
        c.cottonBallTool = Cleaner(tools[3], dirt1, dirt2);
        tools[4].AddComponent<Image>().sprite = Resources.Load<Sprite>("Lv3/foam_icon");
        c.faceCleanTools = tools[4].AddComponent<FaceCleanTool>();
        c.faceCleanTools.tool_used_sprite = Resources.Load<Sprite>("Lv3/foam_use");
        // Keeping these references lets the towel-stage checks compare the Image's sprite by
        // identity.
        c.faceCleanTools.towelIcon = towelIcon = Resources.Load<Sprite>("Lv3/towel_icon");
        c.faceCleanTools.towelUse = towelUse = Resources.Load<Sprite>("Lv3/towel_use");
        c.faceCleanTools.foamPainter = foam;
        c.faceCleanTools.painterCanvas = new List<RenderTexturePainter> { mask };
        root.SetActive(true);

        // After one second the book is up and the character still at its offset; twelve more
        // seconds close the book and end the slide, with the plate still at -4.
        EngineHost.Run(1f);
        Assert.True(c.book.activeSelf);
        Assert.Equal(-10f, character.transform.position.x, 3);
        EngineHost.Run(12f);
        Assert.False(c.book.activeSelf);
        Assert.Equal(0f, character.transform.position.x, 3);
        Assert.Equal(-4f, plate.transform.position.x, 3);
    }

    static Bone2D.Slot Spot(string name, GameObject parent, float x, float y)
    {
        GameObject go = Node(name, parent.transform, new Vector3(x, y, 0));
        go.AddComponent<BoxCollider2D>().size = new Vector2(0.4f, 0.4f);
        go.AddComponent<SpriteRenderer>();
        return go.AddComponent<Bone2D.Slot>();
    }

    static RenderTexturePainter Canvas(string name, GameObject parent)
    {
        GameObject go = Node(name, parent.transform);
        go.AddComponent<BoxCollider2D>();
        go.AddComponent<PaintCompleteChecker>();
        return go.AddComponent<RenderTexturePainter>();
    }

    /// <summary>
    /// With rubCount 4 each rub takes a quarter off a spot's alpha: one rub leaves 0.75, three
    /// leave 0.25 and four leave 0, as the rub test checks.
    /// </summary>
    static BathRoomCleanFace Cleaner(GameObject go, params Bone2D.Slot[] spots)
    {
        BathRoomCleanFace tool = go.AddComponent<BathRoomCleanFace>();
        tool.rubCount = 4;
        tool.colliders = spots.Select(s => s.GetComponent<Collider2D>()).ToArray();
        return tool;
    }

    static void Set(object o, string field, object value)
    {
        o.GetType().GetField(field, BindingFlags.NonPublic | BindingFlags.Instance).SetValue(o, value);
    }

    // A press on the tool and one drag move (and frame) to each point, held.
    static void Hold(BaseTool tool, params Vector3[] points)
    {
        // The press is sent at the tool's own position, and one frame runs before any move.
        ExecuteEvents.Execute(tool.gameObject, Pointer(tool.transform.position), ExecuteEvents.beginDragHandler);
        EngineHost.Step();
        Release(tool, points, false);
    }

    // Further drag moves of a held tool, then (unless told not to) the release.
    static void Release(BaseTool tool, Vector3[] points, bool release = true)
    {
        foreach (Vector3 p in points)
        {
            ExecuteEvents.Execute(tool.gameObject, Pointer(p), ExecuteEvents.dragHandler);
            EngineHost.Step();
        }
        if (release)
        {
            ExecuteEvents.Execute(tool.gameObject, Pointer(tool.transform.position), ExecuteEvents.endDragHandler);
            EngineHost.Step();
        }
    }

    static void Stroke(BaseTool tool, params Vector3[] points)
    {
        Hold(tool, points);
        Release(tool, new Vector3[0]);
    }

    /// <summary>
    /// Every move lands on the spot, and the rub test shows each move counts as one rub.
    /// </summary>
    static void Rub(BaseTool tool, Bone2D.Slot spot, int times)
    {
        Stroke(tool, Enumerable.Repeat(spot.transform.position, times).ToArray());
    }

    /// <summary>
    /// An unknown tool name makes Find return null, and reading gameObject then throws.
    /// </summary>
    bool Ticked(string tool)
    {
        return checkList.Find(tool + "/tick").gameObject.activeSelf;
    }

    /// <summary>
    /// Sums, over every AudioSource in the scene, the logged plays of clips with this name,
    /// skipping null entries.
    /// </summary>
    static int Played(string clip)
    {
        return Object.FindObjectsOfType<AudioSource>().Sum(s => s.m_playLog.Count(a => a != null && a.name == clip));
    }

    static int Hints()
    {
        return Object.FindObjectsOfType<FingerTips>().Length;
    }

    // Paper, hair hand, eye wash, then the cotton ball (the level test takes the other order).
    void PlayUpToFace()
    {
        Rub(c.paperTool, tearL, 4);
        Rub(c.paperTool, tearR, 4);
        // Half a second lets the paper return to its slot and its tick come on before the next
        // tool is used.
        EngineHost.Run(0.5f);
        Stroke(c.hairHandTool, hair.position);
        Stroke(c.eyeWashTool, eyeL.transform.position);
        // Three seconds cover one wash: the first test sees the drop fully shown at 1.6 s, and
        // both the drop and the eye spot gone by 3.1 s.
        EngineHost.Run(3f);
        Stroke(c.eyeWashTool, eyeR.transform.position);
        EngineHost.Run(3f);
        CleanDirt();
    }

    void CleanDirt()
    {
        Rub(c.cottonBallTool, dirt1, 4);
        Rub(c.cottonBallTool, dirt2, 4);
        EngineHost.Run(0.5f);
    }

    // The foam stage: a stroke over the whole face (1x1 at the npc), then the tool goes home.
    void Foam()
    {
        // The four corners, x ±0.5 and y ±0.25, make one loop over the foam canvas; after it the
        // face test expects at least 0.8 progress.
        Stroke(c.faceCleanTools, new Vector3(-0.5f, -0.25f), new Vector3(0.5f, -0.25f),
            new Vector3(0.5f, 0.25f), new Vector3(-0.5f, 0.25f));
        EngineHost.Run(0.5f);
    }

    void Wipe()
    {
        // The rows at y -0.35, 0 and 0.35 reach past the foam loop's ±0.25 band; after the wipe
        // the face test reads a foam progress of 0.
        Stroke(c.faceCleanTools, new Vector3(-0.5f, -0.35f), new Vector3(0.5f, -0.35f),
            new Vector3(0.5f, 0f), new Vector3(-0.5f, 0f), new Vector3(-0.5f, 0.35f), new Vector3(0.5f, 0.35f));
        EngineHost.Run(0.5f);
    }

    [Fact]
    public void TheLevelRunsItsToolsInOrderTicksEachOnceAndEndsOnTheMap()
    {
        StartLevel();
        // The hair hand waits for the paper.
        Stroke(c.hairHandTool, hair.position);
        Assert.DoesNotContain("DisorederedHair", anim.m_triggerLog);

        Rub(c.paperTool, tearL, 4);
        Rub(c.paperTool, tearR, 4);
        EngineHost.Run(0.5f);
        Assert.True(Ticked("paper"));
        Assert.False(tearL.gameObject.activeSelf);
        Assert.False(tearR.gameObject.activeSelf);

        Stroke(c.hairHandTool, hair.position);
        Assert.Equal(new[] { "DisorederedHair" }, anim.m_triggerLog);
        Assert.Equal(1, Played("comb_use"));
        Assert.True(Ticked("hairHand"));
        // A finished tool goes back to its slot on the plate.
        Assert.Equal(c.hairHandTool.transform.parent.position, c.hairHandTool.transform.position);

        CleanDirt();
        Assert.True(Ticked("cottonBall"));
        Assert.Equal(0f, dirt2.color.a);
        // The face waits for the eye wash too.
        Stroke(c.faceCleanTools, Vector3.zero);
        Assert.Equal(0, Hints());

        // The left eye: the drop shows on the left side only.
        Stroke(c.eyeWashTool, eyeL.transform.position);
        // At 1.6 s only the left drop is fully shown; 1.5 s later that drop and the eye spot are
        // gone, yet one eye is not enough for the tick.
        EngineHost.Run(1.6f);
        Assert.Equal(1f, c.leftEyeDrop.color.a, 3);
        Assert.Equal(0f, c.rightEyeDrop.color.a, 3);
        EngineHost.Run(1.5f);
        Assert.Equal(0f, eyeL.color.a);
        Assert.Equal(0f, c.leftEyeDrop.color.a, 3);
        Assert.False(Ticked("eyeWash"));
        // Dragged over the washed left eye, then into the right one: only the right is washed.
        Hold(c.eyeWashTool, eyeL.transform.position);
        // Held for 2.5 s over the washed left eye, the tool plays no new water drop: the count is
        // still the one from the first wash.
        EngineHost.Run(2.5f);
        Assert.Equal(1, Played("water_drop"));
        Release(c.eyeWashTool, new[] { eyeR.transform.position });
        EngineHost.Run(1.6f);
        Assert.Equal(1f, c.rightEyeDrop.color.a, 3);
        Assert.Equal(0f, c.leftEyeDrop.color.a, 3);
        EngineHost.Run(1.5f);
        Assert.Equal(2, Played("water_drop"));
        Assert.True(Ticked("eyeWash"));
        Assert.Equal(0f, eyeR.color.a);

        Foam();
        Wipe();
        EngineHost.Run(0.5f);
        Assert.True(Ticked("faceClean"));
        Assert.Contains("TurnNormal", anim.m_triggerLog);
        // Five pencil sounds for five ticks, as the rub test hears one after the paper's tick and
        // the face test four after PlayUpToFace.
        Assert.Equal(5, Played("pencil"));
        Assert.True(EngineHost.RunUntil(() => SceneManager.GetActiveScene().name == "MapPage", 10f));
        Assert.Equal(3, GameData.Instance.ToCompleteId);
    }

    [Fact]
    public void EachRubFadesTheSpotByItsCountAndACleanSpotCountsOnce()
    {
        StartLevel();
        Rub(c.paperTool, tearL, 1);
        Assert.Equal(0.75f, tearL.color.a, 3);
        Assert.Equal(0.75f, tearL.GetComponent<SpriteRenderer>().color.a, 3);
        Rub(c.paperTool, tearL, 2);
        Assert.Equal(0.25f, tearL.color.a, 3);
        Assert.Equal(1f, tearR.color.a);
        Rub(c.paperTool, tearL, 1);
        Assert.Equal(0f, tearL.color.a);

        // More rubs on the clean spot count for nothing: the paper is not done.
        Rub(c.paperTool, tearL, 8);
        EngineHost.Run(1f);
        Assert.False(Ticked("paper"));
        Assert.True(tearL.gameObject.activeSelf);

        // The tick waits for the tool's return: right after the last rub the paper is unticked,
        // and half a second later the tool is in its slot, the tick is on and the second tear is
        // hidden.
        Rub(c.paperTool, tearR, 4);
        Assert.Equal(0f, tearR.color.a);
        Assert.False(Ticked("paper"));
        EngineHost.Run(0.5f);
        Assert.Equal(c.paperTool.transform.parent.position, c.paperTool.transform.position);
        Assert.True(Ticked("paper"));
        Assert.False(tearR.gameObject.activeSelf);
        Assert.Equal(1, Played("pencil"));
    }

    [Fact]
    public void TheFaceIsFoamedWithHintsThenWipedWithTheTowel()
    {
        StartLevel();
        PlayUpToFace();
        Assert.Equal(4, Played("pencil"));
        Image icon = c.faceCleanTools.GetComponent<Image>();

        // Foam stage: the hint hand shows while the tool is held and goes when it is let go.
        Hold(c.faceCleanTools, new Vector3(-0.5f, -0.25f));
        Assert.Equal(1, Hints());
        Assert.True(foam.GetComponent<PaintCompleteChecker>().progress > 0);
        Release(c.faceCleanTools, new Vector3[0]);
        EngineHost.Step();
        Assert.Equal(0, Hints());

        Foam();
        // Once the foam reaches 0.8 the tool's icon becomes the towel, but the face is not
        // finished, so TurnNormal has not fired yet.
        Assert.Equal(towelIcon, icon.sprite);
        Assert.True(foam.GetComponent<PaintCompleteChecker>().progress >= 0.8f);
        Assert.DoesNotContain("TurnNormal", anim.m_triggerLog);
        // The hint of the stroke that finished the foam is left to end its three runs.
        EngineHost.Run(3f);

        // Towel stage: no hint, the towel picture while held, and the wipe clears the foam.
        Hold(c.faceCleanTools, new Vector3(-0.5f, -0.35f));
        // The towel stage shows no hint hand and uses the towel-in-use sprite while the tool is
        // held.
        Assert.Equal(0, Hints());
        Assert.Equal(towelUse, icon.sprite);
        Release(c.faceCleanTools, new Vector3[0]);
        Wipe();
        // The wipe empties the foam canvas, hides the mask, ticks the tool, fires TurnNormal and
        // sends the tool back to its slot.
        Assert.Equal(0f, foam.GetComponent<PaintCompleteChecker>().progress);
        Assert.False(mask.gameObject.activeSelf);
        Assert.True(Ticked("faceClean"));
        Assert.Contains("TurnNormal", anim.m_triggerLog);
        Assert.Equal(c.faceCleanTools.transform.parent.position, c.faceCleanTools.transform.position);
    }
}
