using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Reflection.Emit;
using CoreFramework;
using FrameworkOverlay;
using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.StandIn;
using Xunit;

/// <summary>Runs the game as the host starts it, on a data folder of its own.</summary>
public static class Game
{
    public static string NewDataFolder()
    {
        return Path.Combine(Path.GetTempPath(), "trivialist-" + Guid.NewGuid().ToString("N"));
    }

    /// <summary>
    /// A new run of the program on that data folder and device, frame by frame until startup has
    /// landed in the daily reward or the main menu; a new player accepts the terms on the way.
    /// </summary>
    public static void Start(string data, string device = null)
    {
        Launch(data, device);
        RunUntil(() => InMenu || AskingTerms);
        if (!InMenu)
        {
            Player.Tap("ConfirmButton");
            RunUntil(() => InMenu);
        }
    }

    /// <summary>A new run of the program on that data folder and device, its first scene loaded.</summary>
    public static void Launch(string data, string device = null)
    {
        NewProcess(data, device);
        Trivialist.Host.Program.Start();
    }

    /// <summary>A new process on that data folder and device, before any scene is loaded.</summary>
    public static void NewProcess(string data, string device = null)
    {
        Environment.SetEnvironmentVariable("TRIVIALIST_DATA", data);
        Environment.SetEnvironmentVariable("TRIVIALIST_DEVICE_ID", device);
        Player.Reset();
        // A new process: the game's static state starts over, as its type initialisers set it.
        foreach (Type type in typeof(globals).Assembly.GetTypes().Where(t => !t.ContainsGenericParameters))
        {
            foreach (FieldInfo field in type.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic).Where(f => !f.IsLiteral && !f.IsInitOnly))
            {
                field.SetValue(null, field.FieldType.IsValueType ? Activator.CreateInstance(field.FieldType) : null);
            }
            if (type.TypeInitializer != null)
            {
                DynamicMethod rerun = new DynamicMethod("Rerun", null, Type.EmptyTypes, type.Module, true);
                rerun.GetILGenerator().Emit(OpCodes.Call, type.TypeInitializer);
                rerun.GetILGenerator().Emit(OpCodes.Ret);
                rerun.Invoke(null, null);
            }
        }
    }

    public static bool InMenu
    {
        get { return Scene == "Menu_DailyReward" || Scene == "Menu_SP_MP_Select"; }
    }

    /// <summary>The terms notice is showing.</summary>
    public static bool AskingTerms
    {
        get { return Player.FindActive("PopupPrivacyNotice") != null; }
    }

    public static string Scene
    {
        get { return SceneManager.GetActiveScene().name; }
    }

    public static void RunUntil(Func<bool> done, float seconds = 60)
    {
        for (float time = 0; time < seconds && !done(); time += Player.FrameTime)
        {
            Player.Frame();
        }
        Assert.True(done());
    }
}

public class StartTests
{
    [Fact]
    public void StartLogsInAndLandsInTheMenuAsTheSamePlayerNextTime()
    {
        string data = Game.NewDataFolder();
        Game.Start(data);
        string player = PlayerPrefs.GetString("PlayfabUserID");
        Assert.NotEqual(string.Empty, player);
        Assert.Equal(player, GlobalDirector.Service<LoginService>().m_playFabID);
        Assert.Null(Player.FindActive("MessageText"));   // the loading popup is gone

        Game.Start(data, "another-device");
        Assert.NotEqual(player, GlobalDirector.Service<LoginService>().m_playFabID);

        Game.Start(data);
        Assert.True(GlobalDirector.Service<LoginService>().IsConnected());
        Assert.Equal(player, GlobalDirector.Service<LoginService>().m_playFabID);
    }

    [Fact]
    public void ANewPlayerAcceptsTheTermsBeforeTheMenuAndOnlyOnce()
    {
        string data = Game.NewDataFolder();
        Game.Launch(data);
        Game.RunUntil(() => Game.AskingTerms);
        Player.Run(10);
        Assert.Equal("Startup", Game.Scene);
        Assert.Equal("Terms of Service", Player.FindActive("Header").GetComponent<TMP_Text>().text);
        Assert.StartsWith("Please read and accept", Player.FindActive("Body").GetComponent<TMP_Text>().text);
        Assert.Null(Player.FindActive("BackButton"));

        Assert.True(Player.Tap("ConfirmButton"));
        Game.RunUntil(() => Game.InMenu);

        Game.Launch(data);
        Game.RunUntil(() => Game.InMenu || Game.AskingTerms);
        Assert.True(Game.InMenu);
    }
}
