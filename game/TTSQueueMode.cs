/// <summary>
/// Queue modes with exactly two values: Flush is zero and Add is one.
/// </summary>
public enum TTSQueueMode
{
	Flush,
	Add
}
