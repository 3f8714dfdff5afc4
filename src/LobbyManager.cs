/*
 * Extends NetworkLobbyManager for quick matchmaking: getMatchList joins the first listed match, or
 * creates a new one when the listing fails or comes back empty. Leaving drops the match
 * connection, stops the host and the matchmaker, and resets the shared lobby player count. After
 * that, SimpleBack reloads the lobby scene, while ReturnLobby leaves the load to its caller.
 * Server disconnects reveal the DisConnectCanvas child, and leaving the lobby on the client hides
 * the LobbyMenu child; both are found by name.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Networking;
using UnityEngine.Networking.Match;
using UnityEngine.SceneManagement;

/// <summary>
/// Lobby for online battles: finds or creates a match, hosts it, and leaves it again.
/// </summary>
public class LobbyManager : NetworkLobbyManager
{
    public static LobbyManager s_Singleton;

    // 戻るボタンの処理（LobbyMenuが設定する）
    public delegate void BackButtonDelegate();
    public BackButtonDelegate backDelegate;

    void Start()
    {
        s_Singleton = this;
    }

    public void GoBackButton()
    {
        if (backDelegate != null)
        {
            backDelegate();
        }
    }

    // マッチとホストから抜けて、ロビーシーン（トップメニュー）へ戻る
    public void SimpleBack()
    {
        LeaveMatch();
        SceneManager.LoadScene(lobbyScene);
    }

    // マッチを探し、なければ作ってホストになる
    public void getMatchList()
    {
        // Asks for the first page of up to 20 matches with no name filter, leaving out private
        // matches.
        matchMaker.ListMatches(0, 20, "", true, 0, 0, OnMatchList);
    }

    public override void OnMatchList(bool success, string extendedInfo, List<MatchInfoSnapshot> matchList)
    {
        base.OnMatchList(success, extendedInfo, matchList);
        if (success && matchList != null && matchList.Count > 0)
        {
            matchMaker.JoinMatch(matchList[0].networkId, "", "", "", 0, 0, OnMatchJoined);
        }
        else
        {
            // 作成したらOnMatchCreateでホスト開始
            matchMaker.CreateMatch(matchName, (uint)maxPlayers, true, "", "", "", 0, 0, OnMatchCreate);
        }
    }

    // リザルトシーンへ（サーバーが全員のシーンを切り替える）
    public void ChangeScene(bool isServer)
    {
        if (isServer)
        {
            ServerChangeScene("ResultScene");
        }
    }

    // マッチとホストから抜ける（この後呼び出し側がStartSceneを読み込む）
    public void ReturnLobby()
    {
        LeaveMatch();
    }

    void LeaveMatch()
    {
        // The drop is skipped when there is no matchmaker or no joined match, but the host and
        // matchmaker are still stopped.
        if (matchMaker != null && matchInfo != null)
        {
            matchMaker.DropConnection(matchInfo.networkId, matchInfo.nodeId, 0, OnDropConnection);
        }
        StopHost();
        StopMatchMaker();
        LobbyPlayerList.playerCount = 0;
    }

    public override bool OnLobbyServerSceneLoadedForPlayer(GameObject lobbyPlayer, GameObject gamePlayer)
    {
        LobbyHook hook = GetComponent<LobbyHook>();
        if (hook != null)
        {
            hook.OnLobbyServerSceneLoadedForPlayer(this, lobbyPlayer, gamePlayer);
        }
        // Returning true lets the lobby go on to replace the lobby player with the game player,
        // whether or not a LobbyHook is present.
        return true;
    }

    // 対戦シーンへ移ったらロビー画面を隠す
    public override void OnLobbyClientExit()
    {
        transform.FindChild("LobbyMenu").gameObject.SetActive(false);
    }

    // 相手が抜けたら切断画面を出す
    public override void OnLobbyServerDisconnect(NetworkConnection conn)
    {
        ShowDisConnect();
    }

    public override void OnServerDisconnect(NetworkConnection conn)
    {
        base.OnServerDisconnect(conn);
        ShowDisConnect();
    }

    void ShowDisConnect()
    {
        Transform canvas = transform.FindChild("DisConnectCanvas");
        if (canvas != null)
        {
            canvas.gameObject.SetActive(true);
        }
    }
}
