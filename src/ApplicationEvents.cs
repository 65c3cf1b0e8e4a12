/// <summary>
/// The one application-wide events object, made once by InitInstance.
/// </summary>
public class ApplicationEvents {

	public static ApplicationEvents Instance { get; private set; }

	public static void InitInstance () {
		if (Instance == null) {
			Instance = new ApplicationEvents ();
		}
	}
}
