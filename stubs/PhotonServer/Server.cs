// Stand-in for the multiplayer cloud: a game server on TCP (frames: stubs/Photon/PhotonWire.cs). It keeps
// apps (app id and game version), their rooms and players, the master and its own time; it relays events
// and keeps each player's cached events (instantiations) for the players who join later.
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Threading;

namespace PhotonServer;

public class Server
{
    class Peer
    {
        public TcpClient tcp;
        public Stream stream;
        public string app, name = "";
        public Game game;
        public int id;
        public Dictionary<string, byte[]> props = new Dictionary<string, byte[]>();
        public List<byte[]> cached = new List<byte[]>();
    }

    class Game
    {
        public string app, name;
        public bool visible, open;
        public int max, lastId;
        public Dictionary<string, byte[]> props = new Dictionary<string, byte[]>();
        public List<Peer> peers = new List<Peer>();
    }

    readonly object gate = new object();
    readonly Stopwatch clock = new Stopwatch();
    readonly List<Peer> peers = new List<Peer>();
    readonly List<Game> games = new List<Game>();
    TcpListener listener;

    // The port listened on (useful after Start with port 0)
    public int Port { get { return ((IPEndPoint)listener.LocalEndpoint).Port; } }

    public void Start(string host, int port)
    {
        IPAddress[] addresses = Dns.GetHostAddresses(host);
        listener = new TcpListener(Array.Find(addresses, a => a.AddressFamily == AddressFamily.InterNetwork) ?? addresses[0], port);
        listener.Start();
        clock.Start();
        new Thread(Accept) { IsBackground = true }.Start();
    }

    public void Stop()
    {
        listener.Stop();
        lock (gate) foreach (Peer p in peers) p.tcp.Close();
    }

    void Accept()
    {
        try
        {
            while (true)
            {
                Peer p = new Peer { tcp = listener.AcceptTcpClient() };
                p.tcp.NoDelay = true;
                p.stream = p.tcp.GetStream();
                lock (gate) peers.Add(p);
                new Thread(() => Serve(p)) { IsBackground = true }.Start();
            }
        }
        catch (Exception) { } // stopped
    }

    void Serve(Peer p)
    {
        try
        {
            BinaryReader r = new BinaryReader(p.stream);
            while (true)
            {
                object[] m = PhotonWire.Receive(r);
                lock (gate) Handle(p, m);
            }
        }
        catch (Exception e)
        {
            if (!(e is IOException || e is ObjectDisposedException)) Console.WriteLine(e);
        }
        lock (gate)
        {
            Remove(p);
            peers.Remove(p);
            PushLobby(p.app);
        }
        p.tcp.Close();
    }

    void Handle(Peer p, object[] m)
    {
        Game g = p.game;
        switch ((int)m[0])
        {
            case PhotonWire.Hello:
                p.app = m[1] + "/" + m[2];
                p.name = (string)m[3];
                Send(p, PhotonWire.Welcome);
                PushLobby(p.app);
                break;
            case PhotonWire.Create:
                if (g != null || games.Exists(x => x.app == p.app && x.name == (string)m[1]))
                    Send(p, PhotonWire.Failed, true);
                else
                {
                    g = new Game { app = p.app, name = (string)m[1], visible = (bool)m[2], open = (bool)m[3], max = (int)m[4] };
                    Merge(g.props, m[5]);
                    games.Add(g);
                    Enter(p, g, true);
                }
                break;
            case PhotonWire.Join:
                Game room = games.Find(x => x.app == p.app && x.name == (string)m[1]);
                if (g != null || room == null || !room.open || room.max > 0 && room.peers.Count >= room.max)
                    Send(p, PhotonWire.Failed, false);
                else
                    Enter(p, room, false);
                break;
            case PhotonWire.Leave:
                Remove(p);
                PushLobby(p.app);
                break;
            case PhotonWire.PlayerProps:
                Peer target = g == null ? p : g.peers.Find(q => q.id == (int)m[1]);
                if (target == null) break;
                if (m[2] != null) target.name = (string)m[2];
                Merge(target.props, m[3]);
                if (g != null) Relay(p, PhotonWire.PlayerProps, target.id, m[2], m[3]);
                break;
            case PhotonWire.RoomProps:
                if (g == null) break;
                Merge(g.props, m[1]);
                Relay(p, PhotonWire.RoomProps, m[1]);
                PushLobby(p.app);
                break;
            case PhotonWire.Event:
                if (g == null) break;
                int to = (int)m[1];
                if ((bool)m[2]) p.cached.Add((byte[])m[3]);
                foreach (Peer q in g.peers)
                    if (to == PhotonWire.All || to == PhotonWire.Others && q != p || to == PhotonWire.Master && q == g.peers[0] || q.id == to)
                        Send(q, PhotonWire.Event, p.id, m[3]);
                break;
            case PhotonWire.Kick:
                Peer kicked = g != null && g.peers[0] == p ? g.peers.Find(q => q.id == (int)m[1]) : null;
                if (kicked == null) break;
                Remove(kicked);
                kicked.tcp.Close();
                break;
        }
    }

    void Enter(Peer p, Game g, bool created)
    {
        p.game = g;
        p.id = ++g.lastId;
        g.peers.Add(p);
        Send(p, PhotonWire.Joined, created, Entry(g), p.id, g.peers[0].id, g.peers.ConvertAll(Entry).ToArray());
        Relay(p, PhotonWire.PlayerIn, Entry(p));
        foreach (Peer q in g.peers)
            foreach (byte[] e in q.cached) Send(p, PhotonWire.Event, q.id, e);
        PushLobby(p.app);
    }

    void Remove(Peer p)
    {
        Game g = p.game;
        if (g == null) return;
        g.peers.Remove(p);
        p.game = null;
        p.cached.Clear();
        if (g.peers.Count == 0) games.Remove(g);
        foreach (Peer q in g.peers) Send(q, PhotonWire.PlayerOut, p.id, g.peers[0].id);
    }

    void PushLobby(string app)
    {
        if (app == null) return;
        List<object> list = new List<object>();
        foreach (Game g in games)
            if (g.app == app && g.visible) list.Add(Entry(g));
        int players = peers.FindAll(p => p.app == app).Count, rooms = games.FindAll(g => g.app == app).Count;
        foreach (Peer p in peers)
            if (p.app == app && p.game == null) Send(p, PhotonWire.Lobby, list.ToArray(), players, rooms);
    }

    void Relay(Peer from, int op, params object[] args)
    {
        foreach (Peer q in from.game.peers)
            if (q != from) Send(q, op, args);
    }

    void Send(Peer p, int op, params object[] args)
    {
        object[] m = new object[args.Length + 2];
        m[0] = op;
        // The time sent here is seconds since Start, as a double, while Photon's own server
        // timestamp is an int count of milliseconds.
        m[1] = clock.Elapsed.TotalSeconds;
        args.CopyTo(m, 2);
        try { PhotonWire.Send(p.stream, m); }
        catch (Exception) { } // a closed peer: its reader cleans up
    }

    // A room: name, player count, max players, open, properties, visible; a player: id, name, properties
    static object[] Entry(Game g) => new object[] { g.name, g.peers.Count, g.max, g.open, Wire(g.props), g.visible };
    static object Entry(Peer p) => new object[] { p.id, p.name, Wire(p.props) };

    // Properties on the wire: key, packed value, key, packed value...
    static void Merge(Dictionary<string, byte[]> props, object wire)
    {
        object[] w = (object[])wire;
        for (int i = 0; i < w.Length; i += 2) props[(string)w[i]] = (byte[])w[i + 1];
    }

    static object[] Wire(Dictionary<string, byte[]> props)
    {
        List<object> w = new List<object>();
        foreach (KeyValuePair<string, byte[]> kv in props) { w.Add(kv.Key); w.Add(kv.Value); }
        return w.ToArray();
    }
}

public static class Program
{
    // dotnet run --project stubs/PhotonServer -- [HOST] [PORT]; stops at the end of its input, Ctrl+C or kill
    public static void Main(string[] args)
    {
        Server server = new Server();
        server.Start(args.Length > 0 ? args[0] : "localhost", args.Length > 1 ? int.Parse(args[1]) : 5055);
        Console.WriteLine("Game server listening on " + (args.Length > 0 ? args[0] : "localhost") + ":" + server.Port);
        Console.In.ReadToEnd();
        server.Stop();
    }
}
