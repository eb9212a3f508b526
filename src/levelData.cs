using UnityEngine;
using System.Collections.Generic;
using System;


//Deals with level data ****
//GameLevelData is a huge list which spans every level of the game. GetLevels(levelNum) does what you'd expect returns the 15 objects for each level


public class levelData {

	public static string[] m_gameLevelDataNames = {"level_data_trivialist", "level_data_trivialist_2", "level_data_trivialist_showbiz", "level_data_trivialist_xmas"};


	static Dictionary<string, JsonLevelData[]> m_LevelDataDict = new Dictionary<string, JsonLevelData[]>();
	static JsonLevelData[] m_LevelData = null;
	
	//Custom class to allow our JSON loader to import arrays
	public static class JsonHelper
	{
		public static T[] FromJson<T>(string json)
		{
			Wrapper<T> wrapper = JsonUtility.FromJson<Wrapper<T>>(json);
			return wrapper.Items;
		}
		
		public static string ToJson<T>(T[] array)
		{
			Wrapper<T> wrapper = new Wrapper<T>();
			wrapper.Items = array;
			return JsonUtility.ToJson(wrapper);
		}
		
		[Serializable]
		private class Wrapper<T>
		{
			public T[] Items;
		}
	}

	//Loads the level data
	public static void LoadLevelData() {

		// Loading happens once; later calls keep the cached data and leave the current game
		// selection alone.
		if (m_LevelDataDict.Count > 0)
			return;

		for (int i = 0; i < m_gameLevelDataNames.Length; ++i)
		{
			TextAsset ta = Resources.Load (System.IO.Path.Combine("LevelData", m_gameLevelDataNames [i])) as TextAsset;
			// JsonUtility cannot parse a top-level array, so the file's array is wrapped as
			// {"Items":[...]} to match Wrapper.
			string temp = "{\"Items\":" + ta.text + "}";
			JsonLevelData[] LevelData = levelData.JsonHelper.FromJson<JsonLevelData> (temp);
			m_LevelDataDict.Add(m_gameLevelDataNames[i], LevelData);			

		}


		//Default to classic game play
		SelectGame (0);
	}
	
	
	public static void SelectGame(int gameIndex)
	{
		// gameIndex indexes m_gameLevelDataNames, so 0 to 3 in that list's order.
		m_LevelData = m_LevelDataDict[m_gameLevelDataNames[gameIndex]];
	}
	


	//This returns the (up to) 15 items of a desired level number
	public static JsonLevelData[] GetLevels(int levelNumber)
	{
		// Slots past the last match stay null when a level has fewer than 15 entries.
		JsonLevelData[] j_parsedLevelArray = new JsonLevelData[15];
		int ParsedLevelIndex = 0;

		for (int i1= 0; i1 < m_LevelData.Length; i1++)
        {
			// levelNumber is zero-based while the level field is one-based, so asking for 0
			// collects entries with level 1.
			if (m_LevelData[i1].level == (levelNumber + 1) )
            {
				j_parsedLevelArray[ParsedLevelIndex] = m_LevelData[i1];
				ParsedLevelIndex++;

				if (ParsedLevelIndex >= 15)
				{
					return j_parsedLevelArray;
				}
            }
        }

        return j_parsedLevelArray;
	} //end getlevels


    ///<summary>
    /// Return a specific entry of the loaded level data
    /// </summary>
    /// <param name="num"></param>
    /// <returns></returns>
    public static JsonLevelData getListNumber(int num)
    {

		return m_LevelData[num];
    }




    /// <summary>
    /// Get a random question from a specific subject (eg "film" or "art") - Returns a JsonLevelData object
    /// </summary>
    /// <param name="Subject"></param>
    /// <returns></returns>
    public static JsonLevelData getRandomLevelWithSubject(string Subject)
    {
		// Reseeding from the clock also changes the shared Unity random sequence seen by other
		// callers.
		UnityEngine.Random.InitState((int)System.DateTime.Now.Ticks);

        // Draws until an entry has the subject; when none has it, one draw is made and null returned.
        bool bFound = Array.Exists(m_LevelData, level => level.subject == Subject);

        do
        {
            int n_2 = UnityEngine.Random.Range(0, m_LevelData.Length);
            if (m_LevelData[n_2].subject == Subject)
            {
                return m_LevelData[n_2];
            }
        } while (bFound);

        return null;
    }


	// Returns a random level
	public static JsonLevelData GetRandomMPLevel()
	{
		// The integer Range excludes its upper bound, so the last entry is never picked; indexes
		// below 75 are skipped.
		int n_2 = UnityEngine.Random.Range(75, m_LevelData.Length-1); //Starts at the first general level 
		return m_LevelData[n_2];
	}


	//for multiplayer version, returns 5 sets of 3 levels, each set with distinct entries and subjects
	public static JsonLevelData[] GetMPLevels()
	{
		JsonLevelData[] gameLevelDataToReturn = new JsonLevelData[15];
		
		for (int i = 0; i < 5; ++i) 
		{
			
			bool allSubjectsUnique = true;
			do
			{
				// Retries until three different entries with three different subjects are drawn;
				// set i fills slots i*3 to i*3+2.
				allSubjectsUnique = true;
				
				int[] n_Randoms = new int[3];
				for (int j = 0; j < 3; ++j)
				{
					int n_Random = UnityEngine.Random.Range(0, m_LevelData.Length);
					n_Randoms[j] = n_Random;
				}
				
				//This makes sure we don't have any matches
				if (n_Randoms[0] == n_Randoms[1] || n_Randoms[0] == n_Randoms[2] || n_Randoms[1] == n_Randoms[2])
				{
					allSubjectsUnique = false;
				}
				
				if (m_LevelData[n_Randoms[0]].subject == m_LevelData[n_Randoms[1]].subject || m_LevelData[n_Randoms[0]].subject == m_LevelData[n_Randoms[2]].subject || m_LevelData[n_Randoms[1]].subject == m_LevelData[n_Randoms[2]].subject)
				{
					allSubjectsUnique = false;
				}
				
				
				if (allSubjectsUnique)
				{
					for (int j = 0; j < 3; ++j)
					{
						gameLevelDataToReturn[i * 3 + j] = m_LevelData[n_Randoms[j]];
					}
				}
			}while (!allSubjectsUnique);
			
		}//for each level
		
		return gameLevelDataToReturn;
	}
	
	

	//number of levels in level data file
	public static int GetNumLevels()
	{
		// Assumes 15 entries per level and drops any remainder, so 100 entries give 6.
		return m_LevelData.Length / 15;
	}
}
