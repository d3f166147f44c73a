/// <summary>
/// A participant's result in a turn-based match, numbered 0 to 5 from Win to Disagreed.
/// </summary>
public enum GPGTurnBasedParticipantResultStatus
{
	Win,
	Loss,
	Tie,
	None,
	Disconnect,
	Disagreed
}
