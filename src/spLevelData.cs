/*
 * Keeps one game's level states in PlayerPrefs under DATA_KEY plus the game name, as an int array
 * of version, dirty flag, current level, then one int per level. Setters raise the dirty flag and
 * save at once, and SetSaveToServer and RestoreData clear it. GetAsServerValue produces the
 * compact string that is uploaded.
 */
using UnityEngine;

public class spLevelData
{
	// constants
	public const int LEVEL_DATA_VERSION = 1;
	
	// PlayerPrefs keys
	public const string DATA_KEY = "SD_LevelData";
    private string m_gameName;
	private string m_dataKey;

	public spLevelData( string gameName )
	{
		m_gameName = gameName;
		m_dataKey = DATA_KEY + gameName;
	}
	
	public void Reset()
	{
		versionNumber = LEVEL_DATA_VERSION;
		dirty = 1;
		currentLevel = 0;

		// Save stores every slot, after a three-int header.
		LevelMap_LevelStates = new int[levelData.GetNumLevels() + 1]; // including demo levels
        // set level states all to locked
        for ( int i = 0; i < LevelMap_LevelStates.Length; ++i )
		{
			LevelMap_LevelStates[i] = 0;	
        }
        
		// unlock first level
		LevelMap_LevelStates[0] = 1;
	}
	
	public void MakeDirty()
	{
		dirty = 1;
		Save();
	}
	
	/// <summary>
	/// Reset must run first so the array exists. Stored states are copied in from data index 3,
	/// which requires the stored list to be no longer than the current array.
	/// </summary>
	public void Load()
	{
		
		if ( PlayerPrefs.HasKey(m_dataKey) )
		{
			int[] data = PlayerPrefsX.GetIntArray( m_dataKey );
			
			// update version number
			versionNumber = data[0];
			
			// load data
			if ( versionNumber >= 1 )
			{
				// load new data
				dirty = data[1];
				
				// load current level
				currentLevel = data[2];			
				
				// set level states
				for ( int i = 3; i < data.Length; ++i )
				{
					LevelMap_LevelStates[i-3] = data[i];	
				}
			}
		}
		else
		{
			Save();
		}
	}
	
	public void Save()
	{
		int[] data = new int[LevelMap_LevelStates.Length+3];
		 
		data[0] = versionNumber = LEVEL_DATA_VERSION;
		data[1] = dirty;
		data[2] = currentLevel;

		for ( int i = 3; i < data.Length; ++i )
		{
			data[i] = LevelMap_LevelStates[i-3];
		}
		
		PlayerPrefsX.SetIntArray(m_dataKey, data );
		PlayerPrefs.Save();
	}

	public void SetLevelState ( int levelNum, int state )
	{
		LevelMap_LevelStates [levelNum] = state;
		dirty = 1;
		Save();
	}

	/// <summary>
	/// Returns 0 unless the first state is at least 2. Otherwise it returns the index before the
	/// first state below 1, or the last index if there is none. Example: states [3,3,1,0] give 2.
	/// </summary>
	public int GetLastUnlockedLevel()
	{
		if ( LevelMap_LevelStates[0] < 2 )
			return 0;

		for ( int i = 0; i < LevelMap_LevelStates.Length; i++)
		{
			if ( LevelMap_LevelStates[i] < 1 )
				return i-1;
		}
		return LevelMap_LevelStates.Length - 1;
	}

	/// <summary>
	/// Counts states of 3 or more.
	/// </summary>
	public int CountLevelsCompleted()
	{
		int count = 0; 
		for ( int i = 0; i < LevelMap_LevelStates.Length; i++)
		{
			if ( LevelMap_LevelStates[i] >= 3 )
				count++;
		}
		return count;
	}
	
    /// <summary>
    /// Digits are joined with no separator, so each state must be a single digit; version 1 with
    /// states [2,1,0] gives "1,210". ignoreNotDirty forces output for the aggregate upload.
    /// </summary>
    public string GetAsServerValue( bool ignoreNotDirty )
    {
        if (dirty == 1 || ignoreNotDirty)
        {
			string data = versionNumber.ToString() + ",";

			for ( int i = 0; i < LevelMap_LevelStates.Length; ++i )
			{
				data += LevelMap_LevelStates[i].ToString();
			}

			return data;
        }
        else
        {
            return null;
        }
    }

    public bool IsDirty()
    {
        return (dirty == 1);
    }

    public void SetSaveToServer()
    {
        dirty = 0;
        Save();
    }

    /// <summary>
    /// Accepts "1,&lt;digits&gt;" or the comma-less "1&lt;digits&gt;" form. The comma-less form is
    /// ignored unless it starts with '1' and its digit count matches the array. Each character
    /// becomes one state through char.GetNumericValue, which gives -1 for a non-digit.
    /// </summary>
    public void RestoreData(string serverData)
    {
        // Do we have the version number to check?
        if ( serverData.IndexOf(",") == -1 )
        {
            if (serverData[0] == '1')
            {
                serverData = serverData.Substring(1);
                // Double check the length of the data
                if ( LevelMap_LevelStates.Length != serverData.Length )
                {
                    // ignore the data
                    return;
                }
            }
            else
            {
                // version number is incorrect - ignore
                return;
            }
        }

        int version = helper.GetCommaSeperatedValue(ref serverData, ",");
        for ( int i = 0; i < serverData.Length; i++ )
        {
            char c = serverData[i];
            int number = (int)char.GetNumericValue(c);    
            LevelMap_LevelStates[i] = number;
        }

        // save to player stats
        dirty = 0;
        Save();
    }

	// variables
	public int currentLevel;
	public int[] LevelMap_LevelStates;
    private int versionNumber;
	private int dirty;
}
