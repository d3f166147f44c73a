/// <summary>
/// Six turn-based match states, numbered 0 to 5 from AutoMatching to Deleted.
/// </summary>
public enum GPGTurnBasedMatchStatus
{
	AutoMatching,
	Active,
	Complete,
	Canceled,
	Expired,
	Deleted
}
