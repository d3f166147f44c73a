/// <summary>
/// Toast placement choices, numbered in order: Top 0, Bottom 1, Center 2.
/// </summary>
public enum GPGToastPlacement
{
	Top,
	Bottom,
	Center
}
