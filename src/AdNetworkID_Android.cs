/// <summary>
/// The Android app's ids; the rate link opens the store page for PACKAGE_NAME.
/// </summary>
public static class AdNetworkID_Android {
	public const string PACKAGE_NAME = "com.example.truckparking";
}
