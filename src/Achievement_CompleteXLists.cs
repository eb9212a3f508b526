/// <summary>
/// Reports completion once saveDataManager.CountLevelsCompleted reaches the constructor's count;
/// for example, numLevels 10 is met by 10 or more completed levels.
/// </summary>
public class Achievement_CompleteXLists : Achievement
{
	private int m_numLevels;

	public Achievement_CompleteXLists(int numLevels)
    {
		m_numLevels = numLevels;
    }

    public override bool CheckComplete()
    {
		int levelsCompleted = saveDataManager.CountLevelsCompleted ();
		if (levelsCompleted >= m_numLevels) 
		{
			return true;
         }
		else
        {
			return false;
        }        
    }

}
