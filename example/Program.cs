/*
 * Drives the game from standard input. Main picks the network mode, opens the preferences file,
 * then registers and loads the first scene and runs one frame. It then reads commands until quit
 * or the end of input. Each command goes through Run, which feeds input to Engine and advances
 * some frames through Frames, and PrintLog then drains what the game logged. The frames counter
 * and the Stopwatch keep frames from running ahead of real time. A click target is the last
 * repaint's drawn button or field with that text, or else a named scene object projected through
 * the main camera.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Threading;
using UnityEngine;

/// <summary>
/// Plays the engine's part: loads the game's scenes, runs the frames in step with the clock, and
/// reads commands, one a line: wait SECONDS, click TEXT, press KEY, hold KEY, release KEY, type TEXT,
/// screen, objects, join, leave N, quit. After each it prints what the game logged.
/// </summary>
public static class Program
{
    /// <summary>
    /// Keyed by the same text that join prints, so the number typed after leave matches what was
    /// shown; a repeated key overwrites the earlier entry.
    /// </summary>
    static readonly Dictionary<string, NetworkPlayer> players = new Dictionary<string, NetworkPlayer>();
    static readonly Stopwatch clock = Stopwatch.StartNew();
    /// <summary>
    /// Frames whose wall time has been accounted for; Frames compares frames × FrameSeconds × 1000
    /// with the clock's milliseconds.
    /// </summary>
    static long frames;

    public static void Main(string[] args)
    {
        // Must come before Register and LoadScene, because Intro reads Scenes.Mode when it builds
        // NetworkBase; any first argument but exactly "server" leaves the default.
        if (args.Length > 0 && args[0] == "server") Scenes.Mode = NetworkBase.ConnectionType.Server;
        Engine.UsePrefsFile("playerprefs.txt");
        Scenes.Register();
        Engine.LoadScene(0);
        // One frame so that Start and a first repaint have run, which gives click a drawn screen
        // to search.
        Frames(1);
        PrintLog();
        string line;
        while ((line = Console.ReadLine()) != null)
        {
            line = line.Trim();
            if (line.Length == 0 || line.StartsWith("#")) continue;
            Console.WriteLine("> " + line);
            int space = line.IndexOf(' ');
            string command = space < 0 ? line : line.Substring(0, space);
            // For "click More Games", command is "click" and rest is "More Games"; a line without
            // a space gives an empty rest.
            string rest = space < 0 ? string.Empty : line.Substring(space + 1).Trim();
            if (command == "quit") break;
            Run(command, rest);
            PrintLog();
        }
    }

    /// <summary>Runs frames no faster than the clock, so the game's wall-clock waits line up with them.</summary>
    static void Frames(int count)
    {
        for (int i = 0; i < count; i++)
        {
            Engine.Step();
            frames++;
            // After 50 frames the target is 50 × 0.02 × 1000 = 1000 ms; with the clock at 940 ms
            // it sleeps 60 ms.
            long ahead = (long)(frames * Engine.FrameSeconds * 1000) - clock.ElapsedMilliseconds;
            if (ahead > 0) Thread.Sleep((int)ahead);
        }
        // When running behind, the counter is moved up to the clock so later frames are not run
        // back to back to catch up: frames 100 (2000 ms) at clock 2600 becomes 130.
        if (frames * Engine.FrameSeconds * 1000 < clock.ElapsedMilliseconds) frames = clock.ElapsedMilliseconds / (long)(Engine.FrameSeconds * 1000);
    }

    static void Run(string command, string rest)
    {
        switch (command)
        {
            case "wait":
                // Invariant culture makes "2.5" parse in any locale; 2.5 s gives 125 frames, and a
                // value under 0.01 s rounds to no frames.
                if (float.TryParse(rest, System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out float s)) Frames((int)Math.Round(s / Engine.FrameSeconds));
                else Console.WriteLine("  wait takes seconds, e.g. wait 2.5");
                break;
            case "click":
                // Drawn buttons and fields are tried first; a scene object is tried only when no
                // drawn item has that text.
                Vector2? at = Engine.FindButton(rest) ?? Shown(rest);
                if (at == null)
                {
                    Console.WriteLine("  nothing on the screen is called '" + rest + "'");
                    return;
                }
                Engine.Click(at.Value);
                Frames(5);
                break;
            case "press":
            case "hold":
            case "release":
                if (!Enum.TryParse(rest, true, out KeyCode key))
                {
                    Console.WriteLine("  unknown key '" + rest + "' (Unity KeyCode names: UpArrow, Escape, A, ...)");
                    return;
                }
                if (command == "hold") Engine.HoldKey(key);
                else if (command == "release") Engine.ReleaseKey(key);
                else
                {
                    Engine.PressKey(key);
                    // Engine.PressKey already ran one Step of its own, so the count includes it; a
                    // press takes five frames in all.
                    frames++;
                }
                Frames(command == "press" ? 4 : 1);
                break;
            case "type":
                Engine.TypeText(rest);
                Frames(5);
                break;
            case "screen":
                PrintScreen();
                break;
            case "objects":
                foreach (GameObject g in Engine.Roots()) PrintTree(g.transform, "  ");
                break;
            case "join":
                NetworkPlayer p = Engine.JoinPlayer();
                players[p.ToString()] = p;
                Console.WriteLine("  player " + p + " joined");
                Frames(1);
                break;
            case "leave":
                if (!players.TryGetValue(rest, out NetworkPlayer q))
                {
                    Console.WriteLine("  no joined player " + rest);
                    return;
                }
                players.Remove(rest);
                Engine.LeavePlayer(q);
                Console.WriteLine("  player " + rest + " left");
                Frames(1);
                break;
            default:
                Console.WriteLine("  commands: wait SECONDS, click TEXT, press KEY, hold KEY, release KEY, type TEXT, screen, objects, join, leave N, quit");
                break;
        }
    }

    /// <summary>Where a scene object of that name shows on the screen, in GUI coordinates.</summary>
    static Vector2? Shown(string name)
    {
        GameObject g = GameObject.Find(name);
        Camera cam = Camera.main;
        if (g == null || cam == null) return null;
        Vector3 p = cam.WorldToScreenPoint(g.transform.position);
        // A point behind the camera (z ≤ 0) or off the screen counts as not shown.
        if (p.z <= 0 || p.x < 0 || p.x > UnityEngine.Screen.width || p.y < 0 || p.y > UnityEngine.Screen.height) return null;
        // Screen points count y from the bottom and GUI points from the top: at height 500, p.y
        // 100 becomes 400.
        return new Vector2(p.x, UnityEngine.Screen.height - p.y);
    }

    static void PrintLog()
    {
        foreach (string l in Engine.TakeLog()) Console.WriteLine("  " + l);
    }

    static void PrintScreen()
    {
        HashSet<string> shown = new HashSet<string>();
        foreach (DrawnItem d in Engine.Screen)
        {
            string text = d.kind == "image" ? d.text : "\"" + (d.text ?? string.Empty).Replace("\n", " | ") + "\"";
            // A button counts as dimmed when its brightest colour channel is under 0.3.
            string dim = d.kind == "button" && Math.Max(d.color.r, Math.Max(d.color.g, d.color.b)) < 0.3f ? " (dimmed)" : string.Empty;
            string s = "  " + d.kind.PadRight(6) + " " + text + dim + "  at " + d.rect;
            // An identical line, meaning the same kind, text, dimming and rect, is printed once.
            if (shown.Add(s)) Console.WriteLine(s);
        }
    }

    static void PrintTree(Transform t, string indent)
    {
        // Marks an object inactive by its own flag, so the children of an inactive object are
        // still listed and are not marked unless their own flag is off.
        Console.WriteLine(indent + t.name + (t.gameObject.active ? string.Empty : " (inactive)"));
        foreach (Transform c in t) PrintTree(c, indent + "  ");
    }
}
