// Stand-in for PUN's PhotonView and its companions (PhotonTargets, PhotonStream, PhotonMessageInfo, the RPC
// attribute, Photon.MonoBehaviour): RPCs by method name and the observed component's serialization.
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;

public enum PhotonTargets { All, Others, MasterClient }

/// <summary>
/// Marking a method with this attribute changes nothing in this stub: Run calls any method of the
/// right name and arity, public or not, whereas PUN only calls methods marked [RPC].
/// </summary>
public class RPC : System.Attribute
{
}

public class PhotonMessageInfo
{
    public PhotonPlayer sender;
    public double timestamp;
}

public class PhotonStream
{
    internal List<object> data = new List<object>();
    int next;

    public bool isWriting { get; internal set; }
    public bool isReading => !isWriting;
    public void SendNext(object value) => data.Add(value);
    public object ReceiveNext() => data[next++];
}

public class PhotonView : MonoBehaviour
{
    internal static readonly Dictionary<int, PhotonView> all = new Dictionary<int, PhotonView>();
    const BindingFlags Flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;

    public int viewID;
    public Component observed;

    // Scene views (ids under 1000) belong to the master, the others to the player whose id is viewID / 1000.
    public int ownerId => viewID < 1000 ? 0 : viewID / 1000;
    public PhotonPlayer owner => viewID < 1000 ? PhotonNetwork.masterClient : PhotonPlayer.Find(ownerId);
    public bool isMine => viewID < 1000 ? PhotonNetwork.isMasterClient : ownerId == PhotonNetwork.player.ID;

    void Awake() => all[viewID] = this;

    void OnDestroy()
    {
        PhotonView v;
        if (all.TryGetValue(viewID, out v) && ReferenceEquals(v, this)) all.Remove(viewID);
    }

    public void RPC(string methodName, PhotonTargets target, params object[] parameters)
    {
        bool local = target == PhotonTargets.All || target == PhotonTargets.MasterClient && PhotonNetwork.isMasterClient;
        if (local) Run(methodName, parameters);
        if (target != PhotonTargets.MasterClient || !local)
            PhotonNetwork.SendEvent(target == PhotonTargets.MasterClient ? PhotonWire.Master : PhotonWire.Others, false, 0, viewID, methodName, parameters);
    }

    public void RPC(string methodName, PhotonPlayer targetPlayer, params object[] parameters)
    {
        if (targetPlayer == null) return;
        if (targetPlayer.isLocal || PhotonNetwork.offlineMode) Run(methodName, parameters);
        else PhotonNetwork.SendEvent(targetPlayer.ID, false, 0, viewID, methodName, parameters);
    }

    // Every script of this object with a method of that name and arity gets the call.
    internal void Run(string methodName, object[] args)
    {
        // A method name with no match here does nothing and logs nothing, where PUN logs an error
        // that the view has no such RPC method.
        foreach (MonoBehaviour c in GetComponents<MonoBehaviour>())
            foreach (MethodInfo m in c.GetType().GetMethods(Flags))
                if (m.Name == methodName && m.GetParameters().Length == args.Length) Call(m, c, args);
    }

    internal void Serialize(PhotonStream stream, PhotonMessageInfo info)
    {
        MethodInfo m = observed.GetType().GetMethod("OnPhotonSerializeView", Flags);
        if (m != null) Call(m, observed, new object[] { stream, info });
    }

    static void Call(MethodInfo m, object target, object[] args)
    {
        try { m.Invoke(target, args); }
        catch (TargetInvocationException e) { Debug.LogError(e.InnerException); }
    }
}

namespace Photon
{
    public class MonoBehaviour : UnityEngine.MonoBehaviour
    {
        public PhotonView photonView => GetComponent<PhotonView>();
    }
}
