/*
 * Checks the services around play: the booster transport, offline earnings, ads, purchases,
 * warning marks, saving, notifications, Facebook and analytics. Services report by printing, so
 * Printed captures the console output of an action, and tests search it for lines such as "Ads:
 * interstitial shown" or "Analytic: ...". Where no public path exists, private fields are read by
 * reflection. Pay feeds a product from the store controller straight into the purchase handler.
 * Each test starts a fresh game.
 */
using System;
using System.Linq;
using System.Reflection;
using Assets.SimpleAndroidNotifications;
using GoogleMobileAds.Api;
using UnityEngine.Purchasing;
using Xunit;
using static GameRun;

// Jobs 13 to 21: booster transport, offline earnings, ads, purchases, warnings, save, notifications, Facebook, analytics.
public class ServiceTests
{
    /// <summary>
    /// Joins the alert title and description with ": ", so one string checks both parts.
    /// </summary>
    static string Alert => Text("PopupAlert(Clone)/TitleText") + ": " + Text("PopupAlert(Clone)/DescText");
    /// <summary>
    /// Reads the current private bannerView on each access, so a banner that replaced an earlier
    /// one after a reload is the one returned.
    /// </summary>
    static BannerView Banner => (BannerView)Field(typeof(AdmobController), "bannerView").GetValue(M.AdController.AdmobController);

    /// <summary>
    /// Looks up a private instance field by name. GetField returns null when the name does not
    /// match, and the caller's GetValue then throws.
    /// </summary>
    static FieldInfo Field(Type type, string name) => type.GetField(name, BindingFlags.NonPublic | BindingFlags.Instance);

    // The store's paid answer, which the stand-in never gives.
    static void Pay(string productId)
    {
        // Calls ProcessPurchase with a paid result for the product, as the store's callback would,
        // then waits 0.1 seconds for rewards and popups to follow.
        var store = (IStoreController)Field(typeof(PurchaseController), "_storeController").GetValue(M.PurchaseController);
        M.PurchaseController.ProcessPurchase(new PurchaseEventArgs(store.products.WithID(productId)));
        Host.Wait(0.1f);
    }

    // Money gained by one click, as a multiple of the amount offered.
    static double Gain(string button, double offered, float wait = 0.1f)
    {
        // Example: offered 1000 with money up by 1100 gives 1.1. The checks allow a little over
        // the whole factor because ants keep earning during the wait.
        double before = Money;
        Click(button);
        Host.Wait(wait);
        return (Money - before) / offered;
    }

    [Fact]
    public void BoosterTransportComesWithTwentyAntsAndGivesItsBooster()
    {
        GameRun.Start();
        // Before the transport has come on screen, clicking it only prints a notice: no popup
        // opens and no speed booster starts.
        Assert.Contains("off the screen", Printed(() => Click("BoosterTransport")));
        Host.Wait(0.1f);
        Assert.False(Shows("PopupBoosterTransport"));
        Assert.Equal((1, 0), (M.GameController.GameSpeed, M.BoosterManager.BSpeedTimeExpire));

        // Buys until there are twenty ants across all maps, stopping after 60 clicks at most.
        // Reaching twenty sets the first-time booster flag.
        Click("ButtonAddMoneyx10");
        for (int i = 0; i < 60 && M.AntUpgradeManager.GetNumberAntAllMap() < 20; i++)
        {
            Click("ButtonBuyAnt");
        }
        Assert.True(M.BoosterManager.IsBoosterActiveFirstTime);
        Host.Wait(5);
        // The first-time popup offers x2 speed for five minutes, with no ad button and no
        // interstitial. Collecting gives speed 2 for 300 seconds and clears the first-time flag.
        Click("BoosterTransport");
        Host.Wait(0.1f);
        Assert.Equal("x2 Speed in 5 minute", Text("PopupBoosterTransport(Clone)/ValueText"));
        Assert.Null(Host.Find("PopupBoosterTransport(Clone)/ButtonCollectX2"));
        Assert.DoesNotContain("interstitial", Printed(() => Click("PopupBoosterTransport(Clone)/ButtonCollect")));
        Host.Wait(0.1f);
        Assert.Equal((2, 300), (M.GameController.GameSpeed, M.BoosterManager.BSpeedTimeExpire));
        Assert.False(M.BoosterManager.IsBoosterActiveFirstTime);

        // Show(2) offers the profit booster. Its ad button shows "10 minute", gives profit 2 for
        // 600 seconds and closes the popup.
        M.PopupController.PopupBoosterTransport.Show(2);
        Assert.Equal("10 minute", Text("ButtonCollectX2/Text"));
        Click("PopupBoosterTransport(Clone)/ButtonCollectX2");
        Host.Wait(0.2f);
        Assert.Equal((2, 600), (M.GameController.GameProfit, M.BoosterManager.BProfitTimeExpire));
        Assert.False(Shows("PopupBoosterTransport"));
        NoExceptions();
    }

    [Fact]
    public void OfflineEarningIsOfferedOnStartAndOnResume()
    {
        GameRun.Start();
        Host.Quit();
        // With the last play saved nine minutes back, the restart shows no offline popup.
        Save.LastTimePlay = DateTime.Now.AddMinutes(-9);
        DataManager.Instance.Savegame();
        GameRun.Start(restart: true);
        Assert.False(Shows("PopupOfflineEarning"));

        Host.Quit();
        // With the last play ten hours back, the popup offers the amount for 36000 seconds, and
        // collecting pays one times that offer.
        Save.LastTimePlay = DateTime.Now.AddHours(-10);
        DataManager.Instance.Savegame();
        GameRun.Start(restart: true);
        Assert.Equal(Offer(36000), Text("PopupOfflineEarning(Clone)/ValueText"));
        Assert.InRange(Gain("PopupOfflineEarning(Clone)/ButtonCollect", M.MapManager.GetOfflineEarning(36000)), 1, 1.2);
        Assert.False(Shows("PopupOfflineEarning"));

        // A three-hour pause brings the offer again on resume. The X2 button pays three times the
        // offer here, and total time offline sums to 10 + 3 = 13 hours.
        Host.Pause();
        Save.LastTimePlay = DateTime.Now.AddHours(-3);
        Host.Resume();
        Host.Wait(2);
        Assert.Equal(Offer(3 * 3600), Text("PopupOfflineEarning(Clone)/ValueText"));
        Assert.InRange(Gain("PopupOfflineEarning(Clone)/ButtonCollectX2", M.MapManager.GetOfflineEarning(3 * 3600), 0.2f), 3, 3.2);
        Assert.InRange(Save.TotalTimeOffline.TotalHours, 13, 13.01);
        NoExceptions();
    }

    [Fact]
    public void OfflineEarningFollowsItsBands()
    {
        GameRun.Start();
        // Pay is the per-second rate times time, taken in two-hour bands at falling fractions.
        // Trace for 3 hours: 2 hours at 0.02 plus 1 hour at 0.01, which is 2h·b0 + h·b1. At 8
        // hours all four bands are full. 599 seconds pays 0.
        double rate = M.AntUpgradeManager.CalculateEarningGamePerSecond(true), h = 3600;
        double[] bands = { 0.02f, 0.01f, 0.005f, 0.0025f };
        Assert.Equal(0, M.MapManager.GetOfflineEarning(599));
        var expected = new (int hours, double value)[]
        {
            (1, h * bands[0]), (3, 2 * h * bands[0] + h * bands[1]), (5, 2 * h * (bands[0] + bands[1]) + h * bands[2]),
            (7, 2 * h * (bands[0] + bands[1] + bands[2]) + h * bands[3]), (8, 2 * h * bands.Sum())
        };
        foreach (var (hours, value) in expected)
        {
            Assert.Equal(rate * value, M.MapManager.GetOfflineEarning(hours * 3600), 6);
        }
        // Doubled once a second land is open.
        M.DataController.m_LandData[2].IsUnlock = true;
        Assert.Equal(2 * M.AntUpgradeManager.CalculateEarningGamePerSecond(true) * h * bands[0], M.MapManager.GetOfflineEarning(3600), 6);
    }

    [Fact]
    public void AdsKeepTheirGapAndSkipsAndAnAlertWhenNoneIsReady()
    {
        GameRun.Start();
        // The banner hides while the map popup is open and shows again after it closes. Reloading
        // the banner shows a new banner object and hides the old one.
        Assert.True(Banner.IsShown);
        Click("ButtonMap");
        Assert.False(Banner.IsShown);
        Click("PopupMap(Clone)/CloseButton");
        Assert.True(Banner.IsShown);
        BannerView first = Banner;
        M.AdController.LoadBannerBotWhenLoadSceneGameDone();
        Assert.False(first.IsShown);
        Assert.True(Banner.IsShown);

        // Sets the last ad time to the given offset and reports whether opening the shop printed
        // an interstitial.
        bool AdOnShop(int secondsAgo)
        {
            M.AdController.LastTimeShowAds = DateTime.Now.AddSeconds(secondsAgo);
            return Printed(() => Click("ButtonShop")).Contains("Ads: interstitial shown");
        }
        // 119 seconds is too soon and 121 passes. The shown ad restarts the gap, so an immediate
        // repeat prints none. The first-time booster and the no-ads flag each block the ad on
        // their own.
        Assert.False(AdOnShop(-119));
        Assert.True(AdOnShop(-121));
        Assert.DoesNotContain("interstitial", Printed(() => Click("ButtonShop")));
        M.BoosterManager.IsBoosterActiveFirstTime = true;
        Assert.False(AdOnShop(-121));
        M.BoosterManager.IsBoosterActiveFirstTime = false;
        Save.IsNoAds = true;
        Assert.False(AdOnShop(-121));

        // With no reward ad available, two clicks on the reward item end in the load-fail alert.
        Click("ShopItem3");
        Click("ShopItem3");
        Assert.Equal(": Reward Ads Load Fail!", Alert);
        NoExceptions();

        // A notched screen: the banner is placed by coordinates, one banner height above the bottom.
        UnityEngine.Display.main.systemHeight = 1344;
        try
        {
            string printed = Printed(() => GameRun.Start());
            Assert.True(Banner.IsShown);
            Assert.EndsWith("shown at 0,590", printed.Split('\n').Last(l => l.StartsWith("Ads: banner")).Trim());
        }
        finally
        {
            UnityEngine.Display.main.systemHeight = UnityEngine.Screen.height;
        }
    }

    [Fact]
    public void PurchasesAlertWhenUnpaidAndGiveWhenPaidWithEliteDoubling()
    {
        GameRun.Start();
        Click("ButtonShop");
        // Without a paid answer from the store, the item ends in a purchase-fail alert and no
        // gems.
        Click("ShopItem11");
        Host.Wait(0.1f);
        Assert.StartsWith("Purchase Fail: ", Alert);
        Assert.Equal(0, M.GameController.Gem);

        // A paid product.ant.1 gives 60 gems, prints its analytics line and shows the success
        // popup, but sets neither no-ads nor elite. product.ant.10 adds 500 gems, sets both flags
        // and hides the banner.
        Assert.Contains("Analytic: purchase product.ant.1 price=1", Printed(() => Pay("product.ant.1")));
        Assert.Equal(60, M.GameController.Gem);
        Assert.True(Shows("PopupPurchaseSuccess"));
        Assert.False(Save.IsNoAds || Save.IsElite);
        Pay("product.ant.10");
        Assert.Equal(560, M.GameController.Gem);
        Assert.True(Save.IsElite && Save.IsNoAds);
        Assert.False(Banner.IsShown);

        // Elite doubles rewards: the plain offline collect pays 2 to 2.2 times the offer, and the
        // transport's plain collect gives 600 seconds instead of 300, with no interstitial.
        M.PopupController.PopupOfflineEarning.Show(3600);
        Host.Wait(0.1f);
        Assert.InRange(Gain("PopupOfflineEarning(Clone)/ButtonCollect", M.MapManager.GetOfflineEarning(3600)), 2, 2.2);
        M.PopupController.PopupBoosterTransport.Show(1);
        Host.Wait(0.1f);
        Assert.DoesNotContain("interstitial", Printed(() => Click("PopupBoosterTransport(Clone)/ButtonCollect")));
        Host.Wait(0.1f);
        Assert.Equal(600, M.BoosterManager.BSpeedTimeExpire);
        NoExceptions();
    }

    [Fact]
    public void WarningsFollowMoneyAndLevels()
    {
        GameRun.Start();
        string[] markers = { "WarningBuyAnt", "WarningHome", "WarningMap", "WarningNestUpgrade", "WarningShop" };
        // None of the five warning marks can be found on a fresh game.
        Assert.All(markers, name => Assert.Null(Host.Find(name)));
        // Money pushes the buy-ant count above 1. Four level-ups, ten of ant 1, and an AddMoney
        // call that adds nothing come before the check that all five marks exist.
        Click("ButtonAddMoney");
        Assert.True(int.Parse(Text("WarningBuyAnt/NumberText")) > 1);
        for (int i = 0; i < 4; i++)
        {
            Click("IncreaLevel");
        }
        M.DataController.AntData[1].NumberAnt = 10;
        M.GameController.AddMoney(0);
        Host.Wait(0.1f);
        Assert.All(markers, name => Assert.NotNull(Host.Find(name)));

        Click("ButtonShop");
        // Taking the free gem removes the shop mark.
        Click("ShopItem1");
        Host.Wait(0.2f);
        Assert.Null(Host.Find("WarningShop"));
        NoExceptions();
    }

    [Fact]
    public void ProgressAndSettingsAreRestoredAfterAQuit()
    {
        GameRun.Start();
        Click("ButtonAddMoney");
        Click("ButtonAddGem");
        Click("ButtonBuyAnt");
        Click("IncreaLevel");
        DataManager.Instance.SettingData.Music = false;
        string[] shown = { "PopulationText", "LevelText", "DiamondText" };
        // The shown counters are read as strings before quitting and compared after the restart.
        string[] before = shown.Select(Text).ToArray();
        // A save from before the last ant, land and nest were added to the game data.
        M.DataController.AntData.Remove(24);
        M.DataController.m_LandData.Remove(6);
        M.DataController.m_NestData.Remove(5);
        Host.Quit();
        double money = Save.Money;

        GameRun.Start(restart: true);
        Assert.Equal(before, shown.Select(Text).ToArray());
        Assert.True(M.DataController.AntData.ContainsKey(24));
        Assert.True(M.DataController.m_LandData.ContainsKey(6));
        Assert.True(M.DataController.m_NestData.ContainsKey(5));
        Assert.InRange(Money, money, money + 100);
        Assert.False(DataManager.Instance.SettingData.Music);
        NoExceptions();
    }

    [Fact]
    public void NotificationsAreRescheduledOnPauseAndQuit()
    {
        GameRun.Start();
        // Pausing twice still leaves three notifications, so a pause replaces the schedule rather
        // than adding to it. One uses the day-1 titles in 18 to 45 hours, one the day-7 titles in
        // 115 to 189 hours, and one the rain money titles in 4 to 8 hours. Quitting also leaves
        // three.
        Host.Pause();
        Host.Pause();
        var sent = NotificationManager.Scheduled;
        Assert.Equal(3, sent.Count);
        Assert.Contains(sent[0].Title, LocalNotificationController.titleListD1);
        Assert.InRange(sent[0].Delay.TotalHours, 18, 45);
        Assert.Contains(sent[1].Title, LocalNotificationController.titleListD7);
        Assert.InRange(sent[1].Delay.TotalHours, 115, 189);
        Assert.Contains(sent[2].Title, LocalNotificationController.titleListRainMoney);
        Assert.InRange(sent[2].Delay.TotalHours, 4, 8);
        Host.Quit();
        Assert.Equal(3, sent.Count);
        NoExceptions();
    }

    [Fact]
    public void FacebookSignsInSharesOnceADayAndOpensItsPages()
    {
        GameRun.Start();
        FacebookController fb = M.FacebookController;
        // Login and auto login each run their callback once, making 2, and the profile name is the
        // system user name.
        int calls = 0;
        fb.Login(() => calls++);
        fb.CheckAutoLogin(() => calls++);
        Assert.Equal(2, calls);
        Assert.True(fb.LoginAndGetInfoSuccess);
        Assert.Equal(Environment.UserName, fb.MyInfo.Name);
        FacebookHelper helper = M.FacebookHelper;
        // The helper calls print the URLs they open, for the fan page and for the messenger share,
        // and logging out ends the session.
        string printed = Printed(() =>
        {
            helper.LoginToServer();
            helper.CheckUserLikes();
            helper.ListFriends();
            helper.LikeFanpage();
            helper.InviteMessager();
            helper.Logout();
        });
        Assert.Contains("Open URL: fb://page/", printed);
        Assert.Contains("Open URL: fb-messenger://share", printed);
        Assert.False(FacebookController.IsLoggedIn());

        // Sharing pays 10 gems once. A second share within the day gets the return-later alert and
        // nothing more, and moving the last share 24 hours back pays again.
        Click("ButtonShop");
        Click("ShopItem10");
        Assert.Equal("Share Success: You got 10 Gem!", Alert);
        Click("ShopItem10");
        Assert.Equal("Share Facebook!: Return after 24 hours to get free Gem!", Alert);
        Assert.Equal(10, M.GameController.Gem);
        Save.LastTimeShareFb = DateTime.Now.AddHours(-24);
        Click("ShopItem10");
        Assert.Equal(20, M.GameController.Gem);
        NoExceptions();
    }

    [Fact]
    public void AnalyticsPrintEachEvent()
    {
        GameRun.Start();
        // Each event must appear followed by NewLine, so a name is matched only where it ends a
        // printed line.
        string printed = Printed(() =>
        {
            Click("IncreaLevel");
            Click("ButtonShop");
            Click("ShopItem1");
            Click("ShopItem2");
            Host.Wait(0.2f);
        });
        foreach (string e in new[] { "play_level_2", "show_full_ads network=admob", "rain_money_free", "show_reward_ads", "reward_ads_by_free_gem" })
        {
            Assert.Contains("Analytic: " + e + Environment.NewLine, printed);
        }
        NoExceptions();
    }
}
