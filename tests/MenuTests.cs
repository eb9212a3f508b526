using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using CoreFramework;
using FrameworkOverlay;
using Newtonsoft.Json.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.Purchasing;
using UnityEngine.SceneManagement;
using UnityEngine.StandIn;
using UnityEngine.UI;
using Xunit;

/// <summary>The menus around the game and the background jobs, as a player meets them.</summary>
public class MenuTests
{
    /// <summary>
    /// This is read through Instance on each use rather than kept in a field, so it follows
    /// whichever instance the current run holds.
    /// </summary>
    static playerData Saved
    {
        get { return saveDataManager.Instance.PlayerData; }
    }

    /// <summary>A new run of the program, until the screen it lands on has started.</summary>
    static void Start(string data, string device = null)
    {
        Game.Start(data, device);
        Player.Run(0.5f);
    }

    /// <summary>Taps the active object of that name and lets its click play out.</summary>
    static void Tap(string name, float seconds = 1f)
    {
        // The message names the missing object, since a tap on an object that is absent or
        // inactive returns false.
        Assert.True(Player.Tap(name), "no active " + name);
        Player.Run(seconds);
    }

    /// <summary>The text shown on the active object of that name.</summary>
    static string Shown(string name)
    {
        GameObject shown = Player.FindActive(name);
        Assert.True(shown != null, "no active " + name);
        // A legacy UI Text on the object wins. Otherwise the first TMP_Text is read, and First
        // throws if the object has neither.
        Text text = shown.GetComponents<Text>().FirstOrDefault();
        return text != null ? text.text : shown.GetComponents<TMP_Text>().First().text;
    }

    /// <summary>Every text shown under the active object of that name.</summary>
    static string[] Texts(string name)
    {
        GameObject root = Player.FindActive(name);
        Assert.True(root != null, "no active " + name);
        return Texts(root.transform).ToArray();
    }

    /// <summary>
    /// Walks depth first in child order and skips an inactive child together with its whole
    /// subtree. For each child it yields its Text labels, then its TMP_Text labels, then those of
    /// its descendants. The root's own texts are not included.
    /// </summary>
    static IEnumerable<string> Texts(Transform parent)
    {
        for (int i = 0; i < parent.childCount; ++i)
        {
            Transform child = parent.GetChild(i);
            if (!child.gameObject.activeInHierarchy)
            {
                continue;
            }
            foreach (Text text in child.GetComponents<Text>())
            {
                yield return text.text;
            }
            foreach (TMP_Text text in child.GetComponents<TMP_Text>())
            {
                yield return text.text;
            }
            foreach (string text in Texts(child))
            {
                yield return text;
            }
        }
    }

    static string Label(string button)
    {
        // Each menu button keeps its label on a child named "Text"; this throws if the button or
        // that child is missing.
        return Player.FindActive(button).transform.Find("Text").GetComponent<Text>().text;
    }

    /// <summary>What the game logs while the action runs.</summary>
    static string Logged(Action action)
    {
        TextWriter console = Console.Out;
        StringWriter log = new StringWriter();
        Console.SetOut(log);
        try
        {
            action();
        }
        finally
        {
            // Restored in finally so a failing action does not leave later tests writing into this
            // writer.
            Console.SetOut(console);
        }
        return log.ToString();
    }

    /// <summary>Writes the saved time data back as a later start would find it: the last check that long ago.</summary>
    static void LastChecked(int secondsAgo)
    {
        int[] time = PlayerPrefsX.GetIntArray(timeData.DATA_KEY);
        // Index 3 is written as the last check. For example, secondsAgo of 86400 makes the next
        // start find a check exactly one day old.
        time[3] = helper.GetCurrentTimestamp() - secondsAgo;
        PlayerPrefsX.SetIntArray(timeData.DATA_KEY, time);
    }

    [Fact]
    public void DailyRewardOnANewDayTopsUpHintsAndGivesFiveCredits()
    {
        string data = Game.NewDataFolder();
        Start(data);
        // On a new data folder the first check is today, so the start lands on the main menu and
        // not the reward.
        Assert.Equal("Menu_SP_MP_Select", Game.Scene);   // the first day has no reward
        for (int i = 0; i < 10; ++i)
        {
            Saved.UseHint();
        }

        // From 11 starting hints, 10 used leave 1. The day-old check then makes the next start
        // show the reward, which brings credits from 50 to 55 and hints from 1 to 3.
        LastChecked(24 * 3600);
        Start(data);
        Assert.Equal("Menu_DailyReward", Game.Scene);
        Assert.Equal(55, Saved.GetCredits());
        Assert.Equal(3, Saved.GetHints());

        Player.FindActive("Canvas").GetComponent<Menu_DailyRewardScript>().ExitClicked();
        Game.RunUntil(() => Game.Scene == "Menu_SP_MP_Select");
        Start(data);
        // The rewarded start recorded a fresh check, so a third start on the same day lands on the
        // menu with credits unchanged.
        Assert.Equal("Menu_SP_MP_Select", Game.Scene);   // once a day
        Assert.Equal(55, Saved.GetCredits());
    }

    [Fact]
    public void NewDayComesAfter24HoursOrOnceTheClockPasses0600Utc()
    {
        int now = helper.GetCurrentTimestamp();
        // Unix timestamps count from midnight UTC, so this is the latest UTC midnight and at(h, m)
        // is that time of the current day.
        int today = now - now % (24 * 3600);
        Func<int, int, int> at = (hour, minute) => today + hour * 3600 + minute * 60;

        // 05:50 to 06:10 crosses 06:00 and counts as a new day. 06:10 to 23:00 stays after 06:00
        // and under 24 hours. 00:30 to 03:00 never reaches 06:00.
        Assert.True(helper.CheckForNewDay(at(5, 50), at(6, 10)));
        Assert.False(helper.CheckForNewDay(at(6, 10), at(23, 0)));
        Assert.False(helper.CheckForNewDay(at(0, 30), at(3, 0)));
    }

    [Fact]
    public void MainMenuLeadsToTheStoreOptionsAndOverlaysAndBack()
    {
        Start(Game.NewDataFolder());
        // The main menu's four buttons are numbered from 00 in this order. EXIT exists only on
        // screens that lead back.
        Assert.Equal(new[] { "SINGLE PLAYER", "VERSUS", "STORE", "OPTIONS" }, Enumerable.Range(0, 4).Select(i => Label("MenuButton_0" + i)));
        Assert.Null(Player.FindActive("EXIT"));

        Tap("MenuButton_02");
        Assert.Equal("Menu_Store", Game.Scene);
        // The longer run gives the scene change back to the main menu time to finish.
        Tap("EXIT", 2f);
        Assert.Equal("Menu_SP_MP_Select", Game.Scene);
        Tap("MenuButton_03");
        Assert.Equal("Menu_Options", Game.Scene);
        Tap("EXIT", 2f);
        Assert.Equal("Menu_SP_MP_Select", Game.Scene);

        // The two overlays are opened through the script's handlers, not by taps. One CloseButton
        // tap then removes the whole overlay with both pages.
        MainMenu_Script menu = Player.FindActive("Canvas").GetComponent<MainMenu_Script>();
        menu.OnAchievementsClicked();
        Player.Run(0.5f);
        Assert.NotNull(Player.FindActive("AchievementsPage"));
        menu.LeaderboardsClicked();
        Player.Run(0.5f);
        Assert.NotNull(Player.FindActive("LeaderboardPage"));
        Tap("CloseButton");
        Assert.Null(Player.FindActive("Overlay"));
    }

    [Fact]
    public void VersusAsksForAProfileAndTheProfilePageSetsTheName()
    {
        string data = Game.NewDataFolder();
        Start(data);
        Tap("MenuButton_01");
        Assert.Equal("You need a profile to play against other players. Do you want to set one up now?", Shown("Body"));
        // Confirming the profile question opens the profile page straight away, where a new player
        // has no name.
        Tap("ConfirmButton");
        Assert.Equal("No name yet", Shown("DisplayName"));

        // The text is set on the InputField directly instead of being typed in.
        Player.FindActive("NameInput").GetComponent<InputField>().text = "Alice";
        Tap("SaveName");
        Assert.Equal("Name saved", Shown("Status"));
        Assert.Equal("Alice", Shown("DisplayName"));
        Tap("CloseButton");
        Tap("MenuButton_01");
        Assert.Equal("Menu_MultiplayerOnline", Game.Scene);

        // A later start on the same data folder still finds the profile, and the name comes back
        // on the profile page opened from options.
        Start(data);
        Assert.True(GlobalDirector.Service<ProfileService>().HasProfile());
        Tap("MenuButton_03");
        Tap("MenuButton_01");   // PROFILE
        Assert.Equal("Alice", Shown("DisplayName"));
    }

    [Fact]
    public void CreditsShopShowsThePricesAndAnUnpaidPurchaseGrantsNothing()
    {
        Start(Game.NewDataFolder());
        Tap("MenuButton_02");   // STORE
        Assert.Equal("You have 50 credits", Shown("m_creditsText"));
        Assert.Equal("You have 11 hints", Shown("m_hintsText"));
        Tap("MenuButton_00");   // BUY CREDITS
        Assert.Equal("Menu_CreditsShop", Game.Scene);
        Assert.Null(Player.FindActive("MenuButton_00"));
        // The shop hides MenuButton_00 and prices its three packs from the catalog. The stub store
        // formats each price as "$" with two decimals, so a catalog price of 1.99 reads "$1.99".
        Assert.Equal(new[] { "250 CREDITS - $1.99", "600 CREDITS - $3.99", "1500 CREDITS - $7.99" }, new[] { 1, 2, 3 }.Select(i => Label("MenuButton_0" + i)));
        Assert.Equal("You currently have 50 Credits.", Player.FindActive("HELP").transform.Find("Text").GetComponent<Text>().text);

        // Player.Tap is used rather than Tap, so the wait popup can be checked before frames run.
        // The stub store reports the failure on a later frame, which takes the popup down.
        Player.Tap("MenuButton_02");
        Assert.NotNull(Player.FindActive("popupWaitPrefab(Clone)"));
        Player.Run(1f);
        Assert.Null(Player.FindActive("popupWaitPrefab(Clone)"));
        Assert.Equal(50, Saved.GetCredits());
        Assert.False(Saved.HasPurchased());
    }

    [Fact]
    public void AReceiptTheServerRefusesNeverGrantsCredits()
    {
        Start(Game.NewDataFolder());
        Tap("MenuButton_02");
        Tap("MenuButton_00");
        IAPButtonExtension button = Player.FindActive("MenuButton_01").GetComponent<IAPButtonExtension>();
        int failures = 0, consumed = 0;
        button.onPurchaseFailed.AddListener((product, reason) => ++failures);
        button.onPurchaseConsumed.AddListener((product, currency) => ++consumed);

        // A Google Play receipt, as Unity IAP hands it on: its payload holds the purchase's json and signature.
        string payload = new JObject { ["json"] = new JObject { ["productId"] = button.productId }.ToString(), ["signature"] = "signed" }.ToString();
        // Once with a Google Play receipt and once with an unknown store. StandInPaid hands each
        // to the button's ProcessPurchase on a later frame, and both must come back as failures.
        foreach (string store in new[] { "GooglePlay", "fake" })
        {
            IAPButton.IAPButtonStoreManager.Instance.StandInPaid(button, new JObject { ["Store"] = store, ["TransactionID"] = "1", ["Payload"] = payload }.ToString());
            Player.Run(1f);
        }

        // Two refusals mean one failure each, no product consumed, and credits and the purchased
        // flag unchanged.
        Assert.Equal(2, failures);
        Assert.Equal(0, consumed);
        Assert.Equal(50, Saved.GetCredits());
        Assert.False(Saved.HasPurchased());
    }

    [Fact]
    public void StarterPackOfferShowsItsPriceAndAnUnpaidPurchaseLeavesItOpen()
    {
        Start(Game.NewDataFolder());
        Tap("MenuButton_02");
        // The buy button belongs to the starter pack screen and is not active on the store itself.
        Assert.Null(Player.FindActive("BuyStarterPack"));
        Tap("MenuButton_03");   // STARTER PACK
        Assert.EndsWith("400 CREDITS + 99 HINTS\n\nAMAZING VALUE - GET IT BEFORE IT'S GONE!\n\nALL FOR JUST $2.99", Shown("m_packText"));

        Tap("BuyStarterPack");
        // Tap runs a second, so the stub's failure has already arrived by then and closed the wait
        // popup. The offer screen and the store's starter pack entry remain.
        Assert.Null(Player.FindActive("popupWaitPrefab(Clone)"));
        Assert.NotNull(Player.FindActive("BuyStarterPack"));
        Assert.Equal(50, Saved.GetCredits());
        Assert.Equal(11, Saved.GetHints());
        Assert.NotNull(Player.FindActive("MenuButton_03"));
    }

    [Fact]
    public void StarterPackCountdownRunsFor48HoursThenStartsAgain()
    {
        Start(Game.NewDataFolder());
        int now = helper.GetCurrentTimestamp();
        Assert.Matches("^ENDING IN: 4[78] Hours$", Shown("m_timerText"));
        // The first start stamps the offer's start time with the current time; five seconds of
        // slack cover the frames run since.
        Assert.InRange(PlayerPrefs.GetInt("StarterPackTS2"), now - 5, now);

        // The stamp is moved back so 1.5 hours remain. The frame after it shows "1 Hour", so whole
        // hours are rounded down and a single hour takes the singular.
        PlayerPrefs.SetInt("StarterPackTS2", now - 46 * 3600 - 1800);
        Player.Frame();
        Assert.Equal("ENDING IN: 1 Hour", Shown("m_timerText"));
        // With 30 minutes left the timer switches to minutes and seconds, so a value near 30:00,
        // such as 29:59, is accepted.
        PlayerPrefs.SetInt("StarterPackTS2", now - 47 * 3600 - 1800);
        Player.Frame();
        Assert.Matches("^ENDING IN: [23][09]:[0-5][0-9]$", Shown("m_timerText"));
        // Past 48 hours the offer starts again. The stamp is reset to the current time, and the
        // display goes back to 48 hours, or 47 once a second has gone by.
        PlayerPrefs.SetInt("StarterPackTS2", now - 48 * 3600 - 1);
        Player.Frame();
        Assert.Matches("^ENDING IN: 4[78] Hours$", Shown("m_timerText"));
        Assert.InRange(PlayerPrefs.GetInt("StarterPackTS2"), now, now + 5);
    }

    [Fact]
    public void FreeCreditsOfferNoVideoAndAnEmptyOfferwallAddsNothing()
    {
        Start(Game.NewDataFolder());
        Tap("MenuButton_02");
        Tap("MenuButton_01");   // FREE CREDITS
        Assert.Equal("Number of Credits: 50", Player.FindActive("HELP").transform.Find("Text").GetComponent<Text>().text);
        // On the free credits screen the second button's label is drawn at 0.4 alpha, dimmed while
        // no video is offered.
        Assert.Equal(0.4f, Player.FindActive("MenuButton_01").transform.Find("Text").GetComponent<Text>().color.a);

        Tap("MenuButton_00");   // EARN CREDITS
        Tap("MenuButton_01");   // WATCH VIDEO
        // Asking for a video with none available leaves credits at 50.
        Assert.Equal(50, Saved.GetCredits());
        Tap("EXIT", 2f);
        Assert.Equal("Menu_Store", Game.Scene);
    }

    [Fact]
    public void PerfectListsCountForTheirOwnGameTypesAwardAndShowOnTheAchievementsPage()
    {
        Play.ToBoard();
        Play.PlayList(Play.ListOfType("identify"));
        Play.Select(5, 0);
        Play.Submit();
        Play.LeaveList();
        Play.Wait(4.5f);
        // The first stars earned open a notice that must be answered before the quit button can be
        // reached.
        Play.Answer("popupNotificatoinPrefab");     // the first stars' notice
        Tap("QuitButton");
        Play.Until(() => Game.Scene == "Menu_MapScreen");
        Play.Find<Menu_MapScreenScript>("Canvas").ExitClicked();
        Play.Until(() => Game.Scene == "Menu_TrivSelect");
        Tap("EXIT");
        Play.Until(() => Game.Scene == "Menu_SP_MP_Select");
        Player.FindActive("Canvas").GetComponent<MainMenu_Script>().OnAchievementsClicked();
        Player.Run(0.5f);
        // The achievements page shows each count as "name: value". Only the counts for the played
        // list's own game type go up, while the other entry stays at 0.
        Assert.Contains("Achievement 15: 1", Texts("AchievementsPage"));
        Assert.Contains("Achievement 13: 0", Texts("AchievementsPage"));
        Assert.Contains("Achievement 18: 3", Texts("AchievementsPage"));     // the list's stars
        Assert.Contains("PerfectSelect: 1", Texts("AchievementsPage"));

        // After ten perfected match games one achievement is waiting. AchievementUnlocked reports
        // it once, and a second call gives -1 because nothing new is waiting.
        for (int i = 0; i < 10; ++i)
        {
            achievementManager.Instance.AddPerfectedGame(globals.GAME_TYPE_MATCH);
        }
        int unlocked = achievementManager.Instance.AchievementUnlocked();
        Assert.Equal("Magic Matcher!", achievementManager.Instance.GetAchievementName(unlocked));
        Assert.Equal(-1, achievementManager.Instance.AchievementUnlocked());
    }

    [Fact]
    public void LeaderboardShowsTheTopScoreAndTheRatePromptSendsHappyPlayersToTheStore()
    {
        Start(Game.NewDataFolder());
        string player = GlobalDirector.Service<LoginService>().m_playFabID;
        GlobalDirector.Service<LeaderboardService>().SetNewScore("TopScore", 12);   // as the level board does after a win
        Player.Run(0.5f);
        Player.FindActive("Canvas").GetComponent<MainMenu_Script>().LeaderboardsClicked();
        Player.Run(0.5f);
        // The page shows the board's name, then its single entry as rank, player id and score. The
        // earlier run lets the new score reach the board before the page opens.
        Assert.Equal(new[] { "TopScore", "1. " + player + " 12" }, Texts("LeaderboardPage"));
        Tap("CloseButton");

        // A new player starts in rate state 3.
        Assert.Equal(3, Saved.GetRateState());
        popupManager.Instance.PopupRateApp();   // as the map screen does at the rate level
        Popup_RateAppScript rate = Player.FindActive("popupRateApp(Clone)").GetComponent<Popup_RateAppScript>();
        Player.Run(0.1f);
        // Star indices start at 0, so index 2 is three stars. With three stars no review button is
        // offered, and Next moves the rate state from 3 to 6.
        rate.StarClicked(2);
        Assert.Equal("3 STARS", Shown("AnswerText"));
        Assert.Null(Player.FindActive("ReviewButton"));
        rate.NextClicked();
        Assert.Equal(6, Saved.GetRateState());

        Player.Run(0.1f);
        popupManager.Instance.PopupRateApp();
        rate = Player.FindActive("popupRateApp(Clone)").GetComponent<Popup_RateAppScript>();
        Player.Run(0.1f);
        // Index 4 is five stars, which brings up the review button. Its click opens the store
        // page, which is logged, and sets the rate state to -1.
        rate.StarClicked(4);
        Assert.NotNull(Player.FindActive("ReviewButton"));
        Assert.Contains("OpenURL: market://details?id=com.dorsalia.trivialist&reviewId=0", Logged(rate.ReviewClicked));
        Assert.Equal(-1, Saved.GetRateState());
    }

    [Fact]
    public void OneLoadingPopupServesEveryStartupStepAndGoesWhenStartupEnds()
    {
        Start(Game.NewDataFolder());
        SceneManager.LoadScene("Startup");   // as "reload and connect online?" does
        Player.Frame();
        List<string> steps = new List<string>();
        int most = 0;
        Game.RunUntil(() =>
        {
            // Each frame, the step text of every active loading popup is recorded, with a repeated
            // step kept only once in a row. The most popups seen at once is kept too, so the test
            // can show that one popup served every step.
            Transform[] loading = Loading();
            most = Math.Max(most, loading.Length);
            foreach (Transform popup in loading)
            {
                string step = popup.Find("MessageText").GetComponent<Text>().text;
                if (steps.LastOrDefault() != step)
                {
                    steps.Add(step);
                }
            }
            return Game.Scene == "Menu_SP_MP_Select";
        });

        Assert.Equal(1, most);
        Assert.Equal(new[] { "CONNECTING", "GETTING GAME STORE", "GETTING GAME DETAILS", "VALIDATING DATA", "GETTING MATCH DATA" }, steps);
        Player.Frame();
        // One frame after the main menu arrives the loading popup is gone.
        Assert.Empty(Loading());
    }

    static Transform[] Loading()
    {
        Transform popups = popupManager.Instance.transform;
        // Loading popups are found among popupManager's children by their clone name; inactive
        // ones do not count.
        return Enumerable.Range(0, popups.childCount).Select(popups.GetChild)
            .Where(popup => popup.name == "popupLoadingPrefab(Clone)" && popup.gameObject.activeInHierarchy).ToArray();
    }

    [Fact]
    public void BankBalanceChangesReachThePlayersCreditsOnce()
    {
        Start(Game.NewDataFolder());
        BankService bank = GlobalDirector.Service<BankService>();
        List<string> changes = new List<string>();
        bank.AddCurrencyListener("credits", (currency, balance) => changes.Add(currency + " " + balance.m_previous + ">" + balance.m_current));
        // Deposits move the player's credits: 50 - 10 = 40, then 40 + 25 = 65.
        bank.Deposit("credits", -10);   // a spend made through the bank
        Assert.Equal(40, Saved.GetCredits());
        bank.Deposit(new CurrencyItem("credits", 25));
        Assert.Equal(65, Saved.GetCredits());
        Assert.True(Saved.UseCredits(5));   // a spend of the game's own, which the bank then follows
        Assert.Equal(60, Saved.GetCredits());
        // The game's own spend of 5 takes credits to 60, and the bank follows it, so its listener
        // hears 65 > 60.
        Assert.Equal("credits 65>60", changes.Last());
        int told = changes.Count;
        bank.SetBalance("credits", 60);     // no change
        bank.Deposit("Hint", 3);            // another currency
        // Setting the same balance and depositing another currency must not reach the credits
        // listener.
        Assert.Equal(told, changes.Count);
    }

    static string Prefs(string data, string device)
    {
        // This matches the PlayerPrefs stub's file name, so the device name picks the prefs file.
        // Deleting that file acts as a fresh install on the same data folder.
        return Path.Combine(data, "prefs_" + device + ".json");
    }

    /// <summary>Runs until the save loop has sent every change to the server.</summary>
    static void Synced()
    {
        // The extra half second lets the last upload's answer come back after nothing is pending.
        Game.RunUntil(() => !saveDataManager.Instance.HasPendingData());
        Player.Run(0.5f);
    }

    /// <summary>Buys the hint pack in the hints shop, from the main menu, and closes the notice.</summary>
    static void BuyHints(string pack)
    {
        Tap("MenuButton_02");   // STORE
        Tap("MenuButton_02");   // BUY HINTS
        Tap(pack);
        // The notice is closed through its handler, so the shop is left as a player would find it.
        Player.FindActive("popupNotificatoinPrefab(Clone)").GetComponent<popupQuestionScript>().onOKClick();
    }

    [Fact]
    public void AdsStopForAPlayerWhoHasPurchased()
    {
        string data = Game.NewDataFolder();
        // The first start shows a banner. An interstitial with no ad to load still calls back, so
        // a waiting caller always goes on.
        Assert.Contains("BannerView: show", Logged(() => Start(data)));
        bool done = false;
        Assert.Contains("InterstitialAd: no ad to load", Logged(() => GlobalDirector.Service<AdService>().ShowInterstitial(() => done = true)));
        Assert.True(done);
        GlobalDirector.Service<AdService>().DisableAds();
        // Disabling and then enabling ads shows the banner again.
        Assert.Contains("BannerView: show", Logged(GlobalDirector.Service<AdService>().EnableAds));

        Saved.SetHasPurchased();   // as a confirmed purchase does
        // Once the purchased flag is saved, a start shows no banner and an interstitial is skipped
        // without a log but still calls back. The store also drops the starter pack entry.
        Assert.DoesNotContain("BannerView: show", Logged(() => Start(data)));
        done = false;
        Assert.DoesNotContain("InterstitialAd", Logged(() => GlobalDirector.Service<AdService>().ShowInterstitial(() => done = true)));
        Assert.True(done);
        Tap("MenuButton_02");
        Assert.Null(Player.FindActive("MenuButton_03"));   // no starter pack for a buyer
    }

    [Fact]
    public void ProgressMadeOnOneDeviceComesBackOnAFreshInstallAsTheSamePlayer()
    {
        string data = Game.NewDataFolder();
        Start(data, "phone");
        achievementManager.Instance.AddPerfectedGame(globals.GAME_TYPE_SORT);
        BuyHints("MenuButton_01");   // 5 hints for 24 credits, saved at once
        Synced();

        File.Delete(Prefs(data, "phone"));
        Start(data, "phone");
        // The prefs file was deleted, yet the server copy brings back 50 - 24 = 26 credits, 11 + 5
        // = 16 hints and the perfected sort game.
        Assert.Equal(26, Saved.GetCredits());
        Assert.Equal(16, Saved.GetHints());
        Assert.Equal(1, achievementManager.Instance.GetNumPerfectedGames(globals.GAME_TYPE_SORT));
        Tap("MenuButton_02");
        Assert.Equal("You have 26 credits", Shown("m_creditsText"));

        Start(data, "phone");   // what came back is kept for the next start
        Assert.Equal(1, achievementManager.Instance.GetNumPerfectedGames(globals.GAME_TYPE_SORT));
    }

    [Fact]
    public void AtEachStartTheServersCreditsReplaceTheDevicesOwn()
    {
        string data = Game.NewDataFolder();
        Start(data, "phone");
        Synced();
        // The first phone's prefs are saved after syncing, so it still holds 50 credits and 11
        // hints.
        File.Copy(Prefs(data, "phone"), Prefs(data, "phone") + ".first");

        File.Delete(Prefs(data, "phone"));   // the same player on a second phone spends 45 credits
        Start(data, "phone");
        // On the second phone the 10-hint pack costs 45 credits, leaving 5 on the server.
        BuyHints("MenuButton_02");
        Synced();

        File.Copy(Prefs(data, "phone") + ".first", Prefs(data, "phone"), true);   // back on the first phone
        Start(data, "phone");
        // Back on the first phone, credits come from the server (5). Hints stay at the first
        // phone's own 11, not the 21 that the purchase gave on the second phone.
        Assert.Equal(5, Saved.GetCredits());
        Assert.Equal(11, Saved.GetHints());
    }

    static popupQuestionScript Question(string text)
    {
        // The question's text is checked first, so each answer goes to the popup the test expects.
        Assert.Equal(text, Shown("QuestionText"));
        return Player.FindActive("popupQuestionPrefab(Clone)").GetComponent<popupQuestionScript>();
    }

    [Fact]
    public void OptionsResetTheGameAfterTwoYesesAndSendSupportMailWithThePlayersId()
    {
        Start(Game.NewDataFolder());
        // 50 - 45 leaves 5 credits and 11 + 10 gives 21 hints; the two EXIT taps go back to the
        // main menu.
        BuyHints("MenuButton_02");   // 10 hints for 45 credits
        Tap("EXIT", 2f);
        Tap("EXIT", 2f);
        Tap("MenuButton_03");   // OPTIONS
        string player = GlobalDirector.Service<LoginService>().m_playFabID;
        // The support mail's subject carries the version and the player's id, URL-encoded.
        Assert.Contains("OpenURL: mailto:gamesupport@publisher.example?subject=Trivialist%20Support%20-%20Version%3A%201.0.0%20-%20UserID%3A%20" + player + "&body=",
            Logged(() => Tap("MenuButton_04")));

        Tap("MenuButton_02");   // RESET GAME
        Question("Are you sure you want to delete your save data?").onNoClick();
        Player.Run(0.5f);
        Assert.Null(Player.FindActive("popupQuestionPrefab(Clone)"));
        // Answering no to the first question keeps the save, so credits stay at 5.
        Assert.Equal(5, Saved.GetCredits());

        Tap("MenuButton_02");
        Question("Are you sure you want to delete your save data?").onYesClick();
        Player.Run(0.1f);
        Question("Are you really sure you want to delete your save data?").onYesClick();
        Game.RunUntil(() => Game.Scene == "Menu_SP_MP_Select");
        // After both yeses, credits return to the starting 50, while hints stay at the 21 held
        // before the reset.
        Assert.Equal(50, Saved.GetCredits());   // topped up again
        Assert.Equal(21, Saved.GetHints());
    }

    [Fact]
    public void AudioSwitchedOffInOptionsStaysOffAtTheNextStart()
    {
        string data = Game.NewDataFolder();
        Start(data);
        Assert.True(Player.FindActive("FrontendMusic").GetComponent<AudioSource>().isPlaying);
        Assert.True(AudioManager.Instance.audioEnabled);
        Tap("MenuButton_03");
        // The options button shows the action it will take, so "AUDIO OFF" means audio is on now.
        Assert.Equal("AUDIO OFF", Label("MenuButton_00"));
        Tap("MenuButton_00");
        Assert.Equal("AUDIO ON", Label("MenuButton_00"));
        Assert.False(AudioManager.Instance.audioEnabled);
        Assert.Equal(0f, AudioListener.volume);

        Start(data);
        Assert.False(AudioManager.Instance.audioEnabled);
        // At the next start the saved choice keeps audio off, and the listener is paused.
        Assert.True(AudioListener.pause);
        Tap("MenuButton_03");
        Assert.Equal("AUDIO ON", Label("MenuButton_00"));
        Tap("MenuButton_00");
        Assert.True(AudioManager.Instance.audioEnabled);
        // Turning audio back on sets the listener volume to 1.
        Assert.Equal(1f, AudioListener.volume);
    }

    [Fact]
    public void FirstLaunchIsReportedOnceAndAnalyticsAndAttributionKnowThePlayer()
    {
        string data = Game.NewDataFolder();
        string first = Logged(() => Start(data));
        Assert.Contains("Analytics: FirstLaunch", first);
        Assert.Contains("FirebaseAnalytics: enter_main_menu", first);

        string later = Logged(() => Start(data));
        string player = GlobalDirector.Service<LoginService>().m_playFabID;
        // The second start on the same data folder does not report a first launch again, but it
        // still tells analytics and attribution the player's id.
        Assert.DoesNotContain("FirstLaunch", later);
        Assert.Contains("Analytics: user " + player, later);
        Assert.Contains("Branch: identity " + player, later);
    }

    [Fact]
    public void EachStartSetsTheComeBackReminders()
    {
        string log = Logged(() => Start(Game.NewDataFolder()));
        foreach (int days in new[] { 1, 3, 7 })
        {
            // Each start sets reminders 1, 3 and 7 days ahead.
            Assert.Contains("Notification in " + days + " days: Your lists are waiting for you!", log);
        }
    }

    [Fact]
    public void GamesPageListsTheBundledGamesAndTheMenuMarksThisGameInstalledForCrossPromotion()
    {
        Start(Game.NewDataFolder());
        Player.FindActive("Canvas").GetComponent<MainMenu_Script>().OnAchievementsClicked();
        Player.Run(0.5f);
        Tap("GamesTab");
        Assert.Contains("TriviAlist!", Texts("GamesPage"));
        // The press goes through the tile's GameItem. For this game's own tile the detail page
        // offers no store button.
        Player.FindActive("TRIVIALIST").GetComponent<GameItem>().OnPressed();   // its tile's button
        Player.Run(0.5f);
        Assert.NotNull(Player.FindActive("GameDetailPage"));
        Assert.Null(Player.FindActive("StoreButton"));   // no store link to the game itself

        string promo = null;
        PlayFab.PlayFabClientAPI.GetUserPublisherData(new PlayFab.ClientModels.GetUserDataRequest(), result => promo = result.Data["PromoData"].Value, null);
        // The publisher data is read after a short run, as its answer can come on a later frame.
        Player.Run(0.1f);
        Assert.Equal("1,1", promo);   // installed, no level reached yet
    }
}
