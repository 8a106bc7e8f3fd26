/*
 * Builds each scene's objects in code when SceneManager.sceneLoaded fires, choosing a builder by
 * scene name. Obj makes every object: an object with no parent is deactivated and listed as a
 * root, and children hang under roots, so each tree stays asleep while it is filled in. Every
 * builder sets all component fields first and ends with Wake, which activates the roots in build
 * order. Because Unity defers Awake on an inactive object until it is activated, each Awake then
 * sees the finished fields. Character select is laid out in canvas pixels; the stage is laid out
 * in world units.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

/// <summary>
/// The host's part of the scenes: Unity would load them from scene files; here each is built in code
/// when SceneManager.sceneLoaded names it. Roots are built inactive and woken at the end, so every
/// Awake sees the fields set here, as with a loaded scene.
/// </summary>
public static class Scenes
{
    public const string Title = "Title";
    public const string CharacterSelect = "CharacterSelect";
    public const string Stage = "Stage";

    public static readonly string[] Fighters =
    {
        "crab", "f22", "jitsugyoka", "omen", "poopy", "volleybrawler", "musicboy", "interloper"
    };

    /// <summary>
    /// Shared across builds. A builder that did not end with Wake would leave its roots asleep
    /// until the next builder's Wake activated them.
    /// </summary>
    static readonly List<GameObject> roots = new List<GameObject>();

    public static void OnSceneLoaded(Scene scene, LoadSceneMode mode)
    {
        // A scene name other than the three constants builds nothing.
        switch (scene.name)
        {
            case Title: BuildTitle(); break;
            case CharacterSelect: BuildCharacterSelect(); break;
            case Stage: BuildStage(); break;
        }
    }

    public static GameObject Obj(string name, Transform parent = null, float x = 0f, float y = 0f)
    {
        GameObject g = new GameObject(name);
        // Only roots are deactivated and listed; a child stays asleep because its root is
        // inactive.
        if (parent == null)
        {
            g.SetActive(false);
            roots.Add(g);
        }
        else
        {
            // Passing false keeps local coordinates, so the localPosition set next is relative to
            // the parent.
            g.transform.SetParent(parent, false);
        }
        // For a root, x and y are world coordinates; for a child they are offsets from its parent.
        g.transform.localPosition = new Vector3(x, y, 0f);
        return g;
    }

    public static T Add<T>(GameObject g) where T : Component
    {
        return g.AddComponent<T>();
    }

    static Text Label(string name, Transform parent, float x = 0f, float y = 0f)
    {
        return Add<Text>(Obj(name, parent, x, y));
    }

    static BoxCollider2D Box(GameObject g, float w, float h, bool trigger = false)
    {
        BoxCollider2D b = Add<BoxCollider2D>(g);
        b.size = new Vector2(w, h);
        b.isTrigger = trigger;
        return b;
    }

    /// <summary>
    /// Wakes every root built since the last call, in the order built.
    /// </summary>
    public static void Wake()
    {
        foreach (GameObject g in roots)
        {
            g.SetActive(true);
        }
        // Clearing the list keeps roots of an earlier scene, destroyed when the next scene loads,
        // out of the next Wake.
        roots.Clear();
    }

    public static void BuildTitle()
    {
        Camera cam = Add<Camera>(Obj("Main Camera", null, 0f, 0f));
        // At z of -10 the camera sits behind the sprites at z 0, which lie in its view.
        cam.transform.position = new Vector3(0f, 0f, -10f);

        GameObject title = Obj("Title Card");
        Add<SpriteRenderer>(title).sprite = Resources.Load<Sprite>("Title/title");
        Add<ConceptTitleCard>(title).scene_to_load = CharacterSelect;

        GameObject intro = Obj("Intro");
        JailLogo logo = Add<JailLogo>(intro);
        logo.logoObject = Obj("Logo", intro.transform);
        Add<SpriteRenderer>(logo.logoObject).sprite = Resources.Load<Sprite>("Title/logo");
        Add<ParticleSystem>(Obj("Sparks", intro.transform));
        logo.myText = Add<TextMesh>(Obj("Text", intro.transform));
        logo.textStrings = new List<string> { "Warming up the stage...", "Counting the stocks...", "Tying the gloves..." };
        logo.titleObject = title;
        logo.cam = cam;
        Wake();
    }

    public static void BuildCharacterSelect()
    {
        Add<ResetControllers>(Obj("ResetControllers"));
        // Setting stageScene marks this FFF as the character-select keeper; the stage's FFF below
        // leaves it empty.
        Add<FFF>(Obj("FFF")).stageScene = Stage;
        Colors();
        Add<SpriteRenderer>(Obj("FunkLines")).gameObject.AddComponent<FunkLineEffect>();

        GameObject canvas = Obj("Canvas");
        // World units are screen pixels with the origin at the centre (Hand's convention).
        for (int i = 0; i < Fighters.Length; i++)
        {
            // Eight boxes 180 apart: i from 0 to 7 gives x from -630 to 630, a row centred on the
            // origin at y 250.
            GameObject g = Obj("Char " + Fighters[i], canvas.transform, -630f + 180f * i, 250f);
            Box(g, 160f, 160f);
            Add<Image>(Obj("Highlight", g.transform));
            GameObject mask = Obj("Mask", g.transform);
            Add<Image>(mask);
            Add<Mask>(mask);
            CharSelectBox cb = Add<CharSelectBox>(g);
            cb.charSprite = Add<Image>(Obj("Portrait", mask.transform));
            cb.charName = Fighters[i];
            cb.font = Resources.Load<Font>("Fonts/" + Fighters[i]);
        }
        Obj("HandParent", canvas.transform);
        for (int p = 1; p <= 4; p++)
        {
            // The four panels sit at x -720, -240, 240 and 720, 480 apart, along y -300.
            PlayerSelect(canvas.transform, p, -720f + 480f * (p - 1), -300f);
        }

        GameObject cs = Obj("CharSelect");
        CharSelect select = Add<CharSelect>(cs);
        select.pressStart = Label("PressStart", cs.transform, 0f, 0f).gameObject;
        select.stockButton = Button(cs.transform, "Stocks", 700f, 460f);
        select.timeButton = Button(cs.transform, "Time", 850f, 460f);
        // Button puts the Text on the same object as the MenuButton, so GetComponent finds it
        // there.
        select.stockText = select.stockButton.GetComponent<Text>();
        select.timeText = select.timeButton.GetComponent<Text>();

        Guide();
        Wake();
    }

    static MenuButton Button(Transform parent, string name, float x, float y)
    {
        GameObject g = Obj(name, parent, x, y);
        Box(g, 120f, 60f);
        Add<Text>(g);
        return Add<MenuButton>(g);
    }

    static void PlayerSelect(Transform canvas, int p, float x, float y)
    {
        GameObject g = Obj("Player " + p, canvas, x, y);
        PlayerSelectBox box = Add<PlayerSelectBox>(g);
        box.playerNum = p;
        box.connectedObject = Obj("Connected", g.transform);
        box.unconnectedObject = Obj("Unconnected", g.transform);
        box.charNameText = Label("Name", g.transform, 0f, -120f);
        box.charImage = Add<Image>(Obj("Portrait", g.transform));
        box.pText1 = Label("P", g.transform, -150f, 120f);
        box.pText2 = Label("P Shadow", g.transform, -150f, 120f);

        GameObject hand = Obj("Hand", box.connectedObject.transform);
        Add<CircleCollider2D>(hand).radius = 40f;
        Hand h = Add<Hand>(hand);
        h.finger = Obj("Finger", hand.transform, 0f, 40f);
        Label("Text", hand.transform);
        box.finger = h.finger;

        // The CPU switch sits 150 right of and 120 above its player's panel; the joystick switch
        // sits 150 left and 150 below.
        GameObject sw = Obj("CPU Switch " + p, canvas, x + 150f, y + 120f);
        CPUSwitch cpu = Add<CPUSwitch>(sw);
        cpu.player = p;
        cpu.holder = Obj("Holder", sw.transform);
        cpu.types = new List<string> { "basic", "backforth" };
        cpu.mainbtn = Button(cpu.holder.transform, "Button", 0f, 0f);

        GameObject js = Obj("Joystick Switch " + p, canvas, x - 150f, y - 150f);
        JoystickSwitch jsw = Add<JoystickSwitch>(js);
        jsw.player = p;
        jsw.col = Box(js, 300f, 300f, true);
        GameObject icon = Obj("Icon", js.transform);
        jsw.base_joystick_button = Add<Image>(icon);
        Box(icon, 30f, 30f, true);
        Add<HopAround>(icon);
        jsw.possible_joysticks = new List<string> { "keyboard_left", "keyboard_right", "xbox", "ps4", "gcn", "n64", "switchpro" };
        jsw.joystick_sprites = new List<Sprite>();
        // Sprites are added in the order of possible_joysticks, so the same index in both lists
        // refers to the same joystick type.
        foreach (string type in jsw.possible_joysticks)
        {
            jsw.joystick_sprites.Add(Resources.Load<Sprite>("Joysticks/" + type));
        }
    }

    static void Guide()
    {
        GameObject g = Obj("MoveSetGuide");
        Add<CanvasRenderer>(g);
        MoveSetGuide guide = Add<MoveSetGuide>(g);
        guide.goalScale = Vector3.one;
        guide.fighters = Fighters;
        guide.full_controls_help_holder = Obj("Controls", g.transform);
        guide.moveset_holder = Obj("Moves", g.transform);
        guide.image = Add<Image>(Obj("Portrait", guide.moveset_holder.transform));
        guide.name = Label("Name", guide.moveset_holder.transform);
        guide.moves = new List<GameObject>();
        string[] parts = { "stick", "up", "down", "left", "right", "button", "x", "y", "b", "rb", "grd", "air" };
        // Six move rows, each 60 below the last. Each row holds five buttons, and each button has
        // one child for each of the twelve parts.
        for (int i = 0; i < 6; i++)
        {
            GameObject move = Obj("Move " + i, guide.moveset_holder.transform, 0f, -60f * i);
            Label("Text", move.transform);
            for (int k = 0; k < 5; k++)
            {
                GameObject b = Obj("Button " + k, move.transform);
                MoveSetGuide_Button mb = Add<MoveSetGuide_Button>(b);
                CanvasRenderer[] c = new CanvasRenderer[parts.Length];
                for (int j = 0; j < parts.Length; j++)
                {
                    c[j] = Add<CanvasRenderer>(Obj(parts[j], b.transform));
                }
                // The indices follow the order of parts; reordering that array means changing
                // these assignments too.
                mb.stick = c[0]; mb.up = c[1]; mb.down = c[2]; mb.left = c[3]; mb.right = c[4];
                mb.button = c[5]; mb.x = c[6]; mb.y = c[7]; mb.b = c[8]; mb.rb = c[9]; mb.grd = c[10]; mb.air = c[11];
            }
            guide.moves.Add(move);
        }
    }

    static void Colors()
    {
        Add<CharacterColors>(Obj("CharacterColors")).colors = new[]
        {
            new Color(1f, 0.3f, 0.3f), new Color(0.3f, 0.5f, 1f), new Color(1f, 0.9f, 0.2f), new Color(0.3f, 1f, 0.4f)
        };
    }

    public static void BuildStage()
    {
        Add<FFF>(Obj("FFF"));
        Colors();

        // The floor's centre is at -1 and it is 2 tall, so its top is at y 0. It spans x -12 to
        // 12, and the ledges below sit at those two ends.
        GameObject floor = Obj("Floor", null, 0f, -1f);
        floor.layer = LayerMask.NameToLayer("Stage");
        Box(floor, 24f, 2f);
        GameObject platform = Obj("Platform", null, 0f, 3.5f);
        // The platform's centre is at 3.5 and it is 0.4 tall, so its top is at 3.7.
        platform.layer = LayerMask.NameToLayer("PassableStage");
        Box(platform, 6f, 0.4f);
        Ledge(-12f, false);
        Ledge(12f, true);

        // Indexed by player number minus one, so P1 spawns at -6 and P4 at 3, each 1 above the
        // floor's top.
        float[] spawns = { -6f, 6f, -3f, 3f };
        for (int p = 1; p <= 4; p++)
        {
            Add<SpawnPoint>(Obj("Spawn " + p, null, spawns[p - 1], 1f)).playerNum = p;
        }
        // Three nodes sit 0.5 above the floor's top, and one sits at 4.2, 0.5 above the platform's
        // top.
        foreach (Vector2 n in new[] { new Vector2(-9f, 0.5f), new Vector2(0f, 0.5f), new Vector2(9f, 0.5f), new Vector2(0f, 4.2f) })
        {
            Add<StageNode>(Obj("Node", null, n.x, n.y));
        }

        GameObject pivot = Obj("CameraPivot");
        Add<MainCameraPivot>(pivot);
        // The camera is a child of the pivot, so it moves with the pivot, and keeps a local z of
        // -10.
        Add<Camera>(Obj("Main Camera", pivot.transform)).transform.localPosition = new Vector3(0f, 0f, -10f);

        GameObject hud = Obj("HUD");
        for (int p = 1; p <= 4; p++)
        {
            // Each percent bar lines up under its player's panel x from character select, along y
            // -450.
            GameObject g = Obj("Percent " + p, hud.transform, -720f + 480f * (p - 1), -450f);
            Add<CanvasGroup>(g);
            PercentBar bar = g.AddComponent<PercentBar>();
            bar.player = p;
            bar.image = Add<Image>(Obj("Portrait", g.transform));
            bar.text = Label("Percent", g.transform);
            Add<Shadow>(bar.text.gameObject);
            Add<PercentOutline>(Label("Outline", bar.text.transform).gameObject);
            Label("Lives", g.transform, 0f, -40f);
        }
        Add<MatchTimer>(Label("Timer", hud.transform, 0f, 480f).gameObject);
        Add<WinnerText>(Label("Winner", hud.transform).gameObject);
        Add<Pause_ControlsHelp>(Add<Image>(Obj("ControlsHelp", hud.transform)).gameObject);

        GameObject door = Obj("Door", null, 8f, 0.5f);
        Add<SpriteRenderer>(door);
        AnimSet anim = Add<AnimSet>(door);
        foreach (string a in new[] { "open", "close" })
        {
            // Each animation has one frame and does not loop. In AnimSet, frame 0 already reaches
            // count minus one, so done turns true on the first frame shown.
            anim.animations.Add(new AnimSet.Anim { name = a, frames = new List<Sprite> { Resources.Load<Sprite>("Stage/door_" + a) }, fps = 12f, loop = false });
        }
        Add<InterloperDoor>(door);
        Wake();
    }

    static void Ledge(float x, bool rightSide)
    {
        GameObject g = Obj(rightSide ? "Ledge Right" : "Ledge Left", null, x, 0f);
        Box(g, 1.5f, 1.5f, true);
        // The ledge at +12 is the right side, matching the floor's right end.
        Add<Ledge>(g).rightSide = rightSide;
    }
}
