/*
 * Drives the debug tools through Host as a player would: GameRun.Start begins a fresh run in a new
 * save folder, Click and Host.Type act on named objects, Host.Wait advances game time, and the
 * checks read texts and controller state. Two tests quit and then call Start with restart: true,
 * which reuses the same save folder, to see what persisted. The data-server test serves the
 * stubs/dataserver folder with a Python HTTP server on a free local port and loads the tables from
 * it. It then loads again after killing the server to get the failure alert.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Net.Sockets;
using UnityEngine;
using Xunit;
using static GameRun;

// Jobs 22 to 24: the debug panel, loading data from the debug server, the debug overlays.
public class DebugTests
{
    [Fact]
    public void DebugPanelDrivesTheGame()
    {
        GameRun.Start();
        // After the first click IncreaLevel can no longer be found; the second click brings the
        // panel's buttons back.
        Click("OnOff");
        Assert.Null(Host.Find("IncreaLevel"));
        Click("OnOff");
        Host.Type("OflineEarningField", "2");
        Click("GetOfflineEarning");
        // The field is read as hours: "2" opens the popup with the offer for 7200 seconds, 2 ×
        // 3600.
        Assert.Equal(Offer(7200), Text("PopupOfflineEarning(Clone)/ValueText"));
        foreach (string button in new[] { "IncreaLevel", "IncreaLevel", "DescreaLevel", "ButtonAddMoney", "ButtonAddMoneyx10", "ButtonAddGem", "SpeedX8", "ResetMap" })
        {
            Click(button);
        }
        Host.Wait(3);
        // Level 1, raised twice and lowered once, ends at 2.
        Assert.Equal("2", Text("LevelText"));
        Assert.InRange(M.GameController.Money, 1e12, 1.01e12);
        Assert.Equal(1000, M.GameController.Gem);
        Assert.Equal(8, M.GameController.GameDebugSpeed);
        Assert.Equal(1, M.DataController.m_LandData[1].NumberReset);
        Click("ButtonAddMoneyx100");
        Assert.InRange(M.GameController.Money, 1e30, 1.01e30);
        Host.Toggle("AutoLoadData");
        Host.Type("HostServerField", "http://127.0.0.1:1");
        // The toggle and the host field write straight into the savegame data.
        Assert.Equal((true, "http://127.0.0.1:1"), (Save.AutoLoadData, Save.HOST_SERVER));
        NoExceptions();

        // After ClearData and a restart on the same save folder, gems are back to 0, the level to
        // 1 and AutoLoadData to false.
        Click("ClearData");
        Host.Quit();
        GameRun.Start(restart: true);
        Assert.Equal((0, "1", false), (M.GameController.Gem, Text("LevelText"), Save.AutoLoadData));
    }

    [Fact]
    public void DataServerTablesLoadFromTheHostFieldAndAFailureAlerts()
    {
        // Binding to port 0 lets the system pick a free port; the listener is stopped so the
        // Python server can take it.
        var listener = new TcpListener(IPAddress.Loopback, 0);
        listener.Start();
        int port = ((IPEndPoint)listener.LocalEndpoint).Port;
        listener.Stop();
        // The path climbs four folders up from the test binaries to reach stubs/dataserver.
        string folder = Path.Combine(AppContext.BaseDirectory, "../../../../stubs/dataserver");
        using Process server = Process.Start(new ProcessStartInfo("python3", $"-m http.server {port} --bind 127.0.0.1 --directory {folder}")
        {
            RedirectStandardOutput = true, RedirectStandardError = true
        });
        try
        {
            // Polls up to 100 times at 50 ms, about five seconds, and then goes on whether or not
            // the server answers.
            for (int i = 0; i < 100 && !Reachable(port); i++)
            {
                System.Threading.Thread.Sleep(50);
            }
            GameRun.Start();
            DataManager data = DataManager.Instance;
            // Zeroing these values first makes the later check prove that they came from the
            // server.
            data.AntDictionary[1].EarningBase = data.LandDictionary[2].LevelUnlock = 0;
            data.LevelDictionary[2].ValueNeed = data.FoodDictionary[1].Capacity = data.NestDictionary[1].PriceUnlock = 0;
            Host.Type("HostServerField", "http://127.0.0.1:" + port);
            Click("LoadAllDataFromServer");
            Assert.Equal("Load Data Ant Success", Text("PopupAlert(Clone)/TitleText"));
            Assert.Equal((5.0, 3, 450.0, 60.0, 500.0), (data.AntDictionary[1].EarningBase, data.LandDictionary[2].LevelUnlock,
                data.LevelDictionary[2].ValueNeed, data.FoodDictionary[1].Capacity, data.NestDictionary[1].PriceUnlock));
            Assert.False(Shows("PopupLoading"));
            NoExceptions();

            // With AutoLoadData on, the restart loads the tables by itself and shows the same
            // success alert without a click.
            Host.Toggle("AutoLoadData");
            Host.Quit();
            GameRun.Start(restart: true);
            Assert.Equal("Load Data Ant Success", Text("PopupAlert(Clone)/TitleText"));
        }
        finally
        {
            // Killing the server in finally leaves the host field pointing at a closed port for
            // the checks below.
            server.Kill();
            server.WaitForExit();
        }
        Click("ButtonOk");
        Click("LoadAllDataFromServer");
        Assert.Equal("Load Data", Text("PopupAlert(Clone)/TitleText"));
        // A refused connection reaches the WWW stub's general HttpRequestException branch, which
        // sets this message.
        Assert.StartsWith("Cannot connect to destination host", Text("PopupAlert(Clone)/DescText"));
    }

    /// <summary>
    /// A successful TCP connect means the server is listening; a SocketException means it is not up
    /// yet.
    /// </summary>
    static bool Reachable(int port)
    {
        try
        {
            using var client = new TcpClient("127.0.0.1", port);
            return true;
        }
        catch (SocketException)
        {
            return false;
        }
    }

    [Fact]
    public void OverlaysShowRateAndTimesAndOpenATwoHourOfflineEarning()
    {
        GameRun.Start();
        Assert.Equal(60, Application.targetFrameRate);
        // The overlay prints its figures as labels that Host.Look returns line by line.
        Assert.Contains(Host.Look(), line => line.StartsWith("label: ") && line.EndsWith(" ms (50 fps)"));
        Assert.Contains(Host.Look(), line => line.StartsWith("label: Time Play: 00:00:0") && line.EndsWith("| Time Offline: 00:00:00"));
        // This button opens the offline earning popup for two hours, the offer for 7200 seconds.
        Click("LoadNextFood");
        Assert.Equal(Offer(7200), Text("PopupOfflineEarning(Clone)/ValueText"));
        Click("PopupOfflineEarning(Clone)/ButtonCollect");
        // Collecting the offer makes the overlay report two hours offline.
        Assert.Contains(Host.Look(), line => line.EndsWith("| Time Offline: 02:00:00"));
        NoExceptions();
    }
}
