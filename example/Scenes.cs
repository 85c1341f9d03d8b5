/*
 * Builds every scene of the game in code and registers them in index order: Intro is 0, Level1 to
 * Level3 are 1 to 3, and moreGames is 4. Engine runs each builder inside Build, so all fields set
 * here are in place before any Awake. Make, Label, Button, Prefab and Options are the shared
 * helpers. Race turns a row of Tracks into splines, street elements, terrain and a collider map.
 * It sets up the editor step chain, ticks it once, and then adds the car, wall, pause menu, race
 * controller, countdown, message box and minimap. The car must exist before the race controller
 * and the minimap, which look it up by name.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The game's scenes, built from its own classes as the scene files would hold them, with blank
/// placeholder art: Intro (0), the three race levels (1 to 3) and moreGames. The race track is made
/// by the game's own editor step chain, ticked once in edit mode as the editor would.
/// </summary>
public static class Scenes
{
    /// <summary>
    /// Read only when Intro builds the persistent NetworkBase; Program sets it before the first
    /// scene loads.
    /// </summary>
    public static NetworkBase.ConnectionType Mode = NetworkBase.ConnectionType.StandAlone;

    /// <summary>Per lap time limits of the three levels, in seconds of game time.</summary>
    public static readonly int[] MaxTimes = { 30, 45, 55 };

    /// <summary>Each level: a closed loop of left turns (arc angle) and straights (length).</summary>
    public static readonly float[][] Tracks =
    {
        new float[] { 0, 60, 180, 0, 0, 60, 180, 0 },
        new float[] { 0, 80, 90, 0, 0, 40, 90, 0, 0, 80, 90, 0, 0, 40, 90, 0 },
        new float[] { 0, 100, 90, 0, 0, 60, 90, 0, 0, 100, 90, 0, 0, 60, 90, 0 },
    };

    /// <summary>
    /// The same radius shapes every curved track piece and is given to the car's
    /// CarController.turnRadius.
    /// </summary>
    public const float TurnRadius = 25;
    /// <summary>
    /// Sets the street width, the road extruder's width and offset, the kerb and lamp offsets, and
    /// the wall's position.
    /// </summary>
    public const float RoadWidth = 12;

    /// <summary>
    /// Created on first use through Skin and then shared by every element built here.
    /// </summary>
    static GUISkin skin;

    public static void Register()
    {
        Engine.AddScene("Intro", Intro);
        for (int i = 0; i < 3; i++)
        {
            // Each lambda needs its own copy; a lambda capturing i would see 3 once the loop ends
            // and index past the end of Tracks.
            int level = i;
            Engine.AddScene("Level" + (i + 1), () => Race(level));
        }
        Engine.AddScene("moreGames", MoreGames);
    }

    // ------------------------------------------------------------------ helpers

    public static GameObject Make(string name, Transform parent = null)
    {
        GameObject g = new GameObject(name);
        // Without a parent the object stays a scene root.
        if (parent != null) g.transform.parent = parent;
        return g;
    }

    public static GameObject Make(string name, Transform parent, Vector3 localPosition)
    {
        GameObject g = Make(name, parent);
        g.transform.localPosition = localPosition;
        return g;
    }

    public static Texture2D Blank(string name, int width, int height)
    {
        // No pixels are written, so the texture carries only its size and name.
        Texture2D t = new Texture2D(width, height, TextureFormat.RGBA32, false);
        t.name = name;
        return t;
    }

    static AudioClip Clip(string name)
    {
        AudioClip c = new AudioClip();
        c.name = name;
        return c;
    }

    public static GUISkin Skin
    {
        get
        {
            if (skin == null) skin = (GUISkin)ScriptableObject.CreateInstance(typeof(GUISkin));
            return skin;
        }
    }

    public static GUIAElement Label(string name, string text, float x, float y, Transform parent = null)
    {
        GUIAElement e = Make(name, parent).AddComponent<GUIAElement>();
        e.skin = Skin;
        e.text = text;
        e.position = new Vector3(x, y, 0);
        return e;
    }

    public static GUIAElement Button(string name, string text, float x, float y, Transform parent = null)
    {
        // A button is a label with isButton set, placed and skinned the same way.
        GUIAElement e = Label(name, text, x, y, parent);
        e.isButton = true;
        return e;
    }

    public static void Sk() { Make("GUIAlementSK").AddComponent<GUIAlementSK>(); }

    public static GameObject Prefab(string name)
    {
        GameObject g = Make(name);
        // Marked as a prefab, the object leaves the scene; only its clones take part in frames.
        Engine.MakePrefab(g);
        return g;
    }

    /// <summary>The persistent object: sound switches, game status and the network mode.</summary>
    public static NetworkBase Network(NetworkBase.ConnectionType mode)
    {
        // The three prefabs are templates that NetworkBase and NetworkController receive as
        // references; nothing here instantiates them.
        GameObject keyboard = Prefab("playerKeyboard");
        keyboard.AddComponent<NetworkView>();
        keyboard.AddComponent<NetworkKeyboard>();

        GameObject control = Prefab("gameControl");
        control.AddComponent<NetworkView>();
        control.AddComponent<NetworkController>().playerKeyboard = keyboard.transform;

        GameObject info = Prefab("movingUpInfo");
        info.AddComponent<AudioSource>();
        InPlayMovungUpInfo mui = info.AddComponent<InPlayMovungUpInfo>();
        mui.upSpeed = 100;
        mui.s = Skin;

        NetworkBase nb = Make("NetworkBase").AddComponent<NetworkBase>();
        nb.connectionType = mode;
        nb.maxConnections = 4;
        nb.listenPort = 25000;
        nb.ipAddress = "127.0.0.1";
        nb.playerName = "Player";
        nb.gameControl = control.transform;
        nb.movingUpInfoPrefabr = info.transform;
        nb.writingSound = Clip("writing");
        nb.newButtonSound = Clip("newButton");
        return nb;
    }

    public static GUIOptions Options(string name, float x, float y, string initial, string preference, params string[] valueAndText)
    {
        GameObject g = Make(name);
        GUIOptions o = g.AddComponent<GUIOptions>();
        o.initialValue = initial;
        o.preferenceName = preference;
        List<GUIOptionValue> values = new List<GUIOptionValue>();
        // The list is read in value, text pairs and must have an even length, or valueAndText[i +
        // 1] throws. With timingOptions at y 90, the values "0", "1", "2" get buttons at y 90, 120
        // and 150.
        for (int i = 0; i < valueAndText.Length; i += 2)
        {
            // Buttons are named after the option and value, such as timingOptions1, and become
            // children of the option object.
            GUIAElement b = Button(name + valueAndText[i], valueAndText[i + 1], x, y + 30 * values.Count, g.transform);
            // Each button's val is the value of its pair, and values.Count gives the row that sets
            // the button's y.
            values.Add(new GUIOptionValue { element = b, val = valueAndText[i] });
        }
        o.values = values.ToArray();
        return o;
    }

    // ------------------------------------------------------------------ Intro

    static void Intro()
    {
        // Built first, so the persistent NetworkBase exists before the rest of the Intro objects.
        Network(Mode);
        Sk();
        GUIAImage back = Make("GUIAImage").AddComponent<GUIAImage>();
        back.skin = Skin;
        back.background = Blank("intro-background", 800, 500);
        back.allScreen = true;
        GUIAElement0 title = Make("GUIAElement0").AddComponent<GUIAElement0>();
        title.skin = Skin;
        title.text = "STREET RACE";
        title.x = 320;
        title.y = 10;
        title.color = Color.white;
        title.width = 200;
        title.height = 30;

        Options("levelsOption", 40, 90, "0", string.Empty,
            "0", "Level 1 by day", "1", "Level 1 by night", "2", "Level 2 by day",
            "3", "Level 2 by night", "4", "Level 3 by day", "5", "Level 3 by night");
        Options("timingOptions", 240, 90, "1", string.Empty, "0", "Slow", "1", "Normal", "2", "Real time");
        Options("difficultyOptions", 400, 90, "0", string.Empty, "0", "Easy", "1", "Medium", "2", "Hard");
        // The only option given a preference name; it starts at "3", and the other three pass an
        // empty string.
        Options("numOfLapsOption", 560, 90, "3", "numOfLaps", "1", "1 lap", "2", "2 laps", "3", "3 laps");

        GUIAElementInput field = Make("playerName").AddComponent<GUIAElementInput>();
        field.skin = Skin;
        field.position = new Vector3(100, 300, 0);
        field.overrideDim = true;
        field.width = 200;
        field.height = 20;

        Button("start", "Start", 360, 400);
        Button("moreGames", "More Games", 340, 440);
        // Clone gives the controller its own array, so changes there do not reach the shared
        // MaxTimes.
        Make("IntroController").AddComponent<IntroController>().maxTimes = (int[])MaxTimes.Clone();
    }

    // ------------------------------------------------------------------ race levels

    /// <summary>The track of a level as splines, piece after piece, from the origin heading +z.</summary>
    public static List<Spline> TrackSplines(int level)
    {
        List<Spline> l = new List<Spline>();
        Vector3 p = Vector3.zero, dir = Vector3.forward;
        float[] t = Tracks[level];
        // Each pair is one piece. With an angle of 0 the second value is a straight's length;
        // otherwise the angle makes an arc of TurnRadius and the second value is not read. Level 1
        // reads: straight 60, turn 180, straight 60, turn 180.
        for (int i = 0; i < t.Length; i += 2)
        {
            Spline s = (Spline)ScriptableObject.CreateInstance(typeof(Spline));
            s.initialPoint = p;
            s.initialDir = dir;
            s.factor = 1;
            if (t[i] == 0)
            {
                s.isLinear = true;
                s.lenOfLine = t[i + 1];
            }
            else
            {
                s.radius = TurnRadius;
                s.finalAngle = t[i];
            }
            // Called once all settings are in place, before the piece's end point and direction
            // are read below.
            s.calculate();
            p = s.f(1);
            // Every following piece starts on the ground plane, whatever height the end point came
            // out at.
            p.y = 0;
            // The next piece starts in the direction this one ends in, as a unit vector.
            dir = s.f1(1).normalized;
            l.Add(s);
        }
        return l;
    }

    static void Race(int level)
    {
        GameObject all = Make("StreetCreationAll");
        Make("Sun", all.transform).AddComponent<Light>();

        // The track: one street element a piece, named 0..n-1.
        GameObject cont = Make("StreetElementCompCont", all.transform);
        Transform elements = Make("elements", cont.transform).transform;
        List<Spline> splines = TrackSplines(level);
        // The bounds start as a zero-size box at the origin, so the origin is always inside; each
        // piece adds 11 sampled points (k 0 to 10).
        Bounds area = new Bounds(Vector3.zero, Vector3.zero);
        for (int i = 0; i < splines.Count; i++)
        {
            StreetElementComp comp = Make(i.ToString(), elements).AddComponent<StreetElementComp>();
            StreetElement se = (StreetElement)ScriptableObject.CreateInstance(typeof(StreetElement));
            se.id = i;
            // The component and the element hold the same spline object, not copies.
            se.s = comp.s = splines[i];
            se.sLeft = (Spline)ScriptableObject.CreateInstance(typeof(Spline));
            se.sRight = (Spline)ScriptableObject.CreateInstance(typeof(Spline));
            // Only curved pieces get a cloned spline; straights leave sPre null.
            se.sPre = splines[i].isLinear ? null : splines[i].clone();
            se.streetWidth = RoadWidth;
            comp.se = se;
            for (int k = 0; k <= 10; k++) area.Encapsulate(splines[i].f(k / 10f));
        }
        // The container points at the elements object, whose children are the pieces named 0 to
        // n−1.
        cont.AddComponent<StreetElementCompCont>().container = elements;

        Transform road = Make("road", all.transform).transform;
        Transform kerbs = Make("kerbs", all.transform).transform;
        Transform light1 = Make("light1", all.transform).transform;
        Transform light2 = Make("light2", all.transform).transform;

        Terrain terrain = Make("Terrain").AddComponent<Terrain>();
        terrain.gameObject.AddComponent<TerrainCollider>();
        terrain.terrainData = new TerrainData();
        terrain.terrainData.heightmapResolution = 65;
        terrain.terrainData.size = new Vector3(256, 20, 256);
        // A 256 × 256 terrain is centred on the track: a centre of (30, 0, 40) puts its corner at
        // (−98, 0, −88).
        terrain.transform.position = new Vector3(area.center.x - 128, 0, area.center.z - 128);

        GameObject mapObject = Make("StreetColliderMap");
        StreetColliderMap map = mapObject.AddComponent<StreetColliderMap>();
        // These sizes are copied into the streetMap step below, so the map and the step agree.
        map.dimX = 64;
        map.dimZ = 32;
        Make("DebugStreetColliderMap", mapObject.transform).AddComponent<MeshRenderer>();

        TrackBuilder(elements, road, kerbs, light1, light2, terrain, map);
        // Runs while Build is still in progress, so the chain's Update comes before any Awake.
        // Only objects made up to here take part, which is why the car and the rest come after.
        Engine.EditModeUpdate();

        Car(level);
        Wall();
        Pause();

        GameObject rcObject = Make("RaceController");
        RaceController rc = rcObject.AddComponent<RaceController>();
        // Needs Car to have run first, since the car is found by name.
        rc.car = GameObject.Find("car").transform;
        rc.dataToShow = Label("raceInfo", string.Empty, 10, 10);
        rc.light1 = light1;
        rc.light2 = light2;
        GameObject lamp = Prefab("lampLight");
        lamp.AddComponent<Light>().intensity = 2;
        rc.lightToInstantiate = lamp.transform;
        rc.relativeLightPosition = new Vector3(0, 5, 0);

        GameObject cd = Make("CountDown");
        CountDown countDown = cd.AddComponent<CountDown>();
        // One image for each of 3, 2, 1 and GO, in that order.
        countDown.images = new[] { Blank("3", 16, 16), Blank("2", 16, 16), Blank("1", 16, 16), Blank("GO", 32, 16) };
        countDown.audioSource = cd.AddComponent<AudioSource>();
        countDown.countDouwnClip = Clip("beep");
        countDown.countDouwnLastClip = Clip("go");

        MessageBox();

        Minimap();
        Sk();
    }

    /// <summary>The message box, its text and OK button hidden until it shows.</summary>
    public static void MessageBox()
    {
        GameObject box = Make("MsgBox");
        box.AddComponent<AudioSource>();
        box.AddComponent<MsgBox>();
        // The message text and OK button start inactive under the active MsgBox object.
        Label("Message", string.Empty, 250, 200, box.transform).gameObject.active = false;
        Button("okMessageBoxButton", "OK", 380, 260, box.transform).gameObject.active = false;
    }

    static T Step<T>(string name, Transform parent) where T : EditorOperation
    {
        // Each step is a child object of the chain's root, holding one EditorOperation.
        return Make(name, parent).AddComponent<T>();
    }

    /// <summary>The editor's step chain that builds the road, kerbs, lamps, terrain stamp and street map.</summary>
    static void TrackBuilder(Transform elements, Transform road, Transform kerbs, Transform light1, Transform light2, Terrain terrain, StreetColliderMap map)
    {
        GameObject root = Make("TrackBuilder");
        EditorOperator chain = root.AddComponent<EditorOperator>();

        GameObject piece = Prefab("roadPiece");
        piece.AddComponent<MeshFilter>();
        piece.AddComponent<MeshRenderer>();
        piece.AddComponent<MeshCollider>();
        ExtruderRect roadMaker = Step<ExtruderRect>("roadExtruder", root.transform);
        // Kept equal to streetMap.startsWith below, so the two change together.
        roadMaker.suffix = "@";
        roadMaker.dimX = RoadWidth;
        roadMaker.dimY = 0.2f;
        // With RoadWidth 12 this gives dimX 12 and offsetX −6; the kerb below uses offsetX +6.
        roadMaker.offsetX = -RoadWidth / 2;
        roadMaker.objToUse = piece.transform;
        roadMaker.numberOfZLines = 12;
        roadMaker.numberOfXLines = 4;

        GameObject kerb = Prefab("kerbPiece");
        kerb.AddComponent<MeshFilter>();
        kerb.AddComponent<MeshRenderer>();
        ExtruderRectOnTerrain kerbMaker = Step<ExtruderRectOnTerrain>("kerbExtruder", root.transform);
        kerbMaker.suffix = "kerb";
        kerbMaker.dimX = 1;
        kerbMaker.dimY = 0.3f;
        kerbMaker.offsetX = RoadWidth / 2;
        kerbMaker.objToUse = kerb.transform;
        kerbMaker.numberOfZLines = 12;
        kerbMaker.numberOfXLines = 2;
        kerbMaker.terrain = terrain;
        kerbMaker.incHeight = 0.1f;
        // Added to the kerb extruder's own object, with the track elements as its target and
        // selectCurved set.
        SelectSplinesOperation curves = kerbMaker.gameObject.AddComponent<SelectSplinesOperation>();
        curves.target = elements;
        curves.selectCurved = true;

        GameObject post = Prefab("lamp");
        post.AddComponent<MeshRenderer>();
        PlaceObjectsOnSpline lamps1 = Step<PlaceObjectsOnSpline>("lamps1", root.transform);
        // Lamps sit 2 beyond half the road width on each side, at x offsets −8 and +8 with
        // RoadWidth 12; the second row starts 10 further along.
        lamps1.offset = new Vector2(-RoadWidth / 2 - 2, 0);
        lamps1.numberOfObjectToPlace = 12;
        lamps1.objToPlace = post.transform;
        lamps1.prefix = "lamp";
        lamps1.terrain = terrain;
        PlaceObjectsOnSpline lamps2 = Step<PlaceObjectsOnSpline>("lamps2", root.transform);
        lamps2.offset = new Vector2(RoadWidth / 2 + 2, 0);
        lamps2.offsetStart = 10;
        lamps2.numberOfObjectToPlace = 12;
        lamps2.objToPlace = post.transform;
        lamps2.prefix = "lamp";
        lamps2.terrain = terrain;

        MeshOnTerrain stamp = Step<MeshOnTerrain>("terrainStamp", root.transform);
        StreetMapColliderCreate streetMap = Step<StreetMapColliderCreate>("streetMap", root.transform);
        streetMap.dimX = map.dimX;
        streetMap.dimZ = map.dimZ;
        streetMap.startsWith = "@";
        ClearChilds clear = Step<ClearChilds>("clear", root.transform);

        // Runs in this order. Each output is emptied by the shared clear step before its maker
        // fills it. The road is built before the terrain stamp and the street map, which both take
        // the road as their argument.
        chain.operations = new[]
        {
            Op(clear, road, null), Op(roadMaker, elements, road), Op(stamp, road, terrain.transform),
            Op(clear, kerbs, null), Op(kerbMaker, elements, kerbs),
            Op(clear, light1, null), Op(lamps1, elements, light1), Op(clear, light2, null), Op(lamps2, elements, light2),
            Op(streetMap, road, map.transform),
        };
        chain.operate = true;
    }

    static EditorOperationData Op(EditorOperation f, Transform argument, Transform output)
    {
        return new EditorOperationData { function = f, argument = argument, output = output };
    }

    static void Car(int level)
    {
        GameObject car = Make("car");
        // The track starts at the origin heading +z with a straight in every level, so the car
        // starts on the road.
        car.transform.position = new Vector3(0, 0.5f, 2);
        Rigidbody body = car.AddComponent<Rigidbody>();
        BoxCollider box = car.AddComponent<BoxCollider>();
        box.size = new Vector3(2, 1, 4);
        box.center = new Vector3(0, 0.5f, 0);
        car.AddComponent<NetworkView>();
        CarController cc = car.AddComponent<CarController>();
        cc.turnRadius = TurnRadius;
        AvoidFlipping af = car.AddComponent<AvoidFlipping>();
        af.crigidbody = body;
        af.maxAngle = 30;
        Make("LightCarLight", car.transform, new Vector3(0, 1, 2)).AddComponent<Light>();
        Make("BlobShadow", car.transform).AddComponent<BlobShadowController>();
        // A child of the car, 5 up and 12 behind, pitched 15° down, so it follows the car.
        GameObject cam = Make("Main Camera", car.transform, new Vector3(0, 5, -12));
        cam.transform.localRotation = Quaternion.Euler(new Vector3(15, 0, 0));
        cam.AddComponent<Camera>();
    }

    /// <summary>A wall on layer 8 beside the start straight, outside the road.</summary>
    static void Wall()
    {
        GameObject wall = Make("wall");
        wall.layer = 8;
        // With RoadWidth 12 the centre is at x 10; the 2-wide box spans x 9 to 11 and z 10 to 30.
        wall.transform.position = new Vector3(RoadWidth / 2 + 4, 1.5f, 20);
        wall.AddComponent<BoxCollider>().size = new Vector3(2, 3, 20);
    }

    public static void Pause()
    {
        GameObject menu = Make("OptionMenu");
        GUIAElement sounds = Button("SOUNDS", "On", 400, 200, menu.transform);
        sounds.gameObject.AddComponent<GUIAStandardButton>().behaviour = GUIAStandardButton.GUIAStandardButton_behaviour.boolOption;
        Button("back", "Back", 370, 260, menu.transform).gameObject.AddComponent<GUIAStandardButton>();
        // The options menu is built inactive before EscScreen, which receives it as optionMenu.
        menu.active = false;

        GameObject esc = Make("EscScreen");
        esc.AddComponent<EscScreen>().optionMenu = menu.transform;
        Button("ContinueButton", "Continue", 360, 180, esc.transform);
        Button("OptionButton", "Options", 365, 220, esc.transform);
        Button("SoundOffButton", "Sound Off", 355, 260, esc.transform);
        Button("ExitButton", "Exit", 375, 300, esc.transform);
    }

    static void Minimap()
    {
        GameObject mini = Make("CricuitIndicator");
        CricuitIndicator ci = mini.AddComponent<CricuitIndicator>();
        GameObject route = Make("route", mini.transform);
        ci.r = route.AddComponent<LineRenderer>();
        ci.routeContainer = route.transform;
        ci.carIndicator = Make("carIndicator", route.transform).transform;
        // Like the race controller, needs the car built first.
        ci.car = GameObject.Find("car").transform;
        ci.relativePosition = new Vector3(3, 2, 8);
    }

    // ------------------------------------------------------------------ more games

    static void MoreGames()
    {
        Make("MoreGamesController").AddComponent<MoreGamesController>();
        GameObject cam = Make("Main Camera");
        cam.AddComponent<Camera>();
        Button("g_airF", "Air Fight", 100, 80);
        Button("g_bc", "Big City", 100, 120);
        string[] names = { "g_rl", "g_traf3", "g_sl" };
        for (int i = 0; i < names.Length; i++)
        {
            GameObject b = Make(names[i]);
            // Three boxes at x −4, 0 and 4, 10 ahead. Their colliders let the engine's mouse
            // raycast hit them, and Program.Shown can find them by name for click.
            b.transform.position = new Vector3(-4 + 4 * i, 0, 10);
            b.AddComponent<MeshRenderer>();
            b.AddComponent<BoxCollider>().size = new Vector3(3, 2, 0.5f);
            b.AddComponent<GUIAElement2>();
        }
        Button("PlayAgain", "Play Again", 350, 440);
        // Built last, as in the other scenes.
        Sk();
    }
}
