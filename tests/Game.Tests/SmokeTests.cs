using UnityEngine;
using Xunit;

public class SmokeTests
{
    [Fact]
    public void BootReachesExploration()
    {
        GameManager game = TestScene.Boot();
        Assert.Equal(GameManager.GameMode.exploration, game.Mode);
    }
}
