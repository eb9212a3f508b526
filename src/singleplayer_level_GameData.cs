using UnityEngine;

using Types;

/// <summary>
/// This class stores the Game Data relevent to a single level.
/// It should be instantiated once for each level in the game.
/// </summary>
public class singleplayer_level_GameData   {

	public const int LEVEL_DATA_VERSION = 1;

	string m_dataKey;
	int version;
	int dirty;	//Used to indicate that this data needs saving to the server

	int[] tileStates;	//State value for each individual tile.  State 1 is completed.
	int[] timestamps;	//timestamp for updatings state of tiles

	int m_iLevelIndex;	//Index of this level

	string m_levelDataName;
	string m_timestampDataName;

	string m_gameName;

	 ///Save data for the level currently being played.
	public singleplayer_level_GameData(string gameName) 
	{
		m_gameName = gameName;
		m_dataKey = m_gameName;
	}

	public void Reset()
	{
		version = LEVEL_DATA_VERSION;
		dirty = 1;

		// Each level has exactly 15 tiles; the saved array is 17 long, with version and dirty
		// first.
		tileStates = new int[15];
		for (int listIndex=0; listIndex<15; listIndex++) {
			tileStates [listIndex] = 0;
		}

		timestamps = new int[15];
		for (int listIndex=0; listIndex<15; listIndex++) {
			// -1 marks a tile with no timestamp.
			timestamps [listIndex] = -1;
		}
	}

	public void Load( int iLevelIndex )
	{	
		m_iLevelIndex = iLevelIndex;

		m_levelDataName = "SD_level_data_" + m_gameName + m_iLevelIndex;
		// The key includes the full level key, so it is unique per game and level.
		m_timestampDataName = "SD_timestamps_" + m_gameName + m_levelDataName;
		Reset ();

		if (PlayerPrefs.HasKey (m_levelDataName)) {
			int[] data = (PlayerPrefsX.GetIntArray (m_levelDataName));

			version = data [0];
			dirty = data [1];

			// Tile data starts at index 2, after the version and dirty fields.
			for (int i = 2; i < data.Length; i++) {
				tileStates [i-2] = data [i];
			}
		} else {
			Save ();
		}

		if (PlayerPrefs.HasKey(m_timestampDataName)) {
			timestamps = (PlayerPrefsX.GetIntArray (m_timestampDataName));
		} else {
			SaveTimestamps ();
		}

		bool timestampsDirty = false;

		// Add timestamps for older save formats where timestamps aren't valid.
		for (int i=0; i<tileStates.Length; i++) {
			// Tiles in state 2 need a timestamp for the unlock wait; older saves without one start
			// waiting from now.
			if ( tileStates[i] == 2 && timestamps[i] == -1)
			{
				timestamps[i] = helper.GetCurrentTimestamp();
				timestampsDirty = true;
			}
		}

		if (timestampsDirty)
		{
			SaveTimestamps ();
		}
		

		if (globals.UNLOCK_ALL_LEVELS)
		{
			for (int i=0; i<15; i++) {
				tileStates [i] = 3;
			}
		}
	}

	public void Save()
	{
		// No saving while everything is unlocked, so the forced state 3 is never written to disk.
		if (!globals.UNLOCK_ALL_LEVELS && !globals.DISABLE_SAVING)	//Don't save unless we have to...
		{
			int[] data = new int[17];

			data [0] = version;
			data [1] = dirty;

			for (int i=2; i<data.Length; i++) {
				data [i] = tileStates [i-2];
			}

			PlayerPrefsX.SetIntArray (m_levelDataName, data);
			PlayerPrefs.Save ();
		}
	}

	public void SaveTimestamps()
	{
		PlayerPrefsX.SetIntArray (m_timestampDataName, timestamps);
		PlayerPrefs.Save ();
	}

	public bool IsDirty()
	{
		return dirty == 1 ? true : false;
	}

	public void SaveIfDirty()
	{
		if ( dirty == 1 )
		{
			dirty = 0;
			Save ();
		}
	}

	public int GetLevelState( int iLevel )
	{
		if (globals.UNLOCK_ALL_LEVELS)
		{
			return 1;
		}

		return tileStates [iLevel];
	}

	public void SetLevelState( int iLevel, int iLevelState )
	{
		tileStates [iLevel] = iLevelState;
		dirty = 1;
		Save ();
	}

	public int GetUnlocksToNextLevel()
	{
		int unlockTargetForLevel = globals.GetLevelUnlockTarget();

		return unlockTargetForLevel - GetNumLevelsComplete();
	}

	public int GetNumLevelsComplete()
	{
		int numComplete = 0;
		for (int i = 0; i < 15 ; i++)
		{
			if (tileStates[i] == 1)
			{
				numComplete += 1;
			}
		}

		return numComplete;
	}

	public bool HasUnlockedNextLevel()
	{
		//Make sure this is not the last level
		if(m_iLevelIndex == levelData.GetNumLevels()-1)
		{
			return false;
		}

		//Make sure the next level is currently locked
		if (saveDataManager.gameData.LevelMapData.LevelMap_LevelStates[m_iLevelIndex + 1] > 0)
		{
			return false;
		}

		//See if all lists for the level have been completed
		if (GetUnlocksToNextLevel() <= 0)
		{
			return true;
		}

		return false;
	}

	public bool HasUnlockedLastLevel()
	{
		if (saveDataManager.gameData.LevelMapData.LevelMap_LevelStates[m_iLevelIndex] >= 3 )
		{
			return false;
		}

		//See if all lists for the level have been completed
		if (GetNumLevelsComplete() >= 15)
		{
			return true;
		}

		return false;
	}

	public int GetCurrentLevel()
	{ 
		return m_iLevelIndex;
	}

	public string GetAsServerValue()
	{
		bitset bits = new bitset();

		for (int i = 0; i < tileStates.Length; i++)
		{ 
			// Each state takes 2 bits, so 15 tiles fill 30 bits of a uint and states must be in
			// 0-3.
			bits.SetBits ((uint)tileStates [i], 2 * i, 2);
		}

		return bits.GetRawData ().ToString();
	}

	public int GetVersion()
	{
		return version;
	}

	public void RestoreServerData( uint data )
	{
		bitset bits = new bitset();
		bits.SetRawData (data);

		for (int i = 0; i < tileStates.Length; i++)
		{ 
			tileStates [i] = (int)bits.GetBits (2 * i, 2);
		}

		// Data restored from the server already matches the server, so it is not marked dirty.
		dirty = 0;
		Save ();
	}

	public void SetTempState( int level, int state )
	{
		// Only the saved copy gets the temporary state; memory is put back to the original
		// straight after saving.
		int origState = tileStates[level];
		tileStates[level] = state;

		if (state == 2)
		{
			int timestamp = helper.GetCurrentTimestamp ();
			timestamps[level] = timestamp;

			SaveTimestamps ();
		}

		Save ();
		tileStates[level] = origState;
	}

	public int GetTimestamp(int level)
	{
		return timestamps [level];
	}

	public void MakeDirty()
	{
		dirty = 1;
		Save ();
	}
}
