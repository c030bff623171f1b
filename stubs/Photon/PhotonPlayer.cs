// Stand-in for PUN's PhotonPlayer, Room and RoomInfo, and the client library's Hashtable and StatusCode.
// Custom properties change locally at once and go to the server, which tells the others.
using System.Collections.Generic;
using ExitGames.Client.Photon;

public class PhotonPlayer
{
    public readonly Hashtable customProperties;

    // From the wire: id, name, properties
    internal PhotonPlayer(object[] w)
    {
        ID = (int)w[0];
        name = (string)w[1];
        customProperties = PhotonNetwork.Props(w[2]);
    }

    public int ID { get; internal set; }
    public string name { get; internal set; }
    public bool isLocal => this == PhotonNetwork.player;
    public bool isMasterClient => this == PhotonNetwork.masterClient;

    public void SetCustomProperties(Hashtable propertiesToSet)
    {
        PhotonNetwork.Send(PhotonWire.PlayerProps, ID, null, PhotonNetwork.SetProps(customProperties, propertiesToSet));
    }

    public static PhotonPlayer Find(int ID) => PhotonNetwork.FindPlayer(ID);
    public override string ToString() => "#" + ID + " '" + name + "'";
}

public class RoomInfo
{
    public readonly string name;
    public readonly int maxPlayers;
    public readonly bool open;
    public readonly Hashtable customProperties;
    readonly int count;

    // From the wire: name, player count, max players, open, properties, visible
    internal RoomInfo(object[] w)
    {
        name = (string)w[0];
        count = (int)w[1];
        maxPlayers = (int)w[2];
        open = (bool)w[3];
        customProperties = PhotonNetwork.Props(w[4]);
    }

    public virtual int playerCount => count;
}

public class Room : RoomInfo
{
    internal Room(object[] w) : base(w) { }

    public override int playerCount => PhotonNetwork.playerList.Length;

    public void SetCustomProperties(Hashtable propertiesToSet)
    {
        PhotonNetwork.Send(PhotonWire.RoomProps, PhotonNetwork.SetProps(customProperties, propertiesToSet));
    }
}

namespace ExitGames.Client.Photon
{
    // Reading a missing key gives null.
    public class Hashtable : Dictionary<object, object>
    {
        public new object this[object key]
        {
            get { object v; TryGetValue(key, out v); return v; }
            set { base[key] = value; }
        }
    }

    public enum StatusCode { ExceptionOnConnect = 1023 }
}
