/*
 * Reports completion when saveDataManager's total star score reaches the target, and on unlock
 * also logs a "ReachStars" event carrying that target.
 */
using CoreFramework;
using FrameworkOverlay;

public class achievement_ReachStars : Achievement
{
    private int m_NumStars;

    public achievement_ReachStars(int starsToReach)
    {
        m_NumStars = starsToReach;
    }

    public override bool CheckComplete()
    {
		if (saveDataManager.GetTotalStarScore () >= m_NumStars) 
        {
            return true;
        }
        else
        {
            return false;
        }
    }

    public override void Unlock()
    {
        // The base call saves the unlocked state before the event is logged.
        base.Unlock();
        GlobalDirector.Service<AchievementService>().LogEventWithValue("ReachStars", m_NumStars, 1);
    }
}
