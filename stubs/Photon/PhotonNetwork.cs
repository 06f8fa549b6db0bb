// Stand-in for Photon PUN classic's client side (global types as PUN declares them, plus
// Photon.PunBehaviour). It talks to the in-process room server in ExitGames.Client.Photon; the server's
// answers reach the scripts on the next frame, as callbacks by name on every active MonoBehaviour.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.ExceptionServices;
using ExitGames.Client.Photon;
using StandIn;
using UnityEngine;
using UnityEngine.SceneManagement;
using Object = UnityEngine.Object;

public enum PhotonLogLevel { ErrorsOnly, Informational, Full }
public enum CloudRegionCode { cn }
public enum PhotonTargets { All, MasterClient, AllBuffered }

[AttributeUsage(AttributeTargets.Method)]
public sealed class PunRPC : Attribute { }

public interface IPunObservable
{
    void OnPhotonSerializeView(PhotonStream stream, PhotonMessageInfo info);
}

/// <summary>What one side writes, the other reads back in the same order.</summary>
public class PhotonStream
{
    readonly Queue<object> data;
    public bool isWriting { get; }
    internal PhotonStream(bool write, Queue<object> data) { isWriting = write; this.data = data; }
    public void SendNext(object obj) => data.Enqueue(obj);
    public object ReceiveNext() => data.Dequeue();
}

public struct PhotonMessageInfo { }

public class PhotonPlayer
{
    public int ID { get; internal set; } = -1;
    public string NickName { get; set; } = "";
}

public class RoomInfo
{
    public string Name { get; internal set; }
    public int PlayerCount { get; internal set; }
    public byte MaxPlayers { get; internal set; }
}

public class RoomOptions
{
    public byte MaxPlayers { get; set; }
}

public class TypedLobby { }

public class PhotonView : MonoBehaviour
{
    [SerializeField] int viewIdField;

    public int viewID { get => viewIdField; set => viewIdField = value; }
    /// <summary>View IDs are the owner's actor number x 1000 + a counter; below 1000 the room owns it.</summary>
    public int ownerId => viewIdField / 1000;
    public PhotonPlayer owner => PhotonNetwork.Find(ownerId);
    public bool isMine => ownerId == 0 ? PhotonNetwork.isMasterClient : ownerId == PhotonNetwork.player.ID;

    /// <summary>
    /// Runs the method at once on this object's components in this process only; PUN instead sends
    /// the call through the server, so with All it also runs on every other client's copy of the
    /// view, and with MasterClient it reaches the master even from another client.
    /// </summary>
    public void RPC(string methodName, PhotonTargets target, params object[] parameters)
    {
        // Sent to the master client: it runs here only when this client is the master.
        if (target == PhotonTargets.MasterClient && !PhotonNetwork.isMasterClient) return;
        bool found = false;
        foreach (var mb in gameObject.GetComponents<MonoBehaviour>())
            foreach (var m in mb.GetType().GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
            {
                if (m.Name != methodName || !m.IsDefined(typeof(PunRPC)) || m.GetParameters().Length != parameters.Length) continue;
                found = true;
                try { m.Invoke(mb, parameters); }
                catch (TargetInvocationException e) { ExceptionDispatchInfo.Capture(e.InnerException).Throw(); }
            }
        if (!found) Debug.LogError($"PhotonView with ID {viewID} has no method \"{methodName}\" marked with [PunRPC].");
    }
}

namespace Photon
{
    public class PunBehaviour : MonoBehaviour
    {
        PhotonView view;
        public PhotonView photonView => view ??= GetComponent<PhotonView>();

        public virtual void OnConnectedToPhoton() { }
        public virtual void OnConnectedToMaster() { }
        public virtual void OnJoinedLobby() { }
        public virtual void OnJoinedRoom() { }
        public virtual void OnPhotonRandomJoinFailed(object[] codeAndMsg) { }
        public virtual void OnPhotonPlayerConnected(PhotonPlayer newPlayer) { }
    }
}

public static class PhotonNetwork
{
    // Frames the client takes to get back onto the master server after leaving a room.
    const int ReturnToMasterFrames = 60;
    static readonly List<(int frame, Action action)> inbox = new List<(int, Action)>();
    static bool connecting, onMaster;
    static ServerRoom room;
    static int viewCounter;

    public static bool connected { get; private set; }
    public static bool insideLobby { get; private set; }
    public static bool inRoom => room != null;
    public static bool isMasterClient => room != null && room.MasterId == player.ID;
    public static PhotonPlayer player { get; private set; } = new PhotonPlayer();
    public static string playerName { get => player.NickName; set => player.NickName = value; }
    public static PhotonLogLevel logLevel { get; set; }
    public static bool autoJoinLobby { get; set; } = true;
    public static bool automaticallySyncScene { get; set; }

    static void Later(Action action, int frames = 1) => inbox.Add((Time.frameCount + frames, action));
    static void Callback(string name, params object[] args) => Engine.SendToAll(name, args);

    internal static void Deliver()
    {
        var due = inbox.Where(m => m.frame <= Time.frameCount).ToArray();
        inbox.RemoveAll(m => m.frame <= Time.frameCount);
        foreach (var m in due) m.action();
    }

    internal static void Reset()
    {
        inbox.Clear();
        connecting = onMaster = false;
        connected = insideLobby = automaticallySyncScene = false;
        autoJoinLobby = true;
        room = null;
        viewCounter = 0;
        player = new PhotonPlayer();
        RoomServer.Reset();
    }

    public static bool ConnectToRegion(CloudRegionCode region, string gameVersion)
    {
        if (connected || connecting) return false;
        connecting = true;
        Later(() =>
        {
            connecting = false;
            connected = true;
            Callback("OnConnectedToPhoton");
            Later(ArriveOnMaster);
        });
        return true;
    }

    // With autoJoinLobby, PUN goes on into the lobby instead of calling OnConnectedToMaster.
    static void ArriveOnMaster()
    {
        onMaster = true;
        if (autoJoinLobby) EnterLobby();
        else Callback("OnConnectedToMaster");
    }

    static void EnterLobby()
    {
        insideLobby = true;
        Callback("OnJoinedLobby");
        Callback("OnReceivedRoomListUpdate");
    }

    public static bool JoinLobby()
    {
        if (!onMaster || room != null)
        {
            Debug.LogWarning("JoinLobby: not on the master server yet.");
            return false;
        }
        Later(EnterLobby);
        return true;
    }

    public static RoomInfo[] GetRoomList() => RoomServer.Rooms
        .Select(r => new RoomInfo { Name = r.Name, PlayerCount = r.Players.Count, MaxPlayers = r.MaxPlayers }).ToArray();

    internal static void RoomListChanged()
    {
        if (insideLobby) Later(() => { if (insideLobby) Callback("OnReceivedRoomListUpdate"); });
    }

    static bool OnMaster(string operation)
    {
        if (onMaster && room == null) return true;
        Debug.LogError(operation + " failed: the client is not on the master server.");
        return false;
    }

    public static bool CreateRoom(string roomName, RoomOptions roomOptions, TypedLobby typedLobby)
    {
        if (!OnMaster("CreateRoom")) return false;
        var r = RoomServer.Create(roomName, roomOptions?.MaxPlayers ?? 0, player);
        Later(() =>
        {
            if (r == null) Callback("OnPhotonCreateRoomFailed", new object[] { new object[] { 32766, "A game with the specified id already exist." } });
            else EnterRoom(r, true);
        });
        return true;
    }

    public static bool JoinRoom(string roomName)
    {
        if (!OnMaster("JoinRoom")) return false;
        var r = RoomServer.Join(roomName, player);
        Later(() =>
        {
            if (r == null) Callback("OnPhotonJoinRoomFailed", new object[] { new object[] { 32758, "Game does not exist or is full." } });
            else EnterRoom(r, false);
        });
        return true;
    }

    public static bool JoinRandomRoom()
    {
        if (!OnMaster("JoinRandomRoom")) return false;
        var r = RoomServer.JoinRandom(player);
        Later(() =>
        {
            if (r == null) Callback("OnPhotonRandomJoinFailed", new object[] { new object[] { 32760, "No match found" } });
            else EnterRoom(r, false);
        });
        return true;
    }

    static void EnterRoom(ServerRoom r, bool created)
    {
        room = r;
        viewCounter = 0;
        insideLobby = onMaster = false;
        if (created) Callback("OnCreatedRoom");
        Callback("OnJoinedRoom");
        // A client that joins follows the level its master loaded.
        if (automaticallySyncScene && !isMasterClient && r.Level >= 0) SceneManager.LoadScene(r.Level);
    }

    public static bool LeaveRoom(bool becomeInactive = true)
    {
        if (room == null) return false;
        var left = room;
        Later(() =>
        {
            RoomServer.Leave(left, player);
            room = null;
            Callback("OnLeftRoom");
            Later(ArriveOnMaster, ReturnToMasterFrames);
        });
        return true;
    }

    public static void LoadLevel(int levelNumber)
    {
        if (automaticallySyncScene && isMasterClient) room.Level = levelNumber;
        SceneManager.LoadScene(levelNumber);
    }

    public static int AllocateViewID() => player.ID * 1000 + ++viewCounter;

    public static GameObject Instantiate(string prefabName, Vector3 position, Quaternion rotation, byte group)
    {
        if (room == null)
        {
            Debug.LogError("PhotonNetwork.Instantiate: the client should be in a room.");
            return null;
        }
        // Only this client's copy is made here; PUN also has every other client in the room create
        // its own copy with the same view IDs.
        return Spawn(prefabName, position, rotation, () => AllocateViewID());
    }

    public static GameObject InstantiateSceneObject(string prefabName, Vector3 position, Quaternion rotation, byte group, object[] data)
    {
        if (!isMasterClient)
        {
            Debug.LogError("PhotonNetwork.InstantiateSceneObject: only the master client can instantiate scene objects.");
            return null;
        }
        // The group and data arguments are ignored and only this client's copy is made, while PUN
        // keeps data on the view's instantiationData and creates the object on every client.
        return Spawn(prefabName, position, rotation, () => ++room.sceneViews);
    }

    /// <summary>Makes the local copy of a networked object; its views get their IDs before Awake runs.</summary>
    internal static GameObject Spawn(string prefabName, Vector3 position, Quaternion rotation, Func<int> nextViewId)
    {
        var prefab = Resources.Load(prefabName) as GameObject;
        if (prefab == null)
        {
            Debug.LogError($"PhotonNetwork.Instantiate: no prefab \"{prefabName}\" in Resources.");
            return null;
        }
        var views = Engine.Subtree(prefab).SelectMany(g => g.GetComponents<PhotonView>()).ToArray();
        foreach (var v in views) v.viewID = nextViewId();
        var go = Object.Instantiate(prefab, position, rotation);
        foreach (var v in views) v.viewID = 0;
        return go;
    }

    /// <summary>
    /// Destroys only the local copy, unlike PUN, which also removes the object on every other
    /// client.
    /// </summary>
    public static void Destroy(GameObject targetGo) => Object.Destroy(targetGo);

    internal static PhotonPlayer Find(int actor) => room?.Players.FirstOrDefault(p => p.ID == actor);
    internal static ServerRoom Room => room;

    internal static void PlayerJoined(PhotonPlayer other) => Later(() => Callback("OnPhotonPlayerConnected", other));

    // Every few frames (PUN's ten a second), the views this client owns write their state.
    internal static void Serialize()
    {
        // The written streams are dropped and nothing reads them back, where PUN sends each one to
        // the other clients' copies of the view to be read.
        if (room == null || Time.frameCount % 6 != 0) return;
        foreach (var view in Engine.Objects.SelectMany(o => o.GetComponents<PhotonView>()).Where(v => v.isMine).ToArray())
        {
            var stream = new PhotonStream(true, new Queue<object>());
            foreach (var observed in view.gameObject.GetComponents<IPunObservable>())
                Engine.Guard(() => observed.OnPhotonSerializeView(stream, new PhotonMessageInfo()));
        }
    }
}
