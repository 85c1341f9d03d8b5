/*
 * Drives the game's scenes end to end through the World harness. Each test registers the scenes
 * and loads scene 0, the Intro menu, then clicks drawn GUI labels by their text, holds keys, steps
 * frames and checks the loaded scene name, PlayerPrefs and the statics on RaceController. Race
 * looks the controller up again on every access, so it follows each scene reload. DriveLap steers
 * the car round the track using the splines held by StreetElementCompCont.c. FinishAndClickOk
 * waits for the end dialog and brings the game back to the Intro. RaceController statics and
 * PlayerPrefs outlive scene loads, and the unlock checks rely on that.
 */
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>Intro menu, race, More Games and the car, through the example's scenes, as the program joins them.</summary>
public class RaceTests : World
{
    /// <summary>
    /// The scenes are registered before index 0 is loaded, and one frame lets the menu run and draw
    /// before any Drawn or Click reads it.
    /// </summary>
    static void Intro()
    {
        Scenes.Register();
        Engine.LoadScene(0);
        Frames(1);
    }

    /// <summary>
    /// Found by name on each access, so it always reads the controller of the scene loaded now.
    /// </summary>
    static RaceController Race { get { return GameObject.Find("RaceController").GetComponent<RaceController>(); } }

    /// <summary>Holds Up and steers with Left and Right towards a point 8 further along the track, until the race ends.</summary>
    static void DriveLap()
    {
        Transform car = GameObject.Find("car").transform;
        // start[i] is the track length before piece i. For pieces of length 10 and 20, start is
        // {0, 10}.
        Spline[] track = StreetElementCompCont.c.elements.Select(e => e.s).ToArray();
        float[] start = new float[track.Length];
        for (int i = 1; i < track.Length; i++) start[i] = start[i - 1] + track[i - 1].calculateLen();
        Engine.HoldKey(KeyCode.UpArrow);
        // Capped at 4000 frames, so a car that never finishes ends the loop instead of hanging it;
        // Race.terminated ends it sooner.
        for (int i = 0; i < 4000 && !Race.terminated; i++)
        {
            Spline piece = track[Race.currentStreetPosition];
            // The distance driven so far is the piece's start plus the car's parameter on the
            // piece times its length. For example, t 0.5 on a 20-long piece that starts at 10
            // gives 20.
            float along = start[Race.currentStreetPosition] + piece.getTFromPoint(car.position) * piece.calculateLen();
            // Aims 8 further along. Past the total length the lookup wraps to the first piece, so
            // the aim stays ahead across the finish line.
            Spline.getSplineAndCoeffFromLen(out Spline s, out float c, out bool again, along + 8, track);
            // The y of forward × (target − car) is positive when the target lies to the right.
            // Forward (0,0,1) with an offset of (1,0,0) gives y = 1.
            float side = Vector3.Cross(car.forward, s.f(c) - car.position).y;
            // Both steering keys are released every frame and at most one is pressed again, so the
            // car runs straight while side stays within ±0.5.
            Engine.ReleaseKey(KeyCode.LeftArrow);
            Engine.ReleaseKey(KeyCode.RightArrow);
            if (side < -0.5f) Engine.HoldKey(KeyCode.LeftArrow);
            if (side > 0.5f) Engine.HoldKey(KeyCode.RightArrow);
            Frames(1);
        }
        // All three keys are released so held input does not carry into the next scene or test.
        Engine.ReleaseKey(KeyCode.UpArrow);
        Engine.ReleaseKey(KeyCode.LeftArrow);
        Engine.ReleaseKey(KeyCode.RightArrow);
    }

    static void FinishAndClickOk(string message)
    {
        // Waits up to 20 for the message and its OK button to be drawn together. After the click
        // it waits until neither race scene is loaded.
        Until(() => Drawn(message) != null && Drawn("OK") != null, 20);
        Click("OK");
        Until(() => Engine.LoadedScene != "Level1" && Engine.LoadedScene != "Level2", 5);
        Frames(1);
        // About one time in three the game goes to More Games instead.
        if (Engine.LoadedScene == "moreGames") Click("Play Again");
        // Both paths must end at the Intro.
        Assert.Equal("Intro", Engine.LoadedScene);
        Frames(1);
    }

    [Fact]
    public void IntroRestoresOptionsUnlocksByProgressAndStartsTheChosenRace()
    {
        // Saved values seeded before the Intro loads must be read back: the 2-lap option is
        // marked, and with maxEnabledLevel 1 the level entry at index 2 is enabled while index 3
        // is not.
        PlayerPrefs.SetInt("maxEnabledLevel", 1);
        PlayerPrefs.SetString("numOfLaps", "2");
        Intro();
        Assert.NotNull(Drawn(">2 laps<"));
        GUIOptions levels = GUIOptions.Find("levelsOption");
        Assert.True(levels.values[2].enabled);
        Assert.False(levels.values[3].enabled);

        Click("Level 1 by night");
        Click("Hard");
        Click("Real time");
        Click("Start");
        // Hard, Real time and the night level become statics: difficulty 2, maxTime 60 and
        // timeScale 1. The night race also hides the Sun, lights the lamps and the car, and dims
        // the ambient light.
        Frames(2);
        Assert.Equal("Level1", Engine.LoadedScene);
        Assert.Equal(2, RaceController.difficulty);
        Assert.Equal(2, RaceController.maxNumberOfLaps);
        Assert.Equal(60, RaceController.maxTime);
        Assert.Equal(1, Time.timeScale);
        Assert.True(RaceController.raceOnNight);
        Assert.False(GameObject.Find("StreetCreationAll").transform.Find("Sun").gameObject.active);
        Assert.All(new[] { Race.light1, Race.light2 }.SelectMany(c => c.Cast<Transform>()), lamp => Assert.NotNull(lamp.GetComponentsInChildren<Light>()[0]));
        Assert.True(Race.car.Find("LightCarLight").light.enabled);
        Assert.Equal(0.02f, RenderSettings.ambientLight.r);

        // Back at the Intro: the option chosen last is marked; a win unlocks only the highest level.
        RaceController.won = true;
        // With won set, returning from level 0 leaves maxEnabledLevel at 1, while returning from
        // level 1 raises it to 2 and enables the entry at index 4.
        RaceController.currentLevel = 0;
        Engine.LoadScene(0);
        Frames(1);
        Assert.NotNull(Drawn(">Level 1 by night<"));
        Assert.Equal(1, PlayerPrefs.GetInt("maxEnabledLevel", 0));
        RaceController.currentLevel = 1;
        Engine.LoadScene(0);
        Frames(1);
        Assert.Equal(2, PlayerPrefs.GetInt("maxEnabledLevel", 0));
        Assert.True(GUIOptions.Find("levelsOption").values[4].enabled);
    }

    [Fact]
    public void RaceCountsTheLapAndEndsWithAWinOrALoss()
    {
        Intro();
        Click("1 lap");
        Click("Start");
        Frames(2);
        Assert.False(Race.car.Find("LightCarLight").light.enabled);
        Assert.True(GameObject.Find("Sun"));
        // After 150 frames an image is on screen and the status is still not gamePlaying.
        Frames(150);
        Assert.NotNull(Engine.Screen.FirstOrDefault(d => d.kind == "image"));
        Assert.NotEqual(GameStatusEnum.gamePlaying, BaseController.c.status);

        DriveLap();
        Assert.Equal(1, Race.numberOfLaps);
        // The steered car must take 15 to 30 for one lap.
        Assert.InRange(Race.currentTime, 15, 30);
        // Sixty frames later the car has slowed to at most 1 and the game shows its end.
        Frames(60);
        Assert.True(Race.car.rigidbody.velocity.magnitude <= 1);
        Assert.Equal(GameStatusEnum.gameShowingEnd, BaseController.c.status);
        FinishAndClickOk("Congratulation ! You win.");
        Assert.True(RaceController.won);
        Assert.Equal(1, PlayerPrefs.GetInt("maxEnabledLevel", 0));

        // Lose the next level: nothing more is unlocked.
        Click("Level 2 by day");
        Click("Start");
        Frames(3);
        Assert.Equal("Level2", Engine.LoadedScene);
        // Set after the scene loads, a limit of 10 is shorter than the 15 to 30 a lap takes, so
        // this race ends in a loss and the unlock stays at 1.
        RaceController.maxTime = 10;
        DriveLap();
        FinishAndClickOk("Sorry you lose");
        Assert.False(RaceController.won);
        Assert.Equal(1, PlayerPrefs.GetInt("maxEnabledLevel", 0));
    }

    [Fact]
    public void MoreGamesOpensTheLinksInTheBrowserAndPlayAgainReturns()
    {
        Intro();
        Click("More Games");
        Frames(1);
        Assert.Equal("moreGames", Engine.LoadedScene);
        // Called only to empty the log, so the checks below see just the link clicks.
        Log();

        Click("Big City");
        Assert.Contains(Log(), l => l.StartsWith("[browser] window.top.location.href") && l.Contains("page=1096"));
        Vector3 p = Camera.main.WorldToScreenPoint(GameObject.Find("g_rl").transform.position);
        // WorldToScreenPoint counts y from the bottom and Engine.Click counts it from the top,
        // hence height − y.
        Engine.Click(new Vector2(p.x, UnityEngine.Screen.height - p.y));
        Frames(1);
        Assert.Contains(Log(), l => l.Contains("page=972"));

        Click("Play Again");
        Assert.Equal("Intro", Engine.LoadedScene);
    }

    [Fact]
    public void CarGetsThePlayersKeyboardAndDrivesOnlyBetweenStartAndFinish()
    {
        Intro();
        Click("Start");
        Frames(2);
        CarController car = Race.car.GetComponent<CarController>();
        // Same checks that the car holds the first player's own keyboard object.
        Assert.Same(NetworkController.instance.players[0].keyboard, car.keyboardInput);
        Rigidbody body = car.rigidbody;

        Engine.HoldKey(KeyCode.UpArrow);
        Frames(100);
        // Up held for 100 frames leaves the car still until held clears. Three seconds of Up then
        // reach a forward speed of 14.
        Assert.Equal(0, body.velocity.magnitude);
        Until(() => !car.held, 2);
        Engine.Run(3);
        Assert.Equal(14, body.velocity.z, 2);

        Engine.HoldKey(KeyCode.LeftArrow);
        Frames(3);
        // At speed 14 the car turns at 14/25 = 0.56 rad/s, negative to the left and positive to
        // the right.
        Assert.Equal(-14 / 25f, body.angularVelocity.y, 3);
        Engine.ReleaseKey(KeyCode.LeftArrow);
        Engine.HoldKey(KeyCode.RightArrow);
        Frames(3);
        Assert.Equal(14 / 25f, body.angularVelocity.y, 3);
        Engine.ReleaseKey(KeyCode.RightArrow);

        car.SendMessage("setDifficulty", 2);
        Engine.Run(1);
        // Difficulty 2 gives 19.6 after one second, which is 1.4 times 14.
        Assert.Equal(19.6f, body.velocity.magnitude, 2);

        Engine.ReleaseKey(KeyCode.UpArrow);
        Engine.HoldKey(KeyCode.DownArrow);
        Engine.Run(3);
        // Down reverses the car: its velocity along forward falls below −9 within 3 seconds.
        Assert.True(Vector3.Dot(body.velocity, car.transform.forward) < -9);

        car.SendMessage("setGameFinisced");
        Engine.Run(1);
        // setGameFinisced brings the car to a stop within a second.
        Assert.Equal(0, body.velocity.magnitude);
    }
}
