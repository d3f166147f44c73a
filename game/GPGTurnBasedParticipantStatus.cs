/// <summary>
/// Turn-based participant states; Unknown is -1, so NotInvited is zero and Unresponsive is six.
/// </summary>
public enum GPGTurnBasedParticipantStatus
{
	Unknown = -1,
	NotInvited,
	Invited,
	Joined,
	Declined,
	Left,
	Finished,
	Unresponsive
}
