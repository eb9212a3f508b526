/// <summary>
/// Reports completion when achievementManager counts at least numGames perfected games of the given
/// game type; for example, gameType 2 with numGames 3 needs three perfected type-2 games.
/// </summary>
public class achievement_Perfect : Achievement
{
    private int m_GameType;
    private int m_NumGames;

    public achievement_Perfect(int gameType, int numGames)
    {
        m_GameType = gameType;
        m_NumGames = numGames;
    }

    public override bool CheckComplete()
    {
        achievementManager manager = achievementManager.Instance;
        int perfectedGames = manager.GetNumPerfectedGames(m_GameType);
        if (perfectedGames >= m_NumGames)
        {
            return true;
        }
        else
        {
            return false;
        }

    }
}
