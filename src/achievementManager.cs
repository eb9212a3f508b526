/*
 * Tracks the game's 29 achievements, the play-time and perfect-list counters behind them, and
 * their sync with a server and an achievement service. The lazily built singleton runs Init from
 * its constructor. Init builds the achievement objects in a fixed order, and each index is also
 * the id used for names, descriptions, service calls and bit positions. Counters live in memory
 * and in PlayerPrefs, and a dirty flag, also kept in PlayerPrefs, marks data the server has not
 * seen. GetAchievmentsAsServerValue packs everything into one comma string, SetSavedToServer
 * clears the dirty state after a send, and RestoreData reads the same format back.
 */
using UnityEngine;
using Trivialist;

public class achievementManager
{
	Achievement[] 				achievements;
	FrameworkOverlay.AchievementService m_achievementService;
	/// <summary>
	/// Indexed in step with the achievements array and achievmentDesc; an index outside 0 to 28
	/// throws IndexOutOfRangeException.
	/// </summary>
	string[] achievmentNames = new string[]
	{
		"Completist!",
		"Super Completist!",
		"Ultra Completist!",
		"Level 10!",
		"Level 20!",
		"Level 30!",
		"Level 40!",
		"Level 50!",
		"Level 60!",
		"Level 70!",
		"Level 80!",
		"Super Sorter!",
		"Ultra Sorter!",
		"Magic Matcher!",
		"Ultra Matcher!",
		"Stunning Selector!",
		"Ultra Selector!",
		"Committed trivialist",
		"Shining Star",
		"Shooting Star",
		"Star Power",
		"Super Star",
		"Mega Completist!",
		"Ultimate Completist!",
		"Ultimate Selector",
		"Ultimate Matcher",
		"Ultimate Sorter",
		"Dark Star",
		"Star Lord"
	};

	string[] achievmentDesc = new string[]
	{
		"Player has completed all 15 lists in any one level",
		"Completing all 15 lists for ten levels",
		"Completing all 15 lists for fifty levels",
		"unlock level 10",
		"unlock level 20",
		"unlock level 30",
		"unlock level 40",
		"unlock level 50",
		"unlock level 60",
		"unlock level 70",
		"unlock level 80",
		"sort 10 lists perfectly",
		"sort 100 lists perfectly",
		"match 10 lists perfectly",
		"match 100 lists perfectly",
		"select 10 lists perfectly",
		"select 100 lists perfectly",
		"play for more than 24 hours in total",
		"Get 25 Star Points",
		"Get 50 Star Points",
		"Get 150 Star Points",
		"Get 500 Star Points",
		"Complete all 15 lists for 100 levels",
		"Complete all 15 lists for 150 levels",
		"Select 200 lists perfectly",
		"Match 200 lists perfectly",
		"Sort 200 lists perfectly",
		"Get 1000 Star Points",
		"Get 2000 Star Points"
	};

	float m_TotalPlayTime;
	/// <summary>
	/// One counter per game type, indexed by the eGames value cast to int; Init makes the array
	/// three long.
	/// </summary>
	int[] m_ListsPerfected;
	/// <summary>
	/// 1 when local data has changed since the last server save and 0 otherwise; it is mirrored in
	/// the "achievments_dirty" pref so it survives restarts.
	/// </summary>
	private int dirty;


	/// Implement Singleton pattern
	static private achievementManager    instance;
	public achievementManager()
	{
		// Because Init runs on construction, the first access to Instance loads saved achievements
		// and pushes progress to the service.
		Init ();
	}

	static public achievementManager Instance
	{
		get
		{
			if(instance == null)
			{
				instance = new achievementManager();
			}
			return instance;
		}
	}

	void Init(bool reset = false)
	{
		// Fetched from the global director on each Init; RefreshProgress at the end calls into
		// this service, so it must be registered before the manager is first used.
		m_achievementService = CoreFramework.GlobalDirector.Service<FrameworkOverlay.AchievementService> ();

		// reset stat tracking vars
		m_TotalPlayTime			= 0.0f;
		m_ListsPerfected 		= new int[3];

		for( int i = 0; i < m_ListsPerfected.Length; ++i )
		{
			m_ListsPerfected[i]	= 0;
		}

		// clear out any existing achievements
		achievements = new Achievement[29];

		// setup the various achievement objects
		achievements[0]		= new Achievement_CompleteXLists( 1 );
		achievements[1]		= new Achievement_CompleteXLists( 10 );
		achievements[2]		= new Achievement_CompleteXLists( 50 );

		// unlocking levels
		achievements[3]		= new achievement_UnlockLevel( 10 );
		achievements[4]		= new achievement_UnlockLevel( 20 );
		achievements[5]		= new achievement_UnlockLevel( 30 );
		achievements[6]		= new achievement_UnlockLevel( 40 );
		achievements[7]		= new achievement_UnlockLevel( 50 );
		achievements[8]		= new achievement_UnlockLevel( 60 );
		achievements[9]		= new achievement_UnlockLevel( 70 );
		achievements[10]	= new achievement_UnlockLevel( 80 );

		// perfectly completed lists
		achievements[11]	= new achievement_Perfect( eGames.Eg_SORT, 10 ); 	// type 0 - Select . 1 - Sort . 2 - Match
		achievements[12]	= new achievement_Perfect( eGames.Eg_SORT, 100 );
		achievements[13]	= new achievement_Perfect( eGames.Eg_SELECT, 10 );
		achievements[14]	= new achievement_Perfect( eGames.Eg_SELECT, 100 );		// 100
		achievements[15]	= new achievement_Perfect( eGames.Eg_MATCH, 10 );
		achievements[16]	= new achievement_Perfect( eGames.Eg_MATCH, 100 );

		// play time
		achievements[17]	= new achievement_PlayTime( 86400 );	// 1 day
        // This entry's identifier is set here, and AchievementUnlocked logs it to the service when
        // the achievement unlocks; an empty identifier logs nothing.
        achievements[17].m_serviceIdentifier = "Committed";

		// number of stars
		achievements[18]	= new achievement_ReachStars( 25 );		// 15*5/3
		achievements[19]	= new achievement_ReachStars( 50 );
		achievements[20]	= new achievement_ReachStars( 150 );		// 15*2*5
		achievements[21]	= new achievement_ReachStars( 500 );

		//add new ones
		achievements[22]	= new Achievement_CompleteXLists( 100 );
		achievements[23]	= new Achievement_CompleteXLists( 150 );

		achievements[24]	= new achievement_Perfect( eGames.Eg_MATCH, 200 );
		achievements[25]	= new achievement_Perfect( eGames.Eg_SELECT, 200 );
		achievements[26]	= new achievement_Perfect( eGames.Eg_SORT, 200 );

        //more stars
        achievements[27]    = new achievement_ReachStars(1000);
        achievements[28]    = new achievement_ReachStars(2000);

		// Setup IDs for each achievement here...
		for( int i = 0; i < achievements.Length; ++i )
		{
			// SetID gives each object its array index, which is also its bit in the server bitset;
			// on reset, each object is cleared instead of loaded.
			achievements[i].SetID( i );

			if( !reset )
			{
				achievements[i].Load();
			}
			else
			{
				achievements[i].Reset();
			}
		}
			
		// load saved tracking stats
		dirty = 0;
		if( !reset )
		{
			if( PlayerPrefs.HasKey("achievements_tracking_perfects") )
			{
				// Replaces the array of three zeros built above with the stored counts.
				m_ListsPerfected = PlayerPrefsX.GetIntArray("achievements_tracking_perfects");
			}
			
			if( PlayerPrefs.HasKey("achievements_tracking_timeplayed") )
			{
				m_TotalPlayTime = PlayerPrefs.GetFloat("achievements_tracking_timeplayed");
			}

			if( PlayerPrefs.HasKey( "achievments_dirty" ) )
			{
				dirty = PlayerPrefs.GetInt( "achievments_dirty" );
			}
		}
		else
		{
			// On reset, the zeroed counters are written back and the dirty flag is set, so the
			// cleared state is sent on the next server save.
			PlayerPrefsX.SetIntArray("achievements_tracking_perfects",m_ListsPerfected);
			PlayerPrefs.SetFloat("achievements_tracking_timeplayed",m_TotalPlayTime);
            PlayerPrefs.SetInt( "achievments_dirty", 1 );
            dirty = 1;

            PlayerPrefs.Save();
		}

        // Runs on both the load path and the reset path, so the service reflects the current
        // counts.
        RefreshProgress();

	}
	
    /// <summary>
    /// Pushes current progress to the service by achievement index. Completion entries get the
    /// completed-level count, unlock entries get the last unlocked level plus one, perfect entries
    /// get the count for their game type, and star entries get the total star score. These indexes
    /// must match the positions assigned in Init.
    /// </summary>
    public void RefreshProgress() {

        var unlockedLevels = saveDataManager.CountLevelsCompleted();
        m_achievementService.SetAchievementRepetition(0, unlockedLevels);
        m_achievementService.SetAchievementRepetition(1, unlockedLevels);
        m_achievementService.SetAchievementRepetition(2, unlockedLevels);
        
        m_achievementService.SetAchievementRepetition(22, unlockedLevels);
        m_achievementService.SetAchievementRepetition(23, unlockedLevels);

        int unlockedLevel = saveDataManager.GetLastUnlockedLevel();
        // These are +1 to account for dev making Level 1 across the code as index 0
        for(int i = 3; i <= 10; i++ ) {
            m_achievementService.SetAchievementIntValue(i, unlockedLevel + 1);
        }

        // Sort counts go to entries 11, 12 and 26, matching the Eg_SORT entries built in Init;
        // select and match follow below in the same way.
        int numLists = GetNumPerfectedGames( (int)eGames.Eg_SORT );
        m_achievementService.SetAchievementRepetition(11, numLists);
        m_achievementService.SetAchievementRepetition(12, numLists);
        m_achievementService.SetAchievementRepetition(26, numLists);

        numLists = GetNumPerfectedGames((int)eGames.Eg_SELECT);
        m_achievementService.SetAchievementRepetition(13, numLists);
        m_achievementService.SetAchievementRepetition(14, numLists);
        m_achievementService.SetAchievementRepetition(25, numLists);

        numLists = GetNumPerfectedGames((int)eGames.Eg_MATCH);
        m_achievementService.SetAchievementRepetition(15, numLists);
        m_achievementService.SetAchievementRepetition(16, numLists);
        m_achievementService.SetAchievementRepetition(24, numLists);
        
        int stars = saveDataManager.GetTotalStarScore();
        for( int i = 18; i <= 21; ++i ) {
            m_achievementService.SetAchievementIntValue( i, stars );
        }

        m_achievementService.SetAchievementIntValue(27, stars);
        m_achievementService.SetAchievementIntValue(28, stars);

    }

    public void ResetData()
    {
        Init(true);
    }
    
	/// <summary>
	/// Adds to the in-memory total only; nothing is saved or marked dirty until SavePlayTime.
	/// </summary>
	public void UpdatePlayTime( float fTime )
	{
		m_TotalPlayTime += fTime;
	}

	public void SavePlayTime()
	{
		PlayerPrefs.SetFloat("achievements_tracking_timeplayed",m_TotalPlayTime);
        PlayerPrefs.SetInt( "achievments_dirty", 1 );
        dirty = 1;

        PlayerPrefs.Save();
	}

	public void AddPerfectedGame( int gameType )
	{
		// gameType indexes m_ListsPerfected directly, so a value outside 0 to 2 throws before
		// anything is logged or saved.
		++m_ListsPerfected[gameType];
        string eventId = AchievementIdentifiers.GetPerfectEvent(gameType);
        // Logs one occurrence of the per-type perfect event to the service, then saves the new
        // counts at once.
        m_achievementService.LogEvent(eventId, 1);

        PlayerPrefsX.SetIntArray("achievements_tracking_perfects",m_ListsPerfected);
        PlayerPrefs.SetInt( "achievments_dirty", 1 );
        dirty = 1;

        PlayerPrefs.Save();
    }

	public int GetNumPerfectedGames( int gameType )
	{
		return m_ListsPerfected[gameType];
	}

	public float GetTotalPlayTime()
	{
		return m_TotalPlayTime;
	}

	
	public bool IsUnlocked( int iAchievementIndex )
	{
		return achievements[iAchievementIndex].IsUnlocked();
	}
	
	public string GetAchievementName( int iAchievementIndex )
	{
		return achievmentNames[iAchievementIndex];
	}
	
	public string GetAchievementDesc( int iAchievementIndex )
	{
		return achievmentDesc[iAchievementIndex];
	}

	/// <summary>
	/// Unlocks at most one achievement per call. It returns the index of the first locked
	/// achievement whose condition now holds, or -1 if there is none, so a caller wanting every
	/// pending unlock must keep calling until it gets -1.
	/// </summary>
	public int AchievementUnlocked()
	{
		for( int i = 0; i < achievements.Length; ++i )
		{
			if( !achievements[i].IsUnlocked() && achievements[i].CheckComplete() )
			{
				achievements[i].Unlock();
				if (achievements[i].m_serviceIdentifier != string.Empty) {
					m_achievementService.LogEvent(achievements[i].m_serviceIdentifier, 1);
				}
				return i;
			}
		}
		return -1;
	}
	
	public string GetAchievmentsAsServerValue()
	{
		bool bUpdate = false;

		// The string is built when the manager flag is set or any achievement reports itself
		// dirty; otherwise the method returns null, meaning there is nothing new to send.
		if( dirty == 1 )
		{
			bUpdate = true;
		}
		else
		{
			for( int i = 0; i < achievements.Length; ++i )
			{
				if( achievements[i].IsDirty() )
				{
					bUpdate = true;
					break;
				}
			}
		}
			
		if( bUpdate )
		{		
			// pack a bitset for the achievements
			bitset set = new bitset();
	
			// Bit i holds achievement i, so the 29 achievements fit in the 32-bit set.
			for( int i = 0; i < achievements.Length; ++i )
			{
				if( achievements[i].IsUnlocked( ) )
				{
					set.SetBits(1,i,1);
				}
				else
				{
					set.SetBits(0,i,1);
				}
			}
	
			// compile overall saveData string
			int iTime = (int) m_TotalPlayTime;
			// The fields are the version 1, whole seconds played with the fraction dropped, the
			// three perfect counts in index order, and the bitset as an unsigned number. For
			// example, "1,3600,4,0,2,5" means an hour of play with achievements 0 and 2 unlocked.
			string strData = "1," + iTime.ToString() + "," +
				m_ListsPerfected[0].ToString() + "," +
					m_ListsPerfected[1].ToString() + "," +
					m_ListsPerfected[2].ToString() + "," +
					set.GetRawData( ).ToString();
			return strData; // new string as server value (or null if no change)
		}
		
		return null;
	}

	/// <summary>
	/// Call this after the string from GetAchievmentsAsServerValue has been stored. It clears the
	/// manager and per-achievement dirty flags, so the next call returns null until something
	/// changes.
	/// </summary>
	public void SetSavedToServer()
	{
		// clear all dirty flags
		dirty = 0;
		PlayerPrefs.SetInt( "achievments_dirty", 0 );
		
		for( int i = 0; i < achievements.Length; ++i )
		{
			achievements[i].SetSavedToServer();
		}

		PlayerPrefs.Save();
	}
	
	public void RestoreData( string serverData )
	{
		// Fields are read in the same order that GetAchievmentsAsServerValue writes them.
		int idx = helper.GetCommaSeperatedValue(ref serverData,",");	// dataversion
		m_TotalPlayTime	= helper.GetCommaSeperatedValue(ref serverData,",");
		m_ListsPerfected[0] = helper.GetCommaSeperatedValue(ref serverData,",");
		m_ListsPerfected[1] = helper.GetCommaSeperatedValue(ref serverData,",");
		m_ListsPerfected[2] = helper.GetCommaSeperatedValue(ref serverData,",");
		// The last field is cast to uint and loaded into a bitset; bit i then marks achievement i
		// as unlocked or locked.
		uint data = (uint) helper.GetCommaSeperatedValue(ref serverData,",");
		
		bitset set = new bitset();
		set.SetRawData( data );
		
		for( int i = 0; i < achievements.Length; ++i )
		{
			achievements[i].SetUnlocked( (int) set.GetBits( i, 1 ) );
		}
		
		PlayerPrefsX.SetIntArray("achievements_tracking_perfects",m_ListsPerfected);
		PlayerPrefs.SetFloat("achievements_tracking_timeplayed",m_TotalPlayTime);

		// clear all dirty flags
		dirty = 0;
		// The restored data matches the server, so it is stored as clean.
		PlayerPrefs.SetInt( "achievments_dirty", 0 );
		PlayerPrefs.Save();
	}
	
	/// <summary>
	/// Use this when something changes that the server should receive; the next
	/// GetAchievmentsAsServerValue call then returns a string.
	/// </summary>
	public void MakeDirty()
	{
		// something has changed. Force an update
		dirty = 1;
		PlayerPrefs.SetInt( "achievments_dirty", 1 );
		PlayerPrefs.Save();
	}
}
