/*
 * Tracks connected players in fixed slots and sends game-wide actions to the peers. Each xGeneral
 * method follows one rule: a client returns or only records locally, a server sends the matching
 * RPC (often buffered so later joiners replay it), and a standalone game calls the handler
 * directly. Connections fill the first free slot, and registerUser records the slot on every peer.
 * Each player's NetworkKeyboard is then bound to its slot by bindKeyboardToPlayer. The slot index
 * is the key used by assignInput and loadLevel's peers.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class NetworkController : MonoBehaviour 
{
	public static NetworkController instance = null;

    public Transform playerKeyboard;

	public NetworkPlayerExt[] players;

	public int currentPlayerIndex = -1;
	
	void Awake()
	{	
		if(instance!=null)
		{
			// Only the old component is destroyed, not its GameObject, and the new one takes over
			// the static instance.
			DestroyImmediate(instance);

		}
		instance = this;
		
		DontDestroyOnLoad(this.gameObject);

		// One slot per allowed connection. An empty slot is null, and currentPlayerIndex is this
		// peer's own slot.
		players = new NetworkPlayerExt[NetworkBase.instance.maxConnections];
		currentPlayerIndex = 0;
	}
	
	void Start () 
	{
		if(NetworkBase.isServerOrStandAlone())
		{
			// Unity does not raise OnPlayerConnected for the server itself, so the server or
			// standalone player registers itself here to take slot 0 first.
			OnPlayerConnected(Network.player);
		}
		
        if (NetworkBase.instance.connectionType != NetworkBase.ConnectionType.StandAlone)
		{
            Transform networkKeyboard = (Transform)Network.Instantiate(playerKeyboard, Vector3.zero, Quaternion.identity, 0);
		    NetworkKeyboard netKeyboard = networkKeyboard.GetComponent<NetworkKeyboard>();
			// Sent AllBuffered so that clients joining later also bind this keyboard to its owner.
			networkView.RPC("bindKeyboardToPlayer",RPCMode.AllBuffered, netKeyboard.networkView.viewID, Network.player, NetworkBase.instance.playerName);
		}
		else
		{
            Transform networkKeyboard = (Transform)Instantiate(playerKeyboard, Vector3.zero, Quaternion.identity);
			NetworkKeyboard netKeyboard = networkKeyboard.GetComponent<NetworkKeyboard>();
			
			// Standalone games have no peers, so the binding runs directly.
			bindKeyboardToPlayer(netKeyboard.networkView.viewID, Network.player, NetworkBase.instance.playerName);
		}
		
		networkView.observed = this;
	}
	
	public int findPlayer(NetworkPlayer player)
	{
		// Skips empty slots and returns the first match, or -1 when the player holds no slot.
		for(int i=0;i<players.Length;i++)
		{
			if(players[i] == null)
			{
				continue;	
			}
			
			if(players[i].player == player)
			{
				return i;
			}
			
		}
		
		return -1;
	}

	public void OnPlayerConnected(NetworkPlayer player)
	{
        if (NetworkBase.instance.toDebug)
        {
            print("New Connection from " + player.ipAddress);
        }

		// Server only: connections are refused once the game has moved past configuration or the
		// idle state.
		if(NetworkBase.instance.connectionType == NetworkBase.ConnectionType.Server && BaseController.c.status != GameStatusEnum.gameConfiguration && BaseController.c.status != GameStatusEnum.none)
		{
			print("Connection allowed only during configuration. Actual staus: "+BaseController.c.status);
			Network.CloseConnection(player,true);
			return;
		}
					
		int i;
		// Finds the first empty slot. Example: with 4 slots and slot 1 freed by a disconnect, the
		// new player gets slot 1.
		for(i=0;i<players.Length;i++)
		{
			if(players[i] == null)
			{
				break;	
			}
		}
		
		if(i == players.Length)
		{
			print("No room for incoming player");
			Network.CloseConnection(player,true);
			return;
		}
		
		registerUser(player,i);
		if(NetworkBase.instance.connectionType == NetworkBase.ConnectionType.Server)
		{
			// Buffered to the others, so every client, including ones that join later, builds the
			// same slot table.
			networkView.RPC("registerUser",RPCMode.OthersBuffered, player,i);
		}
		else if(NetworkBase.instance.connectionType == NetworkBase.ConnectionType.StandAlone)
		{
		}
	}
	//    The message is sent to all other peers in the game.    The recipient list may contain Network.player. This will 
	//	execute the RPC function on the local game object. 
	[RPC]
	public void registerUser(NetworkPlayer player, int i)
	{
        if (NetworkBase.instance.toDebug)
        {
            print("registering user " + i);
        }

		// Indices outside the table are ignored, which guards against RPC values the local table
		// cannot hold.
		if(i < 0 || i >= players.Length)
		{
			return;
		}

		// The peer being registered sees a success message and takes the slot as its own index;
		// the others see a new-player notice.
		if(player != Network.player)
		{
			InPlayMovungUpInfo.showMovingUpInfo("New player connected", true);
		}
		else
		{
			InPlayMovungUpInfo.showMovingUpInfo("Successfully connected", true);

			currentPlayerIndex = i;
		}

		NetworkPlayerExt n = new NetworkPlayerExt();
		n.player = player;
		players[i] = n;
		
		if(player == Network.player)
		{
			currentPlayerIndex = i;
		}
	}
	
	public void OnConnectedToServer()
	{

	}

	public void OnPlayerDisconnected(NetworkPlayer player)
	{
        if (NetworkBase.instance.toDebug)
        {
            print("Disconnection from " + player.ipAddress);
        }

		int i = findPlayer(player);
		if(i == -1)
		{
			print("Player not found");
		}
		
		// The gone player's buffered calls would reach the players who join later.
		Network.RemoveRPCs(player);
		Network.DestroyPlayerObjects(player);
		if(i != -1)
		{
			players[i] = null;
		}
	}

	public void loadLevel(int i)
	{
		if(NetworkBase.isClient())
		{
			return;
		}
		
		Debug.Log("sending load level");
		
		// Only the integer overload sets the loading status before the load.
		BaseController.c.status = GameStatusEnum.gameLevelLoading;

        if (NetworkBase.isServer())
        {
            StartCoroutine(loadLevelCoroutine(string.Empty, i));
        }
        else if (NetworkBase.isStandAlone())
        {
            rpc_loadLevelInt(i);
        }
	}
	
	public void loadLevel(string s)
	{
		if(NetworkBase.isClient())
		{
			return;
		}
		
		Debug.Log("sending load level");

        if (NetworkBase.isServer())
        {
            StartCoroutine(loadLevelCoroutine(s, -1));
        }
        else if (NetworkBase.isStandAlone())
        {
            rpc_loadLevelString(s);
        }
	}
	
	public IEnumerator loadLevelCoroutine(string level, int levelInt)
	{
        WaitData w = new WaitData();
        while (w.wait(0.7f))
        {
            yield return 0;
        }

        // Clears buffered RPCs in group 0, so late joiners do not replay calls from the old level,
        // before buffering the load call for all peers.
        Network.RemoveRPCsInGroup(0);

        // An empty name picks the numeric overload; loadLevel(int) passes string.Empty for exactly
        // this reason.
        if (level != string.Empty)
        {
            networkView.RPC("rpc_loadLevelString", RPCMode.AllBuffered,level);
        }
        else
        {
            networkView.RPC("rpc_loadLevelInt", RPCMode.AllBuffered, levelInt);
        }

        while (w.wait(0.7f))
        {
            yield return 0;
        }
	}
	
	//    The message is sent to all other peers in the game.    The recipient list may contain Network.player. This will 
	//	execute the RPC function on the local game object. 
	[RPC]
	public virtual void rpc_loadLevelInt(int level)
	{
		Debug.Log("Load level");		

		Application.LoadLevel(level);
	}
	
	//    The message is sent to all other peers in the game.    The recipient list may contain Network.player. This will 
	//	execute the RPC function on the local game object. 
	[RPC]
	public virtual void rpc_loadLevelString(string level)
	{
		Debug.Log("Load level");		

		Application.LoadLevel(level);
	}
	
	[RPC]
	public void bindKeyboardToPlayer(NetworkViewID n, NetworkPlayer p, string playerName)
	{
        if (NetworkBase.instance.toDebug)
        {
            print("bindKeyboardToPlayer binding player");
        }

		int i = findPlayer(p);
		if(i == -1)
		{
			print("Player not found");
		}
		else
		{
			// Names the keyboard after its slot, for example "PlayerKeyb2" for slot 2, and records
			// its view among the objects tied to that player.
			Transform atransform = (NetworkView.Find(n)).transform;
			atransform.name = "PlayerKeyb"+i;
			
			players[i].keyboard = atransform.GetComponent<NetworkKeyboard>();
			
			//serve per disconnettersi
			players[i].objectToDestroy[atransform.networkView] = true;
			
			players[i].playerName = playerName;
		}

		// The first keyboard bound moves the game from idle into configuration, which is when
		// OnPlayerConnected lets clients join.
		if(BaseController.c.status == GameStatusEnum.none)
		{
			BaseController.c.status = GameStatusEnum.gameConfiguration;
		}
    }
	
	public void startCountDownGeneral()
	{
		if(NetworkBase.isClient())
		{
			return;	
		}
			
		if(NetworkBase.isServer())
		{
			Debug.Log("send start count down");
			networkView.RPC("startCountDown",RPCMode.AllBuffered);
		}
		else
		{
			CountDown.instance.StartCoroutine(CountDown.instance.countDownEffect());
		}
	}
		
	[RPC]
	public void startCountDown()
	{
        if (NetworkBase.instance.toDebug)
        {
            print("start count down");
        }

		// Without a countdown object in the scene, play starts at once.
		if(CountDown.instance!=null)
        {
            CountDown.instance.StartCoroutine(CountDown.instance.countDownEffect());
        }
        else
        {
            BaseController.c.status = GameStatusEnum.gamePlaying;
        }
    }
    
    public void showMsgBoxGeneral(string t, bool doWritingEffect, float timeToWait)
	{
		if(NetworkBase.isClient())
		{
            return;
        }

        if (NetworkBase.isServer())
        {
            // Unbuffered, so players who join later do not see the message.
            networkView.RPC("showMsgBox", RPCMode.All, t, doWritingEffect, timeToWait);
        }
        else
        {
            showMsgBox(t, doWritingEffect, timeToWait);
        }
    }

	
	[RPC]
	public void showMsgBox(string t, bool doWritingEffect, float timeToWait)
	{
        MsgBox.instance.show(t,doWritingEffect,timeToWait);
	}
    
    [RPC]
    public void showMovingUpInfo(string msg)
    {
        InPlayMovungUpInfo.showMovingUpInfoLocal(msg);
    }
    
    //    The message is sent to all other peers in the game.    The recipient list may contain Network.player. This will 
	//	execute the RPC function on the local game object. 
    [RPC]
    public void assignInput(int i, NetworkViewID v)
    {
        if (NetworkBase.instance.toDebug)
        {
            print("Assign input start");
        }

        // Quietly ignores slots that are out of range or empty, as well as players with no bound
        // keyboard record.
        if (i < 0 || i >= players.Length || players[i] == null)
        {
            return;
        }

        Transform atransform = (NetworkView.Find(v)).transform;
        Component[] components = atransform.GetComponents<Component>();
        // Gives the slot's keyboard to every KeyboardControlled component on the target object, so
        // one object can carry several input readers.
        foreach (Component c in components)
        {
            if (c is KeyboardControlled)
            {
                    (c as KeyboardControlled).keyboardInput = players[i].keyboard;
				
				if (NetworkBase.instance.toDebug)
                {
	                print("Assign input " + i + " to object " + v + " "+c.transform.name);
                }
            }
        }
    }
	
	public void assignInputGeneral(int i, NetworkViewID v)
	{
		if(instance.players[i] == null)
		{
			return;	
		}
		
	    if (NetworkBase.isServer())
	    {
			instance.networkView.RPC("assignInput",RPCMode.All,i,v);
		}
		else if (NetworkBase.isStandAlone())
		{
			instance.assignInput(i,v);
		}
	}

    //    The message is sent to all other peers in the game.    The recipient list may contain Network.player. This will 
    //	execute the RPC function on the local game object. 
    [RPC]
    public void changeView(NetworkPlayer p, NetworkViewID v)
    {
        // Every peer receives the call, but only the named player acts on it. That player
        // allocates a fresh view ID, which it owns, and tells the others to remap.
        if (Network.player != p)
        {
            return;
        }

        NetworkViewID newId = Network.AllocateViewID();
        if (NetworkBase.instance.toDebug)
        {
            print("changeView to " + (NetworkView.Find(v)).transform.name + "  player " + p + " new view " + newId);
        }
        NetworkView thisnw = (NetworkView.Find(v));
        thisnw.viewID = newId;
        // Buffered to the others so that later joiners apply the same old-to-new ID mapping.
        networkView.RPC("assignView", RPCMode.OthersBuffered, v, newId);
    }
    //    The message is sent to all other peers in the game.    The recipient list may contain Network.player. This will 
    //	execute the RPC function on the local game object. 
    [RPC]
    public void assignView(NetworkViewID v, NetworkViewID nv)
    {
        if (NetworkBase.instance.toDebug)
        {
            print("assign view to " + (NetworkView.Find(v)).transform.name + "   new view " + nv);
        }
        NetworkView thisnw = (NetworkView.Find(v));
        thisnw.viewID = nv;
    }
	
	public void changeViewGeneral(NetworkPlayer p, NetworkViewID v)
	{
        // Only a server sends ownership changes; clients and standalone games do nothing.
        if (NetworkBase.instance.connectionType == NetworkBase.ConnectionType.Server)
        {
            if (NetworkBase.instance.toDebug)
            {
                print("send request changeView to " + (NetworkView.Find(v)).transform.name + "  player " + p);
            }
            instance.networkView.RPC("changeView", RPCMode.All, p, v);
        }
	}

    public void setSendRateGeneral(int sendRate)
    {
		if(!NetworkBase.isServer())
		{
			return;
		}

        if (NetworkBase.instance.toDebug)
        {
            print("setting send rate to " + sendRate);
        }
        instance.networkView.RPC("setSendRate", RPCMode.All, sendRate);
    }
	
    //    The message is sent to all other peers in the game.    The recipient list may contain Network.player. This will 
    //	execute the RPC function on the local game object. 
    [RPC]
    public void setSendRate(int sendRate)
    {
        Network.sendRate = sendRate;
    }

	
	public void setValueToNetworkInputDictionaryGeneral(string key, string value)
	{
		if(NetworkBase.isClient())
		{
			return;	
		}
		
		if(NetworkBase.isServer())
		{
			networkView.RPC("setValueToNetworkInputDictionary",RPCMode.AllBuffered, key, value);
		}
		else
		{
			setValueToNetworkInputDictionary(key, value);
		}
	}
	[RPC]
	public void setValueToNetworkInputDictionary(string key, string value)
	{
			((Dictionary<string,string>)NetworkMemory.input)[key] = value;
	}
	
	
	public void setTimeScaleGeneral(float scale)
	{
		if(NetworkBase.isClient())
		{
			return;	
		}
		
		if(NetworkBase.isServer())
		{
			networkView.RPC("setTimeScale",RPCMode.AllBuffered, scale);
		}
		else
		{
			setTimeScale(scale);
		}
	}

    [RPC]
    public void setTimeScale(float scale)
    {
        Time.timeScale = scale;
    }

	
	public void setPressedButtonGeneral(string buttonName)
	{
		// A client only records its press in temp_pressedButton and sends nothing itself.
		if(NetworkBase.isClient())
		{
			GUIAElement.temp_pressedButton = buttonName;
		}
		else if(NetworkBase.isStandAlone())
		{
			// Standalone games apply the press directly to pressedButton and then clear the
			// pending temp value.
			GUIAElement.pressedButton = GUIAElement.temp_pressedButton = buttonName;
			
			Debug.Log(GUIAElement.temp_pressedButton);
			
			GUIAElement.temp_pressedButton = string.Empty;
		}
		else
		{
			// A server sends the press to every peer as network_pressedButton, buffered for late
			// joiners, and clears its pending temp value.
			networkView.RPC("setPressedButton",RPCMode.AllBuffered, buttonName);
			
			GUIAElement.temp_pressedButton = string.Empty;
		}
	}	
	
	[RPC]
	public void setPressedButton(string buttonName)
	{
		GUIAElement.network_pressedButton = buttonName;
	}
	
	
	void Update () 
	{
	}
	
}
