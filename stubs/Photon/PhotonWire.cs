// Stand-in for the game server's wire format, compiled by the client stand-in and by stubs/PhotonServer:
// a frame is an int32 length and a tagged value; every message is an object[] whose first item is its op.
using System;
using System.IO;

static class PhotonWire
{
    // Client to server; the server relays PlayerProps, RoomProps and Event with the same ops
    public const int Hello = 1, Create = 2, Join = 3, Leave = 4, PlayerProps = 5, RoomProps = 6, Event = 7, Kick = 8;
    // Server to client; item 1 of every message from the server is its time
    public const int Welcome = 20, Lobby = 21, Failed = 22, Joined = 23, PlayerIn = 24, PlayerOut = 25;
    // Event targets, or else a player's id
    public const int Others = 0, All = -1, Master = -2;

    // The client's own types (tags from 20): write returns false for a type it doesn't know
    public static Func<BinaryWriter, object, bool> writeOther;
    public static Func<BinaryReader, byte, object> readOther;

    static readonly Type[] elements = { typeof(bool), typeof(int), typeof(float), typeof(double), typeof(string) };

    public static void Write(BinaryWriter w, object v)
    {
        int e = v is Array ? Array.IndexOf(elements, v.GetType().GetElementType()) : -1;
        if (v == null) w.Write((byte)0);
        else if (v is bool b) { w.Write((byte)1); w.Write(b); }
        else if (v is int || v is Enum) { w.Write((byte)2); w.Write(Convert.ToInt32(v)); }
        else if (v is float f) { w.Write((byte)3); w.Write(f); }
        else if (v is double d) { w.Write((byte)4); w.Write(d); }
        else if (v is string s) { w.Write((byte)5); w.Write(s); }
        else if (v is byte[] bytes) { w.Write((byte)6); w.Write(bytes.Length); w.Write(bytes); }
        else if (e >= 0 || v.GetType() == typeof(object[]))
        {
            Array a = (Array)v;
            w.Write((byte)(e < 0 ? 7 : 8 + e));
            w.Write(a.Length);
            foreach (object o in a) Write(w, o);
        }
        else if (writeOther == null || !writeOther(w, v)) throw new NotSupportedException("Can't send a " + v.GetType());
    }

    public static object Read(BinaryReader r)
    {
        byte tag = r.ReadByte();
        switch (tag)
        {
            case 0: return null;
            case 1: return r.ReadBoolean();
            case 2: return r.ReadInt32();
            case 3: return r.ReadSingle();
            case 4: return r.ReadDouble();
            case 5: return r.ReadString();
            case 6: return r.ReadBytes(r.ReadInt32());
        }
        if (tag >= 20) return readOther(r, tag);
        Array a = Array.CreateInstance(tag == 7 ? typeof(object) : elements[tag - 8], r.ReadInt32());
        for (int i = 0; i < a.Length; i++) a.SetValue(Read(r), i);
        return a;
    }

    public static byte[] Pack(object v)
    {
        MemoryStream m = new MemoryStream();
        Write(new BinaryWriter(m), v);
        return m.ToArray();
    }

    public static object Unpack(byte[] bytes) => Read(new BinaryReader(new MemoryStream(bytes)));

    public static void Send(Stream s, params object[] message)
    {
        byte[] b = Pack(message);
        lock (s)
        {
            s.Write(BitConverter.GetBytes(b.Length));
            s.Write(b);
        }
    }

    public static object[] Receive(BinaryReader r) => (object[])Unpack(r.ReadBytes(r.ReadInt32()));
}
