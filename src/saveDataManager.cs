/*
 * Coordinates the game's save data. Init builds the player, settings, cross-promo and time
 * records, plus one trivGameData per name in levelData.m_gameLevelDataNames, and loads each from
 * local storage. While the game is active, Update uploads at most one dirty category at a time
 * through playfabManager, in a fixed priority order. SaveUserDataResult then clears that
 * category's dirty flag and the in-flight flag, so a later frame can send the next one. Downloaded
 * records return through RestoreData by key, and the per-game table is static, so the static
 * queries need Init to have run first.
 */
using System;
using System.Collections.Generic;
using Json = CoreFramework.Json;
using CoreFramework;
using FrameworkOverlay;
using PlayFab.ClientModels;
using UnityEngine;
using Object = System.Object;

public class saveDataManager : MonoBehaviour {
    /// <summary>
    /// Lazily creates a host GameObject with this component on first access, and Awake keeps it
    /// across scene loads. Init is not called here, so callers must call it before the data fields
    /// hold anything.
    /// </summary>
    public static saveDataManager Instance
    {
	    get
	    {
		    if ( instance == null )
		    {
			    // Create a new saveDataManager
			    GameObject newObject = new GameObject();
			    instance = newObject.AddComponent<saveDataManager>();
		    }
		    return instance;
	    }
    }

    public void Awake()
    {
	    DontDestroyOnLoad( this );
    }

    /// <summary>
    /// Runs only once per instance; later calls stop at the guard. Each local record is Reset
    /// before Load, so defaults exist before stored values overwrite them. Name i in
    /// levelData.m_gameLevelDataNames is paired with m_dataExtensions[i], so the extension array
    /// needs at least as many entries as there are names. Game index 0 is selected at the end.
    /// </summary>
    public void Init()
    {
	    if ( initialised )
		    return;

	    m_loginService = GlobalDirector.Service<LoginService>();
	    m_bankService = GlobalDirector.Service<BankService>();

	    // Multiplayer data needs to be loaded from the backend, so we need to wait until logged in
	    m_loginService.CallWhenConnected( LoadMultiplayerData );

		initialised = true;
	    savingToServer = false;
	    saveTimer = 0;
	    PlayerData = new playerData();
		PlayerData.Reset();
		PlayerData.Load();
		// Registered only after PlayerData is loaded, because OnCurrencyChanged compares the bank
		// balance against PlayerData's credits.
		m_bankService.AddCurrencyListener( "credits", OnCurrencyChanged );

		SettingsData = new settingsData();
		SettingsData.Reset();
		SettingsData.Load();

		promoData = new crossPromoData();
		promoData.Reset();
		promoData.Load();

		TimeData = new timeData();

	    for ( int i = 0; i < levelData.m_gameLevelDataNames.Length; i++ )
	    {
		    trivGameData data = new trivGameData();
		    data.Init( levelData.m_gameLevelDataNames[i], m_dataExtensions[i] );
		    // Disabling server saving keeps this game out of every upload builder and the Update
		    // score loop, which all check ServerSavingDisabled. It is still initialised and stored
		    // in the table like the others.
		    if ( levelData.m_gameLevelDataNames[i] == "level_data_trivialist_xmas" )
		    {
			    data.DisableServerSaving();
		    }
		    
		    // Keyed by game name; Dictionary.Add throws if the names list holds a duplicate.
		    m_trivGamesData.Add(levelData.m_gameLevelDataNames[i], data);
	    }

	    SelectGameData( 0 );
    }

    /// <summary>
    /// Runs once the login service reports a connection. It replaces any earlier multiplayerData,
    /// and Update ticks it only while it is non-null.
    /// </summary>
    private void LoadMultiplayerData()
    {
	    this.multiplayerData = new multiplayerData();
	    this.multiplayerData.Load();
    }

    void OnCurrencyChanged( string currencyID, BankService.Balance balance )
    {
	    // Skips changes that PlayerData already holds, so a change made through PlayerData is not
	    // counted twice. Example: previous 50, current 70 adds 20; previous 70, current 50 uses 20.
	    if ( balance.m_current != PlayerData.GetCredits() )
	    {
		    int difference = balance.m_current - balance.m_previous;
		    if ( difference > 0 )
			    PlayerData.AddCredits(difference);
		    else
			    PlayerData.UseCredits(-difference);
	    }
    }

    /// <summary>
    /// Deletes three PlayerPrefs flags, then resets and saves the player, per-game, time and promo
    /// data and empties the inventory. Zeroing saveTimer makes the next active Update look for
    /// dirty data at once instead of waiting out the timer.
    /// </summary>
    public void ResetGame()
    {
	    PlayerPrefs.DeleteKey("SORT_PLAYED");
	    PlayerPrefs.DeleteKey("MATCH_PLAYED");
	    PlayerPrefs.DeleteKey("SELECT_PLAYED");
	    
	    PlayerData.ResetGame();
	    PlayerData.Save();

	    foreach ( trivGameData data in m_trivGamesData.Values )
	    {
		    data.ResetGame();
	    }

	    TimeData.Reset( true );
	    TimeData.StoreStartTime( helper.GetCurrentTimestamp() );
	    TimeData.Save();

	    promoData.Reset();
	    promoData.Save();

		Inventory.Instance.DeleteAll();

	    saveTimer = 0f;
    }

    public void SetGameActive( bool active )
    {
	    gameActive = active;
    }

    void Update () {

	    // Because this object is going to stay active
	    // We need to prevent Update from triggering a server sync prior to the user being logged in properly.
	    if ( !gameActive )
	    {
		    return;
	    }

        if (this.multiplayerData != null)
        {
            this.multiplayerData.Update();
        }

		// saveTimer counts down in seconds. Once it reaches zero or below it stays there while
		// uploads drain, so each idle frame sends the next dirty category until nothing is left.
		if ( saveTimer > 0f )
		{
			saveTimer -= Time.deltaTime;
		}
		else
		{
			// No request goes out until the login service is connected.
			if ( m_loginService == null || !m_loginService.IsConnected() )
				return;

			// Only one request is in flight at a time. Priority is PlayerData, AchievementData,
			// TimeData, PromoData (sent as public data), StarsData, LevelMapData, LevelData, then
			// each game's ScoreData key, and only the first dirty one is sent. savingToServer is
			// set before the request and cleared in SaveUserDataResult.
			if ( !savingToServer && playfabManager.Instance.IsConnected())
			{
				string serverData = PlayerData.GetAsServerValue();
				if ( serverData != null )
				{
					// Continue savings
					savingToServer = true;
					playfabManager.Instance.UpdateUserData( "PlayerData", serverData, SaveUserDataResult );
				} 
				else
				{
					string achievmentData = achievementManager.Instance.GetAchievmentsAsServerValue();
					if ( achievmentData != null )
					{
						savingToServer = true;
						playfabManager.Instance.UpdateUserData( "AchievementData", achievmentData, SaveUserDataResult );
					}
					else
					{
						string timeData = TimeData.GetAsServerValue();
						if ( timeData != null )
						{
							savingToServer = true;
							playfabManager.Instance.UpdateUserData( "TimeData", timeData, SaveUserDataResult );
						}
						else
						{
							string promoDataServer = promoData.GetAsServerValue();
							if ( promoDataServer != null )
							{
								savingToServer = true;
								playfabManager.Instance.UpdatePubData( "PromoData", promoDataServer, SaveUserDataResult );
							}
							else
							{
								// The aggregate builders signal that nothing is dirty with an
								// empty string, while the single records use null.
								string starsData = GetAllStarsDataAsServerValue();
								if ( starsData != string.Empty )
								{
									savingToServer = true;
									playfabManager.Instance.UpdateUserData( "StarsData", starsData, SaveUserDataResult );
								}
								else
								{
									string levelMaps = GetAllMapDataAsServerValue();
									if ( levelMaps != string.Empty )
									{
										savingToServer = true;
										playfabManager.Instance.UpdateUserData( "LevelMapData", levelMaps, SaveUserDataResult );
									}
									else
									{
										string levelData = GetAllLevelDataAsServerValue();
										if ( levelData != string.Empty )
										{
											savingToServer = true;
											playfabManager.Instance.UpdateUserData( "LevelData", levelData, SaveUserDataResult );
										}
										else
										{
											// Returns after the first dirty score so that only one
											// request is outstanding. The timer stays at zero, so
											// the next game's score is tried on a later frame.
											foreach ( trivGameData data in m_trivGamesData.Values )
											{
												if ( data.ServerSavingDisabled() )
													continue;

												string scoreData = data.GetScoreDataAsServerValue();
												if ( scoreData != null )
												{
													savingToServer = true;
													playfabManager.Instance.UpdateUserData( "ScoreData" + data.m_dataExtension, scoreData, SaveUserDataResult );
													return;
												}
											}

											// Nothing to save
											saveTimer = 300f; // save every 5 minutes
										}
									}
								}
							}
						}
					}
				}
			}
		}
	}

	/// <summary>
	/// Works in two passes. The first pass checks whether any server-enabled game has dirty stars.
	/// If so, the second pass adds every server-enabled game's stars keyed by m_gameName, with
	/// ignoreNotDirty true. Example: games A, B and C with only B dirty still yield entries for A,
	/// B and C.
	/// </summary>
	private string GetAllStarsDataAsServerValue()
	{
		bool dataDirty = false;
		foreach ( trivGameData data in m_trivGamesData.Values )
		{
			if ( data.ServerSavingDisabled() )
				continue;

			if ( data.IsStarDataDirty() )
				dataDirty = true;
		}

		if ( !dataDirty )
			return string.Empty;

		Json.JsonDictionary dict = new Json.JsonDictionary();
		foreach ( trivGameData data in m_trivGamesData.Values )
		{
			if ( data.ServerSavingDisabled() )
				continue;

			dict[data.m_gameName] = data.GetStarsDataAsServerValue( true );
		}

		return Json.JsonWrapper.Serialize( dict );
	}

	/*
	 * Handle restoring the data back for each trivial game as a json object
	 */
	private void RestoreStarsData( string serverData )
	{
		Object json = Json.JsonWrapper.Deserialize( serverData );

		// A null root means the payload is not a JSON object keyed by game, so the whole string
		// goes to the first game in the names list. Otherwise each game found as a key receives
		// its own string, and games missing from the object keep their current data.
		Dictionary<string, Object> root = Json.JsonWrapper.AsDictionary( json, true );

		if ( root == null )
		{
			// M6.2 version didn't associate with a game, send back to classic
			m_trivGamesData[levelData.m_gameLevelDataNames[0]].RestoreStarsData( serverData );
		}
		else // new version uses game specifier
		{
			foreach ( trivGameData data in m_trivGamesData.Values )
			{
				if ( root.ContainsKey( data.m_gameName ) )
				{
					data.RestoreStarsData(Json.JsonWrapper.AsString(Json.JsonWrapper.GetValue(root, data.m_gameName)));
				}
			}
		}
	}

	/*
	 * Handle restoring the data back for each trivial game as a json object
	 */
	private void RestoreLevelMapData( string serverData )
	{
		// Uses the same routing as RestoreStarsData, applied to each game's LevelMapData.
		Object json = Json.JsonWrapper.Deserialize( serverData );

		Dictionary<string, Object> root = Json.JsonWrapper.AsDictionary( json, true );

		if ( root == null )
		{
			// M6.2 version didn't associate with a game, send back to classic
			m_trivGamesData[levelData.m_gameLevelDataNames[0]].LevelMapData.RestoreData( serverData );
		}
		else // new version uses game specifier
		{
			foreach ( trivGameData data in m_trivGamesData.Values )
			{
				if ( root.ContainsKey( data.m_gameName ) )
				{
					data.LevelMapData.RestoreData(Json.JsonWrapper.AsString(Json.JsonWrapper.GetValue(root, data.m_gameName)));
				}
			}
		}
	}

	/*
	 * Handle restoring the data back for each trivial game as a json object
	 */
	private void RestoreLevelData( string serverData )
	{
		// Uses the same routing as RestoreStarsData, applied to each game's level data; every game
		// is logged even if it has no entry.
		Object json = Json.JsonWrapper.Deserialize( serverData );

		Dictionary<string, Object> root = Json.JsonWrapper.AsDictionary( json, true );

		if ( root == null )
		{
			// M6.2 version didn't associate with a game, send back to classic
			m_trivGamesData[levelData.m_gameLevelDataNames[0]].RestoreLevelData( serverData );
		}
		else // new version uses game specifier
		{
			foreach ( trivGameData data in m_trivGamesData.Values )
			{
				Debug.Log("Restoring data - " + data.m_gameName);
				if ( root.ContainsKey( data.m_gameName ) )
				{
					data.RestoreLevelData(Json.JsonWrapper.AsString(Json.JsonWrapper.GetValue(root, data.m_gameName)));
				}
			}
		}
	}

	/// <summary>
	/// Uses the same two-pass build as the stars payload, over each server-enabled game's
	/// LevelMapData.
	/// </summary>
	private string GetAllMapDataAsServerValue()
	{
		bool dataDirty = false;
		foreach ( trivGameData data in m_trivGamesData.Values )
		{
			if ( data.ServerSavingDisabled() )
				continue;

			if ( data.LevelMapData.IsDirty() )
				dataDirty = true;
		}

		if ( !dataDirty )
			return string.Empty;

		Json.JsonDictionary dict = new Json.JsonDictionary();
		foreach ( trivGameData data in m_trivGamesData.Values )
		{
			if ( data.ServerSavingDisabled() )
				continue;

			dict[data.m_gameName] = data.LevelMapData.GetAsServerValue(true);
		}

		return Json.JsonWrapper.Serialize( dict );
	}

	/// <summary>
	/// Uses the same two-pass build as the stars payload, over each server-enabled game's level
	/// data.
	/// </summary>
	private string GetAllLevelDataAsServerValue()
	{
		bool dataDirty = false;
		foreach ( trivGameData data in m_trivGamesData.Values )
		{
			if ( data.ServerSavingDisabled() )
				continue;

			if ( data.IsLevelDataDirty() )
				dataDirty = true;
		}

		if ( !dataDirty )
			return string.Empty;

		Json.JsonDictionary dict = new Json.JsonDictionary();
		foreach ( trivGameData data in m_trivGamesData.Values )
		{
			if ( data.ServerSavingDisabled() )
				continue;

			dict[data.m_gameName] = data.GetLevelDataAsServerValue(true);
		}

		return Json.JsonWrapper.Serialize( dict );
	}

	/// <summary>
	/// Needs Init to have filled the static table; gameIndex indexes
	/// levelData.m_gameLevelDataNames.
	/// </summary>
	public static void SelectGameData( int gameIndex )
	{
		gameData = m_trivGamesData [levelData.m_gameLevelDataNames [gameIndex]];
	}

	/// <summary>
	/// Only one callback is held at a time, so a second call before the reply overwrites the first.
	/// PlayerDataRecieved invokes it with the success flag.
	/// </summary>
	public void GetGameData( Action<bool> recievedGameDataCallback )
	{
		m_recievedGameDataCallback = recievedGameDataCallback;
		playfabManager.Instance.GetPlayerData( PlayerDataRecieved );
	}

	public void CheckCredits( Action<bool> creditCheckCallback )
	{
		m_creditCheckCallback = creditCheckCallback;
		playfabManager.Instance.GetPlayerData( PlayerDataRecievedForCreditCheck );
	}

	/// <summary>
	/// Credits count as checked only on success, and only the PlayerData record is handed to
	/// PlayerData.CreditCheck. The stored callback runs whether or not the fetch succeeded.
	/// </summary>
	public void PlayerDataRecievedForCreditCheck ( bool success, Dictionary<string, UserDataRecord> Data )
	{
		if ( success )
		{
			checkedServerCredits = true;
			if ( Data == null || Data.Count == 0 )
			{
				Debug.Log( "No user data available" );
			}
			else
			{
				foreach ( KeyValuePair<string, UserDataRecord> pair in Data )
				{
					if (pair.Key == "PlayerData")
					{
						PlayerData.CreditCheck( pair.Value.Value );
					}
				}
			}
		}

		m_creditCheckCallback.Invoke( success );
	}

	/// <summary>
	/// Zeroing the timer makes the next active, connected Update start sending dirty data.
	/// </summary>
	public void SaveNow()
	{
		saveTimer = 0;
	}

    // Called when we get something back from the playfab server
    public void PlayerDataRecieved (bool success, Dictionary<string, UserDataRecord> Data)
    {
        // Every returned key is passed to RestoreData. The synced flag is written to PlayerPrefs
        // on any success, even when the server returned no records, and the callback fires on
        // failure too.
        if ( success )
        {
            if ( Data == null || Data.Count == 0 )
            {
                Debug.Log( "No user data available" );
            }
            else
            {
                foreach ( KeyValuePair<string, UserDataRecord> pair in Data )
                {
                    Debug.Log( "    " + pair.Key + " == " + pair.Value.Value );
                    RestoreData( pair.Key, pair.Value.Value );
                }
            }
            PlayerPrefs.SetInt("savedata_synced_server", 1);
            PlayerPrefs.Save();
        }
	    m_recievedGameDataCallback.Invoke( success );
    }

    /// <summary>
    /// On failure the category stays dirty, so a later Update sends it again. For the aggregate
    /// keys the matching flag is cleared on every game in the table, including games left out of
    /// the payload.
    /// </summary>
    public void SaveUserDataResult(string key, bool success)
    {
        if ( !success )
        {
            // failed to save
            savingToServer = false;
            return;
        }

        if ( key == "PlayerData" )
        {
            PlayerData.SetSaveToServer();
        }
        else if ( key == "AchievementData" )
        {
            achievementManager.Instance.SetSavedToServer();
        }
        else if ( key == "TimeData" )
        {
            TimeData.SetSaveToServer();
        }
	    else if ( key == "PromoData" )
	    {
		    promoData.SetSaveToServer();
	    }

        if ( key == "LevelMapData" )
        {
	        foreach ( trivGameData data in m_trivGamesData.Values )
	        {
				data.LevelMapData.SetSaveToServer();
	        }
        }
	    else if ( key == "LevelData" )
	    {
		    foreach ( trivGameData data in m_trivGamesData.Values )
		    {
				data.SetLevelDataSavedToServer();
		    }
	    }
	    else if ( key == "StarsData" )
	    {
		    foreach ( trivGameData data in m_trivGamesData.Values )
		    {
				data.SetStarsDataSavedToServer();
		    }
	    }

	    foreach ( trivGameData data in m_trivGamesData.Values )
	    {
		    if ( key == "ScoreData" + data.m_dataExtension )
			    data.SetScoreDataSavedToServer();
	    }

	    // Cleared last, so the next idle frame can send the next category.
	    savingToServer = false;
    }
	
	/// <summary>
	/// Dispatches one downloaded record by its key; a key that matches no branch is ignored.
	/// </summary>
	public void RestoreData( string key, string serverData )
	{
		if ( key == "PlayerData" )
        {
            PlayerData.RestoreData( serverData );
        }
        else if ( key == "AchievementData" )
        {
            achievementManager.Instance.RestoreData( serverData );
        }
        else if ( key == "TimeData" )
        {
            TimeData.RestoreData( serverData );
        }

        if ( key == "LevelMapData" )
        {
            RestoreLevelMapData( serverData );
        }
        else if ( key == "LevelData" )
        {          
            RestoreLevelData( serverData );
        }
		else if ( key == "StarsData" )
		{
			RestoreStarsData( serverData );
		}

	    foreach ( trivGameData data in m_trivGamesData.Values )
	    {
		    if ( key == "ScoreData" + data.m_dataExtension )
				data.RestoreScoreData( serverData );
	    }
    }

    /// <summary>
    /// Stores the start time, loads the stored time data, then sets it up from the device clock.
    /// </summary>
    public void SetupTimeDataLocal()
    {
        TimeData.StoreStartTime( helper.GetCurrentTimestamp() );
        TimeData.Load();
        TimeData.SetupFromLocalTime();
    }

    /// <summary>
    /// Follows the same order as SetupTimeDataLocal, but uses the server time that is passed in.
    /// </summary>
    public void SetupTimeDataServer( int currentTime )
    {
        TimeData.StoreStartTime( currentTime );
        TimeData.Load();
        TimeData.SetupFromServerTime( currentTime );
    }

    public bool IsNewDay()
    {
        return TimeData.IsNewDay();
    }

    /// <summary>
    /// Marks the new day on both the player and time data; currentTime goes only to the time data.
    /// </summary>
    public void AwardDailyReward( int currentTime )
    {
        PlayerData.SetNewDay();
        TimeData.SetNewDay( currentTime );
    }

    /// <summary>
    /// Gathers every dirty category under the same keys Update uses, but clears no dirty flag;
    /// SaveUserDataResult or MarkDataUploaded do that.
    /// </summary>
    public void UploadAllGameData ( Action<bool> uploadSaveDataCallback )
    {
		Dictionary<string, string> SaveData = new Dictionary<string, string> ();

        string PlayerDataValue = PlayerData.GetAsServerValue();
        if ( PlayerDataValue != null )
        {
            SaveData.Add( "PlayerData", PlayerDataValue );
        }

        string AchievementDataValue = achievementManager.Instance.GetAchievmentsAsServerValue();
        if ( AchievementDataValue != null )
        {
            SaveData.Add( "AchievementData", AchievementDataValue );
        }

        string TimeDataValue = TimeData.GetAsServerValue();
        if ( TimeDataValue != null )
        {
            SaveData.Add( "TimeData", TimeDataValue );
        }

	    string promoDataValue = promoData.GetAsServerValue();
	    if (promoDataValue != null)
	    {
		    SaveData.Add("PromoData", promoDataValue);
	    }

	    string StarsDataValue = GetAllStarsDataAsServerValue();
		if ( StarsDataValue != string.Empty )
		{
			SaveData.Add( "StarsData", StarsDataValue );
		}

	    string MapDataValue = GetAllMapDataAsServerValue();
	    if ( MapDataValue != string.Empty )
	    {
		    SaveData.Add( "LevelMapData", MapDataValue );
	    }

        string LevelDataValue = GetAllLevelDataAsServerValue();
        if ( LevelDataValue != string.Empty )
        {
            SaveData.Add( "LevelData", LevelDataValue );
        }

	    foreach ( trivGameData data in m_trivGamesData.Values )
	    {
		    if ( data.ServerSavingDisabled() )
			    continue;

		    string ScoreDataValue = data.GetScoreDataAsServerValue();
		    if ( ScoreDataValue != null )
		    {
			    SaveData.Add( "ScoreData" + data.m_dataExtension, ScoreDataValue );
		    }
	    }

		// With more than ten entries, the first ten in enumeration order go in one call and the
		// rest in a second, both with the same callback. Example: 11 entries upload as 10 and then
		// 1.
		if ( SaveData.Count > 10 )
		{
			Dictionary<string, string> FirstData = new Dictionary<string, string>();
			Dictionary<string, string> SecondData = new Dictionary<string, string>();
			int index = 0;
			foreach ( string key in SaveData.Keys )
			{	
				if (index < 10)
				{
					FirstData.Add( key, SaveData[key] );
				}
				else
				{
					SecondData.Add( key, SaveData[key] );
				}
				index++;
			}
			playfabManager.Instance.UploadGameData( FirstData, uploadSaveDataCallback );
			playfabManager.Instance.UploadGameData( SecondData, uploadSaveDataCallback );
		}
		else
		{
			playfabManager.Instance.UploadGameData( SaveData, uploadSaveDataCallback );
		}
    }

	// accessors

	public bool hasCheckedServerCredits()
	{
		return checkedServerCredits;
	}

    /// <summary>
    /// Runs the same checks as UploadAllGameData but returns at the first dirty category.
    /// </summary>
    public bool HasPendingData()
    {
        if ( PlayerData.GetAsServerValue() != null )
            return true;

        if ( achievementManager.Instance.GetAchievmentsAsServerValue() != null ) 
            return true;

        if ( TimeData.GetAsServerValue() != null )
            return true;

	    if ( promoData.GetAsServerValue() != null )
		    return true;

		if ( GetAllMapDataAsServerValue() != string.Empty )
			return true;

	    if ( GetAllLevelDataAsServerValue() != string.Empty )
		    return true;

		if ( GetAllStarsDataAsServerValue() != string.Empty )
			return true;

	    foreach ( trivGameData data in m_trivGamesData.Values )
	    {
		    if ( data.ServerSavingDisabled() )
				continue;

		    if ( data.GetScoreDataAsServerValue() != null )
			    return true;
	    }

        return false;
    }

    // Used if the user logged out and then created an account or logged in to one and we have data to update
    public void MarkDataUploaded()
    {
        // Clears dirty flags without sending anything. For each aggregate category, the flag is
        // cleared on every game once any server-enabled game is dirty. The score loop here does
        // not skip games with server saving disabled.
        if ( PlayerData.GetAsServerValue() != null )
            PlayerData.SetSaveToServer();
        if ( achievementManager.Instance.GetAchievmentsAsServerValue() != null ) 
            achievementManager.Instance.SetSavedToServer();
        if ( TimeData.GetAsServerValue() != null )
            TimeData.SetSaveToServer();
	    if (promoData.GetAsServerValue() != null)
		    promoData.SetSaveToServer();
        
	    if ( GetAllStarsDataAsServerValue() != string.Empty )
	    {
			foreach ( trivGameData data in m_trivGamesData.Values )
			{
				data.SetStarsDataSavedToServer();
			}
	    }
        
	    if ( GetAllMapDataAsServerValue() != string.Empty )
	    {
			foreach ( trivGameData data in m_trivGamesData.Values )
			{
				data.LevelMapData.SetSaveToServer();
			}
	    }
        
	    if ( GetAllLevelDataAsServerValue() != string.Empty )
	    {
			foreach ( trivGameData data in m_trivGamesData.Values )
			{
				data.SetLevelDataSavedToServer();
			}
	    }

	    foreach ( trivGameData data in m_trivGamesData.Values )
	    {
		    if ( data.GetScoreDataAsServerValue() != null )
				data.SetScoreDataSavedToServer();
	    }
    }

	// Used for profile completion calculations
	public static int CountLevelsCompleted()
	{
		// Sums completed levels over every game in the table, including ones excluded from server
		// saving.
		int count = 0;
		foreach ( trivGameData data in m_trivGamesData.Values )
		{
			count += data.LevelMapData.CountLevelsCompleted();
		}

		return count;
	}

	// Used for profile completion calculations
	public static int GetTotalGames()
	{
		return m_trivGamesData.Count;
	}

	public static trivGameData GetGameData( int gameIndex )
	{
		return m_trivGamesData[levelData.m_gameLevelDataNames[gameIndex]];
	}

	public static int GetTotalStarScore()
	{
		int totalScore = 0;
		foreach ( trivGameData data in m_trivGamesData.Values )
		{
			totalScore += data.GetTotalStarScore();
		}
		return totalScore;
	}

	public static int GetLastUnlockedLevel()
	{
		// Takes the largest last-unlocked index across games, and returns 0 when no game reports
		// more.
		int level = 0;
		foreach ( trivGameData data in m_trivGamesData.Values )
		{
			int l = data.LevelMapData.GetLastUnlockedLevel();
			if ( l > level )
				level = l;
		}
		return level;
	}
	
    /// <summary>
    /// Static, so it is shared by every instance and the static queries, and filled only by Init.
    /// </summary>
    static private Dictionary<string, trivGameData> m_trivGamesData = new Dictionary<string, trivGameData>();
    /// <summary>
    /// The game selected by SelectGameData.
    /// </summary>
    public static trivGameData gameData = null;

    /// <summary>
    /// Indexed in step with levelData.m_gameLevelDataNames; each entry is appended to "ScoreData"
    /// to form that game's server key.
    /// </summary>
    static public string[] m_dataExtensions = { "", "_t2", "_ts", "_tx" };

    public playerData PlayerData;
	public settingsData SettingsData;
	public timeData TimeData;
	public crossPromoData promoData;
    /// <summary>
    /// True while an upload is waiting for SaveUserDataResult.
    /// </summary>
    private bool savingToServer;
    /// <summary>
    /// Seconds until Update next looks for dirty data; zero or less means it looks now.
    /// </summary>
    private float saveTimer;
    private bool initialised = false;

	private bool checkedServerCredits = false;
    private bool gameActive = false;

	private Action<bool> m_creditCheckCallback;
	private Action<bool> m_recievedGameDataCallback;
    
    public multiplayerData multiplayerData;

	private static saveDataManager instance = null;

	private LoginService m_loginService;
	private BankService m_bankService;
}
