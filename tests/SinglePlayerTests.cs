using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using PlayFab;
using PlayFab.ClientModels;
using UnityEngine;
using UnityEngine.StandIn;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// Plays single player as a player would: taps and drags by object name, and the calls a
/// scene-wired button or an animation event makes.
/// </summary>
static class Play
{
    /// <summary>Frames until done, and a few more, so a scene just loaded has started.</summary>
    public static void Until(Func<bool> done, float seconds = 30)
    {
        Game.RunUntil(done, seconds);
        Wait(0.1f);
    }
    public static void Wait(float seconds) { Player.Run(seconds); }
    public static T Find<T>(string name) { return Player.FindActive(name).GetComponent<T>(); }

    public static void Tap(string name)
    {
        Assert.True(Player.Tap(name), "no active " + name);
        Player.Frame();
    }

    public static string Text(GameObject gameObject)
    {
        return gameObject.GetComponentInChildren<Text>().text;
    }

    public static bool Shows(string text, bool part = false)
    {
        return Player.Roots.Any(root => root.activeInHierarchy && Texts(root.transform).Any(t => part ? t.Contains(text) : t == text));
    }

    static string[] Texts(Transform transform)
    {
        return Enumerable.Range(0, transform.childCount)
            .SelectMany(i => transform.GetChild(i).gameObject.activeInHierarchy ? Texts(transform.GetChild(i)) : new string[0])
            .Concat(transform.GetComponents<Text>().Select(t => t.text)).ToArray();
    }

    /// <summary>The newest popup of that prefab answers, as its button would.</summary>
    public static void Answer(string prefab, bool yes = true)
    {
        Transform popups = popupManager.Instance.transform;
        popupQuestionScript popup = Enumerable.Range(0, popups.childCount).Select(popups.GetChild)
            .Last(p => p.name == prefab + "(Clone)" && p.gameObject.activeSelf).GetComponent<popupQuestionScript>();
        if (prefab == "popupNotificatoinPrefab")
        {
            popup.onOKClick();
        }
        else if (yes)
        {
            popup.onYesClick();
        }
        else
        {
            popup.onNoClick();
        }
        Player.Frame();
    }

    /// <summary>A player (new, unless the data folder is given) from the main menu to the pack select screen.</summary>
    public static void ToPacks(string data = null)
    {
        Game.Start(data ?? Game.NewDataFolder());
        Wait(0.1f);
        Tap("MenuButton_00");
        Until(() => Game.Scene == "Menu_TrivSelect");
    }

    /// <summary>A player from the main menu to that pack's level map.</summary>
    public static void ToMap(int pack = 0, string data = null)
    {
        ToPacks(data);
        Tap("MenuButton_0" + pack);
        Until(() => Game.Scene == "Menu_MapScreen");
    }

    /// <summary>The map's scroll snap settles on the level's page and taps it (pages run down from the last level).</summary>
    public static void MapTap(int level)
    {
        Find<Menu_MapScreenScript>("Canvas").SelectionChangeEndEvent(levelData.GetNumLevels() - 1 - level, true);
        Player.Frame();
    }

    /// <summary>Into the board just chosen, its enter animation played and its tutorial, if it shows, read.</summary>
    public static void EnterBoard()
    {
        Until(() => Game.Scene == "Menu_LevelDetail");
        Find<levelDetailScript>("Canvas").HUD_Animation_Finished();
        Player.Frame();
        if (!Inventory.Instance.HasItem(0))
        {
            Tap("OKButton");
            Wait(1.2f);
            Tap("OKButton");
            Wait(1.2f);
        }
    }

    /// <summary>A new player on level 1's board.</summary>
    public static void ToBoard()
    {
        ToMap();
        MapTap(0);
        MapTap(0);
        EnterBoard();
    }

    public static string TileName(int list)
    {
        return "LevelDetail_Tile_" + list / 3 + list % 3;
    }

    public static levelDetail_TileScript Tile(int list)
    {
        return Find<levelDetail_TileScript>(TileName(list));
    }

    public static int ListOfType(string gametype)
    {
        return Enumerable.Range(0, 15).First(l => Tile(l).GetLevelData().gametype == gametype);
    }

    /// <summary>Two taps on the list's tile, through its tutorial if one shows, to the game's intro played.</summary>
    public static void PlayList(int list)
    {
        Tap(TileName(list));
        Tap(TileName(list));
        Until(() => Game.Scene != "Menu_LevelDetail");
        if (Game.Scene == "Menu_TutorialPopUp")
        {
            Find<Menu_Tutorial>("Canvas").OKClicked();
            Player.Frame();
        }
        Player.Frame();
        Wait(1.1f);
    }

    /// <summary>Drags each tile to the slot its order names, top down, as the answers in the tiles have them.</summary>
    public static void DragIntoOrder(string tile, string slot, int[] order)
    {
        for (int s = 0; s < 5; s++)
        {
            GameObject dragged = Enumerable.Range(1, 5).Select(i => Player.FindActive(tile + i))
                .First(t => t.GetComponent<dragTileScript>().GetOrder() == order[s]);
            float dy = Player.FindActive(slot + (s + 1)).transform.position.y - dragged.transform.position.y;
            if (dy != 0)
            {
                Assert.True(Player.Drag(dragged.name, dy));
                Wait(1.2f);
            }
        }
    }

    public static void SolveSort() { DragIntoOrder("SortTile_0", "SortSlot_0", new[] { 0, 1, 2, 3, 4 }); }
    public static void SolveMatch() { DragIntoOrder("MatchTile_0", "MatchSlot_0", new[] { 0, 1, 2, 3, 4 }); }

    /// <summary>Taps select tiles until that many right (among the list's items 1 to 10) and wrong ones are selected.</summary>
    public static void Select(int right, int wrong)
    {
        string[] correct = globals.GetQuestions().Take(10).ToArray();
        for (int i = 0; i < 10; i++)
        {
            string name = "Select_Tile_0" + i;
            selectTileScript tile = Find<selectTileScript>(name);
            bool isRight = correct.Contains(Text(tile.gameObject));
            if ((isRight ? right-- > 0 : wrong-- > 0) != tile.IsSelected())
            {
                Tap(name);
            }
        }
    }

    public static void Submit() { Tap("SubmitButton"); }

    /// <summary>A wrong answer's check clip, with the life its animation event takes.</summary>
    public static void WrongAnswerClip()
    {
        Find<hudScript>("HUD").AnimationEvent_UseLife();
        Wait(1.1f);
    }

    /// <summary>Quits a list under way through the HUD's menu button and its confirmation, back to the board.</summary>
    public static void QuitList()
    {
        Tap("MenuButton");
        Answer("popupQuestionPrefab");
        Until(() => Game.Scene == "Menu_LevelDetail");
        Wait(4.5f);
    }

    /// <summary>Leaves a finished list through the HUD's menu button once its check clip has played, back to the board.</summary>
    public static void LeaveList()
    {
        Wait(1.1f);
        Tap("MenuButton");
        Until(() => Game.Scene == "Menu_LevelDetail");
        Player.Frame();
    }
}

public class SinglePlayerTests
{
    static playerData PlayerData { get { return saveDataManager.Instance.PlayerData; } }

    // The classic and Christmas packs are free, the others cost 250 credits a new player lacks,
    // unless the account owns the pack's own game.
    [Fact]
    public void PackSelectOpensFreePacksAndAsksCreditsForTheOthers()
    {
        string data = Game.NewDataFolder();
        Play.ToPacks(data);
        string game = Play.Find<TrivGameButton>("MenuButton_01").m_gameID;
        Play.Tap("MenuButton_01");
        Play.Wait(0.5f);
        Assert.True(Play.Shows("TriviAlist! 2 has over 750 new general knowledge lists for you to solve. Purchase now for 250 credits?\n\nYou have 50 Credits."));
        Play.Answer("popupQuestionPrefab");
        Assert.True(Play.Shows("You don't have enough credits! Buy more?"));
        Assert.Equal(50, PlayerData.GetCredits());
        Assert.False(PlayerData.IsPackPurchased(0));
        Play.Answer("popupQuestionPrefab", false);

        Play.Tap("MenuButton_03");
        Play.Until(() => Game.Scene == "Menu_MapScreen");
        Assert.Equal(3, globals.selected_game);
        Assert.Same(saveDataManager.GetGameData(3), saveDataManager.gameData);
        Assert.True(Play.Shows("Level 1"));
        Assert.False(Play.Shows("Level 2"));

        PlayFabClientAPI.UpdateUserPublisherData(new UpdateUserDataRequest { Data = new Dictionary<string, string> { { game, "{}" } } }, null, null);
        Player.Frame();
        Play.ToPacks(data);         // another day, the account owning that game
        Assert.False(Play.Find<TrivGameButton>("MenuButton_01").m_isLocked);
        Assert.True(PlayerData.IsPackPurchased(0));
        Assert.True(Play.Find<TrivGameButton>("MenuButton_02").m_isLocked);
    }

    // Level 1 opens for free, a locked level costs 25 of the player's credits, and an open
    // level leads to its board.
    [Fact]
    public void MapUnlocksLevelsAndLeadsToTheirBoard()
    {
        Play.ToMap();
        Menu_MapScreenScript map = Play.Find<Menu_MapScreenScript>("Canvas");
        map.SelectionPageChangedEvent(1);   // scrolled to level 5 of 6, the levels either side show too
        Assert.True(Play.Shows("Level 6"));
        map.SelectionPageChangedEvent(5);
        int[] states = saveDataManager.gameData.LevelMapData.LevelMap_LevelStates;
        Assert.True(Play.Shows("TAP NOW TO UNLOCK"));
        Play.MapTap(0);
        Assert.Equal(MapScreen_LevelButtonScript.LEVEL_BUTTON_STATE_UNLOCKED, states[0]);
        Assert.True(Play.Shows("Warm Up"));

        Play.MapTap(1);
        Assert.True(Play.Shows("LOCKED"));
        Play.Answer("popupQuestionPrefab");
        Assert.Equal(25, PlayerData.GetCredits());
        Assert.Equal(MapScreen_LevelButtonScript.LEVEL_BUTTON_STATE_UNLOCKED, states[1]);

        Play.MapTap(1);
        Play.Until(() => Game.Scene == "Menu_LevelDetail");
        Assert.Equal(1, globals.levelMap_SelectedLevel);
        Assert.True(Play.Shows("Around the World"));
    }

    // The map a player has bought stays bought when the save loop sends it while another pack is open.
    [Fact]
    public void BoughtLevelsStayBoughtWhenTheMapIsSavedFromAnotherPack()
    {
        string data = Game.NewDataFolder();
        Play.ToMap(0, data);
        Play.MapTap(1);
        Play.Answer("popupQuestionPrefab");     // level 2 for 25 credits, sent at once
        Play.Wait(1);
        Play.MapTap(0);                         // level 1 opened, sent with the next save
        Play.Find<Menu_MapScreenScript>("Canvas").ExitClicked();
        Play.Until(() => Game.Scene == "Menu_TrivSelect");
        Play.Tap("MenuButton_03");
        Play.Wait(301);                         // the save loop's five minutes, on the Christmas map
        Play.ToMap(0, data);
        Assert.Equal(MapScreen_LevelButtonScript.LEVEL_BUTTON_STATE_UNLOCKED, saveDataManager.gameData.LevelMapData.LevelMap_LevelStates[1]);
    }

    // The board lays out the level's 15 lists, its tutorial explains it once, and a tile's
    // second tap starts its list.
    [Fact]
    public void BoardLaysOutTheLevelsListsAndStartsOne()
    {
        Play.ToBoard();
        Assert.True(Inventory.Instance.HasItem(0));
        Assert.Equal(0, Inventory.Instance.GetNumItems(1));     // the hint tutorial, not yet seen
        Assert.True(Play.Shows("10 lists to complete before next level is unlocked"));
        JsonLevelData[] lists = Enumerable.Range(0, 15).Select(l => Play.Tile(l).GetLevelData()).ToArray();
        Assert.Equal(levelData.GetLevels(0).OrderBy(l => l.questionid), lists.OrderBy(l => l.questionid));
        Assert.All(Enumerable.Range(0, 15), l => Assert.Equal(levelDetail_TileScript.TILE_STATE_UNLOCKED, Play.Tile(l).GetState()));

        int list = Play.ListOfType("match");
        Play.Tap(Play.TileName(list));
        Assert.True(Play.Shows(lists[list].subject.ToUpper()));
        Play.Tap(Play.TileName(list));
        Play.Until(() => Game.Scene != "Menu_LevelDetail");
        Assert.Equal("Menu_TutorialPopUp", Game.Scene);
        Assert.Same(lists[list], globals.currentLevelDetail);
        Assert.Equal(list, globals.levelDetail_currentList);
    }

    // A wrong answer costs a life, a right one wins the list; back on the
    // board the list is passed, with a star fewer than the hearts left.
    [Fact]
    public void ListIsWonAfterAWrongAnswerAndScoredOnTheBoard()
    {
        Play.ToBoard();
        Inventory.Instance.SetItem(1, 1);   // a player who has seen the hint tutorial
        int list = Play.ListOfType("identify");
        Play.PlayList(list);
        Assert.Equal("Select_Game", Game.Scene);
        Assert.True(Play.Shows(globals.currentLevelDetail.question));

        Play.Select(4, 1);
        Play.Submit();
        Assert.True(Play.Shows("Just 1 is wrong!"));
        Play.WrongAnswerClip();
        Assert.Equal(3, Play.Find<hudScript>("HUD").GetNumLives());

        Play.Select(5, 0);
        Play.Submit();
        Assert.Equal(1, globals.level_EndState);
        Play.LeaveList();
        Assert.Equal(3, globals.result_hearts);
        Play.Wait(4.5f);
        Assert.Equal(levelDetail_TileScript.TILE_STATE_WON, Play.Tile(list).GetState());
        Assert.Equal(levelDetail_TileScript.TILE_STATE_WON, saveDataManager.gameData.sp_level_data.GetLevelState(list));
        Assert.Equal(2, saveDataManager.gameData.sp_stars_data.GetStars(list));
        Assert.True(Play.Shows("Collect STAR POINTS to earn achievements and climb the high score tables!"));
        Assert.True(Play.Shows("9 lists to complete before next level is unlocked"));

        // Stars keep the list's best result; the list, passed, replayed for fun risks nothing.
        Play.Answer("popupNotificatoinPrefab");
        for (int replay = 0; replay < 2; replay++)
        {
            Play.Tap(Play.TileName(list));
            Play.Tap(Play.TileName(list));
            Assert.True(Play.Shows("This list has been completed. Play again just for fun?"));
            Play.Answer("popupQuestionPrefab");
            Play.Until(() => Game.Scene == "Select_Game");
            Play.Wait(1.1f);
            if (replay == 0)
            {
                Play.Select(5, 0);
                Play.Submit();
                Play.LeaveList();
            }
            else
            {
                Play.QuitList();
            }
            Play.Wait(1f);
            Assert.Equal(levelDetail_TileScript.TILE_STATE_WON, Play.Tile(list).GetState());
            Assert.Equal(3, saveDataManager.gameData.sp_stars_data.GetStars(list));
        }
        Assert.Equal(1, PlayerPrefsX.GetIntArray("SD_level_data_0")[2 + list]);      // saved as passed, after the quit too
    }

    // A new player's first list of a type opens its how-to screen once; quitting it is a loss
    // the fail tutorial explains.
    [Fact]
    public void FirstListOfATypeShowsItsTutorialOnce()
    {
        Play.ToBoard();
        int[] sorts = Enumerable.Range(0, 15).Where(l => Play.Tile(l).GetLevelData().gametype == "sort").ToArray();
        Play.Tap(Play.TileName(sorts[0]));
        Play.Tap(Play.TileName(sorts[0]));
        Play.Until(() => Game.Scene != "Menu_LevelDetail");
        Menu_Tutorial tutorial = Play.Find<Menu_Tutorial>("Canvas");
        Assert.True(tutorial.sortScreen.activeSelf);
        Assert.False(tutorial.matchScreen.activeSelf || tutorial.selectScreen.activeSelf);
        tutorial.OKClicked();
        Play.Until(() => Game.Scene == "Sort_Game");

        Play.Wait(1.1f);
        Play.Tap("MenuButton");
        Play.Answer("popupQuestionPrefab");
        Play.Until(() => Game.Scene == "Menu_LevelDetail");
        Play.Wait(4.5f);
        Assert.Equal(levelDetail_TileScript.TILE_STATE_LOST, Play.Tile(sorts[0]).GetState());
        Assert.True(Play.Shows("That was difficult! You can try that again soon - tap the red items to see when you'll be able to play them again."));
        Play.Tap("OKButton");
        Play.Wait(1.2f);

        Play.PlayList(sorts[1]);
        Assert.Equal("Sort_Game", Game.Scene);
    }

    // The sort tiles dragged into order win.
    [Fact]
    public void SortListIsWonByDraggingTheTilesIntoOrder()
    {
        Play.ToBoard();
        Play.PlayList(Play.ListOfType("sort"));
        string[] cue = globals.currentLevelDetail.ordercue.Split('/');
        Assert.True(Play.Shows(cue[0]) && Play.Shows(cue[1]));
        Play.SolveSort();
        Play.Submit();
        Assert.Equal(1, globals.level_EndState);
        Assert.Equal(4, Play.Find<hudScript>("HUD").GetNumLives());
    }

    // A sort list may repeat a value and have decimal points: it still deals its tiles, and a
    // device that writes decimals with a comma orders them as the list gives them.
    [Fact]
    public void SortListWithARepeatedDecimalValueDealsOnACommaDevice()
    {
        Play.ToBoard();
        int list = Play.ListOfType("sort");
        JsonLevelData data = Play.Tile(list).GetLevelData();
        string[] values = { "1.5", "1.5", "1.5", "12", "0.25", "NULL" };
        for (int i = 0; i < values.Length; i++)
        {
            typeof(JsonLevelData).GetField("item" + (i + 1) + "data").SetValue(data, values[i]);
        }
        data.item6 = "NULL";
        data.listreverse = "0";
        CultureInfo culture = CultureInfo.CurrentCulture;
        CultureInfo.CurrentCulture = new CultureInfo("de-DE");
        try
        {
            Play.PlayList(list);
        }
        finally
        {
            CultureInfo.CurrentCulture = culture;
        }
        dragTileScript[] tiles = Enumerable.Range(1, 5).Select(i => Play.Find<dragTileScript>("SortTile_0" + i)).ToArray();
        Assert.Equal(data.item5, Play.Text(tiles.Single(t => t.GetOrder() == 0).gameObject));
        Assert.Equal(data.item4, Play.Text(tiles.Single(t => t.GetOrder() == 4).gameObject));
    }

    // Each name dragged onto its fact wins.
    [Fact]
    public void MatchListIsWonByDraggingNamesOntoTheirFacts()
    {
        Play.ToBoard();
        Play.PlayList(Play.ListOfType("match"));
        Play.SolveMatch();
        string[] questions = globals.GetQuestions(), answers = globals.GetAnswers();
        for (int i = 1; i <= 5; i++)
        {
            string name = Play.Text(Play.Find<dragSlotScript>("MatchSlot_0" + i).GetTile().gameObject);
            string fact = Play.Text(Player.FindActive("MatchAnswer_0" + i));
            Assert.Equal(answers[Array.IndexOf(questions, name)], fact);
        }
        Play.Submit();
        Assert.Equal(1, globals.level_EndState);
    }

    // The five that belong, tapped, win; the submit asks for exactly five.
    [Fact]
    public void SelectListAsksForFiveAndIsWonByTheFiveThatBelong()
    {
        Play.ToBoard();
        Play.PlayList(Play.ListOfType("identify"));
        Play.Select(4, 0);
        Play.Submit();
        Assert.True(Play.Shows("You need to select 5"));
        Play.Answer("popupNotificatoinPrefab");
        Play.Select(5, 1);
        Play.Submit();
        Assert.True(Play.Shows("You can only select 5"));
        Play.Answer("popupNotificatoinPrefab");
        Assert.Equal(4, Play.Find<hudScript>("HUD").GetNumLives());

        Play.Select(5, 0);
        Play.Submit();
        Assert.Equal(1, globals.level_EndState);
        Play.LeaveList();
        Play.Wait(4.5f);
        Assert.Equal(3, saveDataManager.gameData.sp_stars_data.GetStars(globals.levelDetail_currentList));
    }

    // The first wrong answer's tutorial gives a hint; later a wrong
    // answer allows one hint; with none left the hint offers to sell more for the player's credits.
    [Fact]
    public void HintsFollowAWrongAnswerAndAreBoughtWithCredits()
    {
        Play.ToBoard();
        Play.PlayList(Play.ListOfType("identify"));
        Play.Select(4, 1);
        Play.Submit();
        Play.WrongAnswerClip();
        Play.Tap("HintIcon");       // the hint tutorial gives the first hint
        Play.Wait(1.2f);
        Play.Tap("OKButton");
        Play.Wait(2.3f);
        Assert.Equal(10, PlayerData.GetHints());

        Play.Select(3, 2);
        Play.Submit();
        Play.WrongAnswerClip();
        Play.Tap("HintIcon");
        Play.Wait(1.1f);
        Play.Tap("HintIcon");
        Assert.Equal(9, PlayerData.GetHints());

        while (PlayerData.GetHints() > 0)
        {
            PlayerData.UseHint();   // a player who has used the rest
        }
        Play.Select(2, 3);
        Play.Submit();
        Play.WrongAnswerClip();
        Play.Tap("HintIcon");
        Assert.True(Play.Shows("You’re out of hints! Do you want to buy more now?"));
        Play.Answer("popupQuestionPrefab");
        Player.Frame();
        Play.Tap("BuyButton_00");
        Assert.Equal(1, PlayerData.GetHints());
        Assert.Equal(45, PlayerData.GetCredits());
        Assert.True(Play.Shows("You just bought 1 hint!"));

        Play.Answer("popupNotificatoinPrefab");
        Play.Tap("BuyButton_03");   // RETURN TO GAME
        Play.Wait(0.1f);
        Assert.Null(Player.FindActive("BuyButton_00"));
        Assert.Null(Player.FindActive("CreditsText"));
        Assert.Equal(1, PlayerData.GetHints());

        Play.Tap("MenuButton");     // leaving, the hint tapped while the exit clip plays
        Play.Answer("popupQuestionPrefab");
        Play.Tap("HintIcon");
        Play.Until(() => Game.Scene == "Menu_LevelDetail");
        Assert.Equal(1, PlayerData.GetHints());
    }

    // The checks count what is out of place: sort names the moves that fix the order (a tile
    // moved up past two others is one move), match counts the pairs right.
    [Fact]
    public void SortAndMatchChecksCountWhatIsOutOfPlace()
    {
        Play.ToBoard();
        Inventory.Instance.SetItem(1, 1);   // a player who has seen the hint tutorial
        Play.PlayList(Play.ListOfType("sort"));
        Play.DragIntoOrder("SortTile_0", "SortSlot_0", new[] { 0, 2, 4, 3, 1 });
        Play.Submit();
        Assert.True(Play.Shows("3 are in the wrong position... Move 2 items to fix."));
        Play.WrongAnswerClip();
        Play.DragIntoOrder("SortTile_0", "SortSlot_0", new[] { 2, 4, 0, 1, 3 });
        Play.Submit();
        Assert.True(Play.Shows("All 5 are in the wrong position! Move 2 items to fix."));
        Play.WrongAnswerClip();
        Play.QuitList();

        Play.PlayList(Play.ListOfType("match"));
        Play.DragIntoOrder("MatchTile_0", "MatchSlot_0", new[] { 0, 1, 2, 4, 3 });
        Play.Submit();
        Assert.True(Play.Shows("Just 2 are out of order! 3 are correct!"));
    }

    /// <summary>A list with these items (and their data), the rest "NULL".</summary>
    static JsonLevelData List(params string[] items)
    {
        JsonLevelData list = new JsonLevelData();
        for (int i = 1; i <= 20; i++)
        {
            string item = i <= items.Length ? items[i - 1] : "NULL";
            typeof(JsonLevelData).GetField("item" + i).SetValue(list, item);
            typeof(JsonLevelData).GetField("item" + i + "data").SetValue(list, item == "NULL" ? "NULL" : i.ToString());
        }
        return list;
    }

    static string[] Items(int count)
    {
        return Enumerable.Range(1, count).Select(i => "item " + i).ToArray();
    }

    /// <summary>Every index the draw gives over many seeds, checking each draw has no repeats.</summary>
    static int[] Drawn(Func<int[]> draw, int count)
    {
        return Enumerable.Range(0, 300).SelectMany(seed =>
        {
            UnityEngine.Random.InitState(seed);
            int[] picks = draw();
            Assert.Equal(count, picks.Distinct().Count());
            return picks;
        }).Distinct().OrderBy(i => i).ToArray();
    }

    // The level files ship with the program; level n is the 15 lists numbered n + 1, in file order.
    [Fact]
    public void LevelDataReadsTheShippedFilesAndGivesEachLevelItsFifteenLists()
    {
        levelData.LoadLevelData();
        int[] levels = { 6, 1, 1, 1 };
        for (int game = 0; game < levels.Length; game++)
        {
            levelData.SelectGame(game);
            Assert.Equal(levels[game], levelData.GetNumLevels());
            for (int n = 0; n < levels[game]; n++)
            {
                JsonLevelData[] lists = levelData.GetLevels(n);
                Assert.All(lists, list => Assert.Equal(n + 1, list.level));
                Assert.Equal(Enumerable.Range(0, 15).Select(i => levelData.getListNumber(n * 15 + i)), lists);
                Assert.Equal(new[] { "identify", "match", "sort" }, lists.Select(l => l.gametype).Distinct().OrderBy(t => t));
            }
            Assert.All(levelData.GetLevels(levels[game]), Assert.Null);
        }
        Assert.Null(levelData.getRandomLevelWithSubject("Politics"));     // a subject the Christmas pack lacks
    }

    // Sort draws 5 different items from those before the first "NULL", all 20 when none is.
    [Fact]
    public void SortDrawsFromTheItemsBeforeTheFirstNull()
    {
        globals.currentLevelDetail = List(Items(12));
        Assert.Equal(12, globals.GetNumQuestions());
        Assert.Equal(Enumerable.Range(0, 12), Drawn(() => globals.GetSortRandomQuestions(5), 5));

        globals.currentLevelDetail = List(Items(20));
        Assert.Equal(20, globals.GetNumQuestions());
        Assert.Equal(Enumerable.Range(0, 20), Drawn(() => globals.GetSortRandomQuestions(5), 5));
    }

    // Match draws from every item up to the last with data, gaps included; select draws its first
    // five from items 1 to 10 and the rest from items 11 to 20.
    [Fact]
    public void MatchAndSelectDrawFromTheirPools()
    {
        string[] items = Items(8);
        items[5] = "NULL";
        globals.currentLevelDetail = List(items);
        Assert.Equal(Enumerable.Range(0, 8), Drawn(() => globals.GetRandomQuestions(5, false), 5));

        items = Items(17);
        items[6] = items[7] = items[8] = items[9] = "NULL";
        globals.currentLevelDetail = List(items);
        Assert.Equal(Enumerable.Range(0, 6), Drawn(() => globals.GetRandomQuestions(10, true).Take(5).ToArray(), 5));
        Assert.Equal(Enumerable.Range(10, 7), Drawn(() => globals.GetRandomQuestions(10, true).Skip(5).ToArray(), 5));
    }

    // A versus random order is a shuffle of 0 to n-1.
    [Fact]
    public void VersusRandomOrderIsAShuffle()
    {
        Assert.Equal(Enumerable.Range(0, 15), Drawn(() => globals.GetMPRandomOrder(15), 15));
    }

    // A list lost to four wrong answers is locked for 8 hours by the local clock, or until the
    // player pays 5 credits.
    [Fact]
    public void LostListIsLockedForEightHoursOrFiveCredits()
    {
        string data = Game.NewDataFolder();
        Play.ToMap(0, data);
        Play.MapTap(0);
        Play.MapTap(0);
        Play.EnterBoard();
        Inventory.Instance.SetItem(1, 1);   // a player who has seen the hint tutorial
        int[] lists = Enumerable.Range(0, 15).Where(l => Play.Tile(l).GetLevelData().gametype == "identify").ToArray();
        Play.PlayList(lists[0]);
        for (int wrong = 0; wrong < 4; wrong++)
        {
            Play.Select(wrong % 2, 5 - wrong % 2);
            Play.Submit();
            Assert.True(Play.Shows(wrong % 2 == 0 ? "All wrong! Oh no!" : "4 are wrong!"));
            Play.WrongAnswerClip();
        }
        Assert.Equal(0, Play.Find<hudScript>("HUD").GetNumLives());
        Play.Wait(3.5f);            // the game-over ceremony, with no video to offer
        Play.LeaveList();
        Play.Wait(4.5f);
        Assert.Equal(levelDetail_TileScript.TILE_STATE_LOST, Play.Tile(lists[0]).GetState());
        Play.Tap("OKButton");       // the fail tutorial
        Play.Wait(1.2f);
        Assert.InRange(saveDataManager.gameData.GetTileUnlockTime(0, lists[0]), globals.LIST_UNLOCK_TIME - 60, globals.LIST_UNLOCK_TIME);

        Play.Tap(Play.TileName(lists[0]));
        Assert.True(Play.Shows("Do you want to unlock this now for 5 credits?\n\nYou have 50 Credits remaining", true));
        Play.Answer("popupQuestionPrefab");
        Assert.Equal(45, PlayerData.GetCredits());
        Assert.Equal(levelDetail_TileScript.TILE_STATE_UNLOCKED, Play.Tile(lists[0]).GetState());

        Play.PlayList(lists[1]);
        Play.QuitList();
        Assert.Equal(levelDetail_TileScript.TILE_STATE_LOST, Play.Tile(lists[1]).GetState());
        string key = "SD_timestamps_SD_level_data_0";
        int[] stamps = PlayerPrefsX.GetIntArray(key);
        stamps[lists[1]] -= globals.LIST_UNLOCK_TIME + 1;      // 8 hours on
        PlayerPrefsX.SetIntArray(key, stamps);
        Play.ToMap(0, data);
        Play.MapTap(0);
        Play.EnterBoard();
        Assert.Equal(levelDetail_TileScript.TILE_STATE_UNLOCKED, Play.Tile(lists[1]).GetState());
    }

    // Unlocks cost what the player has: two levels take a new player's 50 credits, then a third
    // level and a failed list are refused with the way to the store.
    [Fact]
    public void CreditGatesRefuseWhatThePlayerCannotPay()
    {
        Play.ToMap();
        int[] states = saveDataManager.gameData.LevelMapData.LevelMap_LevelStates;
        Play.MapTap(0);
        for (int level = 1; level <= 3; level++)
        {
            Play.MapTap(level);
            Play.Answer("popupQuestionPrefab");
        }
        Assert.Equal(0, PlayerData.GetCredits());
        Assert.Equal(new[] { 2, 2, 2, 0 }, states.Take(4));
        Assert.True(Play.Shows("You don't have enough credits! Buy more?"));
        Play.Answer("popupQuestionPrefab", false);

        Play.MapTap(0);
        Play.EnterBoard();
        int list = Play.ListOfType("sort");
        Play.PlayList(list);
        Play.QuitList();
        Play.Tap("OKButton");       // the fail tutorial
        Play.Wait(1.2f);
        Play.Tap(Play.TileName(list));
        Play.Answer("popupQuestionPrefab");
        Assert.Equal(levelDetail_TileScript.TILE_STATE_LOST, Play.Tile(list).GetState());
        Assert.True(Play.Shows("You do not have enough credits to unlock this list. Do you want to go to the Store page?"));
        Play.Answer("popupQuestionPrefab");
        Play.Until(() => Game.Scene == "Menu_Store");
    }

    // The level's goal of won lists unlocks the next level on the map; winning all 15 completes
    // the level, for 5 credits.
    [Fact]
    public void LevelGoalUnlocksTheNextLevelAndAllFifteenCompleteIt()
    {
        Play.ToMap();
        Play.MapTap(0);
        Play.MapTap(0);
        Play.EnterBoard();
        Inventory.Instance.SetItem(1, 1);   // a player who has seen the hint tutorial
        int[] selects = Enumerable.Range(0, 15).Where(l => Play.Tile(l).GetLevelData().gametype == "identify").ToArray();
        int[] others = Enumerable.Range(0, 15).Except(selects).ToArray();
        for (int won = 0; won < 2; won++)
        {
            foreach (int l in won == 0 ? others.Take(9) : others.Skip(9).Concat(selects.Skip(2)))
            {
                saveDataManager.gameData.sp_level_data.SetLevelState(l, 1);     // a player who has won these
            }
            Play.PlayList(selects[won]);
            Play.Select(5, 0);
            Play.Submit();
            Play.LeaveList();
            Play.Wait(4.5f);
            Assert.True(Play.Shows(won == 0 ? "Next Level Unlocked!" : "You've completed the level!"));
            Play.Answer("popupNotificatoinPrefab");
            Play.Until(() => Game.Scene == "Menu_MapScreen");
            if (won == 0)
            {
                Assert.Equal(MapScreen_LevelButtonScript.LEVEL_BUTTON_STATE_LOCKED_AVAILABLE, saveDataManager.gameData.LevelMapData.LevelMap_LevelStates[1]);
                Assert.True(Play.Shows("TAP NOW TO UNLOCK"));
                Play.Answer("popupNotificatoinPrefab");     // the first stars' notice
                Play.MapTap(0);
                Play.EnterBoard();
            }
        }
        Assert.True(Play.Shows("You just earned 5 credits for completing this level!"));
        Assert.Equal(55, PlayerData.GetCredits());
        Assert.Equal(MapScreen_LevelButtonScript.LEVEL_BUTTON_STATE_COMPLETED, saveDataManager.gameData.LevelMapData.LevelMap_LevelStates[0]);

        Play.Answer("popupNotificatoinPrefab");
        Play.MapTap(0);
        Play.EnterBoard();
        Play.Tap(Play.TileName(selects[0]));
        Play.Tap(Play.TileName(selects[0]));
        Play.Answer("popupQuestionPrefab");         // play again for fun
        Play.Until(() => Game.Scene == "Select_Game");
        Play.Wait(1.1f);
        Play.Select(5, 0);
        Play.Submit();
        Play.LeaveList();
        Assert.True(Play.Shows("Completist!"));      // the achievement for a completed level
        Play.Tap("EXIT");
        Assert.False(Play.Find<LevelDetail_PanelScript>("Tile_Panel").IsAnimating());
        Play.Tap("QuitButton");
        Play.Until(() => Game.Scene == "Menu_MapScreen");
    }
}
