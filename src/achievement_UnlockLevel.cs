/*
 * Reports completion if any game's level map has reached the target level, and on unlock also logs
 * a "ReachLevel" event carrying that target.
 */
using CoreFramework;
using FrameworkOverlay;

public class achievement_UnlockLevel : Achievement {
	private int m_LevelToUnlock;

    public achievement_UnlockLevel(int levelToUnlock)
    {
		m_LevelToUnlock = levelToUnlock;
    }

    public override bool CheckComplete()
    {
		int numGames = saveDataManager.GetTotalGames ();
		// Stops at the first matching game; with zero games it returns false.
		for (int i = 0; i < numGames; ++i) 
		{
			// Adding 1 means a last unlocked level of 4 already meets a target of 5.
			if (saveDataManager.GetGameData(i).LevelMapData.GetLastUnlockedLevel() + 1 >= m_LevelToUnlock) 
            {
                return true;
            }
        }

        return false;
    }

    public override void Unlock()
    {
        base.Unlock();
        GlobalDirector.Service<AchievementService>().LogEventWithValue("ReachLevel", m_LevelToUnlock, 1);
    }
}
