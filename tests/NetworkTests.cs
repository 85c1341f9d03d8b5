/*
 * Sent and Buffered turn the RPCs that Network records into strings, so tests can compare calls
 * and arguments directly. The tests start a server, client or standalone scene and drive
 * NetworkController. They cover how players fill the four slots or are refused, and how each
 * General call behaves: on a server it runs locally and is sent or buffered, standalone it runs
 * directly, and on a client it is dropped. Further tests cover NetworkKeyboard capture and
 * copying, NetworkAllignPos easing, NetworkMemory broadcasting and the networked message box.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>Networked play, and the message box on a network.</summary>
public class NetworkTests : World
{
    static string[] Sent() { return Network.sent.Select(c => c.ToString()).ToArray(); }

    static string[] Buffered() { return Network.buffered.Select(c => c.ToString()).ToArray(); }

    [Fact]
    public void ServerRegistersPlayersInFreeSlotsAndRefusesLateOrExtraOnes()
    {
        // Starting as a server instantiates gameControl over the network and puts the server's own
        // player and keyboard in slot 0, with the game in configuration.
        Scene(NetworkBase.ConnectionType.Server, () => { });
        NetworkController nc = NetworkController.instance;
        Assert.NotNull(nc);
        Assert.Contains("Network.Instantiate(gameControl)", Sent());
        Assert.Equal(Network.player, nc.players[0].player);
        Assert.Equal("PlayerKeyb0", nc.players[0].keyboard.name);
        Assert.Equal(GameStatusEnum.gameConfiguration, BaseController.c.status);

        // Joining players take slots in order, and each registration is buffered so that later
        // peers replay it.
        NetworkPlayer one = Engine.JoinPlayer();
        NetworkPlayer two = Engine.JoinPlayer();
        Assert.Equal(one, nc.players[1].player);
        Assert.Equal(2, nc.findPlayer(two));
        Assert.Contains("registerUser(1, 1)", Buffered());
        Transform owned = ((Transform)Engine.InstantiateOwnedBy(one, nc.playerKeyboard));

        // Leaving frees the slot and destroys the objects that player owned, while the server's
        // own keyboard stays.
        Engine.LeavePlayer(one);
        Frames(1);
        Assert.Null(nc.players[1]);
        Assert.False(owned);
        Assert.True(nc.players[0].keyboard);

        // The next player takes the lowest free slot, 1; once slot 3 is filled, a fifth player
        // gets -1, is dropped from the connections, and a no-room message is logged.
        Assert.Equal(1, nc.findPlayer(Engine.JoinPlayer()));
        NetworkPlayer last = Engine.JoinPlayer();
        Assert.Equal(3, nc.findPlayer(last));
        NetworkPlayer extra = Engine.JoinPlayer();
        Assert.Equal(-1, nc.findPlayer(extra));
        Assert.DoesNotContain(extra, Network.connections);
        Assert.Contains("No room for incoming player", Log());

        Engine.LeavePlayer(last);
        // Once the game is playing, joins are refused even though slot 3 was just freed.
        BaseController.c.status = GameStatusEnum.gamePlaying;
        NetworkPlayer late = Engine.JoinPlayer();
        Assert.Equal(-1, nc.findPlayer(late));
        Assert.DoesNotContain(late, Network.connections);
    }

    [Fact]
    public void ServerCallsRunHereAndAreKeptForTheOthers()
    {
        Engine.AddScene("Intro", () => { });
        Scene(NetworkBase.ConnectionType.Server, () => { });
        NetworkController nc = NetworkController.instance;
        // Clearing the sent log leaves only the calls made below for the final comparison.
        Network.sent.Clear();

        // On the server temp_pressedButton stays empty at once, and pressedButton reads "start"
        // after one frame.
        nc.setPressedButtonGeneral("start");
        Assert.Equal(string.Empty, GUIAElement.temp_pressedButton);
        Frames(1);
        Assert.Equal("start", GUIAElement.pressedButton);
        nc.setValueToNetworkInputDictionaryGeneral("name", "Ann");
        Assert.Equal("Ann", NetworkMemory.input["name"]);
        nc.setTimeScaleGeneral(0.5f);
        Assert.Equal(0.5f, Time.timeScale);
        nc.setSendRateGeneral(20);
        Assert.Equal(20, Network.sendRate);
        nc.startCountDownGeneral();
        Assert.Equal(GameStatusEnum.gamePlaying, BaseController.c.status);

        // changeViewGeneral gives the keyboard's view a new ID, so the old ID no longer resolves,
        // and both changeView and assignView are sent.
        NetworkView view = nc.players[0].keyboard.networkView;
        NetworkViewID old = view.viewID;
        nc.changeViewGeneral(Network.player, old);
        Assert.NotEqual(old.ToString(), view.viewID.ToString());
        Assert.Same(view, NetworkView.Find(view.viewID));
        Assert.Null(NetworkView.Find(old));

        Assert.Equal(new[] { "setPressedButton(start)", "setValueToNetworkInputDictionary(name, Ann)", "setTimeScale(0.5)", "setSendRate(20)", "startCountDown()",
                             "changeView(0, " + old + ")", "assignView(" + old + ", " + view.viewID + ")" }, Sent());
        // The send rate change is sent but not buffered, so joining peers do not replay it.
        Assert.DoesNotContain("setSendRate(20)", Buffered());

        // Loading by index sets gameLevelLoading first; scene 0 is the Intro scene added above,
        // and once setValue calls are filtered out, rpc_loadLevelInt(0) is the only buffered call
        // left.
        nc.loadLevel(0);
        Assert.Equal(GameStatusEnum.gameLevelLoading, BaseController.c.status);
        Until(() => Engine.LoadedScene == "Intro", 3);
        Assert.Equal(new[] { "rpc_loadLevelInt(0)" }, Buffered().Where(b => !b.StartsWith("setValue")).ToArray());
    }

    [Fact]
    public void StandaloneCallsDirectlyAndAClientDoesNothing()
    {
        Engine.AddScene("moreGames", () => { });
        Standalone(() => { });
        NetworkController nc = NetworkController.instance;
        // Standalone, the calls act directly: the time scale changes, the send rate does not, the
        // named scene loads, nothing is sent and no error is logged.
        nc.setTimeScaleGeneral(0.5f);
        nc.setSendRateGeneral(20);
        nc.loadLevel("moreGames");
        Frames(1);
        Assert.Equal(0.5f, Time.timeScale);
        Assert.NotEqual(20, Network.sendRate);
        Assert.Equal("moreGames", Engine.LoadedScene);
        Assert.Empty(Network.sent);
        Assert.DoesNotContain(Log(), l => l.StartsWith("Error"));

        // As a client only the pressed button takes effect locally, in temp_pressedButton; the
        // time scale, memory values and level loads are ignored and nothing is sent.
        NetworkBase.instance.connectionType = NetworkBase.ConnectionType.Client;
        nc.setPressedButtonGeneral("start");
        Assert.Equal("start", GUIAElement.temp_pressedButton);
        nc.setTimeScaleGeneral(1);
        nc.setValueToNetworkInputDictionaryGeneral("a", "b");
        nc.loadLevel(0);
        Frames(1);
        Assert.Equal(0.5f, Time.timeScale);
        Assert.Equal(string.Empty, NetworkMemory.input["a"]);
        Assert.Equal("moreGames", Engine.LoadedScene);
        Assert.Empty(Network.sent);
    }

    [Fact]
    public void ClientConnectsToItsAddressAndHearsNoServer()
    {
        Scene(NetworkBase.ConnectionType.Client, () => { });
        Assert.Contains("Network.Connect: no server answered at 127.0.0.1:25000", Log());
        Assert.Null(NetworkController.instance);
    }

    [Fact]
    public void KeyboardCapturesKeysAndMouseAndACopyReadsThemBack()
    {
        Scene(NetworkBase.ConnectionType.Server, () => { });
        NetworkKeyboard mine = NetworkController.instance.players[0].keyboard;
        // copy is a second keyboard owned by a joined player, which the test uses as the remote
        // copy.
        NetworkKeyboard copy = ((Transform)Engine.InstantiateOwnedBy(Engine.JoinPlayer(), NetworkController.instance.playerKeyboard)).GetComponent<NetworkKeyboard>();
        Frames(1);
        Assert.Same(mine, NetworkKeyboard.instance);

        Engine.HoldKey(KeyCode.UpArrow);
        Engine.MoveMouse(new Vector2(100, 0));
        Frames(1);
        Assert.True(mine.keyDown(KeyCode.UpArrow));
        Assert.False(mine.keyDown(KeyCode.LeftArrow));
        // The mouse position stays zero while the game is not playing, and the copy sees nothing
        // before synchronizing.
        Assert.Equal(Vector3.zero, mine.mousePosition);
        Assert.False(copy.keyDown(KeyCode.UpArrow));

        BaseController.c.status = GameStatusEnum.gamePlaying;
        Engine.MoveMouse(new Vector2(200, 0));
        Frames(1);
        // While playing, moving the mouse to (200, 0) gives an x of 8, and moving it to (400, 100)
        // gives (20, -8, 0).
        Assert.Equal(8, mine.mousePosition.x, 3);
        Engine.MoveMouse(new Vector2(400, 100));
        Frames(1);
        Near(new Vector3(20, -8, 0), mine.mousePosition);

        // Synchronize serializes the owner's state into the copy, and the owner is marked as the
        // one sending.
        Engine.Synchronize(mine.networkView, copy.networkView);
        Assert.True(mine.sending);
        Assert.True(copy.keyDown(KeyCode.UpArrow));
        Near(mine.mousePosition, copy.mousePosition);

        // A stream whose second value is -1 still sets the mouse position but leaves the copy's
        // keys as they were.
        List<object> bad = new List<object> { new Vector3(1, 1, 1), -1 };
        Engine.Invoke(copy, "OnSerializeNetworkView", new object[] { new BitStream(bad, false), new NetworkMessageInfo() });
        Near(Vector3.one, copy.mousePosition);
        Assert.True(copy.keyDown(KeyCode.UpArrow));
    }

    [Fact]
    public void AlignedCopyEasesTowardsTheSentPosition()
    {
        NetworkAllignPos a = null, b = null;
        Engine.Build(() =>
        {
            foreach (string n in new[] { "a", "b" })
            {
                GameObject g = new GameObject(n);
                g.AddComponent<Rigidbody>();
                g.AddComponent<NetworkView>();
                NetworkAllignPos p = g.AddComponent<NetworkAllignPos>();
                if (n == "a") a = p; else b = p;
            }
        });
        Frames(1);
        a.transform.position = new Vector3(10, 0, 0);
        a.transform.rotation = Quaternion.AngleAxis(90, Vector3.up);
        a.rigidbody.velocity = new Vector3(1, 0, 0);

        // After one synchronization b holds the sent position and velocity, applies a tenth of the
        // velocity (0.1 of 1) to its body, and turns 9 of the 90 degrees.
        Engine.Synchronize(a.networkView, b.networkView);

        Assert.True(b.doAllign);
        Near(new Vector3(10, 0, 0), b.position);
        Near(new Vector3(1, 0, 0), b.velocity);
        Near(new Vector3(0.1f, 0, 0), b.rigidbody.velocity);
        Assert.Equal(9, Quaternion.Angle(Quaternion.identity, b.transform.rotation), 1);
        a.rigidbody.velocity = Vector3.zero;
        // With a stopped, 50 frames of easing bring b to near the sent x of 10.
        Frames(50);
        Assert.InRange(b.transform.position.x, 10, 11.1f);
    }

    [Fact]
    public void MemoryValuesReachEveryPeerAndAMissingKeyIsEmpty()
    {
        Scene(NetworkBase.ConnectionType.Server, () => { });
        // Setting a NetworkMemory value on a server sends exactly one setValue RPC; reading an
        // unknown key gives an empty string.
        Network.sent.Clear();
        NetworkMemory.input["lap"] = "2";
        Assert.Equal("2", NetworkMemory.input["lap"]);
        Assert.Equal(new[] { "setValueToNetworkInputDictionary(lap, 2)" }, Sent());
        Assert.Equal(string.Empty, NetworkMemory.input["none"]);
    }

    [Fact]
    public void MessageBoxOnANetworkClosesByItselfAfterSixSeconds()
    {
        Scene(NetworkBase.ConnectionType.Server, Scenes.MessageBox);
        NetworkController.instance.showMsgBoxGeneral("HI", false, 0);
        // Within 25 frames the box pauses the game by setting the time scale to 0.
        Assert.Contains("showMsgBox(HI, False, 0)", Sent());
        Frames(25);
        Assert.Equal(0, Time.timeScale);
        // A Stopwatch measures real time because game time is stopped; the box resumes play
        // between 5 and 7 seconds and is hidden 25 frames later.
        System.Diagnostics.Stopwatch w = System.Diagnostics.Stopwatch.StartNew();
        Until(() => Time.timeScale > 0, 8);
        Assert.InRange(w.Elapsed.TotalSeconds, 5, 7);
        Frames(25);
        Assert.False(MsgBox.instance.showing);
    }
}
