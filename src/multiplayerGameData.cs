/*
 * Holds the state of one two-player, three-round online game and keeps it in PlayerPrefs under a
 * numbered key, as a 30-int array plus a room-name string and a five-string player array. Player
 * actions such as Win, Lose, accept, decline, delete and forfeit change the fields, set m_dirty or
 * m_saveOnline, and save at once. Update is polled and turns pending state into at most one server
 * request at a time: room creation first, then the lowest unsent round result, then delete,
 * forfeit or decline. The busy flag blocks new requests until a success or error callback clears
 * it, and success callbacks clear the pending state and save again. SetRoom pulls room data back
 * in, and the game seed taken from the room id picks each round's level.
 */
using UnityEngine;
using System;
using Facebook.Unity;
using Trivialist;
using PlayFab;
using PlayFab.ClientModels;
using PlayFab.Internal;
using UnityEngine.SceneManagement;
using FrameworkOverlay;
using PlayFab.Json;
using Firebase.Analytics;


using SystemInfo = UnityEngine.SystemInfo;

public class multiplayerGameData
{
    public int m_iSlot;
    /// <summary>
    /// Game owner id copied from the room; GetFullPhotonRoomID puts it in front of the room id.
    /// </summary>
    public string m_ownerPlayfabId;

    /// <summary>
    /// The two-element player arrays are indexed by seat: 0 is the creating player and 1 the
    /// opponent, and MyPlayer picks which seat is local.
    /// </summary>
    public string[] m_sPlayerNames;
    public string[] m_sPlayerPlayfabIds;
    public string[] m_FacebookIDs;
    public int[] m_iPlayerPics;
    /// <summary>
    /// Three entries, one per round, holding the local player's bonuses for that round and whether
    /// they were sent; HasResultsToPost treats m_iSentToServer == 0 as waiting to be sent.
    /// </summary>
    public mpResultsData[] m_ResultsData; // All results for game
    /// <summary>
    /// Set by Update before playerWon is called and read by UploadResultsCallback to mark that
    /// round sent, then reset to -1.
    /// </summary>
    private int m_iCurrentResultsIndex; // Index of results we are saving
    /// <summary>
    /// Range 0 to 2; it indexes m_ResultsData, m_iRoundsWon and the room's per-round result arrays.
    /// </summary>
    public int m_iRoundNumber;          // Current round
    /// <summary>
    /// Per-seat bonuses for the current round; -1 means that seat has not played it, as tested by
    /// RoundFinished, ThisPlayerFinished and CanPlayTurn.
    /// </summary>
    public int[] m_iTimeBonus;
    public int[] m_iLivesBonus;
    public int[] m_iPlayerColours;      // Player colours for online games
    public int m_iSetup;
    public int m_iRandSeed;
    public int[] m_iLightBulbs;
    /// <summary>
    /// Filled from the room in SetupFromRoomData; GetRoundsWon and GetGameWinner compare entries
    /// against seat numbers 0 and 1.
    /// </summary>
    public int[] m_iRoundsWon; // 2 won for each player, -1 not played

    public int m_iSeenResults; // Have we seen the current opponents results

    /// <summary>
    /// 1 from StartListGame until Win or Lose; if it is still 1 when Load runs, the round is
    /// recorded as a loss.
    /// </summary>
    public int m_iListStarted;

    /// <summary>
    /// Null until SetRoom; when set, its result data keys replace the locally built keys in Update.
    /// </summary>
    public photonRoom m_Room;

    /// <summary>
    /// PlayerPrefs key of this game; Load sets it, and Save picks a free one if it is still null.
    /// </summary>
    private string m_DataKey;
    /// <summary>
    /// Holds only the part after the owner prefix and '-', so GetFullPhotonRoomID can rebuild the
    /// full id.
    /// </summary>
    private string m_photonRoomId;
    /// <summary>
    /// 1 means local changes the server has not confirmed; SetRoom only replaces round data from
    /// the room while it is 0.
    /// </summary>
    private int m_dirty;
    private int m_saveOnline; // If I want to save game online (delete/accept/concede)
    private int m_failState;
    /// <summary>
    /// Codes kept in m_saveOnline and saved at index 11; IsDeleting and UploadCompleteCallback
    /// treat 3, 4 and 5 as ending the game.
    /// </summary>
    private int SAVE_ONLINE_STATE_RECORD_WIN = 1;
    private int SAVE_ONLINE_STATE_RECORD_LOSS = 2;
    private int SAVE_ONLINE_STATE_DELETE = 3;
    private int SAVE_ONLINE_STATE_FORFEIT = 4;
    private int SAVE_ONLINE_STATE_DECLINE = 5;
    /// <summary>
    /// Saved at index 0; Load ignores saved data with a version below 3 and flags the slot as old.
    /// </summary>
    private int m_Version;
    /// <summary>
    /// 1 means a random room is still to be created, 2 a friend challenge room, 0 nothing; the
    /// creation callbacks set it back to 0.
    /// </summary>
    private int m_createRoom;
    /// <summary>
    /// Seeds level choice for every round; it is set at creation or parsed from the room id.
    /// </summary>
    private int m_GameSeed;

    public bool m_bForfeited; // did I forfeit game - instant loss
    public bool m_bFriendChallenge; // Is this a friend challenge
    public bool m_bOpponentForfeited; // did my opponent forfeit game - instant win
    public int m_iChallengeAccepted;  // -1 pending. 0 declined. 1 accepted

    public int m_timeStamp;

    /// <summary>
    /// Scratch buffer shared by Save and Load; its index layout is the saved format.
    /// </summary>
    private int[] dataArray;

    /// <summary>
    /// True while a request started by Update has no success or error callback yet.
    /// </summary>
    private bool busy = false;
    private int SAVE_ONLINE_STATE_NONE = 0;

    private bool containsData = false;
    /// <summary>
    /// One-shot flag that HasDataUpdated reads and clears.
    /// </summary>
    private bool dataUpdated = false;
    /// <summary>
    /// Set when a friend challenge created by someone else arrives through SetRoom; consumed by
    /// HasNewFriendChallenge.
    /// </summary>
    private bool newFriendChallenge = false;

    /// <summary>
    /// Saved as the fifth string of the player array and read back with long.Parse, so it must stay
    /// a number.
    /// </summary>
    private long m_refreshRoomTimestamp;

    /// <summary>
    /// Set by Delete; IsPlayable then returns false and ShouldDelete reports it.
    /// </summary>
    private bool deleteGame = false;

    /// <summary>
    /// Set by Load when the saved keys are missing or the version is below 3.
    /// </summary>
    private bool oldVersion = false;

    public multiplayerGameData ()
    {

    }

    public void SetSlot (int iGameSlot)
    {
        m_iSlot = iGameSlot;
    }

    /// <summary>
    /// With m_dirty at 0 there are no unsent local changes, so the full round state is taken from
    /// the room; otherwise only names, ids, room id and timestamp are copied so pending local
    /// results are not overwritten.
    /// </summary>
    public void SetRoom (photonRoom room, bool saveNew)
    {
        m_Room = room;
        containsData = true;

        // If data is new (dirty) set it up, else just set player details
        if (m_dirty == 0) {
            SetupFromRoomData ();
            Save ();
        } else {
            SetupFromRoomDataPlayerDetails ();
        }

        if (saveNew) {
            // A new friend challenge counts only when the local player is not the owner, that is,
            // when it was received rather than sent.
            if (m_bFriendChallenge && playfabManager.Instance.PlayFabId != m_ownerPlayfabId) {
                newFriendChallenge = true;
                dataUpdated = false;
            }

            // A newly saved room matches the server, so it is marked clean before the second save.
            m_dirty = 0;
            Save ();
        }
    }

    /// <summary>
    /// Creates every array that Load and Save index into, so it has to run before Load on a new
    /// instance.
    /// </summary>
    public void Reset ()
    {
        m_photonRoomId = string.Empty;

        m_ResultsData = new mpResultsData[3];
        for (int i = 0; i < 3; i++) {
            m_ResultsData [i] = new mpResultsData ();
            m_ResultsData [i].Init ();
        }
        m_sPlayerNames = new string[2];
        m_sPlayerPlayfabIds = new string[2];
        m_iPlayerPics = new int[2];
        m_FacebookIDs = new string[2];
        // Placeholder names until real ones come from PlayFab, the room or storage.
        m_sPlayerNames [0] = "Player 1";
        m_sPlayerNames [1] = "Player 2";
        // -1 means no picture chosen.
        m_iPlayerPics [0] = -1;
        m_iPlayerPics [1] = -1;


        m_iSeenResults = 0;

        m_iSetup = 0;

        m_iListStarted = 0;

        m_timeStamp = helper.GetCurrentTimestamp ();

        m_iPlayerColours = new int[2];
        m_iPlayerColours [0] = 0;
        m_iPlayerColours [1] = 1;


        m_iTimeBonus = new int[2];
        m_iLivesBonus = new int[2];
        // -1 marks a seat that has not played the round yet.
        m_iTimeBonus [0] = -1;
        m_iTimeBonus [1] = -1;
        m_iLivesBonus [0] = -1;
        m_iLivesBonus [1] = -1;

        m_iLightBulbs = new int[2];
        m_iLightBulbs [0] = 3;
        m_iLightBulbs [1] = 3;

        m_iRoundsWon = new int[3];
        // -1 means nobody has won that round yet.
        m_iRoundsWon [0] = -1;
        m_iRoundsWon [1] = -1;
        m_iRoundsWon [2] = -1;

        m_failState = 0;
        m_saveOnline = 0;
        m_createRoom = 0;

        m_refreshRoomTimestamp = 0;

        m_bFriendChallenge = false;
        m_bOpponentForfeited = false;
        m_iChallengeAccepted = -1;

    }

    // Online only. Set up new game for user
    public void CreateNew ()
    {
        // The local player always takes seat 0; setting m_createRoom to 1 makes the next Update
        // create a random turn-based room.
        Reset ();

        // Set up and let other player know
        m_sPlayerPlayfabIds [0] = playfabManager.Instance.PlayFabId;
        m_sPlayerNames [0] = playfabManager.Instance.GetDisplayName ();
        m_iPlayerPics [0] = playfabManager.Instance.GetProfilePicIndex ();

        // Unity's integer Random.Range excludes the maximum, so the seed lies in 0 to 999,999,998.
        m_GameSeed = UnityEngine.Random.Range (0, 999999999);

        containsData = true;
        m_dirty = 1;
        m_createRoom = 1; // Create random game

        Save ();
    }

    public void CreateNewFriend (FrameworkOverlay.ProfileData friendProfile)
    {
        // The friend goes into seat 1; with m_createRoom at 2, Update waits until a round result
        // is unsent before creating the challenge room with round 0's bonuses.
        Reset ();

        // Set up and let other player know
        m_sPlayerPlayfabIds [0] = playfabManager.Instance.PlayFabId;
        m_sPlayerNames [0] = playfabManager.Instance.GetDisplayName ();
        m_iPlayerPics [0] = playfabManager.Instance.GetProfilePicIndex ();

        m_sPlayerPlayfabIds [1] = friendProfile.m_playfabID;
        m_sPlayerNames [1] = friendProfile.GetDisplayName ();
        m_iPlayerPics [1] = MigrateAccountService.GetPictureIndex (friendProfile.m_pictureID);

        m_GameSeed = UnityEngine.Random.Range (0, 999999999);

        containsData = true;
        m_dirty = 1;
        m_createRoom = 2; // Create friend game

        Save ();
    }

    public void SetPlayerColour (int iPlayer, int iColour)
    {
        m_iPlayerColours [iPlayer] = iColour;
    }

    /// <summary>
    /// Reads the room's bonuses at the current m_iRoundNumber without changing it, so the round
    /// number must already be in the range 0 to 2.
    /// </summary>
    public void SetupFromRoomData ()
    {
        m_iRoundsWon [0] = m_Room.WhoWonRound (0);
        m_iRoundsWon [1] = m_Room.WhoWonRound (1);
        m_iRoundsWon [2] = m_Room.WhoWonRound (2);

        m_iLivesBonus [0] = m_Room.m_PlayerResults [0].m_iLivesBonus [m_iRoundNumber];
        m_iLivesBonus [1] = m_Room.m_PlayerResults [1].m_iLivesBonus [m_iRoundNumber];

        m_iTimeBonus [0] = m_Room.m_PlayerResults [0].m_iTimeBonus [m_iRoundNumber];
        m_iTimeBonus [1] = m_Room.m_PlayerResults [1].m_iTimeBonus [m_iRoundNumber];

        m_iPlayerPics [0] = m_Room.m_PlayerPics [0];
        m_iPlayerPics [1] = m_Room.m_PlayerPics [1];

        m_sPlayerPlayfabIds [0] = m_Room.m_PlayerIDs [0];
        m_sPlayerPlayfabIds [1] = m_Room.m_PlayerIDs [1];

        m_sPlayerNames [0] = m_Room.m_PlayerNames [0];
        m_sPlayerNames [1] = m_Room.m_PlayerNames [1];

        m_FacebookIDs [0] = m_Room.m_FacebookIDs [0];
        m_FacebookIDs [1] = m_Room.m_FacebookIDs [1];

        // Only non-empty Facebook ids are handed to the social manager.
        if (m_FacebookIDs [0] != null && m_FacebookIDs [0] != string.Empty)
        {
            socialManager.Instance.AddRandomPlayer (m_FacebookIDs [0]);
        }

        if (m_FacebookIDs [1] != null && m_FacebookIDs [1] != string.Empty)
        {
            socialManager.Instance.AddRandomPlayer (m_FacebookIDs [1]);
        }

        m_bFriendChallenge = m_Room.m_bFriendChallenge;
        m_bOpponentForfeited = m_Room.m_bOpponentForfeited;
        m_iChallengeAccepted = m_Room.m_iChallengeAccepted;

        m_photonRoomId = m_Room.m_RoomID;
        m_ownerPlayfabId = m_Room.m_GameOwnerID;

        m_timeStamp = m_Room.m_timeStamp;

        // Example: for a room id "abc-123", sepIndex is 3 and the substring is "123", so the seed
        // is 123; without a '-', IndexOf gives -1 and the whole id is parsed, and int.Parse throws
        // on any non-numeric text.
        int sepIndex = m_photonRoomId.IndexOf ('-');

        // Current game seed from room id after '-'
        string numberString = m_photonRoomId.Substring (sepIndex + 1, m_photonRoomId.Length - sepIndex - 1);
        m_GameSeed = int.Parse (numberString);

        // Marks the data as the current format so a later Load accepts it.
        m_Version = 3;
    }

    public void SetupFromRoomDataPlayerDetails ()
    {
        m_sPlayerPlayfabIds [0] = m_Room.m_PlayerIDs [0];
        m_sPlayerPlayfabIds [1] = m_Room.m_PlayerIDs [1];

        m_sPlayerNames [0] = m_Room.m_PlayerNames [0];
        m_sPlayerNames [1] = m_Room.m_PlayerNames [1];

        m_photonRoomId = m_Room.m_RoomID;
        m_ownerPlayfabId = m_Room.m_GameOwnerID;

        m_timeStamp = m_Room.m_timeStamp;
    }

    /// <summary>
    /// If no key is set, the first unused key with suffix 0 to 255 is taken; if all 256 exist, the
    /// loop ends on suffix 255 and that slot is written over.
    /// </summary>
    public void Save ()
    {
        if (m_DataKey == null) {
            for (int i = 0; i < 256; i++) {
                m_DataKey = "MulitPlayer_LevelData_V002_" + i.ToString ();

                if (!PlayerPrefs.HasKey (m_DataKey)) {
                    break;
                }
            }
        }

        // Layout: 0 version, 1 dirty, 2 round, 3 to 6 bonuses, 7 always 0, 8 to 10 rounds won, 11
        // save-online state, 12 fail state, 13 create-room state, 14 friend flag, 15 accepted, 16
        // seed, 17 list started, 18 and 19 pictures, 20 seen results, 21 to 29 three triples of
        // life bonus, time bonus and sent flag; Load reads the same indices.
        dataArray = new int[30];

        dataArray [0] = m_Version;

        dataArray [1] = m_dirty;

        dataArray [2] = m_iRoundNumber;

        dataArray [3] = m_iLivesBonus [0];
        dataArray [4] = m_iLivesBonus [1];
        dataArray [5] = m_iTimeBonus [0];
        dataArray [6] = m_iTimeBonus [1];

        dataArray [7] = 0;

        dataArray [8] = m_iRoundsWon [0];
        dataArray [9] = m_iRoundsWon [1];
        dataArray [10] = m_iRoundsWon [2];

        dataArray [11] = m_saveOnline;
        dataArray [12] = m_failState;
        dataArray [13] = m_createRoom;

        dataArray [14] = 0; // Friend challenge if 1
        if (m_bFriendChallenge)
            dataArray [14] = 1;
        dataArray [15] = m_iChallengeAccepted;

        dataArray [16] = m_GameSeed;

        dataArray [17] = m_iListStarted;

        dataArray [18] = m_iPlayerPics [0];
        dataArray [19] = m_iPlayerPics [1];

        dataArray [20] = m_iSeenResults;

        dataArray [21] = m_ResultsData [0].m_iLifeBonus;
        dataArray [22] = m_ResultsData [0].m_iTimeBonus;
        dataArray [23] = m_ResultsData [0].m_iSentToServer;

        dataArray [24] = m_ResultsData [1].m_iLifeBonus;
        dataArray [25] = m_ResultsData [1].m_iTimeBonus;
        dataArray [26] = m_ResultsData [1].m_iSentToServer;

        dataArray [27] = m_ResultsData [2].m_iLifeBonus;
        dataArray [28] = m_ResultsData [2].m_iTimeBonus;
        dataArray [29] = m_ResultsData [2].m_iSentToServer;

        PlayerPrefsX.SetIntArray (m_DataKey, dataArray);
        PlayerPrefs.Save ();

        PlayerPrefs.SetString (m_DataKey + "_RoomName", m_photonRoomId);
        PlayerPrefs.Save ();

        // Stored order is name 0, name 1, PlayFab id 0, PlayFab id 1, refresh timestamp, the order
        // Load reads back.
        string[] names = new string[5];
        names [0] = m_sPlayerNames [0];
        names [1] = m_sPlayerNames [1];
        names [2] = m_sPlayerPlayfabIds [0];
        names [3] = m_sPlayerPlayfabIds [1];
        names [4] = m_refreshRoomTimestamp.ToString ();

        // Null PlayFab ids are written as empty strings.
        if (names [2] == null)
            names [2] = string.Empty;

        if (names [3] == null)
            names [3] = string.Empty;

        PlayerPrefsX.SetStringArray (m_DataKey + "_Player", names);
        PlayerPrefs.Save ();
    }

    /// <summary>
    /// Removes all three keys Save writes, then sets the flag that ShouldDelete and IsPlayable
    /// report.
    /// </summary>
    public void Delete ()
    {
        UnityEngine.PlayerPrefs.DeleteKey (m_DataKey);
        UnityEngine.PlayerPrefs.Save ();

        UnityEngine.PlayerPrefs.DeleteKey (m_DataKey + "_RoomName");
        UnityEngine.PlayerPrefs.Save ();

        UnityEngine.PlayerPrefs.DeleteKey (m_DataKey + "_Player");
        UnityEngine.PlayerPrefs.Save ();

        deleteGame = true;
    }

    public bool ShouldDelete ()
    {
        return deleteGame;
    }

    /// <summary>
    /// Both the room-name and player keys must exist, or the slot is flagged old; a missing int
    /// array clears the room id but still loads names.
    /// </summary>
    public void Load (string dataKey)
    {
        m_DataKey = dataKey;

        if (UnityEngine.PlayerPrefs.HasKey (m_DataKey + "_RoomName") && UnityEngine.PlayerPrefs.HasKey (m_DataKey + "_Player")) {
            containsData = true;

            m_photonRoomId = UnityEngine.PlayerPrefs.GetString (m_DataKey + "_RoomName");

            if (UnityEngine.PlayerPrefs.HasKey (m_DataKey)) {
                dataArray = PlayerPrefsX.GetIntArray (m_DataKey);

                m_Version = dataArray [0];
                // Data below version 3 returns before names are read, leaving the fields at their
                // Reset values.
                if (m_Version >= 3) {
                    m_dirty = dataArray [1];

                    m_iRoundNumber = dataArray [2];

                    m_iLivesBonus [0] = dataArray [3];
                    m_iLivesBonus [1] = dataArray [4];
                    m_iTimeBonus [0] = dataArray [5];
                    m_iTimeBonus [1] = dataArray [6];

                    m_iRoundsWon [0] = dataArray [8];
                    m_iRoundsWon [1] = dataArray [9];
                    m_iRoundsWon [2] = dataArray [10];

                    m_saveOnline = dataArray [11];
                    m_failState = dataArray [12];
                    m_createRoom = dataArray [13];

                    if (dataArray [14] == 1)
                        m_bFriendChallenge = true;
                    m_iChallengeAccepted = dataArray [15];

                    m_GameSeed = dataArray [16];

                    m_iListStarted = dataArray [17];

                    m_iPlayerPics [0] = dataArray [18];
                    m_iPlayerPics [1] = dataArray [19];

                    // Arrays shorter than 30 are accepted: seen results are read only above length
                    // 20 and round results only above length 21.
                    if (dataArray.Length > 20)
                        m_iSeenResults = dataArray [20];

                    if (dataArray.Length > 21) {
                        m_ResultsData [0].m_iLifeBonus = dataArray [21];
                        m_ResultsData [0].m_iTimeBonus = dataArray [22];
                        m_ResultsData [0].m_iSentToServer = dataArray [23];

                        m_ResultsData [1].m_iLifeBonus = dataArray [24];
                        m_ResultsData [1].m_iTimeBonus = dataArray [25];
                        m_ResultsData [1].m_iSentToServer = dataArray [26];

                        m_ResultsData [2].m_iLifeBonus = dataArray [27];
                        m_ResultsData [2].m_iTimeBonus = dataArray [28];
                        m_ResultsData [2].m_iSentToServer = dataArray [29];
                    }
                } else {
                    // Show empty
                    oldVersion = true;
                    return;
                }
            } else {
                m_photonRoomId = string.Empty;
            }

            string[] names = PlayerPrefsX.GetStringArray (m_DataKey + "_Player");
            m_sPlayerNames [0] = names [0];
            m_sPlayerNames [1] = names [1];
            m_sPlayerPlayfabIds [0] = names [2];
            m_sPlayerPlayfabIds [1] = names [3];

            m_refreshRoomTimestamp = long.Parse (names [4]);

            // A round marked started at load time is recorded as a loss with code -3, which also
            // saves and triggers an upload.
            if (m_iListStarted == 1)
                Lose (-3);
        } else {
            oldVersion = true;
        }
    }

    public bool IsOldVersion ()
    {
        return oldVersion;
    }

    public void GenerateRandomSeed ()
    {
        // The cast keeps only the low 32 bits of the tick count.
        m_iRandSeed = (int)System.DateTime.Now.Ticks;
    }

    public bool IsPlayerTurn ()
    {
        // With no room attached, the game counts as the local player's turn.
        if (m_Room != null)
            return m_Room.IsPlayerTurn ();

        return true;
    }

    public void Refresh ()
    {
    }

    public bool HasPhotonRoomID (string id)
    {
        // Compares against the id without the owner prefix.
        if (m_photonRoomId == id) {
            return true;
        }

        return false;
    }

    public bool IsEmpty ()
    {
        return !containsData;
    }

    public bool IsDeleting ()
    {
        if (m_saveOnline == SAVE_ONLINE_STATE_DELETE || m_saveOnline == SAVE_ONLINE_STATE_FORFEIT
                || m_saveOnline == SAVE_ONLINE_STATE_DECLINE) {
            return true;
        }

        return false;
    }

    /// <summary>
    /// Writes the loss code into the local seat's bonuses and this round's result and marks it
    /// unsent; example: -3 gives a score of -6 and makes RoundFinished see that seat as done, so
    /// the code must not be -1, which means unplayed.
    /// </summary>
    public void Lose (int loseState)
    {
        m_iListStarted = 0;

        // Record loss for my player
        m_iTimeBonus [MyPlayer ()] = loseState;
        m_iLivesBonus [MyPlayer ()] = loseState;

        m_ResultsData [m_iRoundNumber].m_iLifeBonus = loseState;
        m_ResultsData [m_iRoundNumber].m_iTimeBonus = loseState;
        m_ResultsData [m_iRoundNumber].m_iSentToServer = 0;

        m_dirty = 1;
        m_failState = 0;
        Save ();

        saveDataManager.Instance.multiplayerData.Upload ();
    }

    /// <summary>
    /// Same steps as Lose with real bonuses, ending in a save and an upload request.
    /// </summary>
    public void Win (int timeBonus, int livesBonus)
    {
        m_iListStarted = 0;

        // Record result for my player
        m_iTimeBonus [MyPlayer ()] = timeBonus;
        m_iLivesBonus [MyPlayer ()] = livesBonus;

        m_ResultsData [m_iRoundNumber].m_iLifeBonus = livesBonus;
        m_ResultsData [m_iRoundNumber].m_iTimeBonus = timeBonus;
        m_ResultsData [m_iRoundNumber].m_iSentToServer = 0;

        m_dirty = 1;
        m_failState = 0;
        Save ();

        saveDataManager.Instance.multiplayerData.Upload ();
    }

    public bool RoundFinished ()
    {
        if (m_iTimeBonus [0] != -1 && m_iTimeBonus [1] != -1)
            return true;

        return false;
    }

    /// <summary>
    /// If the local id matches neither seat, this treats the player as seat 0, while MyPlayer gives
    /// 1 in that case.
    /// </summary>
    public bool ThisPlayerFinished ()
    {
        int player = 0;
        if (m_sPlayerPlayfabIds [1] == playfabManager.Instance.PlayFabId)
            player = 1;

        if (player == 0 && m_iTimeBonus [0] != -1)
            return true;

        if (player == 1 && m_iTimeBonus [1] != -1)
            return true;

        return false;
    }

    public bool IsFirstPlayer ()
    {
        return (m_sPlayerPlayfabIds [0] == playfabManager.Instance.PlayFabId);
    }

    // 0 for first player, 1 for second player, 2 for draw
    public int GetWinner ()
    {
        int iTotalScore1 = m_iTimeBonus [0] + m_iLivesBonus [0];
        int iTotalScore2 = m_iTimeBonus [1] + m_iLivesBonus [1];

        int iWon = 0;

        if (iTotalScore1 > iTotalScore2) {
            iWon = 0;
        } else if (iTotalScore1 < iTotalScore2) {
            iWon = 1;
        } else {
            iWon = 2; // draw
        }

        return iWon;
    }

    /// <summary>
    /// Only from round 1 on; the current round counts through GetWinner, where any result but 0, a
    /// draw included, adds to seat 1, and the other rounds count from m_iRoundsWon; example: round
    /// 1, rounds won {0, -1, -1}, current winner 0 gives seat 0 two wins and returns 0, otherwise
    /// -1.
    /// </summary>
    public int GetGameWinner ()
    {
        if (m_iRoundNumber > 0) {
            int iRoundWon = GetWinner ();

            int iTotalWon1 = 0;
            int iTotalWon2 = 0;

            if (iRoundWon == 0) {
                iTotalWon1++;
            } else {
                iTotalWon2++;
            }


            for (int i = 0; i < 3; i++) {
                if (m_iRoundNumber == i) {
                    continue;
                }

                if (m_iRoundsWon [i] == 0) {
                    iTotalWon1++;
                } else if (m_iRoundsWon [i] == 1) {
                    iTotalWon2++;
                }

            }

            if (iTotalWon1 >= 2) {
                return 0;
            } else if (iTotalWon2 >= 2) {
                return 1;
            }
        }

        return -1;
    }

    public int GetTotalScore (int player)
    {
        // Any player value other than 0 returns seat 1's score.
        if (player == 0)
            return (m_iTimeBonus [0] + m_iLivesBonus [0]);

        return (m_iTimeBonus [1] + m_iLivesBonus [1]);
    }

    public int GetRoundsWon (int player)
    {
        // Passing -1 counts the unplayed rounds.
        int won = 0;
        for (int i = 0; i < 3; i++) {
            if (m_iRoundsWon [i] == player)
                won++;
        }
        return won;
    }

    public string GetPhotonRoomID ()
    {
        return m_photonRoomId;
    }

    public string GetFullPhotonRoomID ()
    {
        // Rebuilds the full id in the "owner-room" form that Update strips.
        return m_ownerPlayfabId + "-" + m_photonRoomId;
    }

    public bool Busy ()
    {
        return busy;
    }

    public int HasResultsToPost ()
    {
        // Returns the lowest round index whose result is unsent, so rounds are posted in order; -1
        // when none are pending.
        for (int i = 0; i < 3; i++) {
            if (m_ResultsData [i].m_iSentToServer == 0) {
                return i;
            }
        }

        return -1;
    }

    /// <summary>
    /// Returns true while a request is in flight or has just been started, and false when there is
    /// nothing to send or no opponent is known.
    /// </summary>
    public bool Update ()
    {
        if (busy) {
            return true;
        }

        if (m_createRoom == 1) {
            busy = true;
            m_photonRoomId = photonManager.Instance.CreateTurnbasedRoom (m_GameSeed.ToString (), m_sPlayerNames [0], m_iPlayerPics [0], RandomRoomCreatedCallback, PlayfabErrorCallback);
            // Keeps only the text after the first '-'; example "abc-123": IndexOf is 3, the
            // substring starts at 4 with length 7 - 1 - 3 = 3, giving "123".
            m_photonRoomId = m_photonRoomId.Substring (m_photonRoomId.IndexOf ('-') + 1, m_photonRoomId.Length - 1 - m_photonRoomId.IndexOf ('-'));

            m_dirty = 1;

            Save ();
            return true;
        } else if (m_createRoom == 2 && HasResultsToPost () != -1) {
            busy = true;
            int iLivesBonus = m_ResultsData [0].m_iLifeBonus;
            int iTimeBonus = m_ResultsData [0].m_iTimeBonus;

            m_photonRoomId = playfabManager.Instance.CreateChallengeRoom (m_GameSeed.ToString (), m_sPlayerPlayfabIds [1], m_sPlayerNames [0], m_iPlayerPics [0], m_sPlayerNames [1], iTimeBonus, iLivesBonus, RoomCreatedCallback, PlayfabErrorCallback);
            m_photonRoomId = m_photonRoomId.Substring (m_photonRoomId.IndexOf ('-') + 1, m_photonRoomId.Length - 1 - m_photonRoomId.IndexOf ('-'));

            m_dirty = 1;

            Save ();
            return true;
        }

        string opponent = string.Empty;
        // If seat 0 is the local player or unset and seat 1 is not the local player, the opponent
        // is seat 1; otherwise it is seat 0.
        if ((m_sPlayerPlayfabIds [0] == playfabManager.Instance.PlayFabId || m_sPlayerPlayfabIds [0] == null)
                && m_sPlayerPlayfabIds [1] != playfabManager.Instance.PlayFabId) {
            opponent = m_sPlayerPlayfabIds [1];
        } else {
            opponent = m_sPlayerPlayfabIds [0];
        }

        if (HasResultsToPost () != -1) {
            busy = true;
            // Without an opponent id nothing is sent, busy is cleared and the results stay unsent
            // for a later call.
            if (opponent == null || opponent == string.Empty)
            {
                busy = false;
                return false;
            }

            m_iCurrentResultsIndex = HasResultsToPost ();
            mpResultsData thisData = m_ResultsData [m_iCurrentResultsIndex];

            int iLivesBonus = thisData.m_iLifeBonus;
            int iTimeBonus = thisData.m_iTimeBonus;

            // Fallback key format is "<seat 0 id>-<room id>_<my id>"; the room's own key is used
            // when a room is attached.
            string dataKey = m_sPlayerPlayfabIds [0] + "-" + m_photonRoomId + "_" + m_sPlayerPlayfabIds [MyPlayer ()];
            if (m_Room != null) {
                dataKey = m_Room.m_PlayerResults [MyPlayer ()].m_DataKey;
            }

            playfabManager.Instance.playerWon (dataKey, iTimeBonus, iLivesBonus, m_iCurrentResultsIndex, opponent, playfabManager.Instance.GetProfilePicIndex (), UploadResultsCallback, PlayfabErrorCallback);
        } else if (m_saveOnline != SAVE_ONLINE_STATE_NONE) {
            busy = true;

            if (m_saveOnline == SAVE_ONLINE_STATE_DELETE) // Delete finished game
            {

                // Both players' result keys are passed so both records are removed.
                string key1 = m_sPlayerPlayfabIds [0] + "-" + m_photonRoomId + "_" + m_sPlayerPlayfabIds [0];
                string key2 = m_sPlayerPlayfabIds [0] + "-" + m_photonRoomId + "_" + m_sPlayerPlayfabIds [1];
                if (m_Room != null) {
                    key1 = m_Room.m_PlayerResults [0].m_DataKey;
                    key2 = m_Room.m_PlayerResults [1].m_DataKey;
                }

                playfabManager.Instance.deleteGame (key1, key2, UploadCompleteCallback, PlayfabErrorCallback);
            } else if (m_saveOnline == SAVE_ONLINE_STATE_FORFEIT) // Forfeit game
            {
                string key = m_sPlayerPlayfabIds [0] + "-" + m_photonRoomId;
                if (m_Room != null) {
                    key = m_Room.m_GameOwnerID + "-" + m_photonRoomId;
                }

                playfabManager.Instance.forfeitGame (key, opponent, UploadCompleteCallback, PlayfabErrorCallback);
            } else if (m_saveOnline == SAVE_ONLINE_STATE_DECLINE) // Delete un-accepted finished game
            {
                string key = m_sPlayerPlayfabIds [0] + "-" + m_photonRoomId;
                if (m_Room != null) {
                    key = m_Room.m_GameOwnerID + "-" + m_photonRoomId;
                }

                // Seat 0's id, the challenger, is passed with the decline.
                playfabManager.Instance.declineGame (key, m_sPlayerPlayfabIds [0], UploadCompleteCallback, PlayfabErrorCallback);
            }

            return true;
        }

        return false;
    }

    /// <summary>
    /// Clears busy and stores the current time as the refresh timestamp, which Save writes into the
    /// player array.
    /// </summary>
    private void RoomRefreshed (int value)
    {
        busy = false;
        m_refreshRoomTimestamp = helper.GetCurrentTimestamp();
        Save ();

    }

    /// <summary>
    /// Marks the posted round as sent so HasResultsToPost moves to the next round, then saves
    /// before clearing busy.
    /// </summary>
    private void UploadResultsCallback (object value)
    {
        m_dirty = 0;
        m_ResultsData [m_iCurrentResultsIndex].m_iSentToServer = 1;

        m_iCurrentResultsIndex = -1;
        Save ();
        busy = false;
    }

    /// <summary>
    /// For delete, forfeit or decline the local copy is removed; any other completed action clears
    /// the pending state and saves.
    /// </summary>
    private void UploadCompleteCallback (object value)
    {
        if (m_saveOnline == SAVE_ONLINE_STATE_DELETE || m_saveOnline == SAVE_ONLINE_STATE_FORFEIT
            || m_saveOnline == SAVE_ONLINE_STATE_DECLINE) {
            busy = false;
            Delete ();
        } else {
            m_dirty = 0;
            m_saveOnline = SAVE_ONLINE_STATE_NONE;
            Save ();
            busy = false;
        }
    }

    /// <summary>
    /// m_dirty is cleared only when no save-online action is queued, so a delete, forfeit or
    /// decline set meanwhile still counts as unsynced.
    /// </summary>
    private void RandomRoomCreatedCallback (object value)
    {
        photonManager.Instance.OpenTurnbasedRoom (m_photonRoomId);

        m_createRoom = 0;
        if (m_saveOnline == 0) {
            m_dirty = 0;
        }

        Save ();
        busy = false;
    }

    private void RoomCreatedCallback (object value)
    {
        m_createRoom = 0;
        // Round 0's result travelled with the room creation, so it is marked sent to stop Update
        // from posting it again.
        m_ResultsData [0].m_iSentToServer = 1;
        m_dirty = 0;
        Save ();
        busy = false;
    }

    /// <summary>
    /// Only busy is cleared; the pending flags stay, so the next Update retries the same request.
    /// </summary>
    private void PlayfabErrorCallback (object value)
    {
        busy = false;
    }

    private void JoinedRoom (int result)
    {
        busy = false;
    }

    /// <summary>
    /// Needs m_Room, since the next round's bonuses for both seats are read from the room at the
    /// new index.
    /// </summary>
    public void IncrementRound ()
    {
        m_iSeenResults = 0;
        m_iRoundNumber++;

        m_iTimeBonus [0] = m_Room.m_PlayerResults [0].m_iTimeBonus [m_iRoundNumber];
        m_iLivesBonus [0] = m_Room.m_PlayerResults [0].m_iLivesBonus [m_iRoundNumber];

        m_iTimeBonus [1] = m_Room.m_PlayerResults [1].m_iTimeBonus [m_iRoundNumber];
        m_iLivesBonus [1] = m_Room.m_PlayerResults [1].m_iLivesBonus [m_iRoundNumber];

        Save ();
    }

    /// <summary>
    /// Only marks the data dirty; no save-online state is set, so Update sends nothing for this
    /// alone.
    /// </summary>
    public void AcceptChallenge ()
    {
        m_iChallengeAccepted = 1;
        m_dirty = 1;
        Save ();
    }

    /// <summary>
    /// Update later sends this through declineGame, and on success UploadCompleteCallback deletes
    /// the local data.
    /// </summary>
    public void DeclineChallenge ()
    {
        m_iChallengeAccepted = 0;
        m_saveOnline = SAVE_ONLINE_STATE_DECLINE;
        m_dirty = 1;
        Save ();

        saveDataManager.Instance.multiplayerData.ResetTimer ();
    }

    public void DeleteGame ()
    {
        m_dirty = 1;
        m_saveOnline = SAVE_ONLINE_STATE_DELETE;
        Save ();

        saveDataManager.Instance.multiplayerData.ResetTimer ();
    }

    public void ForfeitGame ()
    {
        m_dirty = 1;
        m_saveOnline = SAVE_ONLINE_STATE_FORFEIT;
        Save ();

        saveDataManager.Instance.multiplayerData.ResetTimer ();
    }

    public bool HasDataUpdated ()
    {
        // Read-and-clear, so each setting is reported once.
        if (dataUpdated) {
            dataUpdated = false;
            return true;
        }

        return false;
    }

    public bool HasNewFriendChallenge ()
    {
        if (newFriendChallenge) {
            newFriendChallenge = false;
            return true;
        }

        return false;
    }

    /// <summary>
    /// The round is saved as started before the scene loads, so a round left unfinished counts as a
    /// loss on the next Load.
    /// </summary>
    public void StartListGame ()
    {
        m_iListStarted = 1;
        m_dirty = 1;
        Save ();

        if (MusicPlayer.Instance != null)
            MusicPlayer.Instance.PlayFrontendMusic (false);

        // Get level data
        globals.currentLevelDetail = GetRandomMPLevel ();

        // Reseeds from the clock after the seeded level pick, so play inside the round does not
        // follow the game seed.
        UnityEngine.Random.InitState ((int)System.DateTime.Now.Ticks);

        // A gametype other than sort, match or identify loads no scene.
        if (globals.currentLevelDetail.gametype == "sort") {
            SceneManager.LoadScene ("Sort_Game");
        } else if (globals.currentLevelDetail.gametype == "match") {
            SceneManager.LoadScene ("Match_Game");
        } else if (globals.currentLevelDetail.gametype == "identify") {
            SceneManager.LoadScene ("Select_Game");
        }
    }

    public string GetCurrentSubject ()
    {
        // Also overwrites globals.currentLevelDetail with the current round's level.
        globals.currentLevelDetail = GetRandomMPLevel ();

        UnityEngine.Random.InitState ((int)System.DateTime.Now.Ticks);

        return globals.currentLevelDetail.subject;
    }

    public JsonLevelData GetRandomMPLevelData (int seed)
    {
        levelData.SelectGame (0);

        // Unity's random generator is seeded right before selection, so the pick follows from the
        // seed.
        UnityEngine.Random.InitState (seed);

        JsonLevelData tempLevelData = levelData.GetRandomMPLevel ();
        return tempLevelData;
    }

    public JsonLevelData GetRandomMPLevel ()
    {
        levelData.SelectGame (0);

        // Levels of earlier rounds are also computed because the subject check needs them; round 2
        // computes all three.
        JsonLevelData[] randomLevels = new JsonLevelData[3];

        // Select random level for each round (non duplicated subject area)
        randomLevels [0] = GetRoundRandomLevel (0, null);
        if (m_iRoundNumber == 0) {
            return randomLevels [0];
        }

        randomLevels [1] = GetRoundRandomLevel (1, randomLevels);
        if (m_iRoundNumber == 1) {
            return randomLevels [1];
        }

        randomLevels [2] = GetRoundRandomLevel (2, randomLevels);
        return randomLevels [2];
    }

    public JsonLevelData GetRoundRandomLevel (int roundNumber, JsonLevelData[] otherLevels)
    {
        int offset = 0;

        bool unique = false;
        do {
            // Example: seed 1000 in round 1 first tries 1000 * 2 = 2000; if the subject clashes
            // with round 0, offset 1 tries 3000; int multiplication wraps on overflow, so the
            // result stays repeatable for the same seed.
            JsonLevelData thisLevel = GetRandomMPLevelData (m_GameSeed * (roundNumber + 1 + offset));
            unique = true;

            if (roundNumber == 0) {
                return thisLevel;
            }

            // The loop has no retry limit and continues until a subject differs from every earlier
            // round.
            for (int i = 0; i < roundNumber; i++) {
                if (thisLevel.subject == otherLevels [i].subject) {
                    unique = false;
                }
            }

            if (unique == false) {
                offset++;
            } else {
                return thisLevel;
            }
        } while (unique == false);

        return null;
    }

    public void SetRandSeed ()
    {
        // Same formula as the first try in GetRoundRandomLevel, with offset 0.
        UnityEngine.Random.InitState (m_GameSeed * (m_iRoundNumber + 1));
    }

    public bool CanPlayTurn ()
    {
        // Picked up game again
        if (m_iLivesBonus [MyPlayer ()] == -1) {
            return true;
        }

        return false;
    }

    public int MyPlayer ()
    {
        // Any id that does not match seat 0, null included, gives seat 1.
        if (playfabManager.Instance.PlayFabId == m_sPlayerPlayfabIds [0])
            return 0;

        return 1;
    }

    public int WhoWonRound (int roundNumber)
    {
        return m_iRoundsWon [roundNumber];
    }

    public bool IsPlayable ()
    {
        // The checks run in order: deleted games are never playable, and each later condition
        // alone makes the game playable.
        if (deleteGame) {
            return false;
        }


        if (m_bForfeited) {
            return true;
        }

        if (CanPlayTurn ()) {
            return true;
        }

        if (m_iLivesBonus [0] != -1 && m_iLivesBonus [1] != -1) {
            return true;
        }

        if (m_bOpponentForfeited) {
            return true;
        }

        return false;
    }
}

public class JoinMPGameResult
{
    public string error;
}
