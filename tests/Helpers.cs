/*
 * Gives every test class a shared base and shared tools. The constructor resets the test engine,
 * clears the game's static singletons and lists, and sets the race and time settings to fixed
 * values, so each test starts from the same state. Since all tests share these statics, the
 * assembly attribute turns off parallel runs. The helpers build splines, step frames, wait by wall
 * clock, click drawn buttons, find drawn items and load a test scene with a network base in a
 * chosen connection mode.
 */
using System.Collections.Generic;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>Every test starts from an empty world and the game's statics as a fresh start has them.</summary>
public abstract class World
{
    /// <summary>
    /// xUnit creates a new instance for each test, so this reset runs before every test.
    /// </summary>
    protected World()
    {
        Engine.Reset();
        BaseController.c = null;
        NetworkBase.instance = null;
        NetworkController.instance = null;
        NetworkKeyboard.instance = null;
        MsgBox.instance = null;
        CountDown.instance = null;
        EscScreen.instance = null;
        GUIAlementSK.instance = null;
        StreetElementCompCont.c = null;
        StreetColliderMap.c = null;
        GUIAElement.pressedButton = GUIAElement.temp_pressedButton = GUIAElement.network_pressedButton = string.Empty;
        GUIAlementSK.lText.Clear();
        GUIAlementSK.lImg.Clear();
        GUIOptions.storedValues.Clear();
        NetworkMemory.input.Clear();
        // -1 means no scale has been captured yet; the time test expects 1 to be captured on the
        // first stop.
        StartStopTime.originalTimeScale = -1;
        StartStopTime.oldCoroutine = null;
        RaceController.won = false;
        RaceController.raceOnNight = false;
        RaceController.currentLevel = 0;
        RaceController.maxNumberOfLaps = 1;
        RaceController.timing = 1;
        RaceController.difficulty = 0;
        RaceController.maxTime = 0;
        IntroController.currentLevel = 0;
    }

    public static void Near(Vector3 expected, Vector3 actual, float tolerance = 0.01f)
    {
        // The tolerance applies to the length of the difference vector, not to each axis
        // separately.
        Assert.True((expected - actual).magnitude <= tolerance, "expected " + Show(expected) + " got " + Show(actual));
    }

    public static void Near(float expected, float actual, float tolerance = 0.01f)
    {
        Assert.True(Mathf.Abs(expected - actual) <= tolerance, "expected " + expected + " got " + actual);
    }

    static string Show(Vector3 v) { return "(" + v.x.ToString("F3") + ", " + v.y.ToString("F3") + ", " + v.z.ToString("F3") + ")"; }

    public static Spline Line(Vector3 start, Vector3 dir, float len)
    {
        Spline s = (Spline)ScriptableObject.CreateInstance(typeof(Spline));
        s.isLinear = true;
        s.initialPoint = start;
        s.initialDir = dir;
        s.lenOfLine = len;
        s.factor = 1;
        // calculate is called only after every field has been set.
        s.calculate();
        return s;
    }

    /// <summary>finalAngle above 0 bends left, below 0 right.</summary>
    public static Spline Arc(Vector3 start, Vector3 dir, float radius, float finalAngle)
    {
        Spline s = (Spline)ScriptableObject.CreateInstance(typeof(Spline));
        s.initialPoint = start;
        s.initialDir = dir;
        s.radius = radius;
        s.factor = 1;
        s.finalAngle = finalAngle;
        s.calculate();
        return s;
    }

    public static List<string> Log() { return Engine.TakeLog(); }

    public static void Frames(int count)
    {
        for (int i = 0; i < count; i++) Engine.Step();
    }

    /// <summary>Runs frames, sleeping a little, until the condition holds (for the game's wall-clock waits).</summary>
    public static void Until(System.Func<bool> condition, float wallSeconds)
    {
        // A Stopwatch measures real time because game time may be stopped, and the 2 ms sleep lets
        // wall-clock waits make progress between frames.
        System.Diagnostics.Stopwatch w = System.Diagnostics.Stopwatch.StartNew();
        while (!condition())
        {
            Assert.True(w.Elapsed.TotalSeconds < wallSeconds, "timed out");
            Engine.Step();
            System.Threading.Thread.Sleep(2);
        }
    }

    /// <summary>Clicks the button drawn with that text; the press is seen by Update in the next frame.</summary>
    public static void Click(string text)
    {
        Vector2? at = Engine.FindButton(text);
        Assert.True(at.HasValue, "no button '" + text + "' on the screen");
        Engine.Click(at.Value);
        // Two frames pass after the click so that Update has seen the press before the caller
        // asserts.
        Frames(2);
    }

    /// <summary>
    /// Returns the first drawn item whose text matches exactly, or null when none does.
    /// </summary>
    public static DrawnItem? Drawn(string text)
    {
        foreach (DrawnItem d in Engine.Screen)
            if (d.text == text) return d;
        return null;
    }

    /// <summary>A scene with a NetworkBase (and so its NetworkController) plus what build adds, one frame run.</summary>
    public static void Standalone(System.Action build) { Scene(NetworkBase.ConnectionType.StandAlone, build); }

    public static void Scene(NetworkBase.ConnectionType mode, System.Action build)
    {
        // Registers the scene as "test", loads it by index and runs one frame, so objects built in
        // build have started before the test continues.
        Engine.AddScene("test", () =>
        {
            Scenes.Network(mode);
            Scenes.Sk();
            build();
        });
        Engine.LoadScene(Engine.SceneIndex("test"));
        Frames(1);
    }
}

/// <summary>Records what Update sees in pressedButton, frame by frame.</summary>
public class PressProbe : MonoBehaviour
{
    public List<string> seen = new List<string>();

    /// <summary>
    /// One entry is added every frame, empty or not, so the index in the list matches the frame
    /// number.
    /// </summary>
    void Update() { seen.Add(GUIAElement.pressedButton); }
}
