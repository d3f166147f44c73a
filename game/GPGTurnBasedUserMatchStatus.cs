/// <summary>
/// Four user-level turn-based match statuses, numbered from Invited at zero to MatchCompleted at
/// three.
/// </summary>
public enum GPGTurnBasedUserMatchStatus
{
	Invited,
	AwaitingTurn,
	YourTurn,
	MatchCompleted
}
