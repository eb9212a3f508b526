using UnityEngine;

/// <summary>
/// Holds the player's daily and unlock-timer state, saved locally as an 8-int array under DATA_KEY
/// and sent to the server as a comma string.
/// </summary>
public class timeData
{
	public const int TIME_DATA_VERSION = 2;

	public const string DATA_KEY = "SD_TimeData";

	int versionNumber;
	int dirty; //Used to indicate that this data needs saving to the server
	int first_playtime;	//Timestamp for the very first lasunch
	int last_time_check;
	int last_reward_day; //Check to reward on next day
	int num_levels_unlocked_today;
	int level_unlock_timer;
	int seen_cross_promo_today;
	
	bool new_day = false;

	/***********************************
	 * Functions for saving / loading timeData
	 * 
	 * Call 'Reset' to reset all data to default values (Does not remove saved state on local device)
	 * Call 'StoreStartTime' to store the current time as the first play time for the local Player
	 *	
	 *	This will store all local data on the device
	 * 
	 * ***********/

	/// <summary>
	/// Resets all data stored within the timeData instance.
	/// NOTE: This does not remove any data that is currently saved
	/// </summary>
	public void Reset(bool resetGame = false)
	{
		last_reward_day = 0;
		num_levels_unlocked_today = 0;
		seen_cross_promo_today = 0;
		if (resetGame)
		{
			dirty = 1;
		}
		level_unlock_timer = 0;
	}

	/// <summary>
	/// Stores the time passed as a parameter as the first playtime
	/// </summary>
	/// <param name="currentTime">Current timestamp.</param>
	public void StoreStartTime(int currentTime)
	{
		first_playtime = currentTime;
		last_time_check = currentTime;
	}

	/// <summary>
	/// Loads this data and applies any localised save state
	/// </summary>
	public void Load()
	{
		// With no saved key, a fresh record is created and marked dirty so the first server sync
		// uploads it.
		if (PlayerPrefs.HasKey(DATA_KEY))
		{
			int[] data = (PlayerPrefsX.GetIntArray(DATA_KEY));

			versionNumber = data[0];

			// Older arrays are migrated in place: version 1 only carries fields up to index 5, so
			// the unlock timer and promo flag keep their current values.
			if (versionNumber < TIME_DATA_VERSION)
			{
				if (versionNumber == 1)
				{
					//Migrate the data
					first_playtime = data[2];
					last_time_check = data[3];
					last_reward_day = data[4];
					num_levels_unlocked_today = data[5];
				}

				dirty = 1;
				Save();
			}
			else
			{
				dirty = data[1];
				first_playtime = data[2];
				last_time_check = data[3];
				last_reward_day = data[4];
				num_levels_unlocked_today = data[5];
				level_unlock_timer = data[6];

				// Arrays saved before the promo flag existed hold only 7 values, so index 7 is
				// read only when present.
				if (data.Length > 7)
				{ 
					seen_cross_promo_today = data[7];
				}

				//New check for time since unlocking levels
				CheckTimeToUnlockHealth();
			}
		}
		else
		{
			//Each a new save object
			dirty = 1;
			Save();
		}
	}

	/// <summary>
	/// Save the data into player prefs.
	/// </summary>
	public void Save()
	{
		//Save time data to player prefs
		int[] dataToSave = new int[8];

		// Save always writes version 2, so after a migration the next Load takes the
		// current-format branch.
		dataToSave[0] = versionNumber = 2;
		dataToSave[1] = dirty;
		dataToSave[2] = first_playtime;
		dataToSave[3] = last_time_check;
		dataToSave[4] = last_reward_day;
		dataToSave[5] = num_levels_unlocked_today;
		dataToSave[6] = level_unlock_timer;
		dataToSave[7] = seen_cross_promo_today;

		PlayerPrefsX.SetIntArray(DATA_KEY, dataToSave);
		PlayerPrefs.Save();
	}

	/// <summary>
	/// Sets up the time data using the local time.
	/// </summary>
	public void SetupFromLocalTime()
	{
		new_day = helper.CheckForNewDay(last_time_check, helper.GetCurrentTimestamp());
	}

	/// <summary>
	/// Sets up the time data using the server time. (NOTE: This is passed in as a timestamp)
	/// </summary>
	/// <param name="currentTimeStamp">Current time stamp.</param>
	public void SetupFromServerTime( int currentTimeStamp )
	{
		new_day = helper.CheckForNewDay(last_time_check, currentTimeStamp);
	}

	/// <summary>
	/// Updates the day of the last reward after it has been collected
	/// </summary>
	public void UpdateRewardDay()
	{ 
		// Moves on by one reward day per collection rather than storing a calendar day.
		last_reward_day++;
		dirty = 1;
		Save();
	}

	/// <summary>
	/// Gets this object as a string to be saved to the server
	/// </summary>
	/// <returns>This object as a server value.</returns>
	public string GetAsServerValue()
	{
		//We only want to save this to the server once when the player has made a change.
		if (dirty == 1)
		{
			// The promo flag is not sent, so the server string stays at six fields, matching what
			// RestoreData reads.
			string str = versionNumber + ","  + first_playtime + "," + last_time_check  + "," + last_reward_day  + "," + num_levels_unlocked_today + "," + level_unlock_timer;
			return str;
		}

		return null;
	}

	/// <summary>
	/// Sets this object as saved to the server (Resetting the dirty bit)
	/// </summary>
	public void SetSaveToServer()
	{
		dirty = 0;
		Save();
	}

	/// <summary>
	/// Restores the data using the server value.
	/// </summary>
	/// <param name="serverData">Server data.</param>
	public void RestoreData(string serverData)
	{
		versionNumber = (int)helper.GetCommaSeperatedValue(ref serverData, ",");
		first_playtime = (int)helper.GetCommaSeperatedValue(ref serverData, ",");
		last_time_check = (int)helper.GetCommaSeperatedValue(ref serverData, ",");
		last_reward_day = (int)helper.GetCommaSeperatedValue(ref serverData, ",");
		num_levels_unlocked_today = (int)helper.GetCommaSeperatedValue(ref serverData, ",");
		// Version 1 server strings have no unlock timer field, so it is read only for later
		// versions.
		if (versionNumber > 1)
		{
			level_unlock_timer = (int)helper.GetCommaSeperatedValue(ref serverData, ",");
		}
	}

	/// <summary>
	/// Determines whether this is a new day since the last unlock time
	/// </summary>
	/// <returns><c>true</c> if this is a new day; otherwise, <c>false</c>.</returns>
	public bool IsNewDay()
	{
		return new_day;
	}

	/// <summary>
	/// Set the new day on this data instance, this will reset all relevant data instances and save them.
	/// NOTE: This is separated out from 'IsNewDay' so that data can be validated before anything is saved.
	/// </summary>
	/// <param name="currentTime">Current timestamp.</param>
	public void SetNewDay(int currentTime)
	{
		// Clears the flag first so repeated calls in the same session do not count the day twice.
		new_day = false;
		last_time_check = currentTime;
		last_reward_day++;
		seen_cross_promo_today = 0;
		dirty = 1;
		Save();
	}

	/// <summary>
	/// Check the time to unlock health instance across all levels.
	/// </summary>
	public void CheckTimeToUnlockHealth()
	{
		// Clears the count only when the wall is reached with no running timer, which otherwise
		// would leave the player locked out permanently.
		if (LevelUnlocksLeft() <= 0 && level_unlock_timer == 0)
		{
			num_levels_unlocked_today = 0;
			dirty = 1;
			Save();
		}
	}

	/// <summary>
	/// The levels left until player can not unlock any more levels.
	/// </summary>
	/// <returns>The unlocks left.</returns>
	public int LevelUnlocksLeft()
	{
		// Runs the timer check first so an expired timer is cleared before the remaining count is
		// worked out.
		CheckUnlockTime();

		return globals.UNLOCKS_BEFORE_WALL - num_levels_unlocked_today;
	}

	/// <summary>
	/// The amount of time left before the player can unlock levels again
	/// </summary>
	public string GetTimeToUnlock()
	{
		int currentTimeStamp = helper.GetCurrentTimestamp();
		int diff = currentTimeStamp - level_unlock_timer;
		// With UNLOCK_TIME at 3600 and 1000 seconds gone, this gives 2600 seconds left; it turns
		// negative once the timer has run out.
		int timeToUnlock = globals.UNLOCK_TIME - diff;

		return helper.GetTimeLeftAsString(timeToUnlock);
	}

	/// <summary>
	/// Checks the unlock timer, and resets the unlock count if relevant.
	/// </summary>
	public void CheckUnlockTime()
	{
		// A timer of 0 means no timer is running.
		if (level_unlock_timer == 0)
		{
			return;
		}
		int currentTimeStamp = helper.GetCurrentTimestamp();
		int diff = currentTimeStamp - level_unlock_timer;
		int timeToUnlock = globals.UNLOCK_TIME - diff;
		
		if (timeToUnlock < 0)
		{
			level_unlock_timer = 0;
			num_levels_unlocked_today = 0;
			dirty = 1;
			Save();
		}
	}

	/// <summary>
	/// Gets the maximum number of levels that can be unlocked before reaching the level_unlock_wall
	/// </summary>
	public int GetLevelUnlocksWall()
	{
		return globals.UNLOCKS_BEFORE_WALL;
	}

	/// <summary>
	/// Adds a count to the number of levels unlocked today.
	/// </summary>
	public void AddUnlockLevelCount()
	{
		int unlockWall = GetLevelUnlocksWall();

		// The count never rises past the wall; extra calls do nothing and do not restart the
		// timer.
		if (num_levels_unlocked_today >= GetLevelUnlocksWall())
		{
			return;
		}
		num_levels_unlocked_today++;
		// The timer starts at the first unlock, then restarts when the wall is reached, so the
		// wait runs from the last allowed unlock.
		if (num_levels_unlocked_today == 1)
		{
			level_unlock_timer = helper.GetCurrentTimestamp();
		}

		if (num_levels_unlocked_today >= GetLevelUnlocksWall())
		{
			//Clamp the number of levels unlocked to the wall
			num_levels_unlocked_today = GetLevelUnlocksWall();

			//Set the unlock timer
			level_unlock_timer = helper.GetCurrentTimestamp();
		}

		dirty = 1;
		Save();
	}

	/// <summary>
	/// Marks the data as dirty, this should be used when existing data has been updated and needs saving to server.
	/// </summary>
	public void MakeDirty()
	{
		dirty = 1;
		Save();
	}

	/// <summary>
	/// Returns true on the second and later calls; the first call sets and saves the flag, so
	/// checking also marks the promo as seen.
	/// </summary>
	public bool SeenCrossPromoToday()
	{
		if (seen_cross_promo_today == 1)
		{
			return true;
		}
		else
		{
			seen_cross_promo_today = 1;
			Save();
			return false;
		}
	}

}
