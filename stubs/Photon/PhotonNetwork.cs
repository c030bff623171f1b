// Stand-in for PUN's PhotonNetwork: the client of stubs/PhotonServer. Messages are read on a thread and
// handled once a frame on the engine's thread, held while a level loads; callbacks go by name to every
// active MonoBehaviour.
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Net.Sockets;
using System.Threading;
using ExitGames.Client.Photon;
using UnityEngine;

public class NetworkingPeer
{
    public void SendOutgoingCommands() { } // messages go out as they are made
}

public static class PhotonNetwork
{
    /// <summary>
    /// Nothing in this class reads automaticallySyncScene. In PUN it makes the other clients load
    /// the level that the master client loads with PhotonNetwork.LoadLevel.
    /// </summary>
    public static bool automaticallySyncScene, offlineMode;
    public static readonly NetworkingPeer networkingPeer = new NetworkingPeer();
    public static PhotonPlayer player { get; } = new PhotonPlayer(new object[] { -1, "", new object[0] });
    public static Room room { get; private set; }
    public static PhotonPlayer masterClient { get; private set; }
    public static int countOfPlayers { get; private set; }
    public static int countOfRooms { get; private set; }

    static TcpClient tcp;
    static bool welcomed;
    static int ping, viewCount;
    static double serverTime;
    static float sendTimer;
    static readonly Stopwatch sinceSync = new Stopwatch();
    static readonly Queue<(TcpClient, object[])> inbox = new Queue<(TcpClient, object[])>();
    static readonly List<PhotonPlayer> players = new List<PhotonPlayer>();
    static RoomInfo[] roomList = new RoomInfo[0];
    static Pump pump;
    const int Closed = -1, ConnectFailed = -2, Disconnected = -3, Rpc = 0, Spawn = 1, Serialize = 2;

    class Pump : MonoBehaviour
    {
        void Update() => Tick();
    }

    // The wire's hook for Vector3 (20), Quaternion (21) and Hashtable (22)
    static PhotonNetwork()
    {
        PhotonWire.writeOther = (w, v) =>
        {
            Hashtable h = v as Hashtable;
            float[] f = v is Vector3 a ? new[] { a.x, a.y, a.z } : v is Quaternion q ? new[] { q.x, q.y, q.z, q.w } : new float[0];
            if (h == null && f.Length == 0) return false;
            w.Write((byte)(h != null ? 22 : 17 + f.Length));
            foreach (float x in f) w.Write(x);
            if (h != null) w.Write(h.Count);
            foreach (KeyValuePair<object, object> kv in h ?? new Hashtable()) { PhotonWire.Write(w, kv.Key); PhotonWire.Write(w, kv.Value); }
            return true;
        };
        PhotonWire.readOther = (r, tag) =>
        {
            if (tag == 20) return new Vector3(r.ReadSingle(), r.ReadSingle(), r.ReadSingle());
            if (tag == 21) return new Quaternion(r.ReadSingle(), r.ReadSingle(), r.ReadSingle(), r.ReadSingle());
            Hashtable h = new Hashtable();
            for (int n = r.ReadInt32(); n > 0; n--) h[PhotonWire.Read(r)] = PhotonWire.Read(r);
            return h;
        };
    }

    public static bool connected => offlineMode || welcomed;
    public static bool inRoom => room != null;
    public static bool isMasterClient => offlineMode || masterClient == player;
    public static PhotonPlayer[] playerList => players.ToArray();
    public static double time { get { lock (inbox) return serverTime + sinceSync.Elapsed.TotalSeconds; } }
    public static int GetPing() => ping;
    public static RoomInfo[] GetRoomList() => roomList;
    internal static PhotonPlayer FindPlayer(int id) => players.Find(p => p.ID == id);

    public static string playerName
    {
        get { return player.name; }
        set { Send(PhotonWire.PlayerProps, player.ID, player.name = value, new object[0]); }
    }

    public static void ConnectToMaster(string host, int port, string appId, string gameVersion)
    {
        EngineHost.Persistent(ref pump, "PhotonPump");
        Close();
        TcpClient t = tcp = new TcpClient { NoDelay = true };
        object[] hello = { PhotonWire.Hello, appId, gameVersion, player.name };
        new Thread(() =>
        {
            Stopwatch sw = Stopwatch.StartNew();
            int end = ConnectFailed;
            try
            {
                t.Connect(host, port);
                PhotonWire.Send(t.GetStream(), hello);
                end = Closed;
                BinaryReader r = new BinaryReader(t.GetStream());
                while (true)
                {
                    object[] m = PhotonWire.Receive(r);
                    lock (inbox)
                    {
                        serverTime = (double)m[1];
                        sinceSync.Restart();
                        // The ping is taken once, from the start of the connect to the welcome,
                        // and never updated. PUN's GetPing follows the round-trip time throughout.
                        if ((int)m[0] == PhotonWire.Welcome) ping = (int)sw.ElapsedMilliseconds;
                        inbox.Enqueue((t, m));
                    }
                }
            }
            catch (System.Exception) { }
            lock (inbox) inbox.Enqueue((t, new object[] { end }));
        }) { IsBackground = true }.Start();
    }

    static void Tick()
    {
        while (!Application.isLoadingLevel)
        {
            (TcpClient, object[]) item;
            lock (inbox)
                if (!inbox.TryDequeue(out item)) break;
            if (item.Item1 == tcp) Handle(item.Item2);
        }
        if (room == null || Application.isLoadingLevel || (sendTimer += Time.unscaledDeltaTime) < 0.1f) return;
        sendTimer = 0;
        foreach (PhotonView v in new List<PhotonView>(PhotonView.all.Values))
            if (v != null && v.observed != null && v.isMine && v.gameObject.activeInHierarchy)
            {
                PhotonStream s = new PhotonStream { isWriting = true };
                v.Serialize(s, new PhotonMessageInfo { sender = player, timestamp = time });
                SendEvent(PhotonWire.Others, false, Serialize, v.viewID, s.data.ToArray());
            }
    }

    // Messages: op, server time, then what the server's Send wrote
    static void Handle(object[] m)
    {
        int op = (int)m[0];
        if (room == null && (op > PhotonWire.Joined || op > 0 && op < PhotonWire.Welcome)) return;
        PhotonPlayer p = m.Length > 2 && m[2] is int id ? FindPlayer(id) : null;
        switch (op)
        {
            case ConnectFailed:
                Close();
                Call("OnFailedToConnectToPhoton", StatusCode.ExceptionOnConnect);
                Call("OnDisconnectedFromPhoton");
                break;
            case Closed:
                Disconnect();
                break;
            case Disconnected:
                Call("OnDisconnectedFromPhoton");
                break;
            case PhotonWire.Welcome:
                welcomed = true;
                Call("OnConnectedToPhoton");
                Call("OnJoinedLobby");
                break;
            case PhotonWire.Lobby:
                roomList = System.Array.ConvertAll((object[])m[2], r => new RoomInfo((object[])r));
                countOfPlayers = (int)m[3];
                countOfRooms = (int)m[4];
                Call("OnReceivedRoomListUpdate");
                break;
            case PhotonWire.Failed:
                Call((bool)m[2] ? "OnPhotonCreateRoomFailed" : "OnPhotonJoinRoomFailed");
                break;
            case PhotonWire.Joined:
                room = new Room((object[])m[3]);
                player.ID = (int)m[4];
                viewCount = 0;
                foreach (object[] q in (object[])m[6])
                    players.Add((int)q[0] == player.ID ? player : new PhotonPlayer(q));
                masterClient = FindPlayer((int)m[5]);
                if ((bool)m[2]) Call("OnCreatedRoom");
                Call("OnJoinedRoom");
                break;
            case PhotonWire.PlayerIn:
                players.Add(p = new PhotonPlayer((object[])m[2]));
                Call("OnPhotonPlayerConnected", p);
                break;
            case PhotonWire.PlayerOut:
                players.Remove(p);
                foreach (PhotonView v in PhotonView.all.Values)
                    if (v != null && v.ownerId == p.ID) Object.Destroy(v.transform.root.gameObject);
                if (p == masterClient)
                {
                    masterClient = FindPlayer((int)m[3]);
                    Call("OnMasterClientSwitched", masterClient);
                }
                Call("OnPhotonPlayerDisconnected", p);
                break;
            case PhotonWire.PlayerProps:
                if (p == null) break;
                p.name = (string)m[3] ?? p.name;
                Props(m[4], p.customProperties);
                break;
            case PhotonWire.RoomProps:
                Props(m[2], room.customProperties);
                break;
            case PhotonWire.Event:
                object[] e = (object[])PhotonWire.Unpack((byte[])m[3]);
                PhotonView view;
                if ((int)e[0] == Spawn) Make((string)e[1], (Vector3)e[2], (Quaternion)e[3], (int)e[4]);
                else if (PhotonView.all.TryGetValue((int)e[1], out view) && view != null)
                {
                    if ((int)e[0] == Rpc) view.Run((string)e[2], (object[])e[3]);
                    else if (view.observed != null)
                        view.Serialize(new PhotonStream { data = new List<object>((object[])e[2]) }, new PhotonMessageInfo { sender = p, timestamp = (double)m[1] });
                }
                break;
        }
    }

    static void Call(string name, object arg = null) => EngineHost.SendToAll(name, arg);

    static void Close()
    {
        if (tcp != null) tcp.Close();
        tcp = null;
        welcomed = false;
        roomList = new RoomInfo[0];
        ClearRoom();
    }

    static void ClearRoom()
    {
        room = null;
        masterClient = null;
        players.Clear();
        player.ID = -1;
    }

    internal static void Send(params object[] m)
    {
        TcpClient t = tcp;
        // With offlineMode set, nothing is sent, so CreateRoom makes no room. PUN in offline mode
        // creates a local room at once and calls OnJoinedRoom.
        if (t == null || !t.Connected || offlineMode) return;
        try { PhotonWire.Send(t.GetStream(), m); }
        catch (System.Exception) { } // the reader sees the connection close
    }

    internal static void SendEvent(int target, bool cache, params object[] e)
    {
        if (room != null) Send(PhotonWire.Event, target, cache, PhotonWire.Pack(e));
    }

    // Properties go as key, packed value...; the local copy gets the values as the others will (an enum: int).
    internal static object[] SetProps(Hashtable local, Hashtable changes)
    {
        List<object> w = new List<object>();
        foreach (KeyValuePair<object, object> kv in changes) w.AddRange(new object[] { kv.Key.ToString(), PhotonWire.Pack(kv.Value) });
        Props(w.ToArray(), local);
        return w.ToArray();
    }

    internal static Hashtable Props(object wire, Hashtable local = null)
    {
        object[] w = (object[])wire;
        local = local ?? new Hashtable();
        for (int i = 0; i < w.Length; i += 2) local[w[i]] = PhotonWire.Unpack((byte[])w[i + 1]);
        return local;
    }

    public static void Disconnect()
    {
        if (tcp == null) return;
        Close();
        lock (inbox) inbox.Enqueue((null, new object[] { Disconnected })); // as in PUN, the callback comes when messages are next handled
    }

    public static void CreateRoom(string roomName, bool isVisible, bool isOpen, int maxPlayers, Hashtable customRoomProperties, string[] propsToListInLobby)
    {
        // propsToListInLobby is ignored here. In PUN it names the custom properties shown in the
        // lobby's room list.
        Send(PhotonWire.Create, roomName, isVisible, isOpen, maxPlayers, SetProps(new Hashtable(), customRoomProperties ?? new Hashtable()));
    }

    public static void JoinRoom(string roomName) => Send(PhotonWire.Join, roomName);

    public static void LeaveRoom()
    {
        if (room == null) return;
        Send(PhotonWire.Leave);
        ClearRoom();
        Call("OnLeftRoom");
    }

    public static void CloseConnection(PhotonPlayer kickPlayer)
    {
        if (isMasterClient && kickPlayer != null) Send(PhotonWire.Kick, kickPlayer.ID);
    }

    // The prefab's views get the ids owner * 1000 + n for the copy (so that Awake sees them), then 0 again.
    // The others make the same copy; the server keeps it for those who join later.
    public static GameObject Instantiate(string prefabName, Vector3 position, Quaternion rotation, int group)
    {
        // group is ignored here. In PUN it puts the object's views into that interest group.
        int first = player.ID * 1000 + viewCount + 1;
        GameObject go = Make(prefabName, position, rotation, first);
        viewCount += go.GetComponentsInChildren<PhotonView>(true).Length;
        SendEvent(PhotonWire.Others, true, Spawn, prefabName, position, rotation, first);
        return go;
    }

    static GameObject Make(string prefabName, Vector3 position, Quaternion rotation, int first)
    {
        GameObject prefab = (GameObject)Resources.Load(prefabName);
        PhotonView[] views = prefab.GetComponentsInChildren<PhotonView>(true);
        for (int i = 0; i < views.Length; i++) views[i].viewID = first + i;
        GameObject go = (GameObject)Object.Instantiate(prefab, position, rotation);
        foreach (PhotonView v in views) v.viewID = 0;
        foreach (PhotonView v in go.GetComponentsInChildren<PhotonView>(true)) PhotonView.all[v.viewID] = v;
        return go;
    }
}
