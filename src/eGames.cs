/// <summary>
/// The three list game types, as the ints the game scripts use (same order as globals.GAME_TYPE_*);
/// they index the perfect-list counters in achievementManager.
/// </summary>
public static class eGames
{
	public const int Eg_MATCH = 0;
	public const int Eg_SORT = 1;
	public const int Eg_SELECT = 2;
}
