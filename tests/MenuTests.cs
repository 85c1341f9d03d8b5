/*
 * Each test builds a small standalone GUI scene through the World and Scenes helpers, advances
 * frames, then checks what was drawn with Drawn and acts through Click and the Engine input calls.
 * Option groups are checked for marking the chosen label between '>' and '<', saving it to
 * PlayerPrefs and restoring it after a scene load. Standard buttons are checked for the On/Off
 * preference toggle and for closing their parent menu by click or by Escape. The text field must
 * write typed text into NetworkMemory.input only after it is clicked, and the last test covers
 * draw order, rectangles, colours and a press that lasts one frame.
 */
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>Option groups, standard buttons, the text field and the drawing of GUI elements.</summary>
public class MenuTests : World
{
    [Fact]
    public void OptionGroupMarksTheChoiceSavesItAndRestoresItInANewScene()
    {
        // The value/label pairs are "1"/"one" and "3"/"three"; the first assertions show "3" is
        // the starting choice, kept under "laps" and saved in the "numOfLaps" preference.
        Standalone(() => Scenes.Options("laps", 0, 0, "3", "numOfLaps", "1", "one", "3", "three"));
        Assert.NotNull(Drawn(">three<"));
        Assert.Equal("3", GUIOptions.storedValues["laps"]);

        Click("one");

        Assert.NotNull(Drawn(">one<"));
        // The unchosen label is still drawn, only without the markers.
        Assert.NotNull(Drawn("three"));
        Assert.Equal("1", PlayerPrefs.GetString("numOfLaps"));
        Assert.Equal("1", GUIOptions.Find("laps").selectedValue);

        // Reloading the scene rebuilds the group, and it comes back with the saved "1" marked
        // without any click.
        Engine.LoadScene(Engine.SceneIndex("test"));
        Frames(1);
        Assert.NotNull(Drawn(">one<"));
        Assert.Equal("1", GUIOptions.storedValues["laps"]);

        // setOption marks a value without saving it.
        GUIOptions.setOption("laps", "3");
        // A frame must pass before Drawn can see the new mark.
        Frames(1);
        Assert.NotNull(Drawn(">three<"));
        Assert.Equal("1", PlayerPrefs.GetString("numOfLaps"));
    }

    [Fact]
    public void BoolOptionFlipsItsPreferenceAndDisableParentClosesTheMenu()
    {
        GameObject menu = null;
        Standalone(() =>
        {
            menu = Scenes.Make("menu");
            // With boolOption the button ignores its own label "x" and draws Off or On from the
            // "SOUNDS" preference.
            Scenes.Button("SOUNDS", "x", 0, 0, menu.transform).gameObject.AddComponent<GUIAStandardButton>().behaviour =
                GUIAStandardButton.GUIAStandardButton_behaviour.boolOption;
            Scenes.Button("back", "Back", 0, 40, menu.transform).gameObject.AddComponent<GUIAStandardButton>();
        });
        Frames(1);
        Assert.NotNull(Drawn("Off"));

        // Clicking stores "1" and the label reads On after the next frame; clicking again stores
        // "0".
        Click("Off");
        Assert.Equal("1", PlayerPrefs.GetString("SOUNDS"));
        Frames(1);
        Click("On");
        Assert.Equal("0", PlayerPrefs.GetString("SOUNDS"));

        // The back button keeps the default behaviour, which deactivates its parent menu.
        Click("Back");
        Assert.False(menu.active);

        // The menu is reactivated and drawn for a frame so that Escape has an open menu to close.
        menu.SetActiveRecursively(true);
        Frames(1);
        Engine.PressKey(KeyCode.Escape);
        Assert.False(menu.active);
    }

    [Fact]
    public void TypedTextLandsInTheClickedFieldAndInNetworkMemory()
    {
        Standalone(() =>
        {
            GUIAElementInput field = Scenes.Make("playerName").AddComponent<GUIAElementInput>();
            field.skin = Scenes.Skin;
            field.position = new Vector3(100, 300, 0);
            field.overrideDim = true;
            field.width = 200;
            field.height = 18;
        });
        // Text typed before any click reaches no field, so the stored value stays empty.
        Engine.TypeText("lost");
        Frames(1);
        Assert.Equal(string.Empty, NetworkMemory.input["playerName"]);

        // The click at (110, 305) falls inside the field's 200 by 18 rectangle at (100, 300),
        // which gives it focus.
        Engine.Click(new Vector2(110, 305));
        Frames(1);
        // Each \b deletes one character: "Ann" loses two to become "A", then "da" is added,
        // leaving "Ada".
        Engine.TypeText("Ann\b\bda");
        Frames(1);

        Assert.Equal("Ada", NetworkMemory.input["playerName"]);
        Assert.Equal("field", Drawn("Ada").Value.kind);
        // The drawn height is expected to be 20 even though height was set to 18.
        Assert.Equal(20, Drawn("Ada").Value.rect.height);
    }

    [Fact]
    public void ElementsDrawInLayersAndAClickIsPressedForOneFrame()
    {
        PressProbe probe = null;
        Standalone(() =>
        {
            GUIAImage logo = Scenes.Make("logo").AddComponent<GUIAImage>();
            logo.skin = Scenes.Skin;
            logo.background = Scenes.Blank("logo", 8, 8);
            logo.r = new Rect(10, 10, 50, 50);
            Scenes.Label("caption", "hello", 10, 70).overrideColor = true;
            GUIAImage back = Scenes.Make("back").AddComponent<GUIAImage>();
            back.skin = Scenes.Skin;
            back.background = Scenes.Blank("back", 8, 8);
            back.allScreen = true;
            GUIAElement0 title = Scenes.Make("title").AddComponent<GUIAElement0>();
            title.skin = Scenes.Skin;
            title.text = "TITLE";
            Scenes.Button("go", "go", 10, 100);
            Scenes.Button("off", "off", 10, 130).buttonEnabled = false;
            GUIAElement scaled = Scenes.Button("big", "big", 10, 400);
            scaled.overrideDim = true;
            scaled.width = 400;
            scaled.height = 45;
            scaled.useYX = false;
            scaled.position = new Vector3(10, 0, 160);
            probe = Scenes.Make("probe").AddComponent<PressProbe>();
        });
        Frames(1);
        // Engine.Screen lists draw calls in order, so indexes compare layers: the all-screen back
        // image first, then the logo image, then the label.
        string[] order = Engine.Screen.Select(d => d.text).ToArray();
        Assert.True(System.Array.IndexOf(order, "back") < System.Array.IndexOf(order, "logo"));
        Assert.True(System.Array.IndexOf(order, "logo") < System.Array.IndexOf(order, "hello"));
        // allScreen stretches the image over the whole 800 by 500 test screen.
        Assert.Equal(new Rect(0, 0, 800, 500), Drawn("back").Value.rect);
        Assert.Equal(48, Drawn("hello").Value.rect.width);
        Assert.Equal(0, Drawn("hello").Value.color.r);
        Assert.Equal(34, Drawn("go").Value.rect.width);
        // A disabled button is drawn with a red channel of 0.2.
        Assert.Equal(0.2f, Drawn("off").Value.color.r, 3);
        // With useYX false the position's x and z give the rectangle's x and y, so (10, 0, 160)
        // starts at (10, 160); the drawn height is expected to be 50.
        Assert.Equal(new Rect(10, 160, 400, 50), Drawn("big").Value.rect);
        Assert.Equal("label", Drawn("TITLE").Value.kind);
        // The overrides are put back on the shared skin.
        Assert.Equal(Color.white, Scenes.Skin.button.normal.textColor);

        probe.seen.Clear();
        Click("go");
        Frames(1);
        // The probe records the pressed button each frame: empty, then "go" for a single frame,
        // then empty again.
        Assert.Equal(new[] { string.Empty, "go", string.Empty }, probe.seen.ToArray());

        probe.seen.Clear();
        Click("off");
        // A disabled button never shows up as pressed.
        Assert.All(probe.seen, s => Assert.Equal(string.Empty, s));

        // On a client a server-only button only says so.
        NetworkBase.instance.connectionType = NetworkBase.ConnectionType.Client;
        probe.seen.Clear();
        Click("go");
        Assert.All(probe.seen, s => Assert.Equal(string.Empty, s));
    }
}
