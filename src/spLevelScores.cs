/*
 * Holds 15 scores for one level of one game in PlayerPrefs. The key is built from the game name
 * and level index, and the value is 17 ints: version, dirty flag, then the scores.
 */
using UnityEngine;

public class spLevelScores
{
	// constants
	public const int LEVEL_DATA_VERSION = 1;
    private string m_gameName;

	// variables
	private int version;
	private int dirty;
	private int[] scores;
	private int m_iLevelIndex;
	private string m_levelDataName;
	
	public spLevelScores( string gameName )
	{
        m_gameName = gameName;
	}
	
	public void Reset()
	{
		version = LEVEL_DATA_VERSION;
		dirty = 1;
		scores = new int[15];
		
		for ( int i = 0; i < 15; ++i )
		{
			scores[i] = 0;	
		}
	}

	/// <summary>
	/// Reset runs first, so a shorter stored array leaves the trailing scores at 0. Load must come
	/// before any Save, because it sets the storage key.
	/// </summary>
	public void Load( int iLevelIndex )
	{
		m_iLevelIndex = iLevelIndex;
		m_levelDataName = "SD_level_scores_" + m_gameName + m_iLevelIndex;
		
		Reset(); // reset to default values
		
		if ( PlayerPrefs.HasKey(m_levelDataName) )
		{
			int[] data = PlayerPrefsX.GetIntArray( m_levelDataName );
			
			version = data[0];
			dirty = data[1];
			
			// get scores
			for ( int i = 2; i < data.Length; ++i )
			{
				scores[i-2] = data[i];	
			}
		}
		else
		{
			// not loaded from yet
			Save();
		}
	}

	public void Save()
	{
		// Either global flag turns off every local write.
		if ( globals.UNLOCK_ALL_LEVELS || globals.DISABLE_SAVING )
		{
			return;
		}
		
		int[] data = new int[17];
		
		data[0] = version;
		data[1] = dirty;
		
		// save off scores to data array
		for ( int i = 2; i < data.Length; ++i )
		{
			data[i] = scores[i-2];	
		}
		
		PlayerPrefsX.SetIntArray( m_levelDataName, data );
		PlayerPrefs.Save();
	}
	
	public bool IsDirty()
    {
        return (dirty == 1);
    }

    public void MakeDirty()
    {
        dirty = 1;
		Save();
    }

    public void SaveIfDirty()
    {
        if ( dirty == 1 )
        {
            // save to server here and mark for saving localy
            dirty = 0;
            Save();
        }
    }

    /// <summary>
    /// Each score is followed by ':', giving 15 entries such as "10:0:...". The dirty flag is not
    /// checked here.
    /// </summary>
    public string GetAsServerValue()
    {
		string data = string.Empty;

		for ( int i = 0; i < 15; ++i )
		{
			data += scores[i].ToString() + ":";
		}

		return data;
    }

    /// <summary>
    /// Reads 15 ':'-separated values through helper, which takes data by ref, then treats the
    /// scores as matching the server.
    /// </summary>
    public void RestoreServerData( string data )
    {
        // restore the low score
        for ( int i = 0; i < 15; i++ )
        {
            scores[i] = helper.GetCommaSeperatedValue( ref data, ":" );
        }

        // save to player stats
        dirty = 0;
        Save();
    }

	/// <summary>
	/// level is a score slot from 0 to 14.
	/// </summary>
	public void SetScore( int level, int score )
	{
		scores[level] = score;
		dirty = 1;
		Save();
	}
}
