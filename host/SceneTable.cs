/*
 * Register subscribes once to Player.SceneLoaded and declares, for each scene name, its root
 * objects and the scripts to put on them. When a scene loads, the handler looks the name up in
 * s_inspector and runs that scene's entry, if it has one. The entry uses the helpers below to
 * reach the scene's scripts, mostly on the root named Canvas, and sets the fields and button lists
 * they read. An entry finds objects by the same names Register gives, without null checks, so a
 * name changed in one place must change in the other.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Trivialist;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.Purchasing;
using UnityEngine.StandIn;
using UnityEngine.UI;

namespace Trivialist.Host
{
    /// <summary>
    /// What each scene the game loads holds at its start: the root objects and the game's scripts on
    /// them, under the names the scripts look each other up by. Everything else a scene would hold
    /// comes from the engine stand-in's placeholder rules, but for the few values a scene's scripts
    /// need from the Inspector to start, filled when the scene has loaded, before Start.
    /// </summary>
    public static class SceneTable
    {
        /// <summary>
        /// Keyed by the scene name SceneLoaded passes; an entry runs on every load of its scene, so
        /// what it creates or adds is made again each time.
        /// </summary>
        private static readonly Dictionary<string, Action> s_inspector = new Dictionary<string, Action>
        {
            { "Startup", () =>
                {
                    // The rate-app popup: its five stars, and a line for each rating.
                    Popup_RateAppScript rate = Root("popupManager").GetComponent<popupManager>().popupRateApp.GetComponent<Popup_RateAppScript>();
                    // Star_01 to Star_05 under the popup, in rating order, so m_Stars[0] is the
                    // first star.
                    rate.m_Stars = new[] { 1, 2, 3, 4, 5 }.Select(i => rate.transform.Find("Star_0" + i).GetComponent<rateStarScript>()).ToArray();
                    // Parallel to m_Stars: ratingText[i] labels a rating of i + 1 stars.
                    rate.ratingText = new[] { "1 STAR", "2 STARS", "3 STARS", "4 STARS", "5 STARS" };
                    // The buy-hints popup's buttons and credits line, its own parts, gone with it.
                    Transform buyHints = Root("popupManager").GetComponent<popupManager>().popupBuyHintsPrefab.transform;
                    foreach (string part in new[] { "BuyButton_00", "BuyButton_01", "BuyButton_02", "BuyButton_03", "CreditsText" })
                    {
                        buyHints.Find(part);
                    }
                }
            },
            { "Menu_SP_MP_Select", () =>
                {
                    // The menu script sits on the Canvas root that Register gives this scene.
                    MainMenu_Script menu = Canvas<MainMenu_Script>();
                    // Array order is button order; SINGLE PLAYER and STORE carry only a scene to
                    // load, while VERSUS and OPTIONS carry only a click listener.
                    menu.buttonSettings = new[]
                    {
                        Button("SINGLE PLAYER", "Menu_TrivSelect"),
                        Button("VERSUS", null, menu.MultiplayerClicked),
                        Button("STORE", "Menu_Store"),
                        Button("OPTIONS", null, menu.OptionsClicked),
                    };
                    // The front-end music source sits under the kept music player.
                    GameObject.Find("FrontendMusic").transform.SetParent(MusicPlayer.Instance.transform);
                }
            },
            { "Menu_MultiplayerOnline", () =>
                {
                    // A match's tile: a copy of this prefab in the canvas's scroll snap; taps reach it through its panel.
                    GameObject tile = Canvas<Canvas>().transform.Find("Vertical Scroll Snap")
                        .GetComponent<Menu_MultiplayerScreenScrollScript>().mpButtonPrefab;
                    // The fields are set on the prefab before any copy is made; Unity remaps
                    // references within a copied hierarchy, so each copy points at its own
                    // children.
                    multiplayerGameButtonScript match = tile.GetComponent<multiplayerGameButtonScript>();
                    match.panel = Part(tile, "Panel");
                    // Two tokens per player; playerNames pairs Player1_Name and Player2_Name in
                    // the same player order.
                    match.player1Tokens = new[] { Part(tile, "Player1_Token_1"), Part(tile, "Player1_Token_2") };
                    match.player2Tokens = new[] { Part(tile, "Player2_Token_1"), Part(tile, "Player2_Token_2") };
                    match.playerNames = new[] { Part(tile, "Player1_Name").GetComponent<Text>(), Part(tile, "Player2_Name").GetComponent<Text>() };
                    // The versus popups (kept on the popup manager) hold their scripts; the drawn match's is a match result.
                    popupManager.Instance.popupSearchingGame.GetComponent<popupSearchingGame>();
                    popupManager.Instance.popupMatchFound.GetComponent<popupMatchFound>();
                    popupManager.Instance.popupDrawMPGame.GetComponent<popupMPMatchResult>();
                }
            },
            { "Menu_MultiplayerResults_2", () =>
                {
                    // Each player's score panel (four lives) and profile (two round tokens); the second player's on the right.
                    Menu_MultiplayerResults results = Canvas<Menu_MultiplayerResults>();
                    // Only the second player's panel and profile get index 1; the first player's
                    // keep their default.
                    results.player2Panel.playerIndex = 1;
                    results.player2Profile.playerIndex = 1;
                    foreach (Menu_PlayerScore panel in new[] { results.player1Panel, results.player2Panel })
                    {
                        // Life_1 to Life_4 in order, each looked up under that panel's own object.
                        panel.lives = new[] { Part(panel.gameObject, "Life_1"), Part(panel.gameObject, "Life_2"), Part(panel.gameObject, "Life_3"), Part(panel.gameObject, "Life_4") };
                    }
                    foreach (Menu_PlayerProfile profile in new[] { results.player1Profile, results.player2Profile })
                    {
                        profile.counters = new[] { Part(profile.gameObject, "Counter_1"), Part(profile.gameObject, "Counter_2") };
                    }
                }
            },
            { "Menu_Store", () =>
                {
                    Menu_Store store = Canvas<Menu_Store>();
                    // The starter pack popup is a root of its own here, found by name among the
                    // roots.
                    starterPackPopup pack = Root("m_starterpackPopup").GetComponent<starterPackPopup>();
                    // The store's exit returns to the menu whose STORE button opens it.
                    store.exitScene = "Menu_SP_MP_Select";
                    // STARTER PACK gets two listeners, which UnityEvent runs in the order given:
                    // the store's handler first, then the popup's ShowStarterpack.
                    store.buttonSettings = new[]
                    {
                        Button("BUY CREDITS", null, store.BuyCreditsClicked),
                        Button("FREE CREDITS", "Menu_CreditOptions"),
                        Button("BUY HINTS", "Menu_HintsShop"),
                        Button("STARTER PACK", null, store.StarterPackClicked, pack.ShowStarterpack),
                    };
                    // Wires the BuyStarterPack root that Register creates for this scene: clicks
                    // go to BuyStarterpack, a consumed purchase to BuyCredits, and a failure to
                    // PurchaseFailed.
                    IAPButtonExtension buy = IAP("BuyStarterPack", "com.dorsalia.trivialist.starterpack", pack.BuyStarterpack, pack.BuyCredits, pack.PurchaseFailed);
                    // Moved under the popup only after it is wired, so it sits inside the popup's
                    // hierarchy.
                    buy.transform.SetParent(pack.transform);
                }
            },
            { "Menu_CreditsShop", () =>
                {
                    Menu_CreditShopScript shop = Canvas<Menu_CreditShopScript>();
                    shop.exitScene = "Menu_Store";
                    // Four buttons with no scene and no listener; their purchase handling comes
                    // from the IAP buttons wired below.
                    shop.buttonSettings = new[] { Button("100 CREDITS - "), Button("250 CREDITS - "), Button("600 CREDITS - "), Button("1500 CREDITS - ") };
                    // Button i gets the name of inAppPurchaseIDs[i], so MenuButton_00 gets the
                    // first entry; that table needs at least four entries, matching the four roots
                    // Register creates.
                    for (int i = 0; i < shop.buttonSettings.Length; ++i)
                    {
                        IAP("MenuButton_0" + i, GameVariables.Instance().inAppPurchaseIDs[i].name, shop.PurchaseButtonClicked, shop.BuyCredits, shop.PurchaseFailed);
                    }
                }
            },
            { "Menu_CreditOptions", () =>
                {
                    Menu_CreditOptionsScript credits = Canvas<Menu_CreditOptionsScript>();
                    credits.exitScene = "Menu_Store";
                    credits.buttonSettings = new[] { Button("EARN CREDITS", null, credits.EarnCredits), Button("WATCH VIDEO", null, credits.WatchVideo) };
                }
            },
            { "Menu_HintsShop", () =>
                {
                    Menu_HintsShopScript hints = Canvas<Menu_HintsShopScript>();
                    hints.exitScene = "Menu_Store";
                    // Three packs for 5, 24 and 45 credits, in the same order as the labels below.
                    hints.hintPacks = new[] { new HintPack { numHints = 1, creditCost = 5 }, new HintPack { numHints = 5, creditCost = 24 }, new HintPack { numHints = 10, creditCost = 45 } };
                    // Each lambda passes a fixed index, so the third button calls BuyHintPack(2),
                    // the pack of 10 hints for 45 credits.
                    hints.buttonSettings = new[]
                    {
                        Button("1 HINT - 5 CREDITS", null, () => hints.BuyHintPack(0)),
                        Button("5 HINTS - 24 CREDITS", null, () => hints.BuyHintPack(1)),
                        Button("10 HINTS - 45 CREDITS", null, () => hints.BuyHintPack(2)),
                    };
                }
            },
            { "Menu_Options", () =>
                {
                    Menu_OptionsScript options = Canvas<Menu_OptionsScript>();
                    options.exitScene = "Menu_SP_MP_Select";
                    options.buttonSettings = new[]
                    {
                        Button("AUDIO", null, options.AudioSwitch),
                        Button("PROFILE", null, options.ProfileClicked),
                        Button("RESET GAME", null, options.ResetGame),
                        Button("DELETE VERSUS GAMES", null, options.DeleteMPGames),
                        Button("SUPPORT", null, options.Support),
                        Button("TERMS OF SERVICE", null, options.TOS),
                    };
                }
            },
            { "Menu_TrivSelect", () =>
                {
                    Menu_TrivSelectScript menu = Canvas<Menu_TrivSelectScript>();
                    string[] names = { "TRIVIALIST!", "TRIVIALIST! 2", "SHOWBIZ", "CHRISTMAS" };
                    string[] gameIDs = { "TRIVIALIST", "TRIVIALIST2", "TRIVIALISTSHOWBIZ", "TRIVIALISTXMAS" };
                    // Both arrays are sized from names, so a new game must be added to names and
                    // gameIDs together.
                    menu.buttonSettings = new ButtonSettings[names.Length];
                    menu.m_trivGameButtons = new TrivGameButton[names.Length];
                    for (int i = 0; i < names.Length; i++)
                    {
                        // The copy gives each lambda its own index; capturing i directly would
                        // share the one loop variable, and every button would call SelectTriv(4).
                        int game = i;
                        menu.buttonSettings[i] = Button(names[i], null, () => menu.SelectTriv(game));
                        // MenuButton_00 to _03 must be active for GameObject.Find to return them;
                        // each gets the game ID at its index, so MenuButton_02 gets
                        // TRIVIALISTSHOWBIZ.
                        menu.m_trivGameButtons[i] = GameObject.Find("MenuButton_0" + i).GetComponent<TrivGameButton>();
                        menu.m_trivGameButtons[i].m_gameID = gameIDs[i];
                    }
                    menu.exitScene = "Menu_SP_MP_Select";
                }
            },
            { "Menu_MapScreen", () =>
                {
                    // The level tiles find the map through the canvas they sit under, in the scroll snap.
                    Transform scroll = Canvas<Canvas>().transform.Find("Vertical Scroll Snap");
                    // UI_Overlay is a separate root here, registered with
                    // Menu_MapScreenUIOverlayScript; it is handed the scroll snap object found
                    // under Canvas.
                    Player.FindActive("UI_Overlay").GetComponent<Menu_MapScreenUIOverlayScript>().scrollView = scroll.gameObject;
                }
            },
            { "Menu_LevelDetail", () =>
                {
                    // The stars ceremony's OK button shows only once its ceremony has played.
                    Canvas<levelDetailScript>().starsCeremony.OKButton.gameObject.SetActive(false);
                    Canvas<Canvas>().transform.Find("QuitButton").GetComponent<menuLevelDetail_QuitScript>();
                    Ceremonies();
                    // The tiles find the screen through the canvas they sit under; each shows up to 3 stars.
                    Transform panel = Canvas<Canvas>().transform.Find("Tile_Panel");
                    // Tiles are named by row, then column, across 5 rows and 3 columns: row 2,
                    // column 1 is LevelDetail_Tile_21, giving 15 tiles in all.
                    for (int row = 0; row < 5; row++)
                    {
                        for (int col = 0; col < 3; col++)
                        {
                            Transform tile = panel.Find("LevelDetail_Tile_" + row + col);
                            // stars[k] is the child Star_k, so a tile's stars run from Star_0.
                            tile.GetComponent<levelDetail_TileScript>().stars = new[]
                            {
                                tile.Find("Star_0").gameObject, tile.Find("Star_1").gameObject, tile.Find("Star_2").gameObject,
                            };
                        }
                    }
                }
            },
            { "Sort_Game", () => GameScene("SortTile_0", "SortSlot_0") },
            { "Match_Game", () => GameScene("MatchTile_0", "MatchSlot_0") },
            { "Select_Game", () => GameScene(null, null) },
        };

        // A game scene: its timer and exit button on screen, its tutorial popup's buttons, and its
        // five drag tiles resting on their slots, top down.
        private static void GameScene(string tile, string slot)
        {
            Ceremonies();   // first, so its popup's buttons are found before the HUD's of the same name
            // The timer object is turned active while the scene loads, before its scripts' Start.
            Canvas<gameMainScript>().GameTimer.SetActive(true);
            GameObject.Find("HUD").transform.Find("MenuButton").GetComponent<HUD_MenuButtonScript>();
            // The null test sits in the loop condition, so Select_Game, given null names, places
            // no tiles.
            for (int i = 1; tile != null && i <= 5; i++)
            {
                // Slot and tile i both go to y = 600 - 100 * i: 500 for the first and 100 for the
                // fifth, so index 1 is at the top.
                Vector3 at = new Vector3(0f, 600f - 100f * i);
                // The prefixes end in 0, so the names run SortSlot_01 to SortSlot_05.
                GameObject.Find(slot + i).transform.position = at;
                Transform dragTile = GameObject.Find(tile + i).transform;
                // Each tile starts on the slot with its own index.
                dragTile.position = at;
                dragTile.GetChild(0).GetChild(0);   // its highlight comes first in its panel, before its text
            }
        }

        // The tutorial and achievement popups the ceremony manager shows close from plain buttons
        // (no click animation).
        private static void Ceremonies()
        {
            // CeremonyManager must be active in the loaded scene for GameObject.Find to return it.
            ceremonyManager_Script ceremonies = GameObject.Find("CeremonyManager").GetComponent<ceremonyManager_Script>();
            // OKButton goes under TextBox/OKButtonOutline, HintIcon directly under the tutorial
            // popup, and EXIT under the achievement popup's ROOT/TILE.
            PlainButton(ceremonies.Popup_Tutorial.transform.Find("TextBox/OKButtonOutline"), "OKButton");
            PlainButton(ceremonies.Popup_Tutorial.transform, "HintIcon");
            PlainButton(ceremonies.Ceremony_Achievement.transform.Find("ROOT/TILE"), "EXIT");
        }

        private static void PlainButton(Transform parent, string name)
        {
            // A new object on every call, so each scene load adds a fresh button.
            GameObject button = new GameObject(name);
            // With worldPositionStays false, the new object keeps its identity local transform
            // under the parent.
            button.transform.SetParent(parent, false);
            button.AddComponent<EventTrigger>();
            button.AddComponent<MainMenu_ButtonScript>();
        }

        /// <summary>A child of a scene or prefab object (copied with it).</summary>
        private static GameObject Part(GameObject parent, string name)
        {
            // Transform.Find takes a path relative to the parent, so "A/B" reaches a grandchild.
            return parent.transform.Find(name).gameObject;
        }

        private static T Canvas<T>()
        {
            // T can be Canvas itself when a caller only needs the root's transform.
            return Player.FindActive("Canvas").GetComponent<T>();
        }

        private static GameObject Root(string name)
        {
            // Matches a root by exact name and returns null when no root has that name.
            return Array.Find(Player.Roots, root => root.name == name);
        }

        private static ButtonSettings Button(string name, string scene = null, params UnityAction[] clicks)
        {
            // Each ButtonSettings gets its own UnityEvent, so listeners are never shared between
            // buttons; LoadScene stays null when no scene is given.
            ButtonSettings settings = new ButtonSettings { name = name, LoadScene = scene, OnClick = new UnityEvent() };
            // The params array can be empty: Button("100 CREDITS - ") ends up with no listeners.
            foreach (UnityAction click in clicks)
            {
                settings.OnClick.AddListener(click);
            }
            return settings;
        }

        /// <summary>The scene's IAP button of that name, selling the product, with its events wired.</summary>
        private static IAPButtonExtension IAP(string name, string product, UnityAction clicked, UnityAction<Product, int> consumed, UnityAction<Product, PurchaseFailureReason> failed)
        {
            // The button is a root of that name, created for the scene in Register.
            IAPButtonExtension button = Root(name).GetComponent<IAPButtonExtension>();
            button.productId = product;
            button.onButtonClicked.AddListener(clicked);
            button.onPurchaseConsumed.AddListener(consumed);
            button.onPurchaseFailed.AddListener(failed);
            return button;
        }

        /// <summary>
        /// Set by the first Register; it keeps the SceneLoaded handler and the scene registrations
        /// from being added twice.
        /// </summary>
        private static bool s_registered;

        public static void Register()
        {
            if (s_registered)
            {
                return;
            }
            s_registered = true;

            // Only the scene name is checked: a scene missing from s_inspector loads with nothing
            // filled.
            Player.SceneLoaded += (scene) =>
            {
                Action fill;
                if (s_inspector.TryGetValue(scene, out fill))
                {
                    fill();
                }
            };

            // Each call names a scene, a root object and the script types for it; a scene can have
            // several roots and a root several types, as Startup's root gets two.
            Player.RegisterScene("Splash_Logo_Screen", "Canvas", typeof(Menu_SplashScreen));

            Player.RegisterScene("Startup", "GlobalDirector", typeof(TrivialistGlobalDirector));
            Player.RegisterScene("Startup", "Startup", typeof(TrivialistStartupLocalDirector), typeof(startupScript));
            Player.RegisterScene("Startup", "Singletons", typeof(SingletonScript));
            Player.RegisterScene("Startup", "popupManager", typeof(popupManager));

            Player.RegisterScene("Menu_DailyReward", "Canvas", typeof(Menu_DailyRewardScript));
            Player.RegisterScene("Menu_SP_MP_Select", "Canvas", typeof(MainMenu_Script));
            Player.RegisterScene("Menu_SP_MP_Select", "MusicPlayer", typeof(MusicPlayer));
            Player.RegisterScene("Menu_TrivSelect", "Canvas", typeof(Menu_TrivSelectScript));
            Player.RegisterScene("Menu_MapScreen", "Canvas", typeof(Menu_MapScreenScript));
            Player.RegisterScene("Menu_MapScreen", "UI_Overlay", typeof(Menu_MapScreenUIOverlayScript));
            Player.RegisterScene("Menu_LevelDetail", "Canvas", typeof(levelDetailScript));
            Player.RegisterScene("Menu_LevelDetail", "StarsCeremony", typeof(levelDetail_StarsCeremony));
            Player.RegisterScene("Menu_TutorialPopUp", "Canvas", typeof(Menu_Tutorial));
            Player.RegisterScene("Sort_Game", "Canvas", typeof(main_SortScript));
            Player.RegisterScene("Match_Game", "Canvas", typeof(main_MatchScript));
            Player.RegisterScene("Select_Game", "Canvas", typeof(main_SelectScript));
            Player.RegisterScene("Menu_MultiplayerOnline", "Canvas", typeof(Menu_MultiplayerScript));
            Player.RegisterScene("Menu_MultiplayerFriends", "Canvas", typeof(Menu_MultiplayerFriendsScript));
            Player.RegisterScene("Menu_MultiplayerResults_2", "Canvas", typeof(Menu_MultiplayerResults));
            Player.RegisterScene("Menu_Store", "Canvas", typeof(Menu_Store));
            Player.RegisterScene("Menu_Store", "BuyStarterPack", typeof(IAPButtonExtension));
            Player.RegisterScene("Menu_CreditsShop", "Canvas", typeof(Menu_CreditShopScript));
            // Four IAP roots, MenuButton_00 to MenuButton_03, one for each credit pack the
            // Menu_CreditsShop entry wires.
            for (int i = 0; i < 4; ++i)
            {
                Player.RegisterScene("Menu_CreditsShop", "MenuButton_0" + i, typeof(IAPButtonExtension));
            }
            Player.RegisterScene("Menu_CreditOptions", "Canvas", typeof(Menu_CreditOptionsScript));
            Player.RegisterScene("Menu_HintsShop", "Canvas", typeof(Menu_HintsShopScript));
            Player.RegisterScene("Menu_Options", "Canvas", typeof(Menu_OptionsScript));
            Player.RegisterScene("Menu_ProfileSetup", "Canvas", typeof(Menu_ProfileScript));
            Player.RegisterScene("Menu_DisplayName", "Canvas", typeof(Menu_DisplayNameScript));
            Player.RegisterScene("Menu_LoginSettings", "Canvas", typeof(Menu_LoginSettingsScript));
            Player.RegisterScene("Menu_UsernamePassword", "Canvas", typeof(Menu_UsernamePasswordScript));
            Player.RegisterScene("Menu_Multiplayer", "Canvas", typeof(Menu_MultiplayerSetupScript));
            Player.RegisterScene("Menu_JoinRandomGame", "Canvas", typeof(script_menu_JoinRandomGame));
        }
    }
}
