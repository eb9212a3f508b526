using System;
using System.Collections.Generic;
using System.IO;
using CoreFramework;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.StandIn;
using Xunit;

public class CoreFrameworkTests
{
    static readonly List<string> s_log = new List<string>();
    static bool s_loginSucceeds;

    abstract class ProgressService : Service
    {
        public override Type GetBaseType() { return typeof(ProgressService); }
    }

    sealed class GameProgress : ProgressService
    {
        public int m_updates;

        public override void OnCompleteInitialisation()
        {
            s_log.Add("progress sees account: " + (GlobalDirector.Service<AccountService>() != null));
        }

        public override void ServiceUpdate() { m_updates++; }
    }

    sealed class AccountService : ConnectedService
    {
        public override void OnCompleteInitialisation()
        {
            s_log.Add("account");
            GlobalDirector.Service<ConnectionService>().SetLoginHandler(done => done(s_loginSucceeds));
            GlobalDirector.Service<ConnectionService>().CallWhenConnected(() => s_log.Add("logged in"));
        }

        public void Loaded() { OnConnected(); }
    }

    sealed class GameGlobalDirector : GlobalDirector
    {
        protected override void OnStartAddServicesState()
        {
            base.OnStartAddServicesState();
            m_serviceSupplier.RegisterService<GameProgress>();
            m_serviceSupplier.RegisterService<AccountService>();
        }
    }

    static CoreFrameworkTests()
    {
        Player.RegisterScene("CoreTestStartup", "GlobalDirector", typeof(GameGlobalDirector));
        Player.RegisterScene("CoreTestStartup", "StartupDirector", typeof(StartupLocalDirector));
    }

    static void Start()
    {
        string data = Path.Combine(Path.GetTempPath(), "trivialist-core-" + Guid.NewGuid().ToString("N"));
        Environment.SetEnvironmentVariable("TRIVIALIST_DATA", data);
        Player.Reset();
        s_log.Clear();
        s_loginSucceeds = true;
    }

    [Fact]
    public void GlobalDirectorStartsServicesInOrderAndKeepsOneCopy()
    {
        Start();
        GlobalDirector.CallWhenReady(() => s_log.Add("ready: " + GlobalDirector.Service<ProgressService>().GetType().Name));
        Assert.Empty(s_log);

        SceneManager.LoadScene("CoreTestStartup");
        Player.Frame();

        Assert.Equal(new[] { "progress sees account: True", "account", "ready: GameProgress" }, s_log);
        ProgressService progress = GlobalDirector.Service<ProgressService>();
        Assert.Same(progress, GlobalDirector.Service<GameProgress>());

        int updates = ((GameProgress)progress).m_updates;
        Player.Frame();
        Assert.Equal(updates + 1, ((GameProgress)progress).m_updates);

        SceneManager.LoadScene("CoreTestStartup");
        Player.Run(0.1f);
        Assert.Single(Array.FindAll(Player.Roots, root => root.GetComponent<GlobalDirector>() != null));
        Assert.Same(progress, GlobalDirector.Service<ProgressService>());
    }

    [Fact]
    public void StartupWaitsForLoginAndConnectedServices()
    {
        Start();
        s_loginSucceeds = false;
        SceneManager.LoadScene("CoreTestStartup");
        Player.Frame();
        bool connected = false;
        Player.FindActive("StartupDirector").GetComponent<StartupLocalDirector>().CallWhenConnected(() => connected = true);

        Player.Run(1.0f);
        Assert.False(connected);
        Assert.DoesNotContain("logged in", s_log);

        s_loginSucceeds = true;
        Player.Run(6.0f);
        Assert.Contains("logged in", s_log);
        Assert.False(connected);

        GlobalDirector.Service<AccountService>().Loaded();
        Player.Frame();
        Assert.True(connected);
    }

    [Fact]
    public void BankTellsListenersOfEachChangeOfTheirCurrency()
    {
        BankService bank = new BankService();
        List<string> changes = new List<string>();
        bank.AddCurrencyListener("credits", (currency, balance) => changes.Add(currency + " " + balance.m_previous + ">" + balance.m_current));

        bank.SetBalance("credits", 50);
        bank.Deposit("credits", 20);
        bank.SetBalance("credits", 70);
        bank.Deposit("Hint", 3);
        bank.Deposit(new CurrencyItem("credits", -30));

        Assert.Equal(new[] { "credits 0>50", "credits 50>70", "credits 70>40" }, changes);
    }
}
