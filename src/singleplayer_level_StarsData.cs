/*
 * Keeps star counts for a level's 15 tiles in PlayerPrefs and packs them for server sync. Load
 * builds the key, resets to defaults, then reads the stored array or writes the defaults, so it
 * must run before other calls. Changes save at once and set the dirty flag, which SaveIfDirty and
 * RestoreServerData clear.
 */
using UnityEngine;
using Types;

public class singleplayer_level_StarsData   {

	public const int LEVEL_DATA_VERSION = 1;

	string m_dataKey;
	int version;

	int dirty;	//Used to indicate that this data needs saving to the server

	int[] tileStars;	//Star value for each individual tile.

	int m_iLevelIndex;	//Index of this level
	string m_levelDataName;

	string m_gameName;

	///Save data for the level stars.
	public singleplayer_level_StarsData (string gameName) 
	{
		m_gameName = gameName;

		m_dataKey = m_gameName;
	}

	public void Reset()
	{
		version = LEVEL_DATA_VERSION;
		dirty = 1;

		tileStars = new int[15];
		for (int level = 0; level < 15; level++) {
			tileStars [level] = 0;
		}
	}

	public void Load( int iLevelIndex )
	{	
		m_iLevelIndex = iLevelIndex;

		m_levelDataName = "SD_stars_data_" + m_dataKey + m_iLevelIndex;
		Reset ();

		if (PlayerPrefs.HasKey (m_levelDataName)) {
			int[] data = (PlayerPrefsX.GetIntArray (m_levelDataName));

			version = data [0];
			dirty = data [1];

			for (int i = 2; i < data.Length; i++) {
				tileStars [i-2] = data [i];
			}
		} else {
			Save ();
		}
	}

	public void Save()
	{
		
		if (!globals.DISABLE_SAVING)
		{
			// Layout: slot 0 is the version, slot 1 the dirty flag, and slots 2 to 16 the 15 tile
			// stars; Load reads them back in the same order.
			int[] data = new int[17];

			data [0] = version;
			data [1] = dirty;

			for (int i=2; i<data.Length; i++) {
				data [i] = tileStars [i-2];
			}

			PlayerPrefsX.SetIntArray (m_levelDataName, data);
			PlayerPrefs.Save ();
		}
	}

	public void SetStars( int listIndex, int numStars )
	{
		// Stars never go down: a tile holding 3 ignores a later 2, while an equal value still
		// saves and marks dirty.
		if (tileStars [listIndex] > numStars )
		{
			return;
		}
		tileStars [listIndex] = numStars;
		dirty = 1;
		Save ();
	}

	public int GetStars( int listIndex )
	{
		return tileStars [listIndex];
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

	public string GetAsServerValue()
	{
		bitset bits = new bitset();

		for (int i = 0; i < tileStars.Length; i++)
		{ 
			// Each tile takes two bits at offset 2*i, so tile 4 uses bits 8 and 9.
			bits.SetBits ((uint)tileStars [i], 2 * i, 2);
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

		for (int i = 0; i < tileStars.Length; i++)
		{ 
			tileStars [i] = (int)bits.GetBits (2 * i, 2);
		}

		dirty = 0;
		Save ();
	}

	public void MakeDirty()
	{
		dirty = 1;
		Save ();
	}

	public int GetTotalScore()
	{
		int iTotalScore = 0;

		// The 25 point bonus needs every tile to hold at least one star; all 15 tiles at 3 give
		// 45+25=70, exactly the threshold LevelComplete checks.
		bool bFirstRoundBonus = true;

		for (int i = 0; i < tileStars.Length; i++)
		{ 
			if (tileStars [i] == 0)
			{
				bFirstRoundBonus = false;
			}

			iTotalScore += tileStars [i];
		}

		if (bFirstRoundBonus)
		{
			iTotalScore += 25;
		}

		return iTotalScore;
	}

	public bool LevelComplete()
	{
		if ( GetTotalScore() >= 70)
		{
			return true;
		}

		return false;
	}
}
