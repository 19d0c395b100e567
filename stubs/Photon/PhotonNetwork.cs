// Stand-in for Photon PUN classic's PhotonNetwork, PhotonPlayer, Room, RoomOptions, TypedLobby and
// ClientState: one local client with no network. Connecting succeeds at once, rooms live in this
// process, callbacks go by name to every active MonoBehaviour (as PUN's SendMessage does), and
// other players come and go only through the test calls below.
using System;
using System.Collections.Generic;
using System.Linq;
using ExitGames.Client.Photon;
using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// Keeps all client, room and object state in static fields that Reset puts back for each test.
/// Joining a room gives the local player the room's next actor number, and the lowest actor number
/// left becomes master. Leaving, or losing a remote player, destroys the PhotonView objects that
/// Spawn recorded, and every callback goes out through Send.
/// </summary>
public enum ClientState { PeerCreated, ConnectedToMaster, JoinedLobby, Joined, Disconnected }

public class TypedLobby
{
    public static readonly TypedLobby Default = new TypedLobby();
    public string Name = "";

    public override string ToString()
    {
        return "lobby '" + Name + "'";
    }
}

public class RoomOptions
{
    public bool IsVisible { get; set; } = true;
    public byte MaxPlayers;
    public Hashtable CustomRoomProperties;
    public string[] CustomRoomPropertiesForLobby = new string[0];
}

public class Room
{
    internal readonly List<PhotonPlayer> players = new List<PhotonPlayer>();
    internal readonly string[] lobbyProperties;
    internal int masterId, lastActorId;

    internal Room(string name, RoomOptions options)
    {
        Name = name;
        MaxPlayers = options.MaxPlayers;
        IsVisible = options.IsVisible;
        CustomProperties = new Hashtable();
        if (options.CustomRoomProperties != null)
            foreach (KeyValuePair<object, object> p in options.CustomRoomProperties)
                CustomProperties[p.Key] = p.Value;
        lobbyProperties = options.CustomRoomPropertiesForLobby ?? new string[0];
    }

    public string Name { get; private set; }
    public int MaxPlayers { get; private set; }
    public int PlayerCount { get { return players.Count; } }
    public bool IsOpen { get; set; } = true;
    public bool IsVisible { get; set; }
    public Hashtable CustomProperties { get; private set; }
}

public class PhotonPlayer
{
    internal PhotonPlayer(int id, string nickName)
    {
        ID = id;
        NickName = nickName;
    }

    public int ID { get; internal set; }
    public string NickName { get; set; }
    public Hashtable CustomProperties { get; private set; } = new Hashtable();

    // A null value removes the property, as in Photon.
    public void SetCustomProperties(Hashtable propertiesToSet)
    {
        // No OnPhotonPlayerPropertiesChanged callback is sent here, unlike PUN, where a change
        // made in a room reaches all its clients through that callback.
        foreach (KeyValuePair<object, object> p in propertiesToSet)
        {
            if (p.Value == null)
                CustomProperties.Remove(p.Key);
            else
                CustomProperties[p.Key] = p.Value;
        }
    }
}

public static class PhotonNetwork
{
    public static NetworkingPeer networkingPeer = new NetworkingPeer();
    private static ClientState state;
    private static Room current;
    private static readonly List<Room> rooms = new List<Room>();
    private static readonly Dictionary<string, GameObject> prefabs = new Dictionary<string, GameObject>();
    private static readonly List<PhotonView> spawned = new List<PhotonView>();
    private static int lastViewNumber;

    public static bool autoJoinLobby { get; set; } = true;
    public static bool automaticallySyncScene { get; set; }
    public static PhotonPlayer player { get; private set; } = new PhotonPlayer(-1, "");
    public static string playerName { get { return player.NickName; } set { player.NickName = value; } }
    public static ClientState connectionStateDetailed { get { return state; } }
    public static bool connected { get { return state != ClientState.PeerCreated && state != ClientState.Disconnected; } }
    // Connecting, joining and leaving finish within the call, so there is no state in between.
    public static bool connecting { get { return false; } }
    public static bool connectedAndReady { get { return connected; } }
    public static bool inRoom { get { return state == ClientState.Joined; } }
    public static Room room { get { return inRoom ? current : null; } }
    public static bool isMasterClient { get { return inRoom && current.masterId == player.ID; } }
    public static PhotonPlayer[] playerList { get { return inRoom ? current.players.ToArray() : new[] { player }; } }
    public static TypedLobby lobby { get { return TypedLobby.Default; } }
    public static int countOfRooms { get { return rooms.Count; } }

    /// <summary>
    /// The gameVersion is ignored here, while PUN sends it to the server so that only clients of
    /// the same version meet.
    /// </summary>
    public static bool ConnectUsingSettings(string gameVersion)
    {
        if (connected)
        {
            Debug.LogWarning("ConnectUsingSettings() failed: already connected.");
            return false;
        }
        ToMaster();
        return true;
    }

    public static bool JoinRandomRoom(Hashtable expectedCustomRoomProperties, byte expectedMaxPlayers)
    {
        if (!OnMaster("JoinRandomRoom"))
            return false;
        Room found = rooms.Find(r => r.IsOpen && r.IsVisible && (r.MaxPlayers == 0 || r.PlayerCount < r.MaxPlayers)
            && (expectedMaxPlayers == 0 || r.MaxPlayers == expectedMaxPlayers) && Matches(r, expectedCustomRoomProperties));
        if (found == null)
            Send("OnPhotonRandomJoinFailed", new object[] { (short)32760, "No match found" });
        else
            Join(found);
        return true;
    }

    // Only the properties listed for the lobby can be matched.
    private static bool Matches(Room r, Hashtable expected)
    {
        if (expected != null)
            foreach (KeyValuePair<object, object> p in expected)
                if (Array.IndexOf(r.lobbyProperties, p.Key as string) < 0 || !Equals(r.CustomProperties[p.Key], p.Value))
                    return false;
        return true;
    }

    /// <summary>
    /// The typedLobby argument is ignored and all rooms share one list, while PUN lists a room in
    /// the lobby it names.
    /// </summary>
    public static bool CreateRoom(string roomName, RoomOptions roomOptions, TypedLobby typedLobby)
    {
        if (!OnMaster("CreateRoom"))
            return false;
        if (string.IsNullOrEmpty(roomName))
            roomName = Guid.NewGuid().ToString();
        if (rooms.Exists(r => r.Name == roomName))
        {
            Send("OnPhotonCreateRoomFailed", new object[] { (short)32766, "A game with the specified id already exist." });
            return true;
        }
        Room created = new Room(roomName, roomOptions ?? new RoomOptions());
        rooms.Add(created);
        Join(created);
        return true;
    }

    public static bool LeaveRoom()
    {
        if (!inRoom)
        {
            Debug.LogWarning("LeaveRoom() called while not in a room.");
            return false;
        }
        Leave(ClientState.ConnectedToMaster);
        ToMaster();
        return true;
    }

    /// <summary>
    /// The automaticallySyncScene setting has no effect here, while in PUN a master client with it
    /// set also makes the room's other clients load the scene.
    /// </summary>
    public static void LoadLevel(string levelName)
    {
        SceneManager.LoadScene(levelName);
    }

    /// <summary>
    /// The group is ignored and the prefab comes only from RegisterPrefab, unlike PUN, which loads
    /// it by name from a Resources folder.
    /// </summary>
    public static GameObject Instantiate(string prefabName, Vector3 position, Quaternion rotation, byte group)
    {
        return Spawn(player, prefabName, position, rotation);
    }

    // Stand-in only: the prefab PhotonNetwork.Instantiate creates under that name.
    public static void RegisterPrefab(string name, GameObject prefab)
    {
        prefabs[name] = prefab;
    }

    // Stand-in only (tests): the copy of an object another player of the room instantiated.
    public static GameObject InstantiateRemote(PhotonPlayer owner, string prefabName, Vector3 position, Quaternion rotation)
    {
        return Spawn(owner, prefabName, position, rotation);
    }

    // Stand-in only (tests): another player joins the current room.
    public static PhotonPlayer AddRemotePlayer(string nickName, Hashtable props)
    {
        if (!inRoom || current.MaxPlayers != 0 && current.PlayerCount >= current.MaxPlayers || !current.IsOpen)
            throw new InvalidOperationException("No room this client is in that another player can join.");
        PhotonPlayer other = new PhotonPlayer(++current.lastActorId, nickName);
        if (props != null)
            other.SetCustomProperties(props);
        current.players.Add(other);
        Send("OnPhotonPlayerConnected", other);
        return other;
    }

    // Stand-in only (tests): another player leaves the current room; its objects are destroyed.
    public static void RemoveRemotePlayer(PhotonPlayer other)
    {
        if (!inRoom || other == player || !current.players.Contains(other))
            throw new InvalidOperationException("That player is not another player of this client's room.");
        int master = current.masterId;
        Drop(current, other);
        if (current.masterId != master)
            Send("OnMasterClientSwitched", current.players.Find(p => p.ID == current.masterId));
        DestroyObjects(other.ID);
        Send("OnPhotonPlayerDisconnected", other);
    }

    // Stand-in only (tests): the connection is lost (the room is left first).
    public static void SimulateDisconnect()
    {
        if (!connected)
            return;
        if (inRoom)
            Leave(ClientState.Disconnected);
        state = ClientState.Disconnected;
        Send("OnDisconnectedFromPhoton");
    }

    // Stand-in only (tests): back to the start (not connected, no rooms, a new local player, the
    // default settings, no prefabs registered). No callbacks; objects are left to Engine.Reset.
    public static void Reset()
    {
        state = ClientState.PeerCreated;
        current = null;
        rooms.Clear();
        prefabs.Clear();
        spawned.Clear();
        lastViewNumber = 0;
        player = new PhotonPlayer(-1, "");
        networkingPeer = new NetworkingPeer();
        autoJoinLobby = true;
        automaticallySyncScene = false;
    }

    private static void ToMaster()
    {
        state = autoJoinLobby ? ClientState.JoinedLobby : ClientState.ConnectedToMaster;
        Send(autoJoinLobby ? "OnJoinedLobby" : "OnConnectedToMaster");
    }

    private static bool OnMaster(string operation)
    {
        if (state == ClientState.ConnectedToMaster || state == ClientState.JoinedLobby)
            return true;
        Debug.LogError(operation + "() failed: the client is not connected to the master server, or is in a room.");
        return false;
    }

    private static void Join(Room r)
    {
        current = r;
        player.ID = ++r.lastActorId;
        r.players.Add(player);
        state = ClientState.Joined;
        if (r.players.Count == 1)
        {
            r.masterId = player.ID;
            Send("OnCreatedRoom");
        }
        Send("OnJoinedRoom");
    }

    // As PUN does on leaving, every networked object is destroyed.
    private static void Leave(ClientState next)
    {
        DestroyObjects(0);
        Drop(current, player);
        current = null;
        player.ID = -1;
        state = next;
        Send("OnLeftRoom");
    }

    private static void Drop(Room r, PhotonPlayer p)
    {
        r.players.Remove(p);
        if (r.players.Count == 0)
            rooms.Remove(r);
        else if (r.masterId == p.ID)
            r.masterId = r.players.Min(x => x.ID);
    }

    // The objects of that owner, or all (0).
    private static void DestroyObjects(int ownerId)
    {
        foreach (PhotonView view in spawned.FindAll(v => ownerId == 0 || v.ownerId == ownerId))
        {
            spawned.Remove(view);
            if (view)
                UnityEngine.Object.Destroy(view.gameObject);
        }
    }

    private static GameObject Spawn(PhotonPlayer owner, string prefabName, Vector3 position, Quaternion rotation)
    {
        GameObject prefab;
        if (!inRoom || !current.players.Contains(owner) || !prefabs.TryGetValue(prefabName, out prefab) || !prefab.GetComponent<PhotonView>())
        {
            Debug.LogError("Instantiate of \"" + prefabName + "\" failed: it needs a room and a registered prefab with a PhotonView.");
            return null;
        }
        // The prefab's view is given the new id while it is copied, so the copy's Awake sees it.
        PhotonView view = prefab.GetComponent<PhotonView>();
        int keptId = view.viewIdField, keptOwner = view.ownerId;
        view.viewID = owner.ID * 1000 + ++lastViewNumber;
        GameObject copy = UnityEngine.Object.Instantiate(prefab, position, rotation);
        view.viewIdField = keptId;
        view.ownerId = keptOwner;
        spawned.Add(copy.GetComponent<PhotonView>());
        return copy;
    }

    // PUN sends a callback with one value at most, and a handler may also leave the value out.
    private static void Send(string callback, object value = null)
    {
        if (value != null)
            Engine.SendToAll(callback, value);
        Engine.SendToAll(callback);
    }
}
