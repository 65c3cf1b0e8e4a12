// Stand-in for the Screen Fader asset. The fade is drawing only, so the chain just has the engine
// stand-in load the scene.
using UnityEngine;

public class Fader {
	public static Fader Instance { get; } = new Fader ();

	public static void SetupAsSquaredFader (int squareSize) { }

	public Fader FadeIn (float time) => this;

	public Fader Pause (float time) => this;

	public Fader FadeOut (float time) => this;

	public Fader LoadLevel (string name) {
		Application.LoadLevel (name);
		return this;
	}

	public Fader LoadLevel (int index) {
		Application.LoadLevel (index);
		return this;
	}
}
