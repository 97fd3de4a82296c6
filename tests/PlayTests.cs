/*
 * Drives the running game with simulated waits, taps, swipes and clicks, and checks the play loop
 * from end to end. It covers ants gathering and paying, tapping and swiping food, quick buy, the
 * ant list, nests, level-up rewards, the map and the shop boosters. Each test starts a fresh game
 * with GameRun.Start, so no test relies on another's state. Most tests end with NoExceptions.
 * Objects are found by hierarchy path, and the "(Clone)" suffix marks spawned copies. Host.Wait
 * moves the game clock, and every timing check depends on it.
 */
using System;
using Pathfinding;
using Xunit;
using static GameRun;

public class PlayTests
{
    [Fact]
    public void AntsCollectCarryBackAndEarnAlsoFromOtherLands()
    {
        GameRun.Start();
        // After seven seconds, money and the level process both read 15, the food counter reads 45
        // of 60, and the ant is seen carrying its box.
        Host.Wait(7);
        Assert.Equal("$15", Text("MoneyText"));
        Assert.Equal("45/60", Text("FoodCapacityText"));
        Assert.True(Active("Ant(Clone)/Box"));
        Assert.Equal(15, M.LevelManager.CurrentProcessValue);

        // SetAnts adds a single ant with id 5. Within one second it earns 37 to 38 on top of the
        // 15 already held, so an ant from another land pays here too.
        SetAnts(5, 1);
        Host.Wait(1);
        Assert.InRange(Money - 15, 37, 38);

        // Ant 5 is removed again and the remaining ant is clicked. Forty seconds of hauling then
        // move the food on to level 2 and id 2.
        SetAnts(5, 0);
        Host.Click("Ant(Clone)");
        Host.Wait(40);
        Assert.Equal("Level: 2", Text("FoodLevelText"));
        Assert.Equal("Food ID: 2", Text("FoodIdText"));
        NoExceptions();
    }

    [Fact]
    public void TappingFoodEarnsOnceOpenAndTheHintEndsAfterThreeTaps()
    {
        GameRun.Start();
        Host.Wait(7);
        // The tap-food feature is not open yet, so a tap on the food earns nothing and money stays
        // at 15.
        Host.Tap(360, 640);
        Assert.Equal(15, Money);

        // Once OpenTapFood has opened the feature and shown the "Tap here" hint, each tap raises
        // money to the tap count so far. Each tap also adds an effect line ending in "+0.12".
        OpenTapFood();
        Assert.Equal("Tap here", Text("FingerPoint(Clone)/GroupText/Text"));
        UnityEngine.Transform finger = Host.Find("FingerPoint(Clone)/Finger").transform;
        for (int i = 1; i <= 3; i++)
        {
            Host.Tap(360, 640);
            Assert.Equal(i, Money);
            Assert.Contains(Host.Look("EffectParent"), line => line.EndsWith(": +0.12"));
            Host.Wait(0.3f);
        }
        // After the third tap the hint is inactive. The finger's height is read twice, 0.2 seconds
        // apart, to check that its motion stopped as well.
        Assert.False(Active("FingerPoint(Clone)"));
        float y = finger.localPosition.y;
        Host.Wait(0.2f);
        Assert.Equal(y, finger.localPosition.y);
        NoExceptions();
    }

    [Fact]
    public void TappingAnAntRunsItFasterForFourSecondsAndEndsTheHint()
    {
        GameRun.Start();
        Host.Wait(7);
        Assert.True(Active("FingerTap(Clone)"));
        // The hint's circle and the ant's path speed are captured before the click, so the later
        // checks compare against the values before the tap.
        UnityEngine.Transform circle = Host.Find("FingerTap(Clone)/m_Circle").transform;
        AILerp ai = Host.Find("Ant(Clone)").GetComponent<AILerp>();
        float speed = ai.speed;

        // One click removes the hint and stops its circle from scaling, saves the tutorial as
        // done, shows the trail and sets the speed to 1.5 times the old value. By 4.1 seconds,
        // just past the four-second run, the trail is gone.
        Host.Click("Ant(Clone)");
        Host.Wait(0.1f);
        Assert.False(Active("FingerTap(Clone)"));
        float scale = circle.localScale.x;
        Host.Wait(0.2f);
        Assert.Equal(scale, circle.localScale.x);
        Assert.True(Save.IsCompleteTutorialTapAnt);
        Assert.True(Active("Ant(Clone)/Trail"));
        Assert.Equal(speed * 1.5, ai.speed, 3);
        Host.Wait(4.1f);
        Assert.False(Active("Ant(Clone)/Trail"));
        NoExceptions();
    }

    [Fact]
    public void SwipingCollectsOnItsTouchOnlyUntilLevelThree()
    {
        GameRun.Start();
        OpenTapFood();
        // Below level 3 a swipe across the food pays only 1, the same as a single tap.
        Host.Swipe(330, 620, 390, 680, 1);
        Assert.Equal(1, Money);

        // Reaching level 3 shows the "Swipe or Hold" feature popup. After it, the same swipe pays
        // 5 to 6 instead of 1.
        LevelTo(3);
        Assert.Equal("Swipe or Hold", Text("PopupUnlockFeature(Clone)/TitleText"));
        double money = Money;
        Host.Swipe(330, 620, 390, 680, 1);
        Assert.InRange(Money - money, 5, 6);
        NoExceptions();
    }

    [Fact]
    public void QuickBuyTakesTheDearestAffordableStepUntilAllAreFull()
    {
        GameRun.Start();
        // The disable cover shows while nothing is affordable, and the click that follows buys
        // nothing, leaving the single starting ant.
        Assert.True(Active("ButtonBuyAnt/DisableCover"));
        Host.Click("ButtonBuyAnt");
        Assert.Equal(1, M.AntUpgradeManager.GetAllAnt());

        // With 500 added, the warning counts four affordable steps. Quick buy takes the dearest of
        // them, the first ant 3, leaving 140, and opens the new-ant popup for it.
        AddMoney(500);
        Assert.Equal("4", Text("WarningBuyAnt/NumberText"));
        Host.Click("ButtonBuyAnt");
        Assert.Equal(1, M.AntUpgradeManager.GetNumberAnt(3));
        Assert.Equal(140, Money);
        Assert.Equal("Carpenter Ant", Text("PopupUnlockNewAnt(Clone)/NameText"));

        // Ants 1 to 4 are filled to 30 ants at level 5, which leaves no step to take. The max
        // marker shows, the warning hides and a further click leaves money at 140.
        for (int id = 1; id <= 4; id++)
        {
            SetAnts(id, 30, 5);
        }
        Assert.True(Active("ButtonBuyAnt/MaxObject"));
        Assert.False(Active("WarningBuyAnt"));
        Host.Click("ButtonBuyAnt");
        Assert.Equal(140, Money);
        NoExceptions();
    }

    [Fact]
    public void AntListBuysUpgradesAndUnlocksByMoneyAndByAd()
    {
        GameRun.Start();
        // The home button opens the ant list. Ant 2 asks $60, which the starting money cannot
        // cover, so clicking its unlock changes nothing.
        Host.Click("ButtonHome");
        Assert.True(Shows("PopupAnt"));
        Assert.Equal("1/30", Text("NumberAntText"));
        Assert.Equal("$60", Text("ButtonUnlockByMoney/Text"));
        Host.Click("ButtonUnlockByMoney");
        Assert.Equal(0, M.AntUpgradeManager.GetNumberAnt(2));

        // With 200 added, one buy and one upgrade of the shown ant plus the $60 unlock of ant 2
        // spend 172.5 together, leaving 27.5.
        AddMoney(200);
        Host.Click("ButtonBuy");
        Host.Click("ButtonUpgrade");
        Assert.Equal("2/30", Text("NumberAntText"));
        Assert.Equal("Lvl 2", Text("LevelUpgradeText"));
        Host.Click("ButtonUnlockByMoney");
        Assert.Equal("Sugar Ant", Text("PopupUnlockNewAnt(Clone)/NameText"));
        Assert.Equal(27.5, Money);

        // The ad buttons give without charging: ant 3 unlocks, ant 2 goes from 10 to 11, and money
        // stays at 27.5. The half-second waits come before each count is read.
        SetAnts(2, 10);
        Click("ButtonUnlockByAds");
        Host.Wait(0.5f);
        Assert.Equal(1, M.AntUpgradeManager.GetNumberAnt(3));
        Click("ButtonBuyByWatchAd");
        Host.Wait(0.5f);
        Assert.Equal(11, M.AntUpgradeManager.GetNumberAnt(2));
        Assert.Equal(27.5, Money);
        NoExceptions();
    }

    [Fact]
    public void NestsOpenAtLevelFourAndUnlockWithMoneyForTheirBonuses()
    {
        GameRun.Start();
        // The nest button stays hidden until level 4. Level 4 brings the "Nest Upgrade" feature
        // popup and a warning mark.
        Assert.False(Active("ButtonNestUpgrade"));
        LevelTo(4);
        Assert.Equal("Nest Upgrade", Text("PopupUnlockFeature(Clone)/TitleText"));
        Assert.True(Active("ButtonNestUpgrade/WarningNestUpgrade"));
        // Money is set to zero and the last ad time is put 121 seconds back. Opening the nests
        // then prints exactly one interstitial and shows tab 1, with the first nest at $500 and
        // the second nest asking for level 8. The first unlock click fails for lack of money.
        SetMoney(0);
        M.AdController.LastTimeShowAds = DateTime.Now.AddSeconds(-121);
        string printed = Printed(() => Host.Click("ButtonNestUpgrade"));
        Host.Wait(1);
        Assert.Single(System.Text.RegularExpressions.Regex.Matches(printed, "interstitial shown"));
        Assert.Equal(1, M.PopupController.PopupAnt.Tabs.Value);
        Assert.Equal("$500", Text("NestItem(Clone)/UnlockButton/Text"));
        Assert.Equal("Level 8", Host.Find("UnlockButton/Text", 2).GetComponent<UnityEngine.UI.Text>().text);
        Host.Click("UnlockButton");
        Assert.False(Active("DoneButton"));

        // The tap value is captured before the unlock so the bonus can be checked as a product.
        // The first nest raises ant 1's earning from 15 to 16.5, a factor of 1.1, multiplies the
        // tap value by 1.1 and by 1.2, and sets this land's offline earning to 0.1.
        double tap = M.MapManager.GetTapForFood();
        AddMoney(500);
        Host.Click("UnlockButton");
        Assert.True(Active("DoneButton"));
        Assert.False(Active("ButtonNestUpgrade/WarningNestUpgrade"));
        Assert.Equal(16.5, M.AntUpgradeManager.GetEarningValueCurent(1), 6);
        Assert.Equal(tap * 1.1 * 1.2, M.MapManager.GetTapForFood(), 4);
        Assert.Equal(0.1f, M.NestUpgradeManager.GetOflineEarningCurrentLand());
        NoExceptions();
    }

    [Fact]
    public void LevelUpPaysMoneyOrEveryFifthLevelGemsDoubledByAd()
    {
        GameRun.Start();
        // The level-up button stays off until the bar is full and the ready time lies in the past,
        // here 61 seconds back. One short wait then shows the pointing hint.
        Assert.False(M.GameUIController.ButtonLevelUp.interactable);
        FillLevel();
        M.LevelManager.TimeLevelUpReady = DateTime.Now.AddSeconds(-61);
        Host.Wait(0.1f);
        Assert.True(Active("FingerPoint(Clone)"));
        // Going from level 1 to level 2 shows and pays 75 money, and collecting the reward removes
        // the hint.
        Host.Click("ButtonLevelUp");
        Assert.Equal("75", Text("PopupLevelUp(Clone)/ValueText"));
        Host.Click("ButtonCollect");
        Assert.Equal("2", Text("LevelText"));
        Assert.Equal(75, Money, 6);
        Assert.False(Active("FingerPoint(Clone)"));

        // Going from level 4 to level 5 pays gems instead of money. The popup shows 5, the
        // doubling button gives 10 and closes the popup.
        LevelTo(4);
        FillLevel();
        Host.Click("ButtonLevelUp");
        Assert.True(Active("PopupLevelUp(Clone)/GemObject"));
        Assert.Equal("5", Text("PopupLevelUp(Clone)/ValueText"));
        Host.Click("ButtonCollectX2");
        Host.Wait(0.5f);
        Assert.Equal("5", Text("LevelText"));
        Assert.Equal("10", Text("DiamondText"));
        Assert.False(Shows("PopupLevelUp"));
        NoExceptions();
    }

    [Fact]
    public void MapUnlocksByLevelAndMoneyGoesToALandAndResetsIt()
    {
        GameRun.Start();
        // At level 1 the second land shows its level 3 requirement and no unlock button, and the
        // first land offers no reset.
        Host.Click("ButtonMap");
        Assert.Equal("Unlock\nLevel 3", Text("MapItem2/MapPoint/UnlockObject/LeftObject/WaitLevelUnlockObjectLeft/LevelUnlockLeftText"));
        Assert.False(Active("ButtonUnlockLeft"));
        Assert.False(Active("MapItem1/UnlockedObject/ResetObject"));
        Host.Click("PopupMap(Clone)/CloseButton");

        // At level 3 the second land asks $5,000, and a click without the money leaves it locked.
        // Once paid, 2.5 seconds cover the move: land 2 becomes current with ant 5 and food 17,
        // and a reward popup offers 10 gems.
        LevelTo(3);
        Host.Click("ButtonMap");
        Assert.Equal("$5,000", Text("MapItem2/MapPoint/UnlockObject/LeftObject/WaitPriceUnlockObjectLeft/PriceUnlockLeftText"));
        Host.Click("ButtonUnlockLeft");
        Assert.False(M.DataController.m_LandData[2].IsUnlock);
        AddMoney(5000);
        Host.Click("ButtonUnlockLeft");
        Host.Wait(2.5f);
        Assert.Equal(2, M.MapManager.CurrentLandId);
        Assert.Equal("Unlock New Map!", Text("PopupRewardGem(Clone)/TitleText"));
        Assert.Equal(5, Host.Find("Ant(Clone)").GetComponent<Ant>().AntId);
        Assert.Equal("Food ID: 17", Text("FoodIdText"));
        Host.Click("PopupRewardGem(Clone)/ButtonCollect");
        Assert.Equal(10, M.GameController.Gem);
        // Show(5, true) opens the reward popup again to test its doubling button. Gems go from 10
        // to 20, which is twice the 5 offered.
        M.PopupController.PopupRewardGem.Show(5, true);
        Host.Click("PopupRewardGem(Clone)/ButtonCollectX2");
        Host.Wait(0.5f);
        Assert.Equal(20, M.GameController.Gem);
        Assert.False(Shows("PopupRewardGem"));

        // Resetting land 1 moves play back to it. The map then shows level 2 and a next reset
        // price of $100K, with the third star lit and the second not. The goto button returns to
        // land 2.
        AddMoney(10000);
        Host.Click("ButtonMap");
        Host.Click("MapItem1/UnlockedObject/ResetObject/ResetButton");
        Host.Wait(2.5f);
        Assert.Equal(1, M.MapManager.CurrentLandId);
        Host.Click("ButtonMap");
        Assert.Equal("(Lvl 2)", Text("MapItem1/UnlockedObject/ResetLevelText"));
        Assert.Equal("$100K", Text("MapItem1/UnlockedObject/ResetObject/PriceResetText"));
        Assert.True(Active("MapItem1/UnlockedObject/ResetStar/Star3/Active"));
        Assert.False(Active("MapItem1/UnlockedObject/ResetStar/Star2/Active"));
        Host.Click("MapItem2/MapPoint/GotoObject/ButtonGoto");
        Host.Wait(2.5f);
        Assert.Equal(2, M.MapManager.CurrentLandId);
        NoExceptions();
    }

    [Fact]
    public void ShopGivesFreeGemsRainMoneyBoostersAndRefusesWhatItCannot()
    {
        GameRun.Start();
        Host.Click("ButtonShop");
        // ShopItem4 costs gems the player lacks, so it only raises the "not enough gem" alert.
        Host.Click("ShopItem4");
        Assert.Equal("You not enough gem!", Text("PopupAlert(Clone)/DescText"));
        Host.Click("ButtonOk");

        // The free gem gives 5 to 15 and starts a cooldown shown as "00:02:". At 2.9 minutes a
        // click adds nothing, and at 3.1 minutes it pays again.
        Host.Click("ShopItem1");
        Host.Wait(0.5f);
        Assert.InRange(M.GameController.Gem, 5, 15);
        Assert.StartsWith("You got ", Text("PopupAlert(Clone)/DescText"));
        Host.Click("ButtonOk");
        Assert.StartsWith("Free Gem: 00:02:", Text("ShopItem1/Text"));
        int gem = M.GameController.Gem;
        Save.LastTimeWatchAd = DateTime.Now.AddMinutes(-2.9);
        Host.Click("ShopItem1");
        Host.Wait(0.5f);
        Assert.Equal(gem, M.GameController.Gem);

        Save.LastTimeWatchAd = DateTime.Now.AddMinutes(-3.1);
        Host.Click("ShopItem1");
        Host.Wait(0.5f);
        Assert.InRange(M.GameController.Gem, gem + 5, gem + 15);
        Host.Click("ButtonOk");

        Host.Wait(3); // past the lone ant's one delivery, so only the rain money counts
        double money = Money;
        // Rain money pays 134 to 136 over twelve seconds and closes the shop. Its cooldown then
        // reads just under four hours.
        Host.Click("ShopItem2");
        Host.Wait(12);
        Assert.InRange(Money - money, 134, 136);
        Assert.False(Shows("PopupShop"));
        Host.Click("ButtonShop");
        Assert.StartsWith("Rain Money: 03:59:", Text("ShopItem2/Text"));
        NoExceptions();
    }

    [Fact]
    public void BoostersStackShowTheirTimersAndComeBackAfterARestart()
    {
        GameRun.Start();
        // After ButtonAddGem, buying items 4, 7 and 6 leaves 950 gems and doubles speed and
        // profit. Their timers read 59, 29 and 9 minutes, so one hour, half an hour and ten
        // minutes have only just started.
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
        Assert.StartsWith("00:59:", Text("ColdownSpeed/ColdownText"));
        Assert.StartsWith("00:29:", Text("ColdownProfit/ColdownText"));
        Assert.StartsWith("00:09:", Text("ColdownAutoTapFood/ColdownText"));
        double money = Money;
        // With speed and profit doubled and auto tap running, one second earns at least 6.
        Host.Wait(1);
        Assert.True(Money - money >= 6);

        // Auto tap bought before the longer auto tap opened: its saved time comes back unscaled.
        M.GameFlowController.m_GameFlowData[EUnlockFeature.DOUBLE_AUTO_TAP].Unlocked = true;
        // Quitting saves the remaining booster times. After the restart, speed is still 2 and auto
        // tap is still on, with timers still under one hour and under ten minutes.
        Host.Quit();
        GameRun.Start(restart: true);
        Assert.Equal(2, M.GameController.GameSpeed);
        Assert.True(M.BoosterManager.IsAutoTapFoodEnable);
        Assert.StartsWith("00:59:", Text("ColdownSpeed/ColdownText"));
        Assert.StartsWith("00:09:", Text("ColdownAutoTapFood/ColdownText"));
        NoExceptions();
    }
}
