// Stand-ins for the ad SDKs (the ad network loader, the interstitial SDK and AdMob): each call
// prints one line; nothing is fetched or shown.

public static class AdNetwork {
	public static void loadAdNetwork () => Console.WriteLine ("ads: network loaded");
}

public static class HZInterstitialAd {
	public static void show (string tag) => Console.WriteLine ("ads: interstitial " + tag);
}

public static class AdMob {
	public static void showAdMob () => Console.WriteLine ("ads: AdMob banner");

	public static void SetLayoutPosition (int gravity) => Console.WriteLine ("ads: AdMob banner at " + gravity);

	public static void showInterstitial () => Console.WriteLine ("ads: AdMob interstitial");
}

public static class Gravity {
	public const int TOP = 1, LEFT = 2;
}
