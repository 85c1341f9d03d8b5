/*
 * Drives the countdown, pause menu, message box, rising info text, sound switches and time ramps
 * through the test engine, asserting on what is drawn, on controller flags and status, and on
 * Time.timeScale. Each test builds its own scene through the World base class, whose constructor
 * resets the shared statics, so the tests do not depend on one another. Engine.Run advances
 * simulated seconds and Frames advances whole frames. Until polls against the wall clock, for
 * waits that follow real time while game time is stopped.
 */
using System.Collections;
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>Countdown, pause menu, message box, rising info, sound switches and time ramps.</summary>
public class FlowTests : World
{
    [Fact]
    public void CountDownGrowsEachImageForASecondWithItsSoundThenPlays()
    {
        // Assigned inside the build lambda so the test can reach the component after Standalone
        // has loaded the scene and run one frame.
        CountDown cd = null;
        Standalone(() =>
        {
            cd = Scenes.Make("CountDown").AddComponent<CountDown>();
            cd.images = new[] { Scenes.Blank("3", 16, 16), Scenes.Blank("2", 16, 16), Scenes.Blank("GO", 16, 16) };
            cd.audioSource = cd.gameObject.AddComponent<AudioSource>();
            cd.countDouwnClip = new AudioClip { name = "beep" };
            cd.countDouwnLastClip = new AudioClip { name = "go" };
        });
        // Started through the network controller rather than on the component, so the path that
        // moves the status to gameStarting is covered too.
        NetworkController.instance.startCountDownGeneral();
        // Nothing is drawn after 0.9 seconds, and the first image appears by 1.2, so the countdown
        // waits about a second before it shows.
        Engine.Run(0.9f);
        Assert.Empty(Engine.Screen.Where(d => d.kind == "image"));

        Engine.Run(0.3f);
        Assert.Equal(GameStatusEnum.gameStarting, BaseController.c.status);
        Assert.Same(cd.countDouwnClip, cd.audioSource.clip);
        // A width still between 1 and 100 right after it appears shows that the image grows rather
        // than starting at full size; 0.7 seconds later it is between 120 and 128.
        Assert.InRange(Drawn("3").Value.rect.width, 1, 100);
        Engine.Run(0.7f);
        Assert.InRange(Drawn("3").Value.rect.width, 120, 128);
        // Each image lasts about a second: 0.2 seconds more moves on to "2", and a further second
        // to "GO", which swaps in the last clip.
        Engine.Run(0.2f);
        Assert.NotNull(Drawn("2"));
        Engine.Run(1f);
        Assert.NotNull(Drawn("GO"));
        Assert.Same(cd.countDouwnLastClip, cd.audioSource.clip);
        Assert.True(cd.audioSource.playing);

        // About a second after GO the countdown is finished, its object is inactive, the status is
        // gamePlaying and the clip is cleared.
        Engine.Run(1.1f);
        Assert.True(cd.finished);
        Assert.False(cd.gameObject.active);
        Assert.Equal(GameStatusEnum.gamePlaying, BaseController.c.status);
        Assert.Null(cd.audioSource.clip);
    }

    /// <summary>
    /// Registers an Intro scene before building the pause scene, so Exit in the sound test has a
    /// scene to load.
    /// </summary>
    static void PauseScene()
    {
        Engine.AddScene("Intro", () => { });
        Standalone(Scenes.Pause);
        Frames(1);
    }

    [Fact]
    public void EscapePausesWithATimeRampAndEscapeOrContinueResumes()
    {
        PauseScene();
        Assert.Null(Drawn("Continue"));

        // The menu and inPause change on the key press itself, but the time scale ramps down over
        // frames: between 0.1 and 0.9 after 10 frames and 0 after 25.
        Engine.PressKey(KeyCode.Escape);
        Assert.True(EscScreen.instance.showing);
        Assert.True(BaseController.c.inPause);
        Frames(10);
        Assert.InRange(Time.timeScale, 0.1f, 0.9f);
        Frames(15);
        Assert.Equal(0, Time.timeScale);
        Assert.NotNull(Drawn("Continue"));

        // Continue closes the menu and clears inPause right away, while time ramps back to 1 over
        // the next 25 frames.
        Click("Continue");
        Assert.False(EscScreen.instance.showing);
        Assert.False(BaseController.c.inPause);
        Frames(25);
        Assert.Equal(1, Time.timeScale);

        // A second Escape while the menu is open closes it as Continue does, leaving time at 1
        // once the ramp is done.
        Engine.PressKey(KeyCode.Escape);
        Frames(25);
        Engine.PressKey(KeyCode.Escape);
        Assert.False(EscScreen.instance.showing);
        Frames(25);
        Assert.Equal(1, Time.timeScale);
    }

    [Fact]
    public void SoundTogglesAndIsSavedAndExitLoadsTheIntro()
    {
        PauseScene();
        Engine.PressKey(KeyCode.Escape);
        Frames(25);
        // Sound Off stores "0" under SOUNDS and closes the menu, so Escape must be pressed again;
        // the reopened menu then offers Sound On instead.
        Click("Sound Off");
        Assert.False(BaseController.c.soundActive);
        Assert.Equal("0", PlayerPrefs.GetString("SOUNDS"));
        Assert.False(EscScreen.instance.showing);
        Frames(25);

        Engine.PressKey(KeyCode.Escape);
        Frames(25);
        Click("Sound On");
        Assert.True(BaseController.c.soundActive);
        Frames(25);

        Engine.PressKey(KeyCode.Escape);
        Frames(25);
        // Exit loads the Intro scene registered by PauseScene and puts the time scale back to 1,
        // although the menu had stopped time.
        Click("Exit");
        Assert.Equal("Intro", Engine.LoadedScene);
        Assert.Equal(1, Time.timeScale);
    }

    [Fact]
    public void OptionOpensTheOptionMenuAndThePauseMenuComesBackWhenItCloses()
    {
        PauseScene();
        Engine.PressKey(KeyCode.Escape);
        Frames(25);
        // The option menu replaces the pause menu's buttons; Back brings those buttons back, and
        // the pause menu is still marked as showing.
        Click("Options");
        Frames(1);
        Assert.True(EscScreen.instance.showingOption);
        Assert.Null(Drawn("Continue"));
        Assert.NotNull(Drawn("Back"));

        Click("Back");
        Frames(1);
        Assert.False(EscScreen.instance.showingOption);
        Assert.True(EscScreen.instance.showing);
        Assert.NotNull(Drawn("Continue"));
        Assert.Null(Drawn("Back"));
    }

    [Fact]
    public void MessageBoxWritesItsTextWithSoundStopsTimeAndClosesOnOkOnceTimeIsBack()
    {
        Standalone(Scenes.MessageBox);
        AudioSource sound = MsgBox.instance.GetComponent<AudioSource>();

        // With the writing effect on, after two frames the label already has all 11 characters but
        // is not yet the final text, and the writing clip plays on a loop.
        MsgBox.showStatic("HELLO THERE", true, 0, false);
        Frames(2);
        Assert.True(MsgBox.instance.showing);
        Assert.Same(BaseController.c.writingSound, sound.clip);
        Assert.True(sound.playing && sound.loop);
        Assert.Equal(11, Engine.Screen.First(d => d.kind == "label").text.Length);
        Assert.Null(Drawn("HELLO THERE"));

        // Once the text is complete, the writing sound stops and time is at 0; a new clip then
        // plays, which must be awaited by wall clock because game time is stopped.
        Until(() => Drawn("HELLO THERE") != null, 5);
        Assert.False(sound.playing);
        Assert.Equal(0, Time.timeScale);
        Until(() => sound.playing, 5);
        Assert.Same(BaseController.c.newButtonSound, sound.clip);

        // OK does not close the box at once: it keeps showing until time has ramped back over
        // about 25 frames, and its object stays active for the next message.
        Click("OK");
        Assert.True(MsgBox.instance.showing);
        Frames(25);
        Assert.False(MsgBox.instance.showing);
        Assert.Equal(1, Time.timeScale);
        Assert.Null(Drawn("HELLO THERE"));
        Assert.True(MsgBox.instance.gameObject.active);

        // Without the writing effect the text shows at once, and OK closes it.
        MsgBox.showStatic("BYE", false, 0, false);
        Frames(25);
        Assert.NotNull(Drawn("BYE"));
        Click("OK");
        Frames(25);
        Assert.False(MsgBox.instance.showing);
        Assert.Equal(1, Time.timeScale);
    }

    [Fact]
    public void MovingUpInfoRisesAndIsRemovedAndIsMutedWithSoundOff()
    {
        Standalone(() => { });
        BaseController.c.soundActive = false;
        // Sound is turned off before the info is spawned, so its audio source starts muted.
        InPlayMovungUpInfo.showMovingUpInfo("Hi", true);
        Frames(1);
        Rect start = Drawn("Hi").Value.rect;
        Assert.Equal(new Rect(392, 365, 16, 20), start);
        Assert.True(Object.FindObjectsOfType(typeof(InPlayMovungUpInfo)).Cast<InPlayMovungUpInfo>().All(m => m.audio.mute));

        // Within one second its y falls by 100, so it moves up the screen; by four seconds it is
        // no longer drawn and no instance is left.
        Engine.Run(1);
        Assert.Equal(start.y - 100, Drawn("Hi").Value.rect.y, 0);
        Engine.Run(3);
        Assert.Null(Drawn("Hi"));
        Assert.Empty(Object.FindObjectsOfType(typeof(InPlayMovungUpInfo)));

        // Spawned above the middle of the view, it shows in the upper half of the screen.
        new GameObject("camera").AddComponent<Camera>();
        // The camera just created is used to place the world position on the screen; spawned at y
        // 3, the text lands in the top half.
        Transform above = (Transform)Object.Instantiate(NetworkBase.instance.movingUpInfoPrefabr, new Vector3(0, 3, 10), Quaternion.identity);
        above.GetComponent<InPlayMovungUpInfo>().text = "Up";
        Frames(1);
        Assert.InRange(Drawn("Up").Value.rect.y, 0, Screen.height / 2);
    }

    [Fact]
    public void SoundSwitchesReachEverySource()
    {
        AudioSource a = null, b = null;
        Standalone(() =>
        {
            a = Scenes.Make("a").AddComponent<AudioSource>();
            b = Scenes.Make("b").AddComponent<AudioSource>();
            a.clip = b.clip = new AudioClip();
        });
        // checkOption reads SOUNDS: "0" turns sound off and disables both sources, while an
        // unrecognised value such as "junk" turns it on and rewrites the key as "1".
        PlayerPrefs.SetString("SOUNDS", "0");
        BaseController.c.checkOption();
        Assert.False(BaseController.c.soundActive);
        Assert.False(a.enabled || b.enabled);

        // The temporary switch enables the sources but leaves the stored preference at "0".
        BaseController.c.setAllSoundsStatusTemporary(true);
        Assert.True(a.enabled && b.enabled);
        Assert.Equal("0", PlayerPrefs.GetString("SOUNDS"));
        PlayerPrefs.SetString("SOUNDS", "junk");
        BaseController.c.checkOption();
        Assert.True(BaseController.c.soundActive);
        Assert.Equal("1", PlayerPrefs.GetString("SOUNDS"));

        // The volume is set to 0.5 and then multiplied by 0.5 twice: 0.5 × 0.5 × 0.5 = 0.125.
        BaseController.c.setAllSoundsVolume(0.5f);
        BaseController.c.setAllSoundsVolumeMult(0.5f);
        BaseController.c.setAllSoundsVolumeMult(0.5f);
        Assert.Equal(0.125f, b.volume);
        BaseController.c.startSounds(true);
        Assert.True(a.playing && b.playing);
        BaseController.c.startSounds(false);
        Assert.False(a.playing || b.playing);
    }

    /// <summary>
    /// Owns the coroutine for the wait test; waited becomes true only after
    /// StartStopTime.WaitForSeconds completes, which has to happen while timeScale is 0.
    /// </summary>
    class Host : MonoBehaviour
    {
        public bool waited;

        public IEnumerator Wait()
        {
            yield return StartStopTime.WaitForSeconds(0.2f);
            waited = true;
        }
    }

    [Fact]
    public void TimeRampsDownAndUpAndWaitsFollowTheWallClock()
    {
        Host h = new GameObject("host").AddComponent<Host>();
        Frames(1);
        // Starting time that was never slowed leaves it as it is.
        StartStopTime.startTime(true, h);
        Frames(2);
        Assert.Equal(1, Time.timeScale);
        // Stopping ramps down from 1: 0.95 after one frame and 0 by 25 frames, so the scale drops
        // by about 0.05 a frame.
        StartStopTime.startTime(false, h);
        Frames(1);
        Assert.Equal(0.95f, Time.timeScale, 3);
        // A request during a ramp is dropped.
        StartStopTime.startTime(true, h);
        Frames(25);
        Assert.Equal(0, Time.timeScale);
        // The scale captured before the first stop stays recorded as 1.
        Assert.Equal(1, StartStopTime.originalTimeScale);

        // Restarting ramps up from 0: 0.06 after one frame and 1 after 25 more.
        StartStopTime.startTime(true, h);
        Frames(1);
        Assert.Equal(0.06f, Time.timeScale, 3);
        Frames(25);
        Assert.Equal(1, Time.timeScale);

        // The first captured scale is kept for later pauses.
        Time.timeScale = 0.5f;
        // With the scale set to 0.5 by hand, a later stop still leaves originalTimeScale at 1.
        StartStopTime.startTime(false, h);
        Assert.Equal(1, StartStopTime.originalTimeScale);
        Frames(15);

        // Three frames are too few for the 0.2 second wait; Until then sees it finish by wall
        // clock while timeScale stays 0.
        h.StartCoroutine(h.Wait());
        Frames(3);
        Assert.False(h.waited);
        Until(() => h.waited, 2);
        Assert.Equal(0, Time.timeScale);

        // wait returns true while the 0.1 seconds are still running and false once they have
        // passed, and the next call starts waiting again.
        WaitData w = new WaitData();
        Assert.True(w.wait(0.1f));
        Until(() => !w.wait(0.1f), 2);
        Assert.True(w.wait(0.1f));
        Assert.True(StartStopTime.realTime() >= 0);
    }
}
