/// <summary>
/// The identifiers for the Achievements script events.
/// </summary>

using UnityEngine;

namespace Trivialist
{
	/// <summary>
	/// Event name constants. Each value equals its constant name without the k_event prefix; for
	/// example, k_eventReachLevel is "ReachLevel".
	/// </summary>
	public static class AchievementIdentifiers
	{
// ================================================================================================
// CONSTANTS
// ================================================================================================

		public const string k_eventPerfectSort 			= "PerfectSort";

		public const string k_eventPerfectMatch 		= "PerfectMatch";

		public const string k_eventPerfectSelect 		= "PerfectSelect";

		public const string k_eventReachLevel 			= "ReachLevel";

		public const string k_eventCompleteList 		= "CompleteList";
		
		public const string k_eventCommitted 			= "Committed";

		public const string k_eventReachStars 			= "ReachStars";

// ================================================================================================
// FUNCTIONS
// ================================================================================================

		public static string GetPerfectEvent( int gameType )
		{
			// Maps a game type number to one of the three perfect events: 0 gives "PerfectMatch",
			// 1 gives "PerfectSort" and 2 gives "PerfectSelect". Any other value, such as 3 or -1,
			// falls through every branch, and the method returns an empty string.
			string perfectEvent = string.Empty;

			if( gameType == 0 )
			{
				perfectEvent = Trivialist.AchievementIdentifiers.k_eventPerfectMatch;
			}
			else if( gameType == 2 )
			{
				perfectEvent = Trivialist.AchievementIdentifiers.k_eventPerfectSelect;
			}
			else if( gameType == 1 )
			{
				perfectEvent = Trivialist.AchievementIdentifiers.k_eventPerfectSort;
			}

			return perfectEvent;
		}
	}	
}
