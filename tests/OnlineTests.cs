/*
 * Drives the network lobby and the two-player battle through text commands, where peer join, ready
 * and leave act for the other device and the local player's entry sits in LobbyPanel1. Online()
 * brings both sides to ready so that MultiBattleScene loads, and the battle tests start from
 * there. Results are checked in the shown text, in ManageData's records and in the static fields
 * of MultiManager, HPManagerMulti and ResultManager.
 */
using UnityEngine;
using Xunit;

public class OnlineTests : Play
{
    [Fact]
    public void LobbyJoinReadyLeaveAndCancel()
    {
        Program.Start("StartScene");
        string lobby = Run("click MultiButton");
        Assert.Contains("SearchText: Searching", lobby);
        Assert.Contains("LobbyPanel1/LobbyPlayer(Clone)/Name: You", lobby);
        string joined = Run("peer join");
        Assert.Contains("LobbyPanel2/LobbyPlayer(Clone)/Name: Opponent", joined);
        Assert.DoesNotContain("Searching", joined);
        // ReadyButton toggles: the first click sets its label to Cancel and the own status to OK!,
        // and the second restores READY and OK?.
        string ready = Run("click ReadyButton");
        Assert.Contains("ReadyButton/Text: Cancel", ready);
        Assert.Contains("LobbyPanel1/LobbyPlayer(Clone)/Status: OK!", ready);
        string unready = Run("click ReadyButton");
        Assert.Contains("ReadyButton/Text: READY", unready);
        Assert.Contains("LobbyPanel1/LobbyPlayer(Clone)/Status: OK?", unready);
        // When the opponent leaves, the disconnect canvas appears, and dismissing it returns to
        // the start menu.
        Assert.Contains("DisConnectCanvas/Message", Run("peer leave"));
        string back = Run("click DisConnectButton");
        Assert.Contains("StartButton", back);
        Assert.DoesNotContain("DisConnectCanvas", back);

        Run("click MultiButton");
        string top = Run("click CancelButton", "wait 0.1");
        Assert.Contains("StartButton", top);
        Assert.DoesNotContain("LobbyPlayer", top);
        string again = Run("click MultiButton", "peer join");
        Assert.Contains("LobbyPanel1/LobbyPlayer(Clone)/Name: You", again);
        Assert.Contains("LobbyPanel2/LobbyPlayer(Clone)/Name: Opponent", again);

        // As a joining client sees it: the other player's entry enters first, then its own, which then gains authority.
        LobbyPlayer mine = GameObject.Find("LobbyPanel1").transform.GetChild(0).GetComponent<LobbyPlayer>();
        LobbyPlayer theirs = GameObject.Find("LobbyPanel2").transform.GetChild(0).GetComponent<LobbyPlayer>();
        // The count is zeroed so the entries re-enter as if into an empty list.
        LobbyPlayerList.playerCount = 0;
        theirs.OnClientEnterLobby();
        mine.OnClientEnterLobby();
        mine.OnStartAuthority();
        Assert.Equal("Opponent", theirs.playerName.text);
        Assert.StartsWith("You", mine.playerName.text);
    }

    [Fact]
    public void ReadyDoesNothingAlone()
    {
        Program.Start("StartScene");
        string shown = Run("click MultiButton", "click ReadyButton");
        Assert.Contains("ReadyButton/Text: READY", shown);
        Assert.Contains("Status: OK?", shown);
    }

    static void Online()
    {
        Program.Start("StartScene");
        // The match starts only once both sides are ready; ReadyDoesNothingAlone shows that one
        // side alone changes nothing.
        Run("click MultiButton", "peer join", "click ReadyButton", "peer ready");
        Assert.Equal("MultiBattleScene", Engine.CurrentScene);
    }

    [Fact]
    public void OnlineBattleToRecordedResultAndBack()
    {
        Online();
        Assert.Equal(new Vector3(0, -4, 0), MultiManager.player_1.transform.position);
        Assert.Equal(new Vector3(0, 4, 0), MultiManager.player_2.transform.position);
        // At 2.5 s the countdown still blocks shots; 1.6 s later it shows START, and the first
        // shot spawns Bullet_0_0.
        Assert.Contains("CountDown: 2", Run("wait 2.5", "tap ShotPanel1/Center 300 100"));
        Assert.Null(Find("Bullet_0_0"));
        Assert.Contains("CountDown: START！！", Run("wait 1.6"));
        string fired = Run("tap ShotPanel1/Center 300 100");
        Assert.Contains("Bullet_0_0", fired);
        Assert.Contains("Item_0 (", Until("Item_0 (", 10, 0.1f));
        Assert.Contains("Item_1 (", Until("Item_1 (", 10, 0.1f));
        // Firing every 0.3 s for up to 30 s wins the match and loads ResultScene. The result text
        // follows 3.1 s later, and the win is saved in MultiRecord slot 0.
        Assert.Contains("ResultScene", Until("ResultScene", 30, 0.3f, "tap ShotPanel1/Center 300 100"));
        Assert.Contains("Winner: You Win", Run("wait 3.1"));
        ManageData.Load();
        Assert.Equal(1, ManageData.LoadData.MultiRecord[0]);
        Assert.Contains("multiEL/Text1: 1", Run("click BackButton", "click RecordButton"));
        Assert.Contains("Searching", Run("click RecordBackButton", "click MultiButton"));
    }

    [Fact]
    public void AMatchTheOpponentLeftDoesNotSpoilTheNext()
    {
        Online();
        // Here the opponent leaves 2 s into the match, and the next match must still hold its
        // countdown and spawn items.
        Run("wait 2", "peer leave", "click DisConnectButton", "click MultiButton", "peer join", "click ReadyButton", "peer ready");
        Assert.Contains("CountDown: 2", Run("wait 2.5", "tap ShotPanel1/Center 300 100"));
        Assert.Null(Find("Bullet_0_0"));
        Assert.Contains("Item_0 (", Until("Item_0 (", 10, 0.1f));
    }

    [Theory]
    [InlineData(0, 0, true, 0, "Draw")]
    [InlineData(30, 0, true, 1, "You Win")]
    [InlineData(0, 30, false, 2, "You Win")]
    [InlineData(0, 30, true, 3, "You Lose")]
    [InlineData(30, 0, false, 4, "You Lose")]
    public void ResultAsThisDeviceSeesIt(int hp1, int hp2, bool player1, int result, string winner)
    {
        Online();
        // Setting myNetID picks which player this device is. In these rows battleResult is 0 for a
        // draw, 1 or 2 for a win as player 1 or 2, and 3 or 4 for a loss as player 1 or 2.
        MultiManager.myNetID = player1 ? MultiManager.playerNetID_1 : MultiManager.playerNetID_2;
        HPManagerMulti.player1HP = hp1;
        HPManagerMulti.player2HP = hp2;
        // A single frame sets the result code, and the winner text appears within 0.2 s.
        Engine.Frame();
        Assert.Equal(result, ResultManager.battleResult);
        Assert.Contains("Winner: " + winner, Run("wait 0.2"));
    }
}
