/*
 * Lobby entry for one networked player: it labels itself as local or opponent, wires the shared
 * ready button to the local player, and toggles its ready state. The ready state is sent through
 * the lobby's ready messages. The status text is then mirrored by a command from a client or an
 * RPC from the host, so peers show the same OK? or OK!.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Networking;

public class LobbyPlayer : NetworkLobbyPlayer 
{
	public Text playerName;
	public Text statusText;
    public GameObject tankPrefab;
    private GameObject tankImage;

	// Use this for initialization
	void Start ()
    {
        if (isLocalPlayer)
        {
            var button = GameObject.Find("ReadyButton").GetComponent<Button>();
            // Clearing first leaves only the local player's handler on the shared button.
            button.onClick.RemoveAllListeners();
            button.onClick.AddListener(OnReadyClicked);
        }
	}

    public void LocalSetUp()
    {
        // Labelled by ownership, not by list order: a joining client lists the host's entry first.
        if (isLocalPlayer)
        {
            playerName.text = "You　　　";
        }
        else
        {
            playerName.text = "Opponent";
        }
        statusText.text = "OK?";
    }

    public void SetUp()
    {
        if (isLocalPlayer)
        {
            playerName.text = "You　　　";
        }
        else
        {
            playerName.text = "Opponent";
        }
        statusText.text = "OK?";

        var readyButton = GameObject.Find("ReadyButton").transform.FindChild("Text").GetComponent<Text>();
        readyButton.text = "READY";
    }

    public override void OnClientEnterLobby()
    {
        base.OnClientEnterLobby();

        SetUp();

        transform.position = Vector3.zero;
        LobbyPlayerList._instance.AddPlayerList(this);
    }
    public override void OnStartAuthority()
    {
        base.OnStartAuthority();

        LocalSetUp();
    }

    public void OnReadyClicked()
    {
        // Ready toggling is ignored until a second player is listed.
        if (!isLocalPlayer || LobbyPlayerList.playerCount <= 1)
        {
            return;
        }

        var button = GameObject.Find("ReadyButton").transform.FindChild("Text").GetComponent<Text>();

        // readyToBegin still holds the state from before this click, so a not-ready player becomes
        // ready.
        if (!readyToBegin)
        {
            SendReadyToBeginMessage();

            button.text = "Cancel";
            statusText.text = "OK!";
        } else
        {
            SendNotReadyToBeginMessage();

            button.text = "READY";
            statusText.text = "OK?";
        }

        if (!isServer)
        {
            // A client runs the command on the server, which updates that side's status text; the
            // host calls the RPC, which runs on every client.
            CmdChangeReady ();
        }
        else
        {
            RpcChangeReady ();
        }
    }

    [Command]
    public void CmdChangeReady()
    {
        if (readyToBegin)
        {
            statusText.text = "OK!";
        }
        else
        {
            statusText.text = "OK?";
        }
    }

    [ClientRpc]
    public void RpcChangeReady()
    {
        if (readyToBegin)
        {
            statusText.text = "OK!";
        }
        else
        {
            statusText.text = "OK?";
        }
    }



    public override void OnClientExitLobby()
    {
    }

    public override void OnClientReady(bool readyState)
    {
    }
}
