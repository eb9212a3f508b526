/// <summary>
/// The three list game types as achievementManager numbers them ("type 0 - Select . 1 - Sort . 2 -
/// Match"). Its perfect-list counters are indexed by the game scripts' m_iGameType (0 match, 1 sort,
/// 2 select), and its table pairs Eg_SELECT with the matcher awards and Eg_MATCH with the selector
/// ones, so these values keep each award counting its own game.
/// </summary>
public static class eGames
{
	public const int Eg_SELECT = 0;
	public const int Eg_SORT = 1;
	public const int Eg_MATCH = 2;
}
