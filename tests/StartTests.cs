/*
 * Starts the game once and checks the first screen: background audio plays, level 1 and population
 * 1/1 show, one ant and some food exist, and the tap-ant unlock popup appears.
 */
using System.Linq;
using UnityEngine;
using Xunit;
using static GameRun;

public class StartTests
{
    [Fact]
    public void StartLoadsTheGameWithTheFirstAntAndFood()
    {
        Assert.Contains("Play loop: Audio/background", Printed(() => GameRun.Start()));
        Assert.NotNull(M.GameController);
        Assert.Equal("1", Text("LevelText"));
        Assert.Equal("Population: 1/1", Text("PopulationText"));
        Assert.StartsWith("$", Text("MoneyText"));
        // A Transform enumerates its direct children, so this expects exactly one ant.
        Assert.Single(M.MapManager.AntParent.transform.Cast<Transform>());
        Assert.NotNull(M.MapManager.FoodParent.GetComponentInChildren<Food>());
        Assert.Equal("Tap Ant", Text("PopupUnlockFeature(Clone)/TitleText"));
        NoExceptions();
    }
}
