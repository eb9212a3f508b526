/*
 * Drives two-player versus matches through the game's own screens. Each player's turn is a fresh
 * Game.Start on one shared data folder, told apart by device id. The helpers chain in order: Lobby
 * brings a run to the online lobby, Search or Create finds or opens a match, StartList confirms
 * the round and returns a fingerprint of the dealt list, PlayRound plays or quits it, and Tally or
 * Results waits for the results screen. Server state is read from backend.json in the data folder,
 * and Challenge edits it between runs. The theories seed matches from hand-built records through
 * Match and Record instead of playing rounds.
 */
using System;
using System.IO;
using System.Linq;
using CoreFramework;
using FrameworkOverlay;
using Newtonsoft.Json.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.StandIn;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// Versus: two players (two devices) meet through one data folder; each turn is a new run of the
/// program, played through its screens as a player would.
/// </summary>
public class VersusTests
{
    /// <summary>A new run of the program on that device, in the versus lobby with its matches listed.</summary>
    static void Lobby(string data, string device, string name = null, Action first = null)
    {
        // Game.Start accepts the terms for a device it has not seen, so every lobby visit begins
        // from the main menu of a new process.
        Game.Start(data, device);
        if (name != null)
        {
            bool named = false;
            // SetDisplayName answers through a callback, so the flag is pumped for with frames.
            // The result is not inspected: any answer counts as named.
            GlobalDirector.Service<ProfileService>().SetDisplayName(name, result => named = true);
            Game.RunUntil(() => named);
        }
        // The hook runs after startup but before the lobby scene loads, so matches that Match
        // seeds are already in save data when the lobby lists them.
        first?.Invoke();
        Player.Run(1);
        Player.Tap("MenuButton_01");
        Game.RunUntil(() => Game.Scene == "Menu_MultiplayerOnline");
        // The short run lets the lobby build its match tiles before callers read texts or tap
        // "Panel".
        Player.Run(2);
    }

    static T On<T>(string name) where T : Component
    {
        // This is for objects expected to be showing; Shown is the presence check that tolerates
        // absence.
        return Player.FindActive(name).GetComponent<T>();
    }

    static string Text(string name)
    {
        GameObject shown = Player.FindActive(name);
        // Legacy Text components are tried before TextMeshPro ones, and the first text found wins.
        // First throws if the object has neither.
        return shown.GetComponents<Text>().Select(t => t.text).Concat(shown.GetComponents<TMPro.TMP_Text>().Select(t => t.text)).First();
    }

    static bool Shown(string name)
    {
        return Player.FindActive(name) != null;
    }

    static multiplayerData Matches
    {
        // The match list is re-read on each access, so after a new Lobby run it reflects that
        // process's save data.
        get { return saveDataManager.Instance.multiplayerData; }
    }

    static JObject Backend(string data)
    {
        // The file is parsed anew on each call, so it shows whatever the latest run wrote for all
        // devices.
        return JObject.Parse(File.ReadAllText(Path.Combine(data, "backend.json")));
    }

    /// <summary>New game: the search ends in a match found or in the offer to start one's own.</summary>
    static void Search()
    {
        // The lobby's handler is called directly. The wait allows 10 seconds for either outcome,
        // and the extra frame lets the popup that appeared finish setting up.
        On<Menu_MultiplayerScript>("Canvas").StartNewGame();
        Game.RunUntil(() => Shown("noOpponentBox") || Shown("popupMatchFound(Clone)"), 10);
        Player.Frame();
    }

    /// <summary>No opponent found: the player starts a match, with the first round's list offered.</summary>
    static void Create()
    {
        Search();
        popupSearchingGame search = On<popupSearchingGame>("popupSearchingGame(Clone)");
        // The play choice is made before the searching popup is closed.
        search.PlayButton();
        search.QuitBUtton();
        Player.Run(1);
    }

    /// <summary>The list-start popup's OK: the round's game, the popup gone; the tiles as dealt.</summary>
    static string StartList()
    {
        popupListStart popup = On<popupListStart>("popupListStart(Clone)");
        popup.OKClicked();
        popup.CloseClicked();
        // Select_Game, Sort_Game and Match_Game all end in "_Game", so any round type satisfies
        // the wait.
        Game.RunUntil(() => Game.Scene.EndsWith("_Game"));
        Player.Run(3);
        // The fingerprint is the question followed by the text of each tile present. The names are
        // built as kind + "0" + i, so Select_Tile_00 to Select_Tile_010; absent names are dropped.
        // Two runs dealt the same list in the same order give equal strings, which is how the
        // tests compare devices.
        return globals.currentLevelDetail.question + ": " + string.Join(", ", new[] { "Select_Tile_0", "SortTile_0", "MatchTile_0" }
            .SelectMany(kind => Enumerable.Range(0, 11).Select(i => Player.FindActive(kind + i))).Where(tile => tile != null)
            .Select(tile => tile.transform.GetChild(0).Find("Text").GetComponent<Text>().text));
    }

    /// <summary>
    /// Plays the round as a player who knows the answers (from the list and the tiles), or quits
    /// it; then leaves for the results.
    /// </summary>
    static void PlayRound(bool win = true)
    {
        if (!win)
        {
            // Quitting means Exit, then Yes on the confirmation popup; the round is then left
            // without a submit.
            On<hudScript>("HUD").ExitClicked();
            On<popupQuestionScript>("popupQuestionPrefab(Clone)").onYesClick();
            Game.RunUntil(() => Game.Scene == "Menu_MultiplayerResults_2");
            return;
        }
        if (Game.Scene == "Select_Game")
        {
            // The first ten questions are taken as the right answers, and each of the ten tiles
            // whose label is among them is tapped.
            string[] right = globals.GetQuestions().Take(10).ToArray();
            foreach (GameObject tile in Enumerable.Range(0, 10).Select(i => Player.FindActive("Select_Tile_0" + i)))
            {
                if (right.Contains(tile.transform.GetChild(0).Find("Text").GetComponent<Text>().text))
                {
                    Player.Tap(tile.name);
                }
            }
        }
        else
        {
            // Sort: each tile from the last place to the first goes to the top; match: the top tile swaps into its place.
            string kind = Game.Scene == "Sort_Game" ? "Sort" : "Match";
            // The slots are named SortSlot_01 to SortSlot_05 (or MatchSlot_*), held at indices 0
            // to 4, and slots[0] is the top.
            dragSlotScript[] slots = Enumerable.Range(1, 5).Select(i => On<dragSlotScript>(kind + "Slot_0" + i)).ToArray();
            for (int step = 0; step < 5; step++)
            {
                dragTileScript top = slots[0].GetTile();
                // Sort moves the tiles of order 4, 3, 2, 1, 0 in turn. Match works from the top
                // tile: if its order is k, the tile in slot k is dragged up to swap with it. If
                // the top tile already has order 0, any incorrect tile is taken, and none left
                // means done.
                dragTileScript tile = kind == "Sort" ? slots.Select(s => s.GetTile()).First(t => t.GetOrder() == 4 - step)
                    : top.GetOrder() != 0 ? slots[top.GetOrder()].GetTile() : slots.Select(s => s.GetTile()).FirstOrDefault(t => !t.IsCorrect());
                if (tile == null)
                {
                    break;
                }
                // The drag distance is the vertical gap from the tile to the top slot, so it lands
                // on slot 0 wherever it starts.
                Player.Drag(tile.name, slots[0].transform.position.y - tile.transform.position.y);
                // The pause lets the drop settle before the slots are read again at the next step.
                Player.Run(1.2f);
            }
        }
        Player.Tap("SubmitButton");
        Player.Run(3);
        On<hudScript>("HUD").ExitClicked();
        Game.RunUntil(() => Game.Scene == "Menu_MultiplayerResults_2");
    }

    /// <summary>The results screen once its tally has run: Back (and Next), or the match's end.</summary>
    static Menu_MultiplayerResults Tally()
    {
        // Three outcomes end the wait: Back (the match goes on), the win popup, or the draw popup.
        Game.RunUntil(() => Shown("Button_Back") || Shown("popupMPGameWin(Clone)") || Shown("popupDrawMPGame(Clone)"), 60);
        return On<Menu_MultiplayerResults>("Canvas");
    }

    /// <summary>The first match's tile tapped, to its results.</summary>
    static Menu_MultiplayerResults Results()
    {
        // "Panel" resolves to the first active object of that name, which is the first match's
        // tile.
        Player.Tap("Panel");
        Game.RunUntil(() => Game.Scene == "Menu_MultiplayerResults_2");
        return Tally();
    }

    /// <summary>A player's record of a match as the server keeps it: lives bonus (or marker) per round played.</summary>
    static string Record(string name, int[] lives, int age)
    {
        // Unplayed rounds are padded with -1 up to three: {5000} becomes {5000, -1, -1}.
        int[] l = lives.Concat(Enumerable.Repeat(-1, 3 - lives.Length)).ToArray();
        // Each played round gets tb 10000, while markers pass through: {5000, -1, -1} gives tb
        // {10000, -1, -1}.
        int[] t = l.Select(x => x >= 0 ? 10000 : x).ToArray();
        // Every field is a string except timestamp, which age moves into the past, as in the
        // day-forfeit theory.
        return new JObject
        {
            ["v"] = "3", ["tb1"] = t[0].ToString(), ["tb2"] = t[1].ToString(), ["tb3"] = t[2].ToString(),
            ["lb1"] = l[0].ToString(), ["lb2"] = l[1].ToString(), ["lb3"] = l[2].ToString(), ["isChallenge"] = "0",
            ["playerName"] = name, ["pic"] = "1", ["challengeDeclined"] = "0", ["otherPlayerForfeited"] = "0", ["facebookID"] = "",
            ["timestamp"] = helper.GetCurrentTimestamp() - age,
        }.ToString();
    }

    /// <summary>
    /// Alice's match with Bob as her poll brings it in (Alice the owner), kept on this device at
    /// that round; the records' time is age seconds ago.
    /// </summary>
    static void Match(int[] alice, int[] bob, int round, int age = 0)
    {
        // Both records share the room prefix and differ only by the suffix after "_": Alice's real
        // id, and the literal BOB. The saved match is then advanced round times with
        // IncrementRound.
        string me = playfabManager.Instance.PlayFabId, room = me + "-0001-4242";
        photonManager.Instance.AddPhotonRoom(room + "_" + me, Record("Alice", alice, age));
        photonManager.Instance.AddPhotonRoom(room + "_BOB", Record("Bob", bob, age));
        photonManager.Instance.AddRoomsToSaveData();
        for (int i = 0; i < round; i++)
        {
            Matches.GetGame(0).IncrementRound();
        }
    }

    [Fact]
    public void ReinstallOnTheSameDeviceIsTheSamePlayerWithItsNameAndMatches()
    {
        string data = Game.NewDataFolder();
        Lobby(data, "device-a", "Alice");
        Create();
        string player = playfabManager.Instance.PlayFabId;
        // The flag is read once on the first run, and again after the prefs file is deleted, to
        // show it is set in both.
        Assert.Equal(1, PlayerPrefs.GetInt("Relinked_v02"));

        // Deleting this device's prefs file is the reinstall; the same device id must still reach
        // the same account.
        File.Delete(Path.Combine(data, "prefs_device-a.json"));
        Lobby(data, "device-a");
        Assert.Equal(player, playfabManager.Instance.PlayFabId);
        Assert.Equal("Alice", Text("Player1_Name"));
        Assert.Equal(1, Matches.GetNumGames());
        Assert.Equal(1, PlayerPrefs.GetInt("Relinked_v02"));
        Assert.Single(Backend(data)["Accounts"]);   // the relink probe made no account
    }

    [Fact]
    public void LobbyListsUpToThreeMatchesAndADeletedOneIsForfeited()
    {
        string data = Game.NewDataFolder();
        Lobby(data, "device-a", "Alice");
        // Three matches are opened, and each list-start popup is closed without playing, so all
        // three stay in progress.
        for (int i = 0; i < 3; i++)
        {
            Create();
            On<popupListStart>("popupListStart(Clone)").CloseClicked();
            Player.Run(2);
        }
        On<Menu_MultiplayerScript>("Canvas").StartNewGame();
        Assert.Equal("You can have no more than three games in progress at once", Text("QuestionText"));
        Assert.False(Shown("popupSearchingGame(Clone)"));

        // A new run is needed so the lobby lists the saved matches before one is deleted.
        Lobby(data, "device-a");
        Assert.Equal(3, Matches.GetNumGames());
        Assert.Equal("TAP TO PLAY", Text("Results_Text"));
        On<multiplayerGameButtonScript>("mpButtonPrefab(Clone)").DeleteClick();
        On<popupQuestionScript>("popupQuestionPrefab(Clone)").onYesClick();
        Player.Run(3);
        Assert.Equal(2, Matches.GetNumGames());
        // After the delete, the first entry under Groups holds two properties.
        Assert.Equal(2, ((JObject)Backend(data)["Groups"].First.First).Count);
    }

    [Fact]
    public void RandomSearchJoinsTheOpenMatchOrOffersToStartOne()
    {
        string data = Game.NewDataFolder();
        Lobby(data, "device-a", "Alice");
        Search();
        // The first search, with no open match, finds none; Create then searches again and opens
        // Alice's own match.
        Assert.False(Shown("popupMatchFound(Clone)"));
        Create();
        string list = StartList();
        PlayRound();
        Menu_MultiplayerResults results = Tally();
        // After Alice's round alone, the second player's panel shows waiting and no Next is
        // offered.
        Assert.True(results.player2Panel.waitingPanel.activeSelf);
        Assert.False(Shown("Button_Next"));

        Lobby(data, "device-b", "Bob");
        Search();
        Assert.Equal("Alice", Text("playerNameText"));
        On<popupMatchFound>("popupMatchFound(Clone)").OKClicked();
        Player.Run(1);
        // Bob joining must be dealt exactly Alice's list.
        Assert.Equal(list, StartList());

        Lobby(data, "device-c", "Carol");   // the match has its two players
        Search();
        Assert.True(Shown("noOpponentBox"));
    }

    [Fact]
    public void ChallengingAFriendWithNoFriendsOffersToInviteThem()
    {
        Lobby(Game.NewDataFolder(), "device-a", "Alice");
        On<Menu_MultiplayerScript>("Canvas").StartFriendChallenge();
        Game.RunUntil(() => Game.Scene == "Menu_MultiplayerFriends");
        Player.Run(1);
        // With no friends, the FriendsPlaying section stays hidden.
        Assert.False(Player.FindActive("Canvas").transform.Find("FriendsPanel/FriendsPlaying").gameObject.activeSelf);
        On<Menu_MultiplayerFriendsScript>("Canvas").InviteFriends();
        Player.Run(1);
        Assert.Equal("No friends yet", Text("NoFriends"));
    }

    /// <summary>Bob and Alice, friends on the server; Alice's run, challenging Bob from the friends screen.</summary>
    static void Challenge(string data)
    {
        Lobby(data, "device-b", "Bob");
        Lobby(data, "device-a", "Alice");
        // Bob's run and Alice's run each created an account. Here each is made the other's friend,
        // and the edit is symmetric, so property order does not matter.
        JObject backend = Backend(data);   // friends are kept by the server
        JProperty[] accounts = ((JObject)backend["Accounts"]).Properties().ToArray();
        accounts[0].Value["Friends"] = new JArray(accounts[1].Name);
        accounts[1].Value["Friends"] = new JArray(accounts[0].Name);
        File.WriteAllText(Path.Combine(data, "backend.json"), backend.ToString());

        // A new run, so Alice's friend list is read after the backend edit.
        Lobby(data, "device-a");
        On<Menu_MultiplayerScript>("Canvas").StartFriendChallenge();
        Game.RunUntil(() => Shown("friendButtonPrefab(Clone)"));
        On<Menu_MultiplayerFriendsButton>("friendButtonPrefab(Clone)").ChallengePlayer();
    }

    [Fact]
    public void AFriendChallengedFromTheFriendsScreenIsOfferedTheRound()
    {
        string data = Game.NewDataFolder();
        Challenge(data);
        Assert.Equal("Bob", On<popupChallengeFriend>("popupChallengeFriend(Clone)").nameText.text);
        On<popupChallengeFriend>("popupChallengeFriend(Clone)").OKClicked();
        Player.Run(1);
        string list = StartList();
        // Alice quits her round, so the lobby moves the turn to Bob.
        PlayRound(false);
        Tally().BackClicked();
        Game.RunUntil(() => Game.Scene == "Menu_MultiplayerOnline");
        Player.Run(2);
        Assert.Equal("Bob TO PLAY", Text("Results_Text"));

        // Bob's run uses Game.Start rather than Lobby, because the challenge prompt comes up over
        // the menu.
        Game.Start(data, "device-b");
        Game.RunUntil(() => Shown("popupQuestionPrefab(Clone)"));
        Assert.Equal("You have been challenged. Go there now?", Text("QuestionText"));
        On<popupQuestionScript>("popupQuestionPrefab(Clone)").onYesClick();
        Game.RunUntil(() => Game.Scene == "Menu_MultiplayerOnline");
        Player.Run(2);
        Assert.Equal("Alice has challenged you!", Text("Results_Text"));
        Player.Tap("Panel");
        Assert.Equal("Do you accept the challenge?", Text("QuestionText"));
        On<popupQuestionScript>("popupQuestionPrefab(Clone)").onYesClick();
        Player.Run(1);
        Assert.Equal(list, StartList());
    }

    [Fact]
    public void AFriendMatchQuitWhileTheChallengeIsSentIsForfeited()
    {
        string data = Game.NewDataFolder();
        Challenge(data);
        On<popupChallengeFriend>("popupChallengeFriend(Clone)").OKClicked();
        Player.Run(1);
        StartList();
        // The match is held across the quit so that it can be forfeited directly once Busy reports
        // true.
        multiplayerGameData game = Matches.GetCurrentGame();
        On<hudScript>("HUD").ExitClicked();
        On<popupQuestionScript>("popupQuestionPrefab(Clone)").onYesClick();   // the lost round sends the challenge
        Game.RunUntil(game.Busy);
        game.ForfeitGame();   // as the lobby's quit does
        Player.Run(3);

        Lobby(data, "device-a");
        // A fresh run must no longer list the forfeited match.
        Assert.Equal(0, Matches.GetNumGames());
    }

    [Fact]
    public void MatchPlayedInTurnsEndsWithTheWinnerPopupForBothAndIsGone()
    {
        string data = Game.NewDataFolder();
        Lobby(data, "device-a", "Alice");
        Create();
        string round1 = StartList();
        PlayRound();
        Tally().BackClicked();
        Game.RunUntil(() => Game.Scene == "Menu_MultiplayerOnline");
        Player.Run(2);
        Assert.Equal("WAITING FOR PLAYER TO JOIN", Text("Results_Text"));

        Lobby(data, "device-b", "Bob");
        Search();
        On<popupMatchFound>("popupMatchFound(Clone)").OKClicked();
        Player.Run(1);
        Assert.Equal(round1, StartList());   // the shared seed: the same list, dealt alike
        PlayRound(false);
        Tally().BackClicked();

        Lobby(data, "device-a");   // the poll posts Alice's round now that Bob is known
        Assert.Equal("TAP TO SEE RESULT!", Text("Results_Text"));
        Menu_MultiplayerResults results = Results();
        Assert.Equal("Alice", results.roundWinnerText.text);
        // Bob quit his round, so his panel shows playerQuit and Alice takes round one.
        Assert.True(results.player2Panel.playerQuit.activeSelf);
        results.ButtonClicked();
        Player.Run(1);
        string round2 = StartList();
        // The second round is dealt a different list from the first.
        Assert.NotEqual(round1, round2);
        PlayRound();
        Tally().BackClicked();
        Game.RunUntil(() => Game.Scene == "Menu_MultiplayerOnline");
        Player.Run(2);
        Assert.Equal("Bob TO PLAY", Text("Results_Text"));

        // Bob's run picks up round two from the results and plays the same list Alice had.
        Lobby(data, "device-b");
        results = Results();
        Assert.Equal("Alice", results.roundWinnerText.text);
        results.ButtonClicked();
        Player.Run(1);
        Assert.Equal(round2, StartList());
        PlayRound(false);
        results = Tally();
        Assert.Equal("Alice", results.winnerText.text);   // two rounds of three
        On<popup_WinGame>("popupMPGameWin(Clone)").OKClicked();
        Game.RunUntil(() => Game.Scene == "Menu_SP_MP_Select");

        Lobby(data, "device-a");
        // Alice's later run sees the finished match as Alice's win before it is removed.
        Assert.Equal("Alice", Results().winnerText.text);
        Assert.Equal("Alice", Text("nameText"));
        On<popup_WinGame>("popupMPGameWin(Clone)").OKClicked();
        Game.RunUntil(() => Game.Scene == "Menu_SP_MP_Select");
        Player.Run(3);
        Assert.Equal(0, Matches.GetNumGames());
        // Once both players have seen the end, every group in the backend is empty.
        Assert.All(Backend(data)["Groups"].Values(), group => Assert.Empty(group));
    }

    /// <summary>
    /// The winner is 1 for the owner, 2 for the opponent, 0 for a tie, and -1 while a record is
    /// unplayed. For example, 2500 against 5000 gives 2, and 1000 against -2 gives 1 because a
    /// marker scores nothing. 5000 against the -1 pad gives -1.
    /// </summary>
    [Theory]
    [InlineData(10000, 5000, 1)]
    [InlineData(2500, 5000, 2)]
    [InlineData(5000, 5000, 0)]
    [InlineData(1000, -2, 1)]
    [InlineData(-4, 1000, 2)]
    [InlineData(-3, -4, 0)]
    [InlineData(5000, -1, -1)]
    public void RoundGoesToTheHigherScoreFromTheTwoRecordsAndAMarkerScoresNothing(int owner, int opponent, int winner)
    {
        // The room is built directly from two records, without running the program.
        photonRoom room = new photonRoom("A-0001-42_A", Record("Alice", new[] { owner }, 0), "A", "0001-42", "A");
        room.AddPlayerData("A-0001-42_B", Record("Bob", new[] { opponent }, 0), "A", "0001-42", "B");
        Assert.Equal(winner, room.WhoWonRound(0));
    }

    /// <summary>
    /// Worked rows: Alice takes round one and Bob round two, so at round 1 the match goes on (null,
    /// Next shown). Two Alice wins end it for Alice. Two ties end it drawn. A, B, B gives Bob, and
    /// A, B, tie is a draw.
    /// </summary>
    [Theory]
    [InlineData(new[] { 10000, 1000 }, new[] { 5000, 2500 }, 1, null)]
    [InlineData(new[] { 10000, 5000 }, new[] { 5000, 1000 }, 1, "Alice")]
    [InlineData(new[] { 5000, 5000 }, new[] { 5000, 5000 }, 1, "")]
    [InlineData(new[] { 10000, 1000, 1000 }, new[] { 5000, 2500, 5000 }, 2, "Bob")]
    [InlineData(new[] { 10000, 1000, 5000 }, new[] { 5000, 2500, 5000 }, 2, "")]
    public void MatchEndsAfterTheThirdRoundOrAtTwoTokens(int[] alice, int[] bob, int round, string winner)
    {
        // The seeded match is added through Lobby's hook, before the lobby lists it.
        Lobby(Game.NewDataFolder(), "device-a", "Alice", () => Match(alice, bob, round));
        Menu_MultiplayerResults results = Results();
        // A null winner expects only Next, an empty one only the draw popup, and a name only the
        // win popup.
        Assert.Equal(winner == null, Shown("Button_Next"));
        Assert.Equal(winner == "", Shown("popupDrawMPGame(Clone)"));
        Assert.Equal(!string.IsNullOrEmpty(winner), Shown("popupMPGameWin(Clone)"));
        if (winner == "")
        {
            On<popupMPMatchResult>("popupDrawMPGame(Clone)").OKClicked();   // a drawn match ends too
            Game.RunUntil(() => Game.Scene == "Menu_SP_MP_Select");
            Assert.Equal(0, Matches.GetNumGames());
        }
        else if (winner != null)
        {
            Assert.Equal(winner, results.winnerText.text);
        }
    }

    [Theory]
    [InlineData(-2, "noScorePanelGuesses")]
    [InlineData(-3, "noScorePanelClock")]
    [InlineData(-4, "playerQuit")]
    public void MarkerTellsWhyARoundHasNoScoreAndLosesIt(int marker, string panel)
    {
        Lobby(Game.NewDataFolder(), "device-a", "Alice", () => Match(new[] { 1000 }, new[] { marker }, 0));
        Menu_MultiplayerResults results = Results();
        // The panel is looked up by field name on Menu_PlayerScore, so each InlineData name must
        // be a public field there.
        Assert.True(((GameObject)typeof(Menu_PlayerScore).GetField(panel).GetValue(results.player2Panel)).activeSelf);
        Assert.Equal("Alice", results.roundWinnerText.text);
    }

    [Fact]
    public void RoundLeftUnfinishedCountsAsOutOfTime()
    {
        string data = Game.NewDataFolder();
        Lobby(data, "device-a", "Alice");
        Create();
        StartList();

        Lobby(data, "device-a");
        // The abandoned first round is recorded as -3, the same marker whose panel reads as out of
        // time.
        Assert.Equal(-3, Matches.GetGame(0).m_iLivesBonus[0]);
        Assert.NotEqual("TAP TO PLAY", Text("Results_Text"));
    }

    /// <summary>
    /// 90000 seconds exceeds a day of 86400 and 86000 does not. When it is Alice's turn, she has no
    /// record and Bob has 5000; otherwise the other way round.
    /// </summary>
    [Theory]
    [InlineData(true, 90000, "You failed to play in time! You forfeit this match!")]
    [InlineData(false, 90000, "Your opponent failed to play in time! they forfeited this match!")]
    [InlineData(true, 86000, null)]
    public void TurnNotPlayedWithinADayForfeitsTheMatch(bool myTurn, int age, string message)
    {
        string data = Game.NewDataFolder();
        Lobby(data, "device-a", "Alice", () => Match(myTurn ? new int[0] : new[] { 5000 }, myTurn ? new[] { 5000 } : new int[0], 0, age));
        Player.Tap("Panel");
        Player.Run(1);
        if (message == null)
        {
            // Within the day, tapping the match simply offers the round's list.
            Assert.True(Shown("popupListStart(Clone)"));
            return;
        }
        Assert.Equal(message, Text("QuestionText"));
        On<popupQuestionScript>("popupNotificatoinPrefab(Clone)").onOKClick();
        Player.Run(3);
        Assert.Equal(0, Matches.GetNumGames());
    }

    [Fact]
    public void MatchDeletedBeforeAnyoneJoinedIsNotJoined()
    {
        string data = Game.NewDataFolder();
        Lobby(data, "device-a", "Alice");
        Create();
        Lobby(data, "device-a");
        On<multiplayerGameButtonScript>("mpButtonPrefab(Clone)").DeleteClick();
        On<popupQuestionScript>("popupQuestionPrefab(Clone)").onYesClick();
        Player.Run(3);

        // Bob's search must end with no opponent, and nothing is added to his matches.
        Lobby(data, "device-b", "Bob");   // its room is still open: found, but the join is refused
        Search();
        Assert.True(Shown("noOpponentBox"));
        Assert.Equal(0, Matches.GetNumGames());
    }
}
