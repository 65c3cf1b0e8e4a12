// Stand-in for the Unity engine: plain game objects and components, the player loop that the host
// (example/) drives frame by frame, and PlayerPrefs kept in a file. Only what the scripts and the
// host call; nothing is drawn.
using System.Reflection;
using UnityEngine.Events;

namespace UnityEngine {

	public class GameObject {
		public string name;
		public string tag = "Untagged";
		public GameObject parent;
		public bool activeSelf { get; private set; } = true;
		public bool activeInHierarchy => activeSelf && (parent == null || parent.activeInHierarchy);
		internal readonly List<Component> components = new List<Component> ();

		public GameObject (string name) {
			this.name = name;
			Engine.objects.Add (this);
		}

		public void SetActive (bool value) { activeSelf = value; }

		public T GetComponent<T> () => components.OfType<T> ().FirstOrDefault ();

		public T AddComponent<T> () where T : Component, new () {
			var component = new T { gameObject = this };
			components.Add (component);
			return component;
		}

		// As in Unity, only objects of the loaded scene that are active in the hierarchy are found.
		public static GameObject Find (string name) => Engine.objects.Find (o => o.activeInHierarchy && o.name == name);

		public static GameObject FindWithTag (string tag) => Engine.objects.Find (o => o.activeInHierarchy && o.tag == tag);
	}

	public class Component {
		public GameObject gameObject { get; internal set; }

		public T GetComponent<T> () => gameObject.GetComponent<T> ();
	}

	public class Behaviour : Component {
		public bool enabled = true;
	}

	public class MonoBehaviour : Behaviour {
		internal bool awoken, started;
	}

	/// <summary>
	/// The player loop: the scenes in build order, each built by the host, and the frames. A frame
	/// calls Awake, then Start, on each new behaviour, then Update on each, by name as Unity does.
	/// </summary>
	public static class Engine {
		static readonly List<(string name, Action build)> scenes = new ();
		internal static List<GameObject> objects = new ();
		static bool inFrame;
		static int? pending;

		public static string sceneName => scenes[Application.loadedLevel].name;

		public static IEnumerable<GameObject> Objects => objects;

		public static void AddScene (string name, Action build) => scenes.Add ((name, build));

		// A load asked for inside a frame happens when that frame ends.
		internal static void Load (int index) {
			if (inFrame) {
				pending = index;
				return;
			}
			objects = new List<GameObject> ();
			Application.loadedLevel = index;
			scenes[index].build ();
		}

		internal static void Load (string name) => Load (scenes.FindIndex (s => s.name == name));

		public static void Frame (float deltaTime) {
			Time.deltaTime = deltaTime;
			inFrame = true;
			var live = objects.Where (o => o.activeInHierarchy).SelectMany (o => o.components)
				.OfType<MonoBehaviour> ().Where (b => b.enabled).ToList ();
			foreach (var b in live.Where (b => !b.awoken)) {
				b.awoken = true;
				Call (b, "Awake");
			}
			foreach (var b in live.Where (b => !b.started)) {
				b.started = true;
				Call (b, "Start");
			}
			foreach (var b in live) {
				Call (b, "Update");
			}
			inFrame = false;
			Input.keys.Clear ();
			if (pending is int index) {
				pending = null;
				Load (index);
			}
		}

		static void Call (MonoBehaviour b, string method) =>
			b.GetType ().GetMethod (method, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)?.Invoke (b, null);
	}

	public static class Application {
		public static int loadedLevel;
		public static event Action quitting;

		public static void LoadLevel (string name) => Engine.Load (name);

		public static void LoadLevel (int index) => Engine.Load (index);

		public static void OpenURL (string url) => Console.WriteLine ("open " + url);

		public static void Quit () => quitting?.Invoke ();
	}

	/// <summary>Saved as key=value lines in playerprefs.txt in the working folder.</summary>
	public static class PlayerPrefs {
		const string path = "playerprefs.txt";

		static Dictionary<string, int> Read () => File.Exists (path)
			? File.ReadLines (path).Select (l => l.Split ('=')).ToDictionary (p => p[0], p => int.Parse (p[1]))
			: new Dictionary<string, int> ();

		public static int GetInt (string key, int defaultValue) => Read ().TryGetValue (key, out var value) ? value : defaultValue;

		public static void SetInt (string key, int value) {
			var prefs = Read ();
			prefs[key] = value;
			File.WriteAllLines (path, prefs.Select (p => p.Key + "=" + p.Value));
		}
	}

	public enum KeyCode { Escape }

	public static class Input {
		internal static readonly HashSet<KeyCode> keys = new ();

		/// <summary>The host's key press; it counts for the next frame only.</summary>
		public static void Press (KeyCode key) => keys.Add (key);

		public static bool GetKeyDown (KeyCode key) => keys.Contains (key);
	}

	public static class Time {
		public static float deltaTime;
	}

	public static class Mathf {
		public static float Floor (float f) => MathF.Floor (f);
	}

	public class HideInInspectorAttribute : Attribute { }

	public class AudioSource : Behaviour {
		bool played;

		public bool isPlaying => played && enabled;

		// Plays only while enabled, as a disabled source is silent.
		public void Play () {
			if (!enabled) return;
			played = true;
			Console.WriteLine ("sound: " + gameObject.name);
		}
	}

	public class Camera : Behaviour {
		public static Camera main => GameObject.FindWithTag ("MainCamera")?.GetComponent<Camera> ();
	}
}

namespace UnityEngine.UI {

	public class Text : Behaviour {
		public string text = "";
	}

	public class Button : Behaviour {
		public UnityEvent onClick = new UnityEvent ();
	}

	public class Toggle : Behaviour {
		bool on = true;
		public UnityEvent<bool> onValueChanged = new UnityEvent<bool> ();

		// Setting a new value invokes onValueChanged with it.
		public bool isOn {
			get => on;
			set {
				if (on == value) return;
				on = value;
				onValueChanged.Invoke (value);
			}
		}
	}
}

namespace UnityEngine.Events {

	public delegate void UnityAction ();

	public delegate void UnityAction<T> (T arg);

	public class UnityEvent {
		readonly List<UnityAction> calls = new ();

		public void AddListener (UnityAction call) => calls.Add (call);

		public void Invoke () => calls.ForEach (call => call ());
	}

	public class UnityEvent<T> {
		readonly List<UnityAction<T>> calls = new ();

		public void AddListener (UnityAction<T> call) => calls.Add (call);

		public void Invoke (T arg) => calls.ForEach (call => call (arg));
	}
}

namespace UnityEngine.EventSystems {

	public class BaseEventData { }

	public enum EventTriggerType { PointerDown, PointerUp }

	public class EventTrigger : MonoBehaviour {
		public List<Entry> triggers;

		public class Entry {
			public EventTriggerType eventID;
			public TriggerEvent callback;
		}

		public class TriggerEvent : UnityEvent<BaseEventData> { }
	}
}
