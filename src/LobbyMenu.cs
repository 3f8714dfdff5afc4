/*
 * Switches between the top menu and the lobby menu, and starts or cancels matchmaking through
 * LobbyManager. The static menuState records which menu is up (0 top, 1 lobby), and changeMenu
 * toggles it. Every call that shows or hides the lobby must therefore go through changeMenu to
 * keep the two in step. Missing menu references are found by scene object names before use.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Networking;

public class LobbyMenu : NetworkBehaviour
{
    public static int menuState = 0;
    public LobbyManager lobbyManager; 
    // Use this for initialization
    void Awake ()
    {
        // Set in Awake so the back handler is in place before Start or any button press.
        lobbyManager.backDelegate = lobbyManager.SimpleBack;
    }

    void Start ()
    {
        CheckNull();
        // Reset here because a static value survives scene reloads.
        menuState = 0;
    }

    public void PushMultiStart ()
    {
        changeMenu ();
        lobbyManager.StartMatchMaker ();
        lobbyManager.getMatchList ();
    }

    public void cancelMatch()
    {
        lobbyManager.GoBackButton ();
        changeMenu();
    }

    public void changeMenu() {
        CheckNull();
        if (menuState == 0) {
            topMenu.gameObject.SetActive(false);
            lobbyMenu.gameObject.SetActive(true);
            LobbyPlayerList._instance.DispSearchText(true);
            LobbyPlayerList._instance.DispWaitText(0);

            var lobbyCanvas1 = lobbyMenu.FindChild ("LobbyCanvas/LobbyPanel1").GetComponent<RectTransform> ();
            lobbyCanvas1.gameObject.SetActive(true);
            var lobbyCanvas2 = lobbyMenu.FindChild ("LobbyCanvas/LobbyPanel2").GetComponent<RectTransform> ();
            lobbyCanvas2.gameObject.SetActive(true);

            var readyButtonText = GameObject.Find ("ReadyButton").transform.FindChild ("Text").GetComponent<Text> ();
            readyButtonText.text = "READY";

            menuState = 1;
        } else if (menuState == 1) {
            topMenu.gameObject.SetActive(true);
            lobbyMenu.gameObject.SetActive(false);
            menuState = 0;
        }
    }

    void CheckNull() {
        if (topMenu == null) {
            topMenu = GameObject.Find("TopMenu").transform;
        }
        if (lobbyMenu == null) {
            // The lobby menu is looked up as a child of the LobbyManager object rather than by its
            // own name.
            var lobbyManagerTransform = GameObject.Find("LobbyManager").transform;
            lobbyMenu = lobbyManagerTransform.FindChild("LobbyMenu").transform;
        }
    }

    public Transform topMenu;
    public Transform lobbyMenu;
    private bool matchCreated;

    public void DisConnectButton() {
        var canvas = lobbyManager.gameObject.transform.FindChild("DisConnectCanvas").GetComponent<RectTransform>();
        canvas.gameObject.SetActive(false);
        lobbyManager.GoBackButton();
    }
}
