// Stand-in for Unity's UNET (UnityEngine.Networking): one process, this device the host (server and client at once).
using System;
using System.Collections.Generic;
using UnityEngine.Networking.Match;
using UnityEngine.Networking.Types;
using UnityEngine.SceneManagement;

namespace UnityEngine.Networking
{
    [AttributeUsage(AttributeTargets.Method)] public class CommandAttribute : Attribute { public int channel; }
    [AttributeUsage(AttributeTargets.Method)] public class ClientRpcAttribute : Attribute { public int channel; }

    public struct NetworkInstanceId : IEquatable<NetworkInstanceId>
    {
        public NetworkInstanceId(uint value) { Value = value; }
        public uint Value { get; }
        public static bool operator ==(NetworkInstanceId a, NetworkInstanceId b) { return a.Value == b.Value; }
        public static bool operator !=(NetworkInstanceId a, NetworkInstanceId b) { return a.Value != b.Value; }
        public bool Equals(NetworkInstanceId other) { return Value == other.Value; }
        public override bool Equals(object obj) { return obj is NetworkInstanceId n && n.Value == Value; }
        public override int GetHashCode() { return (int)Value; }
        public override string ToString() { return Value.ToString(); }
    }

    // the host is this device: while it runs, every networked object is on the server and on a client
    public static class NetworkServer
    {
        public static bool active { get; internal set; }
    }

    public class NetworkClient
    {
        public static bool active => NetworkServer.active;
        public NetworkConnection connection;
        public bool isConnected => NetworkServer.active;
    }

    public class NetworkConnection
    {
        public int connectionId;
        public string address;
        public bool isConnected = true, isReady = true;
        internal NetworkLobbyPlayer lobbyPlayer;
        internal GameObject gamePlayer;
        public NetworkConnection(int connectionId, string address) { this.connectionId = connectionId; this.address = address; }
    }

    public class NetworkBehaviour : MonoBehaviour
    {
        static readonly Dictionary<int, uint> ids = new Dictionary<int, uint>();
        static uint lastId;

        // one id per GameObject, shared by its behaviours
        internal static NetworkInstanceId IdOf(GameObject go)
        {
            int key = go.GetInstanceID();
            if (!ids.TryGetValue(key, out uint v)) ids[key] = v = ++lastId;
            return new NetworkInstanceId(v);
        }

        public bool isServer => NetworkServer.active;
        public bool isClient => NetworkServer.active;
        public bool isLocalPlayer { get; internal set; }
        public NetworkConnection connectionToClient { get; internal set; }
        public NetworkInstanceId netId => IdOf(gameObject);
        public int dirtyCount; // stand-in extra: how many times SetDirtyBit was called

        /// <summary>
        /// Only counts the call; nothing is serialized or sent, while in UNET a set dirty bit makes
        /// the behaviour's state be synced to clients.
        /// </summary>
        public void SetDirtyBit(uint dirtyBit) { dirtyCount++; }
        public virtual void OnStartServer() { }
        public virtual void OnStartClient() { }
        public virtual void OnStartAuthority() { }
    }

    public class NetworkTransform : NetworkBehaviour { }

    public class NetworkStartPosition : MonoBehaviour { }

    public class NetworkManager : MonoBehaviour
    {
        public static NetworkManager singleton;
        public static string networkSceneName = "";
        public bool dontDestroyOnLoad = true;
        public string matchName = "default";
        public NetworkMatch matchMaker;
        public MatchInfo matchInfo;
        public List<MatchInfoSnapshot> matches;
        public bool isNetworkActive;
        public NetworkClient client;
        internal List<NetworkConnection> connections = new List<NetworkConnection>();

        void Awake()
        {
            if (!dontDestroyOnLoad) { singleton = this; return; }
            if (singleton != null && singleton != this) { DestroyImmediate(gameObject); return; }
            singleton = this;
            DontDestroyOnLoad(gameObject);
        }

        void OnDestroy()
        {
            if (!ReferenceEquals(singleton, this)) return;
            StopHost();
            singleton = null;
        }

        public void StartMatchMaker()
        {
            if (matchMaker == null) matchMaker = gameObject.AddComponent<NetworkMatch>();
        }

        public void StopMatchMaker()
        {
            if (matchMaker != null) Destroy(matchMaker);
            matchMaker = null;
        }

        public virtual NetworkClient StartHost(MatchInfo info)
        {
            matchInfo = info;
            return StartHost();
        }

        // callbacks: OnStartHost, OnClientConnect, OnServerAddPlayer (the local player)
        public virtual NetworkClient StartHost()
        {
            if (NetworkServer.active) return client;
            NetworkServer.active = isNetworkActive = true;
            NetworkConnection conn = new NetworkConnection(0, "localhost");
            connections = new List<NetworkConnection> { conn };
            client = new NetworkClient { connection = conn };
            Engine.SceneLoaded -= SceneLoaded;
            Engine.SceneLoaded += SceneLoaded;
            OnStartHost();
            OnClientConnect(conn);
            OnServerAddPlayer(conn, 0);
            return client;
        }

        public virtual void StopHost()
        {
            if (NetworkServer.active) OnStopHost();
            NetworkServer.active = isNetworkActive = false;
            matchInfo = null;
            Engine.SceneLoaded -= SceneLoaded;
            foreach (NetworkConnection c in connections) DropPlayers(c);
            connections.Clear();
        }

        internal static void DropPlayers(NetworkConnection c)
        {
            if (c.lobbyPlayer != null) Destroy(c.lobbyPlayer.gameObject);
            if (c.gamePlayer != null) Destroy(c.gamePlayer);
            c.lobbyPlayer = null;
            c.gamePlayer = null;
            c.isConnected = false;
        }

        void SceneLoaded(string sceneName)
        {
            if (NetworkServer.active && ReferenceEquals(singleton, this)) OnServerSceneChanged(sceneName);
        }

        public virtual void ServerChangeScene(string newSceneName)
        {
            networkSceneName = newSceneName;
            SceneManager.LoadScene(newSceneName);
        }

        public virtual void OnMatchCreate(bool success, string extendedInfo, MatchInfo matchInfo) { if (success) StartHost(matchInfo); }
        public virtual void OnMatchList(bool success, string extendedInfo, List<MatchInfoSnapshot> matchList) { matches = matchList; }
        /// <summary>
        /// On success this only stores the match info, while UNET's OnMatchJoined also starts a
        /// client for that match.
        /// </summary>
        public virtual void OnMatchJoined(bool success, string extendedInfo, MatchInfo matchInfo) { if (success) this.matchInfo = matchInfo; }
        public virtual void OnDropConnection(bool success, string extendedInfo) { }
        public virtual void OnServerSceneChanged(string sceneName) { }
        /// <summary>
        /// These base callbacks are empty here, while UNET's defaults do work: OnServerAddPlayer
        /// spawns the player prefab for the connection, OnServerDisconnect destroys that
        /// connection's players, and OnClientConnect readies the client and adds its player.
        /// </summary>
        public virtual void OnServerAddPlayer(NetworkConnection conn, short playerControllerId) { }
        public virtual void OnServerDisconnect(NetworkConnection conn) { }
        public virtual void OnClientConnect(NetworkConnection conn) { }
        public virtual void OnStartHost() { }
        public virtual void OnStopHost() { }
    }
}

namespace UnityEngine.Networking.Types
{
    public enum NetworkID : ulong { Invalid = ulong.MaxValue }
    public enum NodeID : ushort { Invalid = 0 }
}

namespace UnityEngine.Networking.Match
{
    public class MatchInfo
    {
        public string address;
        public int port, domain;
        public NetworkID networkId;
        public NodeID nodeId;
        public bool usingRelay;
    }

    public class MatchInfoSnapshot
    {
        public NetworkID networkId;
        public NodeID hostNodeId;
        public string name;
        public int currentSize, maxSize;
        public bool isPrivate;
    }

    // the matchmaker: no other device's match is ever listed, callbacks are answered at once
    public class NetworkMatch : MonoBehaviour
    {
        public delegate void BasicResponseDelegate(bool success, string extendedInfo);
        public delegate void DataResponseDelegate<T>(bool success, string extendedInfo, T responseData);
        static ulong lastMatch;

        public void ListMatches(int startPageNumber, int resultPageSize, string matchNameFilter, bool filterOutPrivateMatchesFromResults,
            int eloScoreTarget, int requestDomain, DataResponseDelegate<List<MatchInfoSnapshot>> callback)
        {
            callback?.Invoke(true, "", new List<MatchInfoSnapshot>());
        }

        public void CreateMatch(string matchName, uint matchSize, bool matchAdvertise, string matchPassword, string publicClientAddress,
            string privateClientAddress, int eloScoreForMatch, int requestDomain, DataResponseDelegate<MatchInfo> callback)
        {
            // Every argument except requestDomain is ignored, and the answer is always success
            // with a localhost address and the next match number, while the real matchmaker asks a
            // remote service and may fail.
            MatchInfo info = new MatchInfo { address = "localhost", port = 7777, domain = requestDomain, networkId = (NetworkID)(++lastMatch), nodeId = (NodeID)1 };
            callback?.Invoke(true, "", info);
        }

        public void JoinMatch(NetworkID netId, string matchPassword, string publicClientAddress, string privateClientAddress,
            int eloScoreForClient, int requestDomain, DataResponseDelegate<MatchInfo> callback)
        {
            // Always fails, so no match can be joined through this stub, while the real matchmaker
            // joins the given match if it exists.
            callback?.Invoke(false, "no such match", null);
        }

        /// <summary>
        /// Reports success without doing anything, while the real call asks the matchmaker to drop
        /// the node.
        /// </summary>
        public void DropConnection(NetworkID netId, NodeID dropNodeId, int requestDomain, BasicResponseDelegate callback) { callback?.Invoke(true, ""); }
    }
}
