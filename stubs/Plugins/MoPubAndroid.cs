// Stand-in for the MoPub Android ad plugin: banner and interstitial state, nothing is drawn.
using System;

public class MoPubAndroid
{
	static bool bannerCreated, bannerVisible, interstitialReady;

	public static void createBanner(string adUnitId)
	{
		bannerCreated = bannerVisible = true;
		Console.WriteLine("[ads] banner created " + adUnitId);
	}

	public static void hideBanner(bool shouldHide)
	{
		if (!bannerCreated || bannerVisible != shouldHide) return;
		bannerVisible = !shouldHide;
		Console.WriteLine(shouldHide ? "[ads] banner hidden" : "[ads] banner shown");
	}

	public static void requestInterstitial(string adUnitId)
	{
		if (interstitialReady) return;
		// Ready at once; the plugin must fetch the ad over the network first.
		interstitialReady = true;
		Console.WriteLine("[ads] interstitial loaded " + adUnitId);
	}

	public static void showInterstitial()
	{
		if (!interstitialReady) return;
		interstitialReady = false;
		Console.WriteLine("[ads] interstitial shown");
	}
}
