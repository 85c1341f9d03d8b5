/*
 * Holds the persistent network setup and the connection role that the other classes check through
 * the static helpers. Awake keeps one instance across scene loads, destroys later copies and then
 * acts on connectionType. A client connects to ipAddress, a server starts listening, and a
 * standalone game spawns gameControl locally. On a server, gameControl is spawned by
 * Network.Instantiate only after Unity reports that the server is initialized.
 */
using UnityEngine;

public class NetworkBase : BaseController 
{
	public enum ConnectionType
	{
		StandAlone,
		Server,
		Client
	}
	
    public ConnectionType connectionType;
    public int maxConnections;
    public int listenPort;
    public string ipAddress;
    public string playerName;
    public bool toDebug;
    
    public Transform gameControl;

    public static NetworkBase instance = null;

    public static bool isServerOrStandAlone()
    {
        // All four helpers read the static instance, so they need a NetworkBase to have run Awake
        // first.
        return (instance.connectionType == ConnectionType.Server || instance.connectionType == ConnectionType.StandAlone);
    }

    public static bool isStandAlone()
    {
        return (instance.connectionType == ConnectionType.StandAlone);
    }

    public static bool isClient()
    {
        return (instance.connectionType == ConnectionType.Client);
    }

    public static bool isServer()
    {
        return (instance.connectionType == ConnectionType.Server);
    }

	public new void Awake () 
	{
        // base.Awake and the zero send rate are applied even on a copy that is about to be
        // destroyed.
        base.Awake();
        Network.sendRate = 0f;
        if(instance != null)
		{
			Destroy(this.gameObject);
			return;
		}
		instance = this;
		DontDestroyOnLoad(this.gameObject);
        // Unparents the object, since DontDestroyOnLoad acts on root objects.
        transform.parent = null;

        if(connectionType == NetworkBase.ConnectionType.Client)
        {
            ConnectToServer(ipAddress);
        }
        else if (connectionType == NetworkBase.ConnectionType.Server)
        {
            StartServer();
		}
		else
        {
            Instantiate(gameControl, Vector3.zero, Quaternion.identity);
		}
    }
	
	public void StartServer()
	{
        connectionType = ConnectionType.Server;
        // The last argument turns off NAT punchthrough. maxConnections is also what
        // NetworkController uses to size its player table.
        Network.InitializeServer(maxConnections, listenPort, false);
    }

    public void OnServerInitialized()
    {
        // Spawns the game controller in network group 0 so that every client gets it.
        // NetworkController.loadLevelCoroutine clears buffered RPCs in that same group.
        Network.Instantiate(gameControl, Vector3.zero, Quaternion.identity, 0);
    }

    public void ConnectToServer(string ip)
    {
        Network.Connect(ip, listenPort);
    }

    public void OnConnectedToServer()
    {

    }

}
