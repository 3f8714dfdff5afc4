// Stand-in for UNET's lobby (NetworkLobbyManager, NetworkLobbyPlayer) plus SecondDevice, a scripted second phone.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.SceneManagement;

namespace UnityEngine.Networking
{
    public class NetworkLobbyPlayer : NetworkBehaviour
    {
        public bool readyToBegin;
        public byte slot;

        public void SendReadyToBeginMessage() { SetReady(true); }
        public void SendNotReadyToBeginMessage() { SetReady(false); }

        /// <summary>
        /// The flag and the readiness check run at once on this device, while in UNET the ready
        /// state goes to the server as a network message.
        /// </summary>
        void SetReady(bool ready)
        {
            readyToBegin = ready;
            OnClientReady(ready);
            if (ready && NetworkManager.singleton is NetworkLobbyManager lobby) lobby.CheckReadyToBegin();
        }

        public override void OnStartClient()
        {
            readyToBegin = false;
            OnClientEnterLobby();
        }

        public virtual void OnClientEnterLobby() { }
        public virtual void OnClientExitLobby() { }
        public virtual void OnClientReady(bool readyState) { }
    }

    public class NetworkLobbyManager : NetworkManager
    {
        public NetworkLobbyPlayer lobbyPlayerPrefab;
        public GameObject gamePlayerPrefab;
        public string lobbyScene = "", playScene = "";
        public int minPlayers = 2, maxPlayers = 4;
        public NetworkLobbyPlayer[] lobbySlots = new NetworkLobbyPlayer[0];

        public override NetworkClient StartHost()
        {
            if (!NetworkServer.active) lobbySlots = new NetworkLobbyPlayer[maxPlayers];
            return base.StartHost();
        }

        public override void StopHost()
        {
            base.StopHost();
            lobbySlots = new NetworkLobbyPlayer[maxPlayers];
        }

        public override void OnClientConnect(NetworkConnection conn) { OnLobbyClientEnter(); }

        // the lobby player of a connection; kept across scene loads while the host runs
        public override void OnServerAddPlayer(NetworkConnection conn, short playerControllerId)
        {
            int s = Array.IndexOf(lobbySlots, null);
            if (s < 0 || lobbyPlayerPrefab == null) return;
            NetworkLobbyPlayer p = Instantiate(lobbyPlayerPrefab);
            DontDestroyOnLoad(p.gameObject);
            p.slot = (byte)s;
            lobbySlots[s] = p;
            conn.lobbyPlayer = p;
            Spawn(p.gameObject, conn);
        }

        // OnStartServer, OnStartClient on each NetworkBehaviour, then for this device's own OnStartAuthority
        static void Spawn(GameObject go, NetworkConnection conn)
        {
            bool local = conn.connectionId == 0;
            NetworkBehaviour[] bs = go.GetComponents<NetworkBehaviour>().ToArray();
            foreach (NetworkBehaviour b in bs) { b.isLocalPlayer = local; b.connectionToClient = conn; }
            foreach (NetworkBehaviour b in bs) b.OnStartServer();
            foreach (NetworkBehaviour b in bs) b.OnStartClient();
            if (!local) return;
            foreach (NetworkBehaviour b in bs) b.OnStartAuthority();
        }

        // the play scene: each lobby player gets a game player at a NetworkStartPosition, lowest y first
        public override void OnServerSceneChanged(string sceneName)
        {
            if (sceneName != playScene) return;
            OnLobbyClientExit();
            foreach (NetworkLobbyPlayer p in lobbySlots) if (p != null) p.OnClientExitLobby();
            List<Transform> starts = Engine.SceneObjects
                .Where(g => g.activeInHierarchy && g.GetComponent<NetworkStartPosition>() != null)
                .Select(g => g.transform).OrderBy(t => t.position.y).ToList();
            foreach (NetworkLobbyPlayer p in lobbySlots)
            {
                if (p == null || gamePlayerPrefab == null) continue;
                // UNET picks start positions through its own spawn method, while here the lobby
                // slot indexes the list sorted by y and is clamped to the last entry; with two
                // starts, slot 3 gets starts[1].
                Transform start = starts.Count > 0 ? starts[Math.Min(p.slot, starts.Count - 1)] : null;
                GameObject gp = start != null ? Instantiate(gamePlayerPrefab, start.position, start.rotation) : Instantiate(gamePlayerPrefab);
                if (!OnLobbyServerSceneLoadedForPlayer(p.gameObject, gp)) { Destroy(gp); continue; }
                p.connectionToClient.gamePlayer = gp;
                Spawn(gp, p.connectionToClient);
            }
        }

        // called when a lobby player sends ready: all present (at least minPlayers) ready starts the game
        public void CheckReadyToBegin()
        {
            if (!NetworkServer.active || SceneManager.GetActiveScene().name != lobbyScene) return;
            int n = 0;
            foreach (NetworkLobbyPlayer p in lobbySlots)
            {
                if (p == null) continue;
                if (!p.readyToBegin) return;
                n++;
            }
            if (n > 0 && n >= minPlayers) OnLobbyServerPlayersReady();
        }

        public virtual bool OnLobbyServerSceneLoadedForPlayer(GameObject lobbyPlayer, GameObject gamePlayer) { return true; }
        public virtual void OnLobbyServerPlayersReady() { ServerChangeScene(playScene); }
        public virtual void OnLobbyServerDisconnect(NetworkConnection conn) { }
        public virtual void OnLobbyClientEnter() { }
        public virtual void OnLobbyClientExit() { }
    }

    // stand-in extra: the opponent's phone, driven by hand or by tests
    public static class SecondDevice
    {
        static NetworkLobbyManager Lobby => NetworkManager.singleton as NetworkLobbyManager;

        static NetworkConnection Peer()
        {
            NetworkLobbyManager lm = Lobby;
            return lm == null || !NetworkServer.active ? null : lm.connections.Find(c => c.connectionId == 1);
        }

        public static string Join()
        {
            NetworkLobbyManager lm = Lobby;
            if (lm == null || !NetworkServer.active || lm.matchInfo == null || SceneManager.GetActiveScene().name != lm.lobbyScene)
                return "no match to join";
            if (Peer() != null) return "peer already joined";
            if (Array.IndexOf(lm.lobbySlots, null) < 0) return "match full";
            NetworkConnection conn = new NetworkConnection(1, "second-device");
            lm.connections.Add(conn);
            lm.OnServerAddPlayer(conn, 0);
            return "peer joined";
        }

        public static string Ready()
        {
            NetworkConnection conn = Peer();
            if (conn == null || conn.lobbyPlayer == null) return "no peer to ready";
            conn.lobbyPlayer.SendReadyToBeginMessage();
            conn.lobbyPlayer.gameObject.SendMessage("CmdChangeReady", null, SendMessageOptions.DontRequireReceiver);
            return "peer ready";
        }

        public static string Leave()
        {
            NetworkLobbyManager lm = Lobby;
            NetworkConnection conn = Peer();
            if (conn == null) return "no peer to leave";
            lm.connections.Remove(conn);
            if (conn.lobbyPlayer != null)
            {
                conn.lobbyPlayer.OnClientExitLobby();
                lm.lobbySlots[conn.lobbyPlayer.slot] = null;
            }
            NetworkManager.DropPlayers(conn);
            lm.OnLobbyServerDisconnect(conn);
            lm.OnServerDisconnect(conn);
            return "peer left";
        }
    }
}
