using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Runtime.CompilerServices;
using CoreFramework;
using FrameworkOverlay;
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
    /// landed in the daily reward or the main menu.
    /// </summary>
    public static void Start(string data, string device = null)
    {
        Environment.SetEnvironmentVariable("TRIVIALIST_DATA", data);
        Environment.SetEnvironmentVariable("TRIVIALIST_DEVICE_ID", device);
        Player.Reset();
        NewProcess();
        Trivialist.Host.Program.Start();
        RunUntil(() => Scene == "Menu_DailyReward" || Scene == "Menu_SP_MP_Select");
    }

    static readonly List<KeyValuePair<FieldInfo, object>> s_statics = new List<KeyValuePair<FieldInfo, object>>();

    /// <summary>Notes the game's own static fields as they are before anything runs.</summary>
    [ModuleInitializer]
    internal static void NoteStatics()
    {
        foreach (Type type in typeof(globals).Assembly.GetTypes())
        {
            if (type.ContainsGenericParameters)
            {
                continue;
            }
            foreach (FieldInfo field in type.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
            {
                if (!field.IsLiteral && !field.IsInitOnly)
                {
                    s_statics.Add(new KeyValuePair<FieldInfo, object>(field, Copy(field.GetValue(null))));
                }
            }
        }
    }

    /// <summary>A new process: the game's own static fields back as they were before anything ran.</summary>
    static void NewProcess()
    {
        foreach (KeyValuePair<FieldInfo, object> field in s_statics)
        {
            field.Key.SetValue(null, Copy(field.Value));
        }
    }

    static object Copy(object value)
    {
        return value is Array array ? array.Clone() : value is ICollection ? Activator.CreateInstance(value.GetType(), value) : value;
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
        string player = PlayerPrefs.GetString("PlayFabID");
        Assert.NotEqual(string.Empty, player);
        Assert.Equal(player, GlobalDirector.Service<LoginService>().m_playFabID);
        Assert.Null(Player.FindActive("MessageText"));   // the loading popup is gone

        Game.Start(data);
        Assert.Equal(player, GlobalDirector.Service<LoginService>().m_playFabID);
    }
}
