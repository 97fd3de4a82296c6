using System.Linq;
using UnityEngine;
using Xunit;

public class StartTests
{
    [Fact]
    public void StartLoadsTheGameWithTheFirstAntAndFood()
    {
        var output = new System.IO.StringWriter();
        var console = System.Console.Out;
        System.Console.SetOut(output);
        GameRun.Start();
        System.Console.SetOut(console);
        Assert.Contains("Play loop: Audio/background", output.ToString());
        Assert.Equal("Game", SceneNames());
        Assert.Equal("1", GameRun.Text("LevelText"));
        Assert.Equal("Population: 1/1", GameRun.Text("PopulationText"));
        Assert.StartsWith("$", GameRun.Text("MoneyText"));
        Assert.Single(GameRun.Main.MapManager.AntParent.transform.Cast<Transform>());
        Assert.NotNull(GameRun.Main.MapManager.FoodParent.GetComponentInChildren<Food>());
        Assert.Equal("Tap Ant", GameRun.Text("PopupUnlockFeature(Clone)/TitleText"));
        GameRun.NoExceptions();
    }

    static string SceneNames() => GameRun.Main.GameController != null ? "Game" : "";
}
