/// <summary>
/// The saved choices, 1 for on and 0 for off, as HomeScreenController loads them. A first run has
/// all three on.
/// </summary>
public static class Constants {
	public static int is_touch = 1;
	public static int music_on = 1;
	public static int sound_on = 1;
}
