using System;
using System.Collections.Generic;
using System.IO;
using CoreFramework;
using FrameworkOverlay;
using Trivialist;
using UnityEngine.SceneManagement;
using UnityEngine.StandIn;
using Xunit;

public class CoreFrameworkTests
{
    /// <summary>
    /// These are static because AccountService is registered by type, so it gets no reference from
    /// a test. Start clears the log and sets the flag back to true before each scene test.
    /// </summary>
    static readonly List<string> s_log = new List<string>();
    static bool s_loginSucceeds;

    sealed class AccountService : ConnectedService
    {
        public override void OnCompleteInitialisation()
        {
            // The handler reads s_loginSucceeds each time it is asked, not once. A test can
            // therefore fail the first attempts and later flip the flag, and a retry then succeeds
            // and logs "logged in".
            GlobalDirector.Service<ConnectionService>().SetLoginHandler(done => done(s_loginSucceeds));
            GlobalDirector.Service<ConnectionService>().CallWhenConnected(() => s_log.Add("logged in"));
        }

        /// <summary>
        /// Raises the protected OnConnected, which the second test calls by hand. Until it runs,
        /// StartupLocalDirector's CallWhenConnected callback stays waiting even though the login
        /// has already succeeded.
        /// </summary>
        public void Loaded() { OnConnected(); }
    }

    sealed class AccountGlobalDirector : GlobalDirector
    {
        /// <summary>
        /// Adds the test's account service and two more services on top of the base director's own.
        /// GameProgressService is what the tests later find when they ask for
        /// PlayerProgressionService.
        /// </summary>
        protected override void OnStartAddServicesState()
        {
            base.OnStartAddServicesState();
            m_serviceSupplier.RegisterService<AccountService>();
            m_serviceSupplier.RegisterService<LegalService>();
            m_serviceSupplier.RegisterService<GameProgressService>();
        }
    }

    /// <summary>
    /// A static constructor runs once, before the first use of the class, so each scene name is
    /// registered only once however many tests run. The account scene needs both a global and a
    /// startup director.
    /// </summary>
    static CoreFrameworkTests()
    {
        Player.RegisterScene("CoreTestGame", "GlobalDirector", typeof(TrivialistGlobalDirector));
        Player.RegisterScene("CoreTestAccount", "GlobalDirector", typeof(AccountGlobalDirector));
        Player.RegisterScene("CoreTestAccount", "StartupDirector", typeof(StartupLocalDirector));
    }

    static void Start()
    {
        Game.NewProcess(Game.NewDataFolder());
        s_log.Clear();
        s_loginSucceeds = true;
    }

    [Fact]
    public void GameServicesStartTogetherAndAreFoundByTheirBase()
    {
        Start();
        TextWriter console = Console.Out;
        StringWriter log = new StringWriter();
        SettingsService settingsWhenReady = null;
        // The callback is queued before any scene exists. The Assert.Null proves that it does not
        // run at once but waits until the global director is ready.
        GlobalDirector.CallWhenReady(() => settingsWhenReady = GlobalDirector.Service<SettingsService>());
        Assert.Null(settingsWhenReady);

        try
        {
            // Console output is captured so the test can look for the "is not available" message.
            // The finally block restores the console even if the load throws, so later tests do
            // not write into this writer.
            Console.SetOut(log);
            SceneManager.LoadScene("CoreTestGame");
            Player.Frame();
        }
        finally
        {
            Console.SetOut(console);
        }

        // Every service found the others it asked for while starting.
        Assert.DoesNotContain("is not available", log.ToString());
        // The callback asked for the base SettingsService type and received the game's derived
        // one, so a lookup by base type finds the subclass.
        Assert.IsType<TrivialistSettingsService>(settingsWhenReady);
        Assert.IsType<GameProgressService>(GlobalDirector.Service<PlayerProgressionService>());

        bool ran = false;
        GlobalDirector.Service<TaskSchedulerService>().ScheduleMainThreadTask(() => ran = true);
        Player.Frame();
        Assert.True(ran);

        // Loading the same scene again brings in another object carrying a GlobalDirector. Only
        // one root must hold one afterwards, and the settings service must be the very instance
        // found before.
        SceneManager.LoadScene("CoreTestGame");
        Player.Run(0.1f);
        Assert.Single(Array.FindAll(Player.Roots, root => root.GetComponent<GlobalDirector>() != null));
        Assert.Same(settingsWhenReady, GlobalDirector.Service<SettingsService>());
    }

    [Fact]
    public void StartupWaitsForLoginAndConnectedServices()
    {
        Start();
        // Login fails at first, so the second and third waits test that startup holds back rather
        // than moving on.
        s_loginSucceeds = false;
        SceneManager.LoadScene("CoreTestAccount");
        Player.Frame();
        bool connected = false;
        Player.FindActive("StartupDirector").GetComponent<StartupLocalDirector>().CallWhenConnected(() => connected = true);
        Player.Run(1.0f);
        Assert.DoesNotContain("logged in", s_log);
        // Nothing logs in until the terms are confirmed. Tap returns false if no active
        // ConfirmButton exists.
        Assert.True(Player.Tap("ConfirmButton"));   // the terms

        Player.Run(1.0f);
        Assert.False(connected);
        Assert.DoesNotContain("logged in", s_log);

        s_loginSucceeds = true;
        // After the flag flips, six seconds leave room for a later login attempt to succeed. The
        // connected callback still waits, because AccountService has not yet reported itself
        // connected.
        Player.Run(6.0f);
        Assert.Contains("logged in", s_log);
        Assert.False(connected);

        GlobalDirector.Service<AccountService>().Loaded();
        Player.Frame();
        Assert.True(connected);
        // This scene logs in without the server, so the progression could not be read: the
        // player is not taken for a new one and initialised from the defaults.
        Assert.False(GlobalDirector.Service<PlayerProgressionService>().InitialisedPlayer);
    }

    [Fact]
    public void ListenersAddedOrRemovedDuringADeliveryTakeEffectAfterIt()
    {
        MessageService messages = new MessageService();
        List<string> heard = new List<string>();
        MessageService.MessageDelegate once = null;
        // During its own delivery this listener removes itself, adds a new listener for message 1
        // and posts message 2.
        once = message =>
        {
            heard.Add("once");
            messages.RemoveListener(once);
            messages.AddListener(1, added => heard.Add("added"));
            messages.PostMessage(2);
        };
        messages.AddListener(1, once);
        messages.AddListener(1, message => heard.Add("always"));
        messages.AddListener(2, message => heard.Add("two"));

        messages.PostMessage(1);
        messages.PostMessage(1);
        // Tracing the two posts: the first post of 1 runs "once", whose nested post of 2 is heard
        // at once ("two"), then "always". The removal and the added listener apply only after that
        // delivery ends. So the second post of 1 skips "once" and gives "always", then "added".
        Assert.Equal(new[] { "once", "two", "always", "always", "added" }, heard);
    }

    [Fact]
    public void ADownloadDuringAnUploadKeepsTheEditsNotYetConfirmed()
    {
        // The cache starts dirty so that Update has reason to read. The upload never calls done,
        // so the edit to "Progress" stays unconfirmed for the whole test.
        DataContainer data = new DataContainer { m_cacheDirty = true };
        List<Action<Dictionary<string, object>>> reads = new List<Action<Dictionary<string, object>>>();
        // Reads are recorded but not answered, so the test chooses when each download completes.
        data.RetrieveData = (player, onSuccess, onError) => reads.Add(onSuccess);
        data.UploadData = done => { };   // the upload is still on its way
        data.AddPendingUpdates("Progress", new Dictionary<string, object> { { "Level", 3 } });

        data.Update();
        data.Update();
        // Every read the two updates started now completes with an empty server copy. The pending
        // "Progress" edit must survive in the cache rather than be replaced by that empty
        // download.
        reads.ForEach(read => read(new Dictionary<string, object>()));
        Assert.True(data.m_cachedData.ContainsKey("Progress"));
    }
}
