// Stand-in for Photon PUN classic: an in-process cloud (rooms, players, views, RPCs, events) for one local client plus simulated others.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.SceneManagement;
using Hashtable = ExitGames.Client.Photon.Hashtable;

namespace ExitGames.Client.Photon
{
	public class Hashtable : Dictionary<object, object>
	{
		public new object this[object key]
		{
			get { object v; return key != null && TryGetValue(key, out v) ? v : null; }
			set { base[key] = value; }
		}
	}
}

namespace Photon
{
	public class MonoBehaviour : UnityEngine.MonoBehaviour
	{
		public PhotonView photonView { get { return GetComponent<PhotonView>(); } }
	}

	public class PunBehaviour : MonoBehaviour
	{
		public virtual void OnLeftRoom() { }
		public virtual void OnConnectedToMaster() { }
		public virtual void OnFailedToConnectToPhoton(DisconnectCause cause) { }
		public virtual void OnConnectionFail(DisconnectCause cause) { }
		public virtual void OnPhotonRandomJoinFailed(object[] codeAndMsg) { }
		public virtual void OnPhotonJoinRoomFailed(object[] codeAndMsg) { }
		public virtual void OnPhotonCreateRoomFailed(object[] codeAndMsg) { }
		public virtual void OnCreatedRoom() { }
		public virtual void OnJoinedLobby() { }
		public virtual void OnJoinedRoom() { }
		public virtual void OnPhotonPlayerConnected(PhotonPlayer newPlayer) { }
		public virtual void OnReceivedRoomListUpdate() { }
		public virtual void OnPhotonPlayerDisconnected(PhotonPlayer otherPlayer) { }
		public virtual void OnDisconnectedFromPhoton() { }
		public virtual void OnPhotonPlayerPropertiesChanged(object[] playerAndUpdatedProps) { }
	}
}

public enum PhotonTargets { All, AllViaServer, AllBufferedViaServer }
public enum ReceiverGroup { Others, All }
public enum EventCaching { DoNotCache, ReplaceCache }
public enum DisconnectCause { ExceptionOnConnect }
public enum CloudRegionCode { kr }

public static class ErrorCode
{
	public const int GameIdAlreadyExists = 32766, GameFull = 32765, GameClosed = 32764, NoRandomMatchFound = 32760, GameDoesNotExist = 32758;
}

public class ServerSettings
{
	public enum HostingOption { BestRegion }
	public HostingOption HostType;
}

public class TypedLobby { }

[AttributeUsage(AttributeTargets.Method)]
public class PunRPCAttribute : Attribute { }

public class RoomOptions
{
	public byte MaxPlayers;
	public bool CleanupCacheOnLeave = true;
	public Hashtable CustomRoomProperties;
	public string[] CustomRoomPropertiesForLobby;
}

public class RaiseEventOptions
{
	public EventCaching CachingOption;
	public ReceiverGroup Receivers;
	public static RaiseEventOptions Default { get { return new RaiseEventOptions(); } }
}

/// <summary>
/// Carries only the sender, while PUN's PhotonMessageInfo also holds a server timestamp and the
/// photonView.
/// </summary>
public class PhotonMessageInfo
{
	public readonly PhotonPlayer sender;
	internal PhotonMessageInfo(PhotonPlayer sender) { this.sender = sender; }
}

public class PhotonPlayer
{
	internal bool connected, inLobby;
	internal Room room;
	internal int lastView;
	public int ID { get; internal set; } = -1;
	public string NickName { get; set; } = string.Empty;
	public Hashtable CustomProperties { get; } = new Hashtable();
	public bool IsLocal { get { return this == PhotonNetwork.player; } }
	public bool IsMasterClient { get { return room != null && room.master == this; } }

	public void SetCustomProperties(Hashtable propertiesToSet)
	{
		if (propertiesToSet == null) return;
		Hashtable changed = PhotonHost.Merge(CustomProperties, propertiesToSet);
		PhotonHost.Post(() =>
		{
			if (this == PhotonHost.local || (room != null && room == PhotonHost.local.room))
				PhotonHost.Bc("OnPhotonPlayerPropertiesChanged", (object)new object[] { this, changed });
		});
	}

	public override string ToString() { return string.Format("#{0:00} '{1}'", ID, NickName); }
}

public class RoomInfo
{
	internal string name;
	internal bool open = true;
	internal byte maxPlayers;
	internal int playerCount;
	internal Hashtable props = new Hashtable();

	public string Name { get { return name; } }
	public bool IsOpen { get { return open; } }
	public byte MaxPlayers { get { return maxPlayers; } }
	public int PlayerCount { get { return playerCount; } }
	public Hashtable CustomProperties { get { return props; } }
}

public class Room : RoomInfo
{
	internal sealed class Cached { internal PhotonPlayer from; internal int[] views = new int[0]; internal int code = -1; internal Action run; }

	internal readonly List<PhotonPlayer> players = new List<PhotonPlayer>();
	internal readonly List<Cached> cache = new List<Cached>();
	internal PhotonPlayer master;
	internal string[] lobbyProps;
	internal bool cleanup;
	internal int nextActor = 1;

	public new bool IsOpen { get { return open; } set { open = value; PhotonHost.ListChanged(); } }
	public new byte MaxPlayers { get { return maxPlayers; } set { maxPlayers = value; PhotonHost.ListChanged(); } }

	public void SetCustomProperties(Hashtable propertiesToSet)
	{
		if (propertiesToSet == null) return;
		Hashtable changed = PhotonHost.Merge(props, propertiesToSet);
		if (changed.Keys.Any(k => lobbyProps.Contains(k as string))) PhotonHost.ListChanged();
		PhotonHost.Later(this, () => PhotonHost.Bc("OnPhotonCustomRoomPropertiesChanged", changed));
	}

	internal RoomInfo Listed()
	{
		var info = new RoomInfo { name = name, open = open, maxPlayers = maxPlayers, playerCount = players.Count };
		foreach (var kv in props) if (lobbyProps.Contains(kv.Key as string)) info.props[kv.Key] = kv.Value;
		return info;
	}

	internal bool Full { get { return maxPlayers != 0 && players.Count >= maxPlayers; } }
}

public class PhotonView : UnityEngine.MonoBehaviour
{
	internal static readonly Dictionary<int, PhotonView> views = new Dictionary<int, PhotonView>();
	internal PhotonPlayer ownerPlayer;
	internal GameObject root;
	int id;

	public int viewID
	{
		get { return id; }
		set { Unregister(); id = value; if (id != 0) views[id] = this; }
	}
	public PhotonPlayer owner { get { return ownerPlayer; } }
	public bool isMine { get { return ownerPlayer != null ? ownerPlayer == PhotonNetwork.player : PhotonNetwork.isMasterClient; } }

	public static PhotonView Find(int viewID)
	{
		PhotonView v;
		return views.TryGetValue(viewID, out v) && v != null ? v : null;
	}

	public void RPC(string methodName, PhotonTargets target, params object[] parameters) { PhotonHost.Rpc(this, methodName, target, null, parameters); }
	public void RPC(string methodName, PhotonPlayer targetPlayer, params object[] parameters) { PhotonHost.Rpc(this, methodName, PhotonTargets.All, targetPlayer, parameters); }

	void Unregister()
	{
		PhotonView v;
		if (id != 0 && views.TryGetValue(id, out v) && ReferenceEquals(v, this)) views.Remove(id);
	}

	void OnDestroy() { Unregister(); }

	public override string ToString() { return string.Format("View ({0}) {1} (owner: {2})", id, name, ownerPlayer); }
}

public static class PhotonGameObjectExtensions
{
	public static PhotonView GetPhotonView(this GameObject go) { return go.GetComponent<PhotonView>(); }
}

public static class PhotonNetwork
{
	public delegate void EventCallback(byte eventCode, object content, int senderId);
	public static EventCallback OnEventCall;
	public static bool autoJoinLobby = true, automaticallySyncScene;
	public static ServerSettings PhotonServerSettings = new ServerSettings();

	public static PhotonPlayer player { get { return PhotonHost.Cur; } }
	public static string playerName { get { return player.NickName; } set { player.NickName = value; } }
	public static Room room { get { return player.room; } }
	public static bool connected { get { return player.connected; } }
	public static bool isMasterClient { get { return player.IsMasterClient; } }
	public static int countOfPlayers { get { return PhotonHost.clients.Count(c => c.connected); } }
	public static int countOfRooms { get { return PhotonHost.rooms.Count; } }

	/// <summary>
	/// Gives how many milliseconds the last operation run from the queue waited after it was
	/// posted, where PUN reports the measured round-trip time to the server.
	/// </summary>
	public static int GetPing() { return PhotonHost.ping; }

	public static RoomInfo[] GetRoomList()
	{
		return connected ? PhotonHost.rooms.Select(r => r.Listed()).ToArray() : new RoomInfo[0];
	}

	/// <summary>
	/// region and gameVersion are ignored, so every client can meet every other. PUN connects to
	/// the named region and keeps clients of different game versions apart.
	/// </summary>
	public static bool ConnectToRegion(CloudRegionCode region, string gameVersion)
	{
		PhotonPlayer me = player;
		if (me.connected) { Debug.LogWarning("ConnectToRegion() failed. Already connected."); return false; }
		PhotonHost.Op(me, false, () =>
		{
			if (me.connected) return;
			if (PhotonHost.Unreachable) { PhotonHost.Tell(me, "OnFailedToConnectToPhoton", DisconnectCause.ExceptionOnConnect); return; }
			me.connected = true;
			PhotonHost.ToMaster(me);
		});
		return true;
	}

	public static void Disconnect()
	{
		PhotonPlayer me = player;
		if (!me.connected) return;
		me.connected = false;
		PhotonHost.Op(me, false, () =>
		{
			PhotonHost.Exit(me);
			me.inLobby = false;
			PhotonHost.Tell(me, "OnDisconnectedFromPhoton");
		});
	}

	// A room request: refused unless the client is connected and in no room.
	static bool Request(string op, Action<PhotonPlayer> a)
	{
		PhotonPlayer me = player;
		if (!me.connected || me.room != null)
		{
			Debug.LogError(op + " failed. Client is " + (me.connected ? "already in a room." : "not connected."));
			return false;
		}
		PhotonHost.Op(me, true, () => a(me));
		return true;
	}

	/// <summary>
	/// typedLobby is ignored, so every room sits in one shared list, where PUN files rooms under
	/// the lobby given.
	/// </summary>
	public static bool CreateRoom(string roomName, RoomOptions roomOptions, TypedLobby typedLobby)
	{
		return Request("CreateRoom", me => PhotonHost.Create(me, roomName, roomOptions));
	}

	public static bool JoinRoom(string roomName)
	{
		return Request("JoinRoom", me => PhotonHost.Join(me, PhotonHost.Find(roomName)));
	}

	public static bool JoinOrCreateRoom(string roomName, RoomOptions roomOptions, TypedLobby typedLobby)
	{
		return Request("JoinOrCreateRoom", me =>
		{
			Room r = PhotonHost.Find(roomName);
			if (r != null) PhotonHost.Join(me, r);
			else PhotonHost.Create(me, roomName, roomOptions);
		});
	}

	public static bool JoinRandomRoom(Hashtable expectedCustomRoomProperties, byte expectedMaxPlayers)
	{
		return Request("JoinRandomRoom", me =>
		{
			Room r = PhotonHost.rooms.FirstOrDefault(x => x.open && !x.Full && (expectedMaxPlayers == 0 || x.maxPlayers == expectedMaxPlayers)
				&& (expectedCustomRoomProperties == null || expectedCustomRoomProperties.All(kv => x.lobbyProps.Contains(kv.Key as string) && Equals(x.props[kv.Key], kv.Value))));
			if (r != null) PhotonHost.Join(me, r);
			else PhotonHost.Tell(me, "OnPhotonRandomJoinFailed", (object)new object[] { (short)ErrorCode.NoRandomMatchFound, "No match found" });
		});
	}

	public static bool LeaveRoom()
	{
		PhotonPlayer me = player;
		if (me.room == null) { Debug.LogWarning("LeaveRoom() failed. Not in a room."); return false; }
		PhotonHost.Op(me, false, () =>
		{
			if (me.room == null) return;
			PhotonHost.Exit(me);
			PhotonHost.Tell(me, "OnLeftRoom");
			if (me.connected) PhotonHost.Op(me, false, () => PhotonHost.ToMaster(me));
		});
		return true;
	}

	public static void LoadLevel(int levelNumber)
	{
		PhotonPlayer me = player;
		if (me == PhotonHost.local) PhotonHost.HoldFor(levelNumber);
		else if (automaticallySyncScene && me.IsMasterClient) PhotonHost.Later(me.room, () => SceneManager.LoadScene(levelNumber));
	}

	/// <summary>
	/// group is ignored, and the new object's scripts get no OnPhotonInstantiate message, which PUN
	/// sends.
	/// </summary>
	public static GameObject Instantiate(string prefabName, Vector3 position, Quaternion rotation, byte group)
	{
		PhotonPlayer me = player;
		Room r = me.room;
		if (r == null) { Debug.LogError("Failed to Instantiate prefab: " + prefabName + ". Client should be in a room."); return null; }
		GameObject prefab = Resources.Load(prefabName) as GameObject;
		if (prefab == null) { Debug.LogError("Failed to Instantiate prefab: " + prefabName + ". Verify the Prefab is in a Resources folder."); return null; }
		int count = prefab.GetComponentsInChildren<PhotonView>(true).Length;
		if (count == 0) { Debug.LogError("Failed to Instantiate prefab: " + prefabName + ". It has no PhotonView."); return null; }
		int[] ids = new int[count];
		for (int i = 0; i < count; i++)
			do ids[i] = me.ID * 1000 + (++me.lastView % 1000); while (PhotonView.Find(ids[i]) != null || r.cache.Any(c => c.views.Contains(ids[i])) || ids.Take(i).Contains(ids[i]));
		r.cache.Add(new Room.Cached { from = me, views = ids, run = () => PhotonHost.Spawn(prefab, position, rotation, me, ids) });
		// Returns null when acting for a simulated client whose room is not the local client's,
		// where PUN always hands back the new object.
		return PhotonHost.local.room == r ? PhotonHost.Spawn(prefab, position, rotation, me, ids) : null;
	}

	public static void Destroy(PhotonView v)
	{
		if (v == null) return;
		GameObject targetGo = v.gameObject;
		PhotonPlayer me = player;
		if (v.root == null) { Debug.LogError("Failed to 'network-remove' GameObject " + targetGo.name + ". It was not instantiated over the network."); return; }
		if (!v.isMine && !me.IsMasterClient) { Debug.LogError("Failed to 'network-remove' GameObject. Client is neither owner nor master client: " + v); return; }
		int[] ids = targetGo.GetComponentsInChildren<PhotonView>(true).Select(x => x.viewID).ToArray();
		if (me.room != null) me.room.cache.RemoveAll(c => c.views.Any(ids.Contains));
		if (me == PhotonHost.local) UnityEngine.Object.Destroy(targetGo);
		else PhotonHost.Later(me.room, () => UnityEngine.Object.Destroy(targetGo));
	}

	/// <summary>
	/// sendReliable is ignored, so every event is delivered, unlike PUN, where an unreliable event
	/// may be lost.
	/// </summary>
	public static bool RaiseEvent(byte eventCode, object eventContent, bool sendReliable, RaiseEventOptions options)
	{
		PhotonPlayer me = player;
		Room r = me.room;
		if (r == null || !me.connected) { Debug.LogWarning("RaiseEvent() failed. Your event is not being sent! Check if your are in a Room."); return false; }
		options = options ?? RaiseEventOptions.Default;
		int sender = me.ID;
		Action fire = () => { if (OnEventCall != null) OnEventCall(eventCode, eventContent, sender); };
		if (options.CachingOption == EventCaching.ReplaceCache)
		{
			r.cache.RemoveAll(c => c.from == me && c.code == eventCode);
			r.cache.Add(new Room.Cached { from = me, code = eventCode, run = fire });
		}
		if (options.Receivers == ReceiverGroup.All || me != PhotonHost.local) PhotonHost.Later(r, fire);
		return true;
	}
}

public static class PhotonHost
{
	sealed class Pump : UnityEngine.MonoBehaviour
	{
		void Update() { Run(); }
	}

	public static bool Unreachable, Unanswered;
	internal static PhotonPlayer local, acting;
	internal static readonly List<PhotonPlayer> clients = new List<PhotonPlayer>();
	internal static readonly List<Room> rooms = new List<Room>();
	internal static int ping;
	static List<KeyValuePair<float, Action>> queue = new List<KeyValuePair<float, Action>>();
	static Pump pump;
	static bool listPosted;
	static int holdScene = -1, holdFrame;

	static PhotonHost() { Reset(); }

	internal static PhotonPlayer Cur { get { return acting ?? local; } }
	public static PhotonPlayer Local { get { return local; } }

	/// <summary>
	/// While action runs, PhotonNetwork.player and the PhotonNetwork calls that act for it refer to
	/// client rather than the local player. PUN has only the one local player.
	/// </summary>
	public static void ActAs(PhotonPlayer client, Action action)
	{
		PhotonPlayer prev = acting;
		acting = client == local ? null : client;
		try { action(); }
		finally { acting = prev; }
	}

	public static Room OpenRoom(PhotonPlayer client, string roomName, Hashtable props, string[] lobbyProps = null, byte maxPlayers = 10)
	{
		var options = new RoomOptions { MaxPlayers = maxPlayers, CustomRoomProperties = props, CustomRoomPropertiesForLobby = lobbyProps ?? (props ?? new Hashtable()).Keys.Select(k => k.ToString()).ToArray() };
		ActAs(client, () => PhotonNetwork.CreateRoom(roomName, options, null));
		return client.room;
	}

	public static bool Join(PhotonPlayer client, string roomName = null)
	{
		string name = roomName ?? (local.room != null ? local.room.name : null);
		ActAs(client, () => PhotonNetwork.JoinRoom(name));
		return client.room != null && client.room.name == name;
	}

	public static bool Leave(PhotonPlayer client) { bool left = false; ActAs(client, () => left = PhotonNetwork.LeaveRoom()); return left; }

	// The other player of that nickname, added when there is none yet.
	public static PhotonPlayer Client(string nickName)
	{
		PhotonPlayer p = clients.FirstOrDefault(c => c != local && c.NickName == nickName);
		if (p == null) clients.Add(p = new PhotonPlayer { NickName = nickName, connected = true, inLobby = true });
		return p;
	}

	public static void Chat(string sender, string channel, string message) { ExitGames.Client.Photon.Chat.ChatClient.Publish(sender, channel, message); }

	public static void Reset()
	{
		// GAME_PHOTON_UNREACHABLE=1 starts with the service out of reach.
		Unreachable = Environment.GetEnvironmentVariable("GAME_PHOTON_UNREACHABLE") == "1";
		Unanswered = listPosted = false;
		holdScene = -1;
		local = new PhotonPlayer();
		acting = null;
		clients.Clear();
		clients.Add(local);
		rooms.Clear();
		queue.Clear();
		ping = 0;
		PhotonView.views.Clear();
		PhotonNetwork.OnEventCall = null;
		PhotonNetwork.autoJoinLobby = true;
		PhotonNetwork.automaticallySyncScene = false;
		PhotonNetwork.PhotonServerSettings = new ServerSettings();
		ExitGames.Client.Photon.Chat.ChatClient.channels.Clear();
	}

	internal static void Post(Action a)
	{
		if (pump == null)
		{
			var go = new GameObject("PhotonCloud");
			UnityEngine.Object.DontDestroyOnLoad(go);
			pump = go.AddComponent<Pump>();
		}
		queue.Add(new KeyValuePair<float, Action>(Time.time, a));
	}

	static void Run()
	{
		var batch = queue;
		queue = new List<KeyValuePair<float, Action>>();
		for (int i = 0; i < batch.Count; i++)
		{
			var item = batch[i];
			int d = Time.frameCount - holdFrame;
			// Like PUN pausing message dispatch during LoadLevel, but only in the frame HoldFor
			// ran and the next. While the active scene is not yet holdScene, the rest of this
			// batch goes back to the front of the queue.
			if (d >= 0 && d <= 1 && holdScene >= 0 && SceneManager.GetActiveScene().buildIndex != holdScene)
			{
				queue.InsertRange(0, batch.Skip(i));
				break;
			}
			ping = (int)Math.Round((Time.time - item.Key) * 1000f);
			try { item.Value(); }
			catch (Exception e) { Debug.LogException(e); }
		}
	}

	internal static void HoldFor(int level)
	{
		holdScene = level;
		holdFrame = Time.frameCount;
		SceneManager.LoadScene(level);
	}

	internal static void Bc(string method, params object[] args) { EngineHost.Broadcast(method, args); }

	internal static void Tell(PhotonPlayer to, string method, params object[] args) { if (to == local) EngineHost.Broadcast(method, args); }

	/// <summary>
	/// A simulated client's operation runs at once, and the local client's is queued for a later
	/// frame. With Unanswered set, the local client's room requests are dropped with no callback,
	/// where PUN answers each one with success or failure.
	/// </summary>
	internal static void Op(PhotonPlayer me, bool request, Action a)
	{
		if (me != local) a();
		else if (!(request && Unanswered)) Post(a);
	}

	internal static void Later(Room r, Action a)
	{
		if (r != null) Post(() => { if (local.room == r) a(); });
	}

	internal static void ListChanged()
	{
		if (!local.inLobby || listPosted) return;
		listPosted = true;
		Post(() => { listPosted = false; if (local.inLobby) Bc("OnReceivedRoomListUpdate"); });
	}

	internal static Hashtable Merge(Hashtable into, Hashtable changes)
	{
		var changed = new Hashtable();
		foreach (var kv in changes)
		{
			if (kv.Value == null) into.Remove(kv.Key);
			else into[kv.Key] = kv.Value;
			changed[kv.Key] = kv.Value;
		}
		return changed;
	}

	internal static Room Find(string name) { return rooms.FirstOrDefault(r => r.name == name); }

	internal static void ToMaster(PhotonPlayer me)
	{
		Tell(me, "OnConnectedToMaster");
		if (PhotonNetwork.autoJoinLobby) Op(me, false, () =>
		{
			if (!me.connected || me.room != null) return;
			me.inLobby = true;
			Tell(me, "OnJoinedLobby");
			Tell(me, "OnReceivedRoomListUpdate");
		});
	}

	internal static void Create(PhotonPlayer me, string name, RoomOptions options)
	{
		if (!me.connected || me.room != null) return;
		if (Find(name) != null) { Tell(me, "OnPhotonCreateRoomFailed", (object)new object[] { (short)ErrorCode.GameIdAlreadyExists, "A game with the specified id already exist." }); return; }
		options = options ?? new RoomOptions();
		var r = new Room { name = name ?? Guid.NewGuid().ToString(), maxPlayers = options.MaxPlayers, cleanup = options.CleanupCacheOnLeave, lobbyProps = options.CustomRoomPropertiesForLobby ?? new string[0] };
		if (options.CustomRoomProperties != null) Merge(r.props, options.CustomRoomProperties);
		rooms.Add(r);
		Enter(me, r);
		Tell(me, "OnCreatedRoom");
		Tell(me, "OnJoinedRoom");
	}

	internal static void Join(PhotonPlayer me, Room r)
	{
		if (!me.connected || me.room != null) return;
		int code = r == null ? ErrorCode.GameDoesNotExist : !r.open ? ErrorCode.GameClosed : r.Full ? ErrorCode.GameFull : 0;
		if (code != 0)
		{
			string msg = code == ErrorCode.GameDoesNotExist ? "Game does not exist" : code == ErrorCode.GameClosed ? "Game closed" : "Game full";
			Tell(me, "OnPhotonJoinRoomFailed", (object)new object[] { (short)code, msg });
			return;
		}
		Enter(me, r);
		// The other players run no scripts, so the master client's part falls to the local client.
		if (me == local && r.master != local)
		{
			r.master = local;
			Later(r, () => Bc("OnMasterClientSwitched", local));
		}
		Tell(me, "OnJoinedRoom");
		if (me == local)
			foreach (Room.Cached c in r.cache.ToList()) Later(r, () => { if (r.cache.Contains(c)) c.run(); });
	}

	static void Enter(PhotonPlayer me, Room r)
	{
		me.room = r;
		me.inLobby = false;
		me.ID = r.nextActor++;
		me.lastView = 0;
		r.players.Add(me);
		r.playerCount = r.players.Count;
		if (r.master == null) r.master = me;
		if (me != local) Later(r, () => Bc("OnPhotonPlayerConnected", me));
		ListChanged();
	}

	internal static void Exit(PhotonPlayer p)
	{
		Room r = p.room;
		if (r == null) return;
		p.room = null;
		r.players.Remove(p);
		r.playerCount = r.players.Count;
		if (r.cleanup) r.cache.RemoveAll(c => c.from == p);
		PhotonPlayer oldMaster = r.master;
		if (r.master == p) r.master = r.players.OrderBy(x => x.ID).FirstOrDefault();
		if (r.players.Count == 0) rooms.Remove(r);
		ListChanged();
		if (p == local) { DestroyViews(null); return; }
		PhotonPlayer newMaster = r.master;
		Later(r, () =>
		{
			if (r.cleanup) DestroyViews(p);
			Bc("OnPhotonPlayerDisconnected", p);
			if (newMaster != oldMaster && newMaster != null) Bc("OnMasterClientSwitched", newMaster);
		});
	}

	// The network-instantiated objects (of one owner, or all when owner is null) leave with their views.
	static void DestroyViews(PhotonPlayer owner)
	{
		foreach (GameObject go in PhotonView.views.Values.Where(v => v != null && v.root != null && (owner == null || v.ownerPlayer == owner)).Select(v => v.root).Distinct().ToList()) UnityEngine.Object.Destroy(go);
	}

	internal static GameObject Spawn(GameObject prefab, Vector3 position, Quaternion rotation, PhotonPlayer owner, int[] ids)
	{
		if (prefab == null) return null;
		PhotonPlayer prev = acting;
		acting = null;
		GameObject go = null;
		try
		{
			EngineHost.Build(() =>
			{
				go = (GameObject)UnityEngine.Object.Instantiate(prefab, position, rotation);
				PhotonView[] vs = go.GetComponentsInChildren<PhotonView>(true);
				for (int i = 0; i < vs.Length; i++)
				{
					vs[i].viewID = ids[i];
					vs[i].ownerPlayer = owner;
					vs[i].root = go;
				}
			});
		}
		finally { acting = prev; }
		return go;
	}

	internal static void Rpc(PhotonView view, string method, PhotonTargets target, PhotonPlayer to, object[] args)
	{
		PhotonPlayer me = Cur;
		Room r = me.room;
		if (r == null) { Debug.LogWarning("RPC \"" + method + "\" was not sent: the client is not in a room."); return; }
		int id = view.viewID;
		args = args ?? new object[0];
		var info = new PhotonMessageInfo(me);
		if (to == null && target == PhotonTargets.AllBufferedViaServer)
			r.cache.Add(new Room.Cached { from = me, views = new[] { id }, run = () => Exec(PhotonView.Find(id), method, args, info) });
		if (local.room != r || (to != null && to != local)) return;
		if (me == local && (to != null || target == PhotonTargets.All)) Exec(view, method, args, info);
		else Later(r, () => Exec(PhotonView.Find(id), method, args, info));
	}

	static void Exec(PhotonView view, string method, object[] args, PhotonMessageInfo info)
	{
		if (view == null) { Debug.LogWarning("Received RPC \"" + method + "\" for a view that does not exist."); return; }
		PhotonPlayer prev = acting;
		acting = null;
		bool found = false;
		try
		{
			foreach (UnityEngine.MonoBehaviour mb in view.GetComponents<UnityEngine.MonoBehaviour>())
			{
				MethodInfo m = null;
				object[] call = null;
				for (Type t = mb.GetType(); t != null && t != typeof(UnityEngine.MonoBehaviour) && m == null; t = t.BaseType)
					foreach (MethodInfo x in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
						if (x.Name == method && x.IsDefined(typeof(PunRPCAttribute), true) && (call = Fit(x, args, info)) != null) { m = x; break; }
				if (m == null) continue;
				found = true;
				try { m.Invoke(mb, call); }
				catch (TargetInvocationException e) { Debug.LogException(e.InnerException); }
			}
		}
		finally { acting = prev; }
		if (!found) Debug.LogError("PhotonView with ID " + view.viewID + " has no method \"" + method + "\" marked with the [PunRPC](C#) attribute that takes " + args.Length + " matching argument(s).");
	}

	static object[] Fit(MethodInfo m, object[] args, PhotonMessageInfo info)
	{
		ParameterInfo[] ps = m.GetParameters();
		bool withInfo = ps.Length == args.Length + 1 && ps[ps.Length - 1].ParameterType == typeof(PhotonMessageInfo);
		if (ps.Length != args.Length && !withInfo) return null;
		for (int i = 0; i < args.Length; i++)
			if (args[i] == null ? ps[i].ParameterType.IsValueType : !ps[i].ParameterType.IsInstanceOfType(args[i])) return null;
		return withInfo ? args.Concat(new object[] { info }).ToArray() : args;
	}
}
