/*
 * Checks the TestScene sandbox: its fire buttons, and the mouse-driven top tank, whose moves are
 * counted as network updates through NetworkTransform.dirtyCount.
 */
using UnityEngine;
using UnityEngine.Networking;
using Xunit;

public class TestSceneTests : Play
{
    [Theory]
    [InlineData(1, 1.0f, 4.9f, 5f, 1.6f)]
    [InlineData(2, 1.9f, -5f, -5f, 2.1f)]
    [InlineData(3, 1.3f, 3f, 4.5f, 1.6f)]
    [InlineData(4, 1.3f, 3f, 4.5f, 1.6f)]
    [InlineData(5, 2.0f, 4.9f, 5f, 7.1f)]
    public void FireButtonsSendTheirBullets(int button, float at, float low, float high, float gone)
    {
        Program.Start("TestScene");
        Run("click FireButton" + button);
        GameObject bullet = Find("TestBullet" + button + "(Clone)");
        Engine.Run(at);
        Assert.True(bullet != null);
        Assert.InRange(bullet.transform.position.y, low, high);
        Engine.Run(gone - at);
        Assert.True(bullet == null);
    }

    [Fact]
    public void MouseMovesAndFiresTheTopTank()
    {
        Program.Start("TestScene");
        GameObject tank = Find("TopTank");
        Run("mouse 590 800");
        // Mouse input alone marks nothing dirty; the count rises only after the tank has moved for
        // a second.
        Assert.Equal(0, tank.GetComponent<NetworkTransform>().dirtyCount);
        Run("wait 1");
        Assert.Equal(new Vector3(2.7f, 3, 0), tank.transform.position);
        Assert.True(tank.GetComponent<NetworkTransform>().dirtyCount > 0);
        Run("mouse 100 600");
        Assert.Equal(18f, tank.transform.Find("Tank-Turret").eulerAngles.z, 1);
        GameObject bullet = Find("Bullet0(Clone)");
        Engine.Run(0.3f);
        Assert.True(bullet.transform.position.x < 2.6f && bullet.transform.position.y < 2.5f);

        // While this device hosts a match, the tank is not its player and ignores its taps.
        Program.Start("StartScene");
        Run("click MultiButton");
        Engine.LoadScene("TestScene");
        Run("mouse 590 800", "wait 1");
        Assert.Equal(new Vector3(0, 3, 0), Find("TopTank").transform.position);
    }
}
