// Stand-in for the Mad Level Manager asset, a small working replacement: a configuration of levels
// in order that the host sets up, loading by name or the next in the group, and each level's saved
// values kept in PlayerPrefs.
using UnityEngine;

namespace MadLevelManager {

	public class MadLevelConfiguration {
		public class Level {
			public string name, sceneName;
			public MadLevel.Type type;
		}

		public List<Level> levels = new ();

		public Level FindLevelByName (string name) => levels.Find (l => l.name == name);
	}

	public static class MadLevel {
		public enum Type { Other, Level }

		public static MadLevelConfiguration activeConfiguration = new ();
		public static string currentLevelName;

		static MadLevelConfiguration.Level Next (Type type) => activeConfiguration.levels
			.SkipWhile (l => l.name != currentLevelName).Skip (1).FirstOrDefault (l => l.type == type);

		public static bool HasNextInGroup (Type type) => Next (type) != null;

		public static void LoadNextInGroup (Type type) => Load (Next (type));

		public static void LoadLevelByName (string name) => Load (activeConfiguration.FindLevelByName (name));

		static void Load (MadLevelConfiguration.Level level) {
			currentLevelName = level.name;
			Application.LoadLevel (level.sceneName);
		}
	}

	public static class MadLevelProfile {
		public static int GetLevelInteger (string level, string key, int defaultValue) =>
			PlayerPrefs.GetInt (level + "/" + key, defaultValue);

		public static void SetLevelInteger (string level, string key, int value) => PlayerPrefs.SetInt (level + "/" + key, value);

		public static void SetCompleted (string level, bool completed) => SetLevelInteger (level, "completed", completed ? 1 : 0);
	}
}
