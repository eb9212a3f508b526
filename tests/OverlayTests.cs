using System;
using CoreFramework;
using FrameworkOverlay;
using Trivialist;
using UnityEngine.SceneManagement;
using UnityEngine.StandIn;
using Xunit;

public class OverlayTests
{
    static OverlayTests()
    {
        Player.RegisterScene("OverlayTestStartup", "GlobalDirector", typeof(TrivialistGlobalDirector));
        Player.RegisterScene("OverlayTestStartup", "StartupDirector", typeof(StartupLocalDirector));
    }

    /// <summary>
    /// Starts the game on the device with the data folder and runs it until startup has connected.
    /// </summary>
    static void Run(string data, string device = null)
    {
        Environment.SetEnvironmentVariable("TRIVIALIST_DATA", data);
        Environment.SetEnvironmentVariable("TRIVIALIST_DEVICE_ID", device);
        Player.Reset();
        SceneManager.LoadScene("OverlayTestStartup");
        Player.Frame();

        bool connected = false;
        Player.FindActive("StartupDirector").GetComponent<StartupLocalDirector>().CallWhenConnected(() => connected = true);
        for (int frame = 0; frame < 300 && !connected; frame++)
        {
            Player.Frame();
        }
        Assert.True(connected);
    }

    [Fact]
    public void LoginGivesANewDeviceAPlayerThatItKeeps()
    {
        string data = Game.NewDataFolder();
        Run(data);
        LoginService login = GlobalDirector.Service<LoginService>();
        string player = login.m_playFabID;
        Assert.True(login.IsConnected());
        Assert.NotEqual(string.Empty, player);

        Run(data, "another-device");
        Assert.NotEqual(player, GlobalDirector.Service<LoginService>().m_playFabID);

        Run(data);
        Assert.Equal(player, GlobalDirector.Service<LoginService>().m_playFabID);
    }

    [Fact]
    public void PlayerHasAProfileOnceADisplayNameIsSet()
    {
        string data = Game.NewDataFolder();
        Run(data);
        ProfileService profiles = GlobalDirector.Service<ProfileService>();
        Assert.False(profiles.HasProfile());

        DisplayNameResult? result = null;
        profiles.SetDisplayName("Alice", (answer) => result = answer);
        Player.Run(0.5f);
        Assert.Equal(DisplayNameResult.Success, result);
        Assert.True(profiles.HasProfile());

        Run(data);
        Assert.True(GlobalDirector.Service<ProfileService>().HasProfile());
        Assert.Equal("Alice", GlobalDirector.Service<ProfileService>().GetDisplayName());
    }
}
