/*
 * Plays the single-device game end to end through the Play helpers: each test starts a scene,
 * feeds click, tap and wait commands through Run, then checks the text Program.Show returns, the
 * current scene, component fields and ManageData's records. Records are seeded with
 * ManageData.PlayerWin or EnemyWin before the menu opens, because the start menu reads them to
 * choose which levels to show. Battle() skips the menus by setting the story and loading
 * BattleScene directly.
 */
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

public class OfflineTests : Play
{
    [Fact]
    public void RecordsAreCountedSavedAndReadBack()
    {
        // PlayerWin and EnemyWin take a level number and return its new count, kept at index
        // number minus one: two wins at level 1 give slot 0 the value 2, and one loss at level 3
        // fills slot 2.
        Assert.Equal(1, ManageData.PlayerWin(1));
        Assert.Equal(2, ManageData.PlayerWin(1));
        Assert.Equal(1, ManageData.EnemyWin(3));
        Assert.Equal(1, ManageData.MultiResult(0));
        Assert.Equal(1, ManageData.MultiResult(1));
        ManageData.Load();
        Assert.Equal(new[] { 2, 0, 0 }, ManageData.LoadData.PlayerWin);
        Assert.Equal(new[] { 0, 0, 1 }, ManageData.LoadData.EnemyWin);
        Assert.Equal(new[] { 1, 1 }, ManageData.LoadData.MultiRecord);
    }

    [Fact]
    public void StartMenuShowsLevelsRecordsAndStartsALevel()
    {
        // The loss shows in nezumiEL's Text2 and the level-2 win in kumaEL's Text1.
        ManageData.EnemyWin(1);
        ManageData.PlayerWin(2);
        Program.Start("StartScene");
        Assert.Contains("StartButton/Text: START", Program.Show());
        string levels = Run("click StartButton");
        Assert.Contains("Level1/Text", levels);
        Assert.DoesNotContain("StartButton", levels);
        Assert.Contains("StartButton", Run("click LevelBackButton"));
        string records = Run("click RecordButton");
        Assert.Contains("nezumiEL/Text2: 1", records);
        Assert.Contains("kumaEL/Text1: 1", records);
        Assert.Contains("StartButton", Run("click RecordBackButton"));
        Run("click StartButton", "click Level1");
        Assert.Equal("BattleScene", Engine.CurrentScene);
        Assert.Equal(1, CurrentState.SelectedStory);
    }

    [Theory]
    [InlineData(0, 0, 0, "Tutorial")]
    [InlineData(0, 1, 0, "Tutorial Level1")]
    [InlineData(10, 0, 9, "Tutorial Level1 Level2")]
    [InlineData(10, 0, 10, "Tutorial Level1 Level2 Level3")]
    public void LevelsUnlockByRecords(int wins1, int losses1, int wins2, string shown)
    {
        for (int i = 0; i < wins1; i++) { ManageData.PlayerWin(1); }
        for (int i = 0; i < losses1; i++) { ManageData.EnemyWin(1); }
        for (int i = 0; i < wins2; i++) { ManageData.PlayerWin(2); }
        Program.Start("StartScene");
        Run("click StartButton");
        // Find skips inactive objects, so a level button that exists but is hidden counts as
        // absent.
        var levels = new[] { "Tutorial", "Level1", "Level2", "Level3" }.Where(n => Find(n) != null);
        Assert.Equal(shown, string.Join(" ", levels));
    }

    [Fact]
    public void BattleRoundIsWonRecordedAndRestarted()
    {
        ManageData.EnemyWin(1);
        Program.Start("StartScene");
        Run("click StartButton", "click Level1", "wait 1");
        // A tap during the countdown shows CountDown: 2 but fires no bullet.
        Assert.Contains("CountDown: 2", Run("tap ShotCenter 300 100"));
        Assert.Null(Find("Bullet0(Clone)"));
        Engine.Run(1);
        Tank player = Find("PlayerTank(Clone)").GetComponent<Tank>();
        // Each pass steers under the enemy and fires: the tap's x is 300 plus 100 per world unit,
        // the scale at which the tutorial's tap at 400 brings the tank to x = 1, so an enemy at x
        // = 1.5 gives a tap at 450.
        for (int i = 0; i < 300 && Manager.OnBattle == 0; i++)
        {
            float x = Find("EnemyTank1(Clone)").transform.position.x;
            Run("tap InputMove " + (300 + 100 * x) + " 100", "tap ShotCenter 300 100", "wait 0.2");
        }
        string result = Run("wait 3.1");
        Assert.Contains("Winner: You Win", result);
        Assert.Contains("PlayerWinCount: 1", result);
        Assert.Contains("RestartButton", result);
        ManageData.Load();
        Assert.Equal(1, ManageData.LoadData.PlayerWin[0]);

        string again = Run("click RestartButton");
        Assert.DoesNotContain("Winner", again);
        Assert.Contains("EnemyHP: HP 100", again);
        // Zeroing the enemy's HP ends the restarted round as a second level-1 win, which the
        // record screen shows as 2.
        HPManager.enemyHP = 0;
        Assert.Contains("nezumiEL/Text1: 2", Run("wait 3.1", "click ReturnButton", "click RecordButton"));
    }

    static Manager Battle()
    {
        // The tests that use this fire or read results right away, so the countdown is over after
        // these 2.1 s.
        CurrentState.SelectedStory = 1;
        Program.Start("BattleScene");
        Engine.Run(2.1f);
        return Object.FindObjectOfType<Manager>();
    }

    [Fact]
    public void OnlyTheLatestRapidFirePickupRestoresTheInterval()
    {
        Manager m = Battle();
        Tank tank = Find("PlayerTank(Clone)").GetComponent<Tank>();
        // If the last argument is read as seconds, the first pickup lapses at 3 s and the second
        // at 5 s. The check at 3.5 s shows the first lapse left 0.2 in place, and the check at 5.1
        // s shows 0.5 and onRapidFire at -1.
        m.ChangeRapidFire(0, 0.1f, 3);
        Engine.Run(2);
        m.ChangeRapidFire(0, 0.2f, 3);
        Engine.Run(1.5f);
        Assert.Equal(0.2f, tank.shotDelay);
        Engine.Run(1.6f);
        Assert.Equal(0.5f, tank.shotDelay);
        Assert.Equal(-1, tank.onRapidFire);
    }

    [Fact]
    public void RecoverItemHitByAShotHealsUpToMax()
    {
        Manager m = Battle();
        // A shot from the centre hits the item at (0, -2, 0), and the heal from 60 stops at 100.
        // Here item == null uses Unity's comparison, which is true once the object is destroyed.
        ItemRecoverHP item = Object.Instantiate(m.itemRecoverHP[2], new Vector3(0, -2, 0), Quaternion.identity);
        HPManager.playerHP = 60;
        Run("tap ShotCenter 300 100", "wait 0.5");
        Assert.True(item == null);
        Assert.Equal(100, HPManager.playerHP);
        Assert.Contains("PlayerHP: HP 100", Program.Show());
    }

    [Fact]
    public void ItemsComeAgainAfterABattleIsLeftEarly()
    {
        Battle();
        HPManager.enemyHP = 0;
        Run("wait 1.6", "click ReturnButton", "click StartButton", "click Level1", "wait 6");
        Assert.Equal("BattleScene", Engine.CurrentScene);
        Assert.NotEmpty(GameObject.FindGameObjectsWithTag("Item"));
    }

    [Fact]
    public void RestartBeforeTheAdLeavesTheNewRoundWithoutIt()
    {
        Battle();
        HPManager.enemyHP = 0;
        Run("wait 1.6", "click RestartButton");
        // Console output from the 2 s after the restart is captured, and the test fails if any of
        // it mentions UnityAds.
        var shown = new StringWriter();
        TextWriter stdout = System.Console.Out;
        System.Console.SetOut(shown);
        Run("wait 2");
        System.Console.SetOut(stdout);
        Assert.DoesNotContain("UnityAds", shown.ToString());
    }

    [Theory]
    [InlineData(0, 0, "Draw", 0, 0)]
    [InlineData(40, 0, "You Win", 1, 0)]
    [InlineData(0, 40, "You Lose", 0, 1)]
    public void ResultIsDrawWinOrLose(int playerHP, int enemyHP, string winner, int wins, int losses)
    {
        // LoadData is read without calling Load, so the battle's result also lands in it in
        // memory; a draw adds to neither record.
        Battle();
        HPManager.playerHP = playerHP;
        HPManager.enemyHP = enemyHP;
        string shown = Run("wait 3.1");
        Assert.Contains("Winner: " + winner, shown);
        Assert.Equal(wins, ManageData.LoadData.PlayerWin[0]);
        Assert.Equal(losses, ManageData.LoadData.EnemyWin[0]);
    }

    [Fact]
    public void TutorialLeadsThroughTheThreePickups()
    {
        Program.Start("StartScene");
        Run("click StartButton", "click Tutorial");
        Assert.Equal("TutorialScene", Engine.CurrentScene);
        Tank tank = Find("PlayerTank(Clone)").GetComponent<Tank>();
        Run("tap InputMove 400 100", "wait 1");
        Assert.Equal(1f, tank.transform.position.x, 2);
        Run("tap InputMove 300 100", "wait 1");
        // Until fires again every step for up to 30 s until the next prompt appears. After the
        // first pickup the bullet number is 2, and after the second the shot delay drops below
        // 0.5.
        Assert.Contains("Shoot the rapid-fire item", Until("rapid-fire", 30, 0.2f, "tap ShotCenter 300 100"));
        Assert.Equal(2, tank.CurrentBulletNo);
        Assert.Contains("Shoot the recover item", Until("recover item", 30, 0.1f, "tap ShotCenter 300 100"));
        Assert.True(tank.shotDelay < 0.5f);
        Assert.Contains("Tutorial complete", Until("complete", 30, 0.1f, "tap ShotCenter 300 100"));
        // The finished tutorial also unlocks Level1 and counts as one level-1 win.
        Assert.Equal(0, Find("EnemyTank1(Clone)").transform.position.x);
        Assert.Equal("HP 100", Find("PlayerHP").GetComponent<UnityEngine.UI.Text>().text);
        Assert.Contains("Level1", Run("click ReturnButton", "click StartButton"));
        Assert.Equal(1, ManageData.LoadData.PlayerWin[0]);
    }
}
