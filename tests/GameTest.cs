using UnityEngine;
using UnityEngine.UI;

// The engine's state is static, so the tests run one at a time.
[assembly: CollectionBehavior (DisableTestParallelization = true)]

/// <summary>Each test starts the game afresh at HomeScene, with nothing saved, as example/ does.</summary>
public abstract class GameTest {
	protected readonly StringWriter log = new ();

	protected GameTest () {
		File.Delete ("playerprefs.txt");
		Console.SetOut (log);
		Host.Start ();
	}

	protected static void Play (params string[] commands) {
		foreach (var command in commands) {
			Host.Run (command);
		}
	}

	// Any object of the loaded scene, shown or hidden.
	protected static GameObject Obj (string name) => Engine.Objects.First (o => o.name == name);

	protected static T Get<T> (string name) => Obj (name).GetComponent<T> ();

	protected static string Label (string name) => Get<Text> (name).text;

	protected static bool Shown (string name) => GameObject.Find (name) != null;
}
