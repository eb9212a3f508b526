using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Owns every level's tile, star and score record plus the level map, and builds the comma strings
/// for server sync.
/// </summary>
public class trivGameData{

	public spLevelData LevelMapData;					//Save data for the level map
	public singleplayer_level_GameData[] m_LevelData;	//Save data for every level (check status icons)
	public singleplayer_level_StarsData[] m_StarsData;	//Save data for stars completeness
	public singleplayer_level_GameData sp_level_data;  	//Save data for the level currently being played.
	public singleplayer_level_StarsData sp_stars_data; 	//Save data for stars on the current level
	public spLevelScores[] m_Scores;					//Save data for the level values

	public int currentLevel = -1;

	public string m_gameName;			//Name of the game, used for server check
	public string m_localDataName;		//Name of the game, used to save local data
	public string m_dataExtension;		//Extension for the data, used to load content from databank

	bool m_serverSavingDisabled;

	public trivGameData() {
	}

	/// <summary>
	/// Initialise the gamedata instance with the game name and data extension
	/// </summary>
	/// <param name="gameName">Game name.</param>
	/// <param name="dataExtension">Data extension.</param>
	public void Init(string gameName, string dataExtension)
	{
		m_gameName = gameName;
		m_localDataName = gameName;
		m_dataExtension = dataExtension;

		// This game name maps to an empty local key, so its PlayerPrefs keys carry no game-name
		// part.
		if (m_localDataName == "level_data_trivialist")
		{
			m_localDataName = string.Empty;
		}

		currentLevel = -1;

		// Reset comes before Load so fields missing from saved data keep default values.
		LevelMapData = new spLevelData(m_localDataName);
		LevelMapData.Reset();
		LevelMapData.Load();

		// All three per-level arrays use the same level count, so one index addresses the same
		// level in each.
		m_LevelData = new singleplayer_level_GameData[levelData.GetNumLevels ()];

		for (int i = 0; i < m_LevelData.Length; i++) {
			m_LevelData [i] = new singleplayer_level_GameData (m_localDataName);
			m_LevelData[i].Load(i);
		}

		m_StarsData = new singleplayer_level_StarsData[levelData.GetNumLevels ()];
		for (int i = 0; i < m_StarsData.Length; i++) {
			m_StarsData [i] = new singleplayer_level_StarsData (m_localDataName);
			m_StarsData[i].Load(i);
		}

		m_Scores = new spLevelScores[levelData.GetNumLevels ()];
		for (int i = 0; i < m_Scores.Length; i++) {
			m_Scores [i] = new spLevelScores (m_localDataName);
			m_Scores[i].Load(i);
		}
	}

	/// <summary>
	/// Reset the game and save states
	/// </summary>
	public void ResetGame()
	{
		LevelMapData.Reset();
		LevelMapData.Save();

		for (int i = 0; i < m_LevelData.Length; i++) {
			m_LevelData[i].Reset ();
			m_LevelData[i].Save ();

			m_Scores[i].Reset ();
			m_Scores[i].Save ();

			m_StarsData[i].Reset();
			m_StarsData[i].Save ();
		}
	}

	public bool ServerSavingDisabled()
	{
		return m_serverSavingDisabled;
	}

	public void DisableServerSaving( )
	{
		m_serverSavingDisabled = true;
	}
		
	public string GetScoreDataAsServerValue()
	{
		bool isDirty = false;

		for (int i = 0; i < m_Scores.Length; i++) {
			if (m_Scores[i].IsDirty())
			{
				isDirty = true;
			}
		}

		if (isDirty)
		{
			//Save version number in string
			string scoreData = 1 + ",";

			//Save each level's score value in the string
			for (int i = 0; i < m_Scores.Length; i++)
			{
				scoreData += m_Scores[i].GetAsServerValue () + ",";
			}
				
			return scoreData;
		}

		return null;
	}
		
	public void RestoreScoreData(string serverData)
	{
		int versionNumber = helper.GetCommaSeperatedValue(ref serverData, ",");

		// The trailing comma leaves an empty last piece, hence the minus one; extra server entries
		// beyond the local level count are ignored.
		int LevelArrayLength = serverData.Split (',').Length - 1;

		if ( LevelArrayLength > m_Scores.Length)
		{
			LevelArrayLength = m_Scores.Length;
		}

		for (int i = 0; i < LevelArrayLength; i++)
		{ 
			string value = helper.GetCommaSeperatedValueAsString(ref serverData, ",");
			m_Scores[i].RestoreServerData (value);
		}
	}

	public bool IsLevelDataDirty()
	{
		bool isDirty = false;

		for (int i = 0; i < m_LevelData.Length; i++) {
			if (m_LevelData [i].IsDirty ()) {
				isDirty = true;
			}
		}

		return isDirty;
	}

	public string GetLevelDataAsServerValue( bool ignoreNotDirty )
	{
		bool isDirty = false;

		for (int i = 0; i < m_LevelData.Length; i++) {
			if (m_LevelData [i].IsDirty ()) {
				isDirty = true;
			}
		}

		// ignoreNotDirty forces a full string even when nothing changed.
		if (isDirty || ignoreNotDirty)
		{
			//Save version number in string
			string levelData = m_LevelData[0].GetVersion() + ",";

			//Save each level's tile states in the string
			for (int levelIndex = 0; levelIndex < m_LevelData.Length; levelIndex++)
			{
				levelData += m_LevelData[levelIndex].GetAsServerValue() + ",";
			}

			return levelData;
		}

		//Return null, this is not dirty and doesn't need saved to the server
		return null;
	}

	public void RestoreLevelData(string serverData)
	{
		Debug.Log( "Restoring data - " + serverData );
		int sversionNumber = helper.GetCommaSeperatedValue(ref serverData, ",");

		int LevelArrayLength = serverData.Split (',').Length - 1;

		if ( LevelArrayLength > m_LevelData.Length )
		{
			LevelArrayLength = m_LevelData.Length;
		}

		for (int i = 0; i < LevelArrayLength; i++)
		{ 
			int data = helper.GetCommaSeperatedValue(ref serverData, ",");
			// Each value is a packed bitset of 2-bit tile states, see
			// singleplayer_level_GameData.RestoreServerData.
			m_LevelData[i].RestoreServerData ((uint)data);
		}
	}

	public void SetLevelDataSavedToServer()
	{
		for (int i = 0; i < m_LevelData.Length; i++) {
			// Clears the dirty flag after a successful upload and saves that locally.
			m_LevelData [i].SaveIfDirty ();
		}
	}

	public bool IsStarDataDirty()
	{
		bool isDirty = false;

		for (int i = 0; i < m_StarsData.Length; i++) {
			if (m_StarsData [i].IsDirty ()) {
				isDirty = true;
			}
		}

		return isDirty;
	}

	public string GetStarsDataAsServerValue( bool ignoreNotDirty )
	{
		bool isDirty = false;

		for (int i = 0; i < m_StarsData.Length; i++) {
			if (m_StarsData [i].IsDirty ()) {
				isDirty = true;
			}
		}

		if (isDirty || ignoreNotDirty)
		{
			//Save version number in string
			string starsData = m_StarsData[0].GetVersion () + ",";

			//Save each level's stars in the string
			for (int levelIndex = 0; levelIndex < m_LevelData.Length; levelIndex++)
			{
				starsData += m_StarsData[levelIndex].GetAsServerValue () + ",";
			}

			return starsData;
		}

		//Return null, this is not dirty and doesn't need saved to the server
		return null;
	}

	public void RestoreStarsData(string serverData)
	{
		int sversionNumber = helper.GetCommaSeperatedValue(ref serverData, ",");

		int LevelArrayLength = serverData.Split (',').Length - 1;

		if ( LevelArrayLength > m_StarsData.Length)
		{
			LevelArrayLength = m_StarsData.Length;
		}

		for (int i = 0; i < LevelArrayLength; i++)
		{ 
			int data = helper.GetCommaSeperatedValue(ref serverData, ",");
			m_StarsData[i].RestoreServerData ((uint)data);
		}
	}

	public void SetStarsDataSavedToServer()
	{
		for (int i = 0; i < m_StarsData.Length; i++) {
			m_StarsData [i].SaveIfDirty ();
		}
	}

	public void SetScoreDataSavedToServer()
	{
		for (int i = 0; i < m_Scores.Length; i++) {
			m_Scores [i].SaveIfDirty ();
		}
	}

	/// <summary>
	/// Sets the single player level that is being played
	/// </summary>
	/// <param name="iLevelSelected">Index of the current level being played in singleplayer</param>
	public void SetSinglePlayerLevel(int iLevelSelected)
	{
		currentLevel = iLevelSelected;

		// These point at the shared per-level objects, so changes through them show in the arrays
		// too.
		sp_level_data = m_LevelData[currentLevel];
		sp_stars_data = m_StarsData [currentLevel];
	}

	/// <summary>
	/// Sets the state of a list item in the level map, this counts list progress for all levels combined.
	/// </summary>
	public void SetLevelState(int iLevel, int iState)
	{
		LevelMapData.SetLevelState (iLevel, iState);
	}

	public void SetTempLevelState(int iLevel, int iState)
	{
		// Free play and having no level selected both skip progress saving.
		if ( globals.freePlayMode )
		{
			return;
		}
		if ( currentLevel == -1 )
		{
			return;
		}

		m_LevelData [currentLevel].SetTempState (iLevel, iState);
	}
		
	/// <summary>
	/// Get the state of an individual list item for a level
	/// </summary>
	/// <returns>The list state.</returns>
	/// <param name="listNumber">List number.</param>
	public int GetListState(int listNumber)
	{
		return m_LevelData [currentLevel].GetLevelState (listNumber);
	}

	/// <summary>
	/// Sets the score for individual category lists in the game
	/// </summary>
	public void SetScore(int level, int score)
	{
		if (globals.freePlayMode) {
			return;
		}
		if (currentLevel == -1) {
			return;
		}
		m_Scores [currentLevel].SetScore (level, score);
	}

	public string GetTileUnlockTimeAsString(int level, int listNum, bool lowerCase = false )
	{
		string timeString = helper.GetTimeLeftAsString(GetTileUnlockTime(level, listNum), lowerCase);

		return timeString;
	}

	public int GetTileUnlockTime(int level, int listNum)
	{
		//Get timestamp for the state of this tile
		int timestamp = m_LevelData[level].GetTimestamp(listNum);
		int diff = helper.GetCurrentTimestamp() - timestamp;

		// A negative result means the tile's wait is over; a tile with no timestamp holds -1,
		// which gives a large diff.
		int timeToUnlock = globals.LIST_UNLOCK_TIME - diff;

		return timeToUnlock;
	}


	public int GetTotalStarScore()
	{
		int totalScore = 0;
		for (int i = 0; i < m_StarsData.Length; i++)
		{
			// Each level's total includes its bonus, see
			// singleplayer_level_StarsData.GetTotalScore.
			totalScore += m_StarsData [i].GetTotalScore ();
		}

		return totalScore;
	}

}
