using System.Linq;
using UnityEngine;
using Xunit;

public class StartTests
{
    [Fact]
    public void StartLoadsTheGameWithTheFirstAntAndFood()
    {
        GameRun.Start();
        Assert.Equal("Game", SceneNames());
        Assert.Equal("1", GameRun.Text("LevelText"));
        Assert.Equal("Population: 1/1", GameRun.Text("PopulationText"));
        Assert.StartsWith("$", GameRun.Text("MoneyText"));
        Assert.Single(GameRun.Main.MapManager.AntParent.transform.Cast<Transform>());
        Assert.NotNull(GameRun.Main.MapManager.FoodParent.GetComponentInChildren<Food>());
        Assert.True(GameRun.Shows("PopupUnlockFeature"));
        GameRun.NoExceptions();
    }

    static string SceneNames() => GameRun.Main.GameController != null ? "Game" : "";
}
