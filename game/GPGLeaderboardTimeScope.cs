/// <summary>
/// Leaderboard time scopes: Unknown is -1, and Today, ThisWeek and AllTime are 1 to 3.
/// </summary>
public enum GPGLeaderboardTimeScope
{
	Unknown = -1,
	Today = 1,
	ThisWeek,
	AllTime
}
