/// <summary>
/// Reports completion once achievementManager's total play time is at least timeToPlay, compared
/// directly in whatever units GetTotalPlayTime returns.
/// </summary>
public class achievement_PlayTime : Achievement 
{
	private int m_TimeToPlay;

    public achievement_PlayTime(int timeToPlay)
    {
		m_TimeToPlay = timeToPlay;	
    }

    public override bool CheckComplete()
    {
        achievementManager manager = achievementManager.Instance;
		if (manager.GetTotalPlayTime () >= m_TimeToPlay) 
        {
            return true;
        }
        else
        {
            return false;
        }
    }
}
