// Stand-in for the Unity engine (it cannot run here): the legacy networking, plain and in one process,
// with no sockets. This peer is standalone, a server, or a client with no server to reach. RPCs run
// at once here for the modes that include this peer; what goes to the other peers is kept (and
// logged), the buffered calls apart. Remote players join and leave through the Engine's hooks.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public enum RPCMode
    {
        Server = 0,
        Others = 1,
        OthersBuffered = 5,
        All = 2,
        AllBuffered = 6,
    }

    public struct NetworkPlayer
    {
        internal int index;

        public string ipAddress { get { return "127.0.0.1"; } }

        public static bool operator ==(NetworkPlayer a, NetworkPlayer b) { return a.index == b.index; }
        public static bool operator !=(NetworkPlayer a, NetworkPlayer b) { return a.index != b.index; }
        public override bool Equals(object o) { return o is NetworkPlayer p && p.index == index; }
        public override int GetHashCode() { return index; }
        public override string ToString() { return index.ToString(); }
    }

    public struct NetworkViewID
    {
        internal int id;

        public override string ToString() { return "AllocatedID: " + id; }
    }

    public struct NetworkMessageInfo
    {
        internal NetworkPlayer from;
    }

    /// <summary>A call that went, or is buffered, for the other peers.</summary>
    internal sealed class SentCall
    {
        internal string function;
        internal RPCMode mode;
        internal object[] args;
        internal int group;

        public override string ToString() { return function + "(" + string.Join(", ", args.Select(a => a == null ? "null" : a.ToString())) + ")"; }
    }

    public static class Network
    {
        internal enum Peer { Disconnected, Server }

        internal static Peer peer;
        internal static readonly List<NetworkPlayer> connections = new List<NetworkPlayer>();
        internal static readonly List<SentCall> sent = new List<SentCall>();
        internal static readonly List<SentCall> buffered = new List<SentCall>();
        static int nextPlayer = 1;
        static int nextView = 1;

        internal static void Reset()
        {
            peer = Peer.Disconnected;
            connections.Clear();
            sent.Clear();
            buffered.Clear();
            nextPlayer = 1;
            sendRate = 15;
        }

        /// <summary>This peer; the server and a lone game are player 0.</summary>
        public static NetworkPlayer player { get { return new NetworkPlayer(); } }

        public static float sendRate { get; set; } = 15;

        /// <summary>Starts the server at once; the scripts get OnServerInitialized.</summary>
        public static void InitializeServer(int connections, int listenPort, bool useNat)
        {
            peer = Peer.Server;
            Debug.Log("Server listening on port " + listenPort + " for " + connections + " players");
            Engine.SendToAll("OnServerInitialized");
        }

        /// <summary>There is no other peer here: no server answers.</summary>
        public static void Connect(string ip, int remotePort)
        {
            Debug.Log("Network.Connect: no server answered at " + ip + ":" + remotePort);
        }

        public static Object Instantiate(Object prefab, Vector3 position, Quaternion rotation, int group)
        {
            Object o = Object.Instantiate(prefab, position, rotation);
            if (peer == Peer.Server) Keep(new SentCall { function = "Network.Instantiate", mode = RPCMode.OthersBuffered, args = new object[] { prefab.name }, group = group });
            return o;
        }

        public static void Destroy(GameObject g) { Object.Destroy(g); }

        /// <summary>Drops the player; the scripts get OnPlayerDisconnected.</summary>
        public static void CloseConnection(NetworkPlayer target, bool sendDisconnectionNotification)
        {
            if (!connections.Remove(target)) return;
            Debug.Log("Connection to player " + target + " closed");
            Engine.SendToAll("OnPlayerDisconnected", target);
        }

        /// <summary>Destroys the objects whose network views that player owns.</summary>
        public static void DestroyPlayerObjects(NetworkPlayer owner)
        {
            foreach (NetworkView v in NetworkView.views.Values.ToArray())
                if (v.ownerPlayer == owner && owner != player) Object.Destroy(v.gameObject);
        }

        public static void RemoveRPCsInGroup(int group) { buffered.RemoveAll(c => c.group == group); }

        /// <summary>Drops the buffered calls that player sent; every call kept here was sent by this peer.</summary>
        public static void RemoveRPCs(NetworkPlayer sender) { if (sender == player) buffered.Clear(); }

        public static NetworkViewID AllocateViewID() { return new NetworkViewID { id = nextView++ }; }

        internal static NetworkPlayer Join()
        {
            NetworkPlayer p = new NetworkPlayer { index = nextPlayer++ };
            connections.Add(p);
            Engine.SendToAll("OnPlayerConnected", p);
            return p;
        }

        internal static void Leave(NetworkPlayer p)
        {
            if (!connections.Remove(p)) return;
            Engine.SendToAll("OnPlayerDisconnected", p);
        }

        /// <summary>Keeps a call for the other peers; logs it unless it repeats the one before.</summary>
        internal static void Keep(SentCall call)
        {
            if (sent.Count == 0 || sent[sent.Count - 1].ToString() != call.ToString()) Debug.Log("[network] to the other peers: " + call);
            sent.Add(call);
            if (call.mode == RPCMode.AllBuffered || call.mode == RPCMode.OthersBuffered) buffered.Add(call);
        }
    }

    public class NetworkView : Behaviour
    {
        internal static readonly Dictionary<int, NetworkView> views = new Dictionary<int, NetworkView>();

        [NonSerialized] NetworkViewID id;
        [NonSerialized] internal NetworkPlayer ownerPlayer;

        /// <summary>The component whose state OnSerializeNetworkView sends.</summary>
        public Component observed;

        internal void Created()
        {
            id = Network.AllocateViewID();
            ownerPlayer = Network.player;
            views[id.id] = this;
        }

        internal void Forget()
        {
            if (views.TryGetValue(id.id, out NetworkView v) && v == this) views.Remove(id.id);
        }

        public NetworkViewID viewID
        {
            get { return id; }
            set
            {
                Forget();
                id = value;
                views[id.id] = this;
            }
        }

        public bool isMine { get { return ownerPlayer == Network.player; } }

        public static NetworkView Find(NetworkViewID viewID)
        {
            return views.TryGetValue(viewID.id, out NetworkView v) && !v.destroyed ? v : null;
        }

        /// <summary>Runs the [RPC] method here when the mode includes this peer, and keeps it for the others.</summary>
        public void RPC(string name, RPCMode mode, params object[] args)
        {
            if (Network.peer == Network.Peer.Disconnected)
            {
                Debug.LogError("Can't send RPC function since no connection was started yet.");
                return;
            }
            if (mode != RPCMode.Server) Network.Keep(new SentCall { function = name, mode = mode, args = args });
            if (mode == RPCMode.Others || mode == RPCMode.OthersBuffered) return;
            MethodInfo m = null;
            MonoBehaviour target = null;
            foreach (Component c in gameObject.components)
            {
                if (!(c is MonoBehaviour b)) continue;
                m = b.GetType().GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)
                    .FirstOrDefault(x => x.Name == name && x.IsDefined(typeof(RPC), true) && x.GetParameters().Length == args.Length);
                if (m != null) { target = b; break; }
            }
            if (m == null)
            {
                Debug.LogError("RPC call failed because the function '" + name + "' does not exist in any script attached to '" + gameObject.name + "'");
                return;
            }
            Engine.Call(target, m, args);
        }
    }

    /// <summary>What a writing stream serializes, a reading stream made from it hands back in order.</summary>
    public sealed class BitStream
    {
        readonly List<object> data;
        int next;

        internal BitStream(List<object> data, bool writing)
        {
            this.data = data;
            isWriting = writing;
        }

        public bool isWriting { get; }

        void Pass<T>(ref T value)
        {
            if (isWriting) data.Add(value);
            else value = next < data.Count ? (T)data[next++] : default(T);
        }

        public void Serialize(ref bool value) { Pass(ref value); }
        public void Serialize(ref int value) { Pass(ref value); }
        public void Serialize(ref float value) { Pass(ref value); }
        public void Serialize(ref Vector3 value) { Pass(ref value); }
        public void Serialize(ref Quaternion value) { Pass(ref value); }
    }
}
