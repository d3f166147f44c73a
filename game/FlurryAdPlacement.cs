/// <summary>
/// Three ad placement choices: bottom banner, top banner or full screen.
/// </summary>
public enum FlurryAdPlacement
{
	BannerBottom,
	BannerTop,
	FullScreen
}
