using System;
using Pathfinding;
using UnityEngine;
using Xunit;

// State setters for jobs 2-12; each test then goes through the scenes with the host's verbs.
static class Play
{
    public static MainController M => GameRun.Main;
    public static double Money => M.GameController.Money;
    public static void AddMoney(double value) => M.GameController.AddMoney(value);
    public static bool Active(string name) => Host.Find(name) != null;

    public static void Ant(int id, int number, int level = 1)
    {
        var data = M.DataController.AntData[id];
        data.NumberAnt = number;
        data.UpgradeLevel = level;
        AddMoney(0);
    }

    public static void LevelTo(int level)
    {
        while (M.LevelManager.CurrentLevel < level)
        {
            Host.Click("IncreaLevel");
        }
    }

    public static void FillLevel()
    {
        M.LevelManager.UpdateValueProcess(M.LevelManager.ValueNeedToLevelUp);
        M.LevelManager.UpdateValueProcess(0);
    }

    // Two ants open TAP_FOOD; the first still waits for its tap-ant hint, so only taps earn.
    public static void OpenTapFood()
    {
        Host.Wait(7);
        AddMoney(12.5 - Money);
        Host.Click("ButtonBuyAnt");
    }
}

public class PlayTests
{
    static MainController M => Play.M;

    [Fact]
    public void AntsCollectCarryBackAndEarnAlsoFromOtherLands()
    {
        GameRun.Start();
        Host.Wait(7);
        Assert.Equal("$15", GameRun.Text("MoneyText"));
        Assert.Equal("45/60", GameRun.Text("FoodCapacityText"));
        Assert.True(Play.Active("Ant(Clone)/Box"));
        Assert.Equal(15, M.LevelManager.CurrentProcessValue);

        Play.Ant(5, 1);
        Host.Wait(1);
        Assert.InRange(Play.Money - 15, 37, 38);

        Play.Ant(5, 0);
        Host.Click("Ant(Clone)");
        Host.Wait(40);
        Assert.Equal("Level: 2", GameRun.Text("FoodLevelText"));
        Assert.Equal("Food ID: 2", GameRun.Text("FoodIdText"));
        GameRun.NoExceptions();
    }

    [Fact]
    public void TappingFoodEarnsOnceOpenAndTheHintEndsAfterThreeTaps()
    {
        GameRun.Start();
        Host.Wait(7);
        Host.Tap(360, 640);
        Assert.Equal(15, Play.Money);

        Play.OpenTapFood();
        Assert.Equal("Tap here", GameRun.Text("FingerPoint(Clone)/GroupText/Text"));
        for (int i = 1; i <= 3; i++)
        {
            Host.Tap(360, 640);
            Assert.Equal(i, Play.Money);
            Assert.Contains(Host.Look("EffectParent"), line => line.EndsWith(": +0.12"));
            Host.Wait(0.3f);
        }
        Assert.False(Play.Active("FingerPoint(Clone)"));
        GameRun.NoExceptions();
    }

    [Fact]
    public void TappingAnAntRunsItFasterForFourSecondsAndEndsTheHint()
    {
        GameRun.Start();
        Host.Wait(7);
        Assert.True(Play.Active("FingerTap(Clone)"));
        AILerp ai = Host.Find("Ant(Clone)").GetComponent<AILerp>();
        float speed = ai.speed;

        Host.Click("Ant(Clone)");
        Host.Wait(0.1f);
        Assert.False(Play.Active("FingerTap(Clone)"));
        Assert.True(DataManager.Instance.SavegameData.IsCompleteTutorialTapAnt);
        Assert.True(Play.Active("Ant(Clone)/Trail"));
        Assert.Equal(speed * 1.5, ai.speed, 3);
        Host.Wait(4.1f);
        Assert.False(Play.Active("Ant(Clone)/Trail"));
        GameRun.NoExceptions();
    }

    [Fact]
    public void SwipingCollectsOnItsTouchOnlyUntilLevelThree()
    {
        GameRun.Start();
        Play.OpenTapFood();
        Host.Swipe(330, 620, 390, 680, 1);
        Assert.Equal(1, Play.Money);

        Play.LevelTo(3);
        Assert.Equal("Swipe or Hold", GameRun.Text("PopupUnlockFeature(Clone)/TitleText"));
        double money = Play.Money;
        Host.Swipe(330, 620, 390, 680, 1);
        Assert.InRange(Play.Money - money, 5, 6);
        GameRun.NoExceptions();
    }

    [Fact]
    public void QuickBuyTakesTheDearestAffordableStepUntilAllAreFull()
    {
        GameRun.Start();
        Assert.True(Play.Active("ButtonBuyAnt/DisableCover"));
        Host.Click("ButtonBuyAnt");
        Assert.Equal(1, M.AntUpgradeManager.GetAllAnt());

        Play.AddMoney(500);
        Assert.Equal("4", GameRun.Text("WarningBuyAnt/NumberText"));
        Host.Click("ButtonBuyAnt");
        Assert.Equal(1, M.AntUpgradeManager.GetNumberAnt(3));
        Assert.Equal(140, Play.Money);
        Assert.Equal("Carpenter Ant", GameRun.Text("PopupUnlockNewAnt(Clone)/NameText"));

        for (int id = 1; id <= 4; id++)
        {
            Play.Ant(id, 30, 5);
        }
        Assert.True(Play.Active("ButtonBuyAnt/MaxObject"));
        Assert.False(Play.Active("WarningBuyAnt"));
        Host.Click("ButtonBuyAnt");
        Assert.Equal(140, Play.Money);
        GameRun.NoExceptions();
    }

    [Fact]
    public void AntListBuysUpgradesAndUnlocksByMoneyAndByAd()
    {
        GameRun.Start();
        Host.Click("ButtonHome");
        Assert.True(GameRun.Shows("PopupAnt"));
        Assert.Equal("1/30", GameRun.Text("NumberAntText"));
        Assert.Equal("$60", GameRun.Text("ButtonUnlockByMoney/Text"));
        Host.Click("ButtonUnlockByMoney");
        Assert.Equal(0, M.AntUpgradeManager.GetNumberAnt(2));

        Play.AddMoney(200);
        Host.Click("ButtonBuy");
        Host.Click("ButtonUpgrade");
        Assert.Equal("2/30", GameRun.Text("NumberAntText"));
        Assert.Equal("Lvl 2", GameRun.Text("LevelUpgradeText"));
        Host.Click("ButtonUnlockByMoney");
        Assert.Equal("Sugar Ant", GameRun.Text("PopupUnlockNewAnt(Clone)/NameText"));
        Assert.Equal(27.5, Play.Money);

        Play.Ant(2, 10);
        Assert.True(Host.Click("ButtonUnlockByAds"));
        Host.Wait(0.5f);
        Assert.Equal(1, M.AntUpgradeManager.GetNumberAnt(3));
        Assert.True(Host.Click("ButtonBuyByWatchAd"));
        Host.Wait(0.5f);
        Assert.Equal(11, M.AntUpgradeManager.GetNumberAnt(2));
        Assert.Equal(27.5, Play.Money);
        GameRun.NoExceptions();
    }

    [Fact]
    public void NestsOpenAtLevelFourAndUnlockWithMoneyForTheirBonuses()
    {
        GameRun.Start();
        Assert.False(Play.Active("ButtonNestUpgrade"));
        Play.LevelTo(4);
        Assert.Equal("Nest Upgrade", GameRun.Text("PopupUnlockFeature(Clone)/TitleText"));
        Assert.True(Play.Active("ButtonNestUpgrade/WarningNestUpgrade"));
        Play.AddMoney(-Play.Money);
        Host.Click("ButtonNestUpgrade");
        Assert.Equal(1, M.PopupController.PopupAnt.Tabs.Value);
        Assert.Equal("$500", GameRun.Text("NestItem(Clone)/UnlockButton/Text"));
        Assert.Equal("Level 8", Host.Find("UnlockButton/Text", 2).GetComponent<UnityEngine.UI.Text>().text);
        Host.Click("UnlockButton");
        Assert.False(Play.Active("DoneButton"));

        double tap = M.MapManager.GetTapForFood();
        Play.AddMoney(500);
        Host.Click("UnlockButton");
        Assert.True(Play.Active("DoneButton"));
        Assert.False(Play.Active("ButtonNestUpgrade/WarningNestUpgrade"));
        Assert.Equal(16.5, M.AntUpgradeManager.GetEarningValueCurent(1), 6);
        Assert.Equal(tap * 1.1 * 1.2, M.MapManager.GetTapForFood(), 4);
        Assert.Equal(0.1f, M.NestUpgradeManager.GetOflineEarningCurrentLand());
        GameRun.NoExceptions();
    }

    [Fact]
    public void LevelUpPaysMoneyOrEveryFifthLevelGemsDoubledByAd()
    {
        GameRun.Start();
        Assert.False(M.GameUIController.ButtonLevelUp.interactable);
        Play.FillLevel();
        M.LevelManager.TimeLevelUpReady = DateTime.Now.AddSeconds(-61);
        Host.Wait(0.1f);
        Assert.True(Play.Active("FingerPoint(Clone)"));
        Host.Click("ButtonLevelUp");
        Assert.Equal("75", GameRun.Text("PopupLevelUp(Clone)/ValueText"));
        Host.Click("ButtonCollect");
        Assert.Equal("2", GameRun.Text("LevelText"));
        Assert.Equal(75, Play.Money, 6);
        Assert.False(Play.Active("FingerPoint(Clone)"));

        Play.LevelTo(4);
        Play.FillLevel();
        Host.Click("ButtonLevelUp");
        Assert.True(Play.Active("PopupLevelUp(Clone)/GemObject"));
        Assert.Equal("5", GameRun.Text("PopupLevelUp(Clone)/ValueText"));
        Host.Click("ButtonCollectX2");
        Host.Wait(0.5f);
        Assert.Equal("5", GameRun.Text("LevelText"));
        Assert.Equal("10", GameRun.Text("DiamondText"));
        Assert.False(GameRun.Shows("PopupLevelUp"));
        GameRun.NoExceptions();
    }

    [Fact]
    public void MapUnlocksByLevelAndMoneyGoesToALandAndResetsIt()
    {
        GameRun.Start();
        Host.Click("ButtonMap");
        Assert.Equal("Unlock\nLevel 3", GameRun.Text("MapItem2/MapPoint/UnlockObject/LeftObject/WaitLevelUnlockObjectLeft/LevelUnlockLeftText"));
        Assert.False(Play.Active("ButtonUnlockLeft"));
        Assert.False(Play.Active("MapItem1/UnlockedObject/ResetObject"));
        Host.Click("PopupMap(Clone)/CloseButton");

        Play.LevelTo(3);
        Host.Click("ButtonMap");
        Assert.Equal("$5,000", GameRun.Text("MapItem2/MapPoint/UnlockObject/LeftObject/WaitPriceUnlockObjectLeft/PriceUnlockLeftText"));
        Host.Click("ButtonUnlockLeft");
        Assert.False(M.DataController.m_LandData[2].IsUnlock);
        Play.AddMoney(5000);
        Host.Click("ButtonUnlockLeft");
        Host.Wait(2.5f);
        Assert.Equal(2, M.MapManager.CurrentLandId);
        Assert.Equal("Unlock New Map!", GameRun.Text("PopupRewardGem(Clone)/TitleText"));
        Assert.Equal(5, Host.Find("Ant(Clone)").GetComponent<Ant>().AntId);
        Assert.Equal("Food ID: 17", GameRun.Text("FoodIdText"));
        Host.Click("PopupRewardGem(Clone)/ButtonCollect");
        Assert.Equal(10, M.GameController.Gem);

        Play.AddMoney(10000);
        Host.Click("ButtonMap");
        Host.Click("MapItem1/UnlockedObject/ResetObject/ResetButton");
        Host.Wait(2.5f);
        Assert.Equal(1, M.MapManager.CurrentLandId);
        Host.Click("ButtonMap");
        Assert.Equal("(Lvl 2)", GameRun.Text("MapItem1/UnlockedObject/ResetLevelText"));
        Assert.Equal("$100K", GameRun.Text("MapItem1/UnlockedObject/ResetObject/PriceResetText"));
        Assert.True(Play.Active("MapItem1/UnlockedObject/ResetStar/Star3/Active"));
        Assert.False(Play.Active("MapItem1/UnlockedObject/ResetStar/Star2/Active"));
        Host.Click("MapItem2/MapPoint/GotoObject/ButtonGoto");
        Host.Wait(2.5f);
        Assert.Equal(2, M.MapManager.CurrentLandId);
        GameRun.NoExceptions();
    }

    [Fact]
    public void ShopGivesFreeGemsRainMoneyBoostersAndRefusesWhatItCannot()
    {
        GameRun.Start();
        Host.Click("ButtonShop");
        Host.Click("ShopItem4");
        Assert.Equal("You not enough gem!", GameRun.Text("PopupAlert(Clone)/DescText"));
        Host.Click("ButtonOk");

        Host.Click("ShopItem1");
        Host.Wait(0.5f);
        Assert.InRange(M.GameController.Gem, 5, 15);
        Assert.StartsWith("You got ", GameRun.Text("PopupAlert(Clone)/DescText"));
        Host.Click("ButtonOk");
        Assert.StartsWith("Free Gem: 00:02:", GameRun.Text("ShopItem1/Text"));
        int gem = M.GameController.Gem;
        Host.Click("ShopItem1");
        Host.Wait(0.5f);
        Assert.Equal(gem, M.GameController.Gem);

        Host.Click("ShopItem10");
        Host.Wait(0.5f);
        Assert.Equal(gem + 10, M.GameController.Gem);
        Host.Click("ButtonOk");
        Host.Click("ShopItem10");
        Host.Wait(0.5f);
        Assert.Equal("Return after 24 hours to get free Gem!", GameRun.Text("PopupAlert(Clone)/DescText"));
        Host.Click("ButtonOk");

        Host.Click("ShopItem11");
        Host.Wait(0.5f);
        Assert.Equal("Purchase Fail", GameRun.Text("PopupAlert(Clone)/TitleText"));
        Host.Click("ButtonOk");

        double money = Play.Money;
        Host.Click("ShopItem2");
        Host.Wait(12);
        Assert.InRange(Play.Money - money, 269, 271);
        Assert.False(GameRun.Shows("PopupShop"));
        Host.Click("ButtonShop");
        Assert.StartsWith("Rain Money: 03:59:", GameRun.Text("ShopItem2/Text"));
        GameRun.NoExceptions();
    }

    [Fact]
    public void BoostersStackShowTheirTimersAndComeBackAfterARestart()
    {
        GameRun.Start();
        Host.Click("ButtonAddGem");
        Host.Click("ButtonShop");
        Host.Click("ShopItem4");
        Host.Click("ButtonOk");
        Host.Click("ShopItem7");
        Host.Click("ButtonOk");
        Host.Click("ShopItem6");
        Host.Click("ButtonOk");
        Assert.Equal(950, M.GameController.Gem);
        Assert.Equal(2, M.GameController.GameSpeed);
        Assert.Equal(2, M.GameController.GameProfit);
        Assert.StartsWith("00:59:", GameRun.Text("ColdownSpeed/ColdownText"));
        Assert.StartsWith("00:29:", GameRun.Text("ColdownProfit/ColdownText"));
        Assert.StartsWith("00:09:", GameRun.Text("ColdownAutoTapFood/ColdownText"));
        double money = Play.Money;
        Host.Wait(1);
        Assert.True(Play.Money - money >= 6);

        Host.Quit();
        GameRun.Start(restart: true);
        Assert.Equal(2, M.GameController.GameSpeed);
        Assert.True(M.BoosterManager.IsAutoTapFoodEnable);
        Assert.StartsWith("00:59:", GameRun.Text("ColdownSpeed/ColdownText"));
        GameRun.NoExceptions();
    }
}
