/*
 * Checks the rules beneath the features by calling managers directly on a fresh game instead of
 * clicking. It covers buy and upgrade prices and caps, quick buy on a reset land, the ceiling of
 * the level bar, land resets, nest bonuses, booster stacking and pausing, and the wait between
 * rain money. SetMoney fixes the balance exactly, so every charge can be read back from Money.
 */
using System;
using Xunit;
using static GameRun;

// The rules behind jobs 6-12, set up quickly on a fresh game.
public class RuleTests
{
    static AntUpgradeManager Ants => M.AntUpgradeManager;

    [Fact]
    public void PricesGrowAndBuyingStopsAt30AntsAndUpgradingAtLevel5()
    {
        GameRun.Start();
        // Ant 2 costs 60 to buy, and ant 1 costs 100 to upgrade at level 1. With only 59, both the
        // buy and the upgrade fail and nothing is charged.
        Assert.Equal(60, Ants.GetPriceBuy(2));
        Assert.Equal(100, Ants.GetPriceUpgrade(1));
        SetMoney(59);
        Assert.False(M.GameController.BuyAnt(2));
        Assert.False(Ants.UpgradeAnt(1));
        Assert.Equal(59, Money);

        // Trace: 1000 − 60 for ant 2 leaves 940, and ant 2's next price rises to 75, which is 1.25
        // times 60. At 30 ants, ant 1's buy price is −1 and buying fails. The 800 upgrade from
        // level 4 to level 5 leaves 140 and adds 2.5 to earning. At level 5 the upgrade price is
        // −1 as well.
        SetMoney(1000);
        Assert.True(M.GameController.BuyAnt(2));
        Assert.Equal(75, Ants.GetPriceBuy(2));
        SetAnts(1, 30, 4);
        Assert.Equal(-1, Ants.GetPriceBuy(1));
        Assert.Equal(800, Ants.GetPriceUpgrade(1));
        Assert.False(M.GameController.BuyAnt(1));
        Assert.Equal(940, Money);
        Assert.True(Ants.UpgradeAnt(1));
        Assert.Equal(5 + 2.5, M.DataController.AntData[1].EarningCurrent);
        Assert.Equal(-1, Ants.GetPriceUpgrade(1));
        Assert.False(Ants.UpgradeAnt(1));
        Assert.Equal(140, Money);
        Assert.Equal(30, Ants.GetNumberAnt(1));
    }

    [Fact]
    public void QuickBuyOnAResetLandTakesTheFirstAffordableStep()
    {
        GameRun.Start();
        SetMoney(150);
        // Marking land 1 as reset once, with 150 to spend, makes quick buy choose buying ant 1
        // with a count of 3.
        M.DataController.m_LandData[1].NumberReset = 1;
        Ants.GetAntActive(out AntEntity.Param ant, out ESpendType type, out _, out _, out int count);
        Assert.Equal((1, ESpendType.BUY, 3), (ant.AntId, type, count));
    }

    [Fact]
    public void LevelProgressStopsOnceFull()
    {
        GameRun.Start();
        LevelManager levels = M.LevelManager;
        FillLevel();
        double full = levels.CurrentProcessValue;
        // Once the bar is full, adding 1000 keeps the level-up flag set but leaves the value where
        // filling left it.
        levels.UpdateValueProcess(1000);
        Assert.True(levels.IsLevelUp);
        Assert.Equal(full, levels.CurrentProcessValue);
    }

    [Fact]
    public void LandResetsMultiplyEarningAndFoodUpToTheirLimit()
    {
        GameRun.Start();
        // With 9999 the reset fails. Each accepted reset puts ant 1 back to one ant at level 1,
        // removes ant 2 and doubles ant 1's earning: 15, 30, 60, 120, 240. The first reset also
        // doubles the food capacity. The two resets with false succeed with no money left, and a
        // fifth reset is refused.
        SetAnts(1, 5, 3);
        SetAnts(2, 4);
        SetMoney(9999);
        Assert.False(M.MapManager.ResetMap(1));
        SetMoney(110000);
        Assert.True(M.MapManager.ResetMap(1));
        Assert.Equal((1, 0, 1), (Ants.GetNumberAnt(1), Ants.GetNumberAnt(2), Ants.GetLevelUpgrade(1)));
        Assert.Equal(30, Ants.GetEarningValueCurent(1));
        Assert.Equal(26274 * 2, M.DataController.m_LandData[1].CurrentFoodCapacity);
        Assert.True(M.MapManager.ResetMap(1));
        Assert.Equal(60, Ants.GetEarningValueCurent(1));
        Assert.Equal(0, Money);
        Assert.True(M.MapManager.ResetMap(1, false) && M.MapManager.ResetMap(1, false));
        Assert.False(M.MapManager.ResetMap(1, false));
        Assert.Equal(240, Ants.GetEarningValueCurent(1));
    }

    [Fact]
    public void NestBonusesTakeTheBestUnlockedNest()
    {
        GameRun.Start();
        // The money covers nests 1 and 2 but not nest 3. Only nest 2's bonuses apply: 25% ant
        // profit and 50% tap. Nest 1's 10% is not added, so earning is 15 × 1.25 rather than 15 ×
        // 1.35.
        SetMoney(50500);
        double offline = M.MapManager.GetOfflineEarning(3600);
        Assert.True(M.NestUpgradeManager.UnlockNest(1) && M.NestUpgradeManager.UnlockNest(2));
        Assert.False(M.NestUpgradeManager.UnlockNest(3));
        Assert.Equal(0.25f, M.NestUpgradeManager.GetAntProfitByLand(1));
        Assert.Equal(0.5f, M.NestUpgradeManager.GetTapProfitCurrentLand());
        Assert.Equal(15 * 1.25, Ants.GetEarningValueCurent(1), 4);
        Assert.Equal(offline * 1.25 * 1.2, M.MapManager.GetOfflineEarning(3600), 4);
    }

    [Fact]
    public void BoostersStackEndAndLeavePausedTimeOut()
    {
        GameRun.Start();
        BoosterManager boosters = M.BoosterManager;
        // A second 300 seconds added with 100 seconds gone gives 300 − 100 + 300 = 500, which is
        // saved as about 500 remaining. A ten-minute pause moves the start forward by the pause,
        // so a start 700 seconds back becomes 100 seconds back.
        boosters.BoosterSpeed(300);
        boosters.BSpeedTimeStart = DateTime.Now.AddSeconds(-100);
        boosters.BoosterSpeed(300);
        Assert.Equal(500, boosters.BSpeedTimeExpire);
        boosters.SaveAllTimeWhenAppClose();
        Assert.InRange(Save.BoosterSpeedTimeRemain, 499, 500);

        boosters.BSpeedTimeStart = DateTime.Now.AddSeconds(-700);
        Host.Pause();
        M.TimeStartPause = M.TimeStartPause.AddMinutes(-10);
        Host.Resume();
        Assert.InRange((DateTime.Now - boosters.BSpeedTimeStart).TotalSeconds, 99, 101);

        // With the longer auto tap open, a 100-second auto tap expires at 160. A 2-second profit
        // booster ends by 2.1 seconds, restoring profit 1 and clearing its start, while the speed
        // booster keeps speed at 2.
        M.GameFlowController.m_GameFlowData[EUnlockFeature.DOUBLE_AUTO_TAP].Unlocked = true;
        boosters.BoosterAutoTapFood(100);
        Assert.Equal(160, boosters.BAutoTapFoodTimeExpire);
        boosters.BoosterProfit(2);
        Host.Wait(2.1f);
        Assert.Equal((1, DateTime.MinValue), (M.GameController.GameProfit, boosters.BProfitTimeStart));
        Assert.Equal(2, M.GameController.GameSpeed);
    }

    [Fact]
    public void RainMoneyWaitsFourHoursUnlessByAd()
    {
        GameRun.Start();
        // 3.9 hours after the last rain, a free rain spawns nothing into TempBox. A rain by ad
        // spawns money and leaves the last-rain time where it was.
        Save.LastTimeRainMoney = DateTime.Now.AddHours(-3.9);
        M.ShopManager.RainMoney(2);
        Host.Wait(1);
        Assert.Equal(0, M.GameUIController.TempBox.transform.childCount);
        M.ShopManager.RainMoney(3, true);
        Host.Wait(1);
        Assert.NotEqual(0, M.GameUIController.TempBox.transform.childCount);
        Assert.True(Save.LastTimeRainMoney < DateTime.Now.AddHours(-3));
    }
}
