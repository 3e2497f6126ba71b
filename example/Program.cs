// The engine's part, which Unity plays in the real game: sets up the scenes and the prefabs with blank
// placeholder art, steps the frames and hands on the commands typed on standard input.
using System;
using System.Globalization;
using System.Linq;
using UnityEngine;

public static class Host {
	/// <summary>
	/// Each frame lasts 0.02 s, so "wait 1" gives Math.Round(1 / 0.02) = 50 frames: 49 from the
	/// loop and one more from the step after the switch.
	/// </summary>
	public const float Frame = 0.02f;
	public static readonly string[] Animals = { "cow", "pig", "sheep", "duck", "horse", "dog" };
	/// <summary>
	/// Stops a second Setup call from appending the scenes to the level list again and from
	/// building the prefabs again; Setup can still be called again to restart from the menu.
	/// </summary>
	static bool registered;

	public static void Main() {
		Setup();
		string line;
		// Ends at the end of input, or once a script calls Application.Quit.
		while (!Application.quitting && (line = Console.ReadLine()) != null)
			Command(line);
	}

	/// <summary>Registers the scenes and prefabs once, then loads build index 0.</summary>
	public static void Setup() {
		if (!registered) {
			registered = true;
			Application.AddLevel("menu", Menu);
			Application.AddLevel("scene1", Game);
			Application.AddLevel("help", Help);
			Prefabs();
		}
		// Clears a quit from an earlier run so that a repeated Setup starts over.
		Application.quitting = false;
		// LoadLevel only marks the level as pending. The zero-length step builds it at the end of
		// the frame, so the scene's Start methods run on the first command's frame.
		Application.LoadLevel(0);
		Engine.Step(0);
	}

	/// <summary>down X Y, move X Y, up and key NAME each run one frame; wait SECONDS runs frames; show prints the screen.</summary>
	public static void Command(string line) {
		// A null separator list splits on any whitespace, and runs of spaces give no empty words.
		string[] words = line.Split((char[])null, StringSplitOptions.RemoveEmptyEntries);
		if (words.Length == 0)
			return;
		try {
			switch (words[0]) {
			// The pointer moves before the press, so the mouse pass in the next step picks the
			// object under the new point.
			case "down": Point(words); Input.Press(); break;
			case "move": Point(words); break;
			case "up": Input.Release(); break;
			case "key": Input.PressKey((KeyCode)Enum.Parse(typeof(KeyCode), words[1])); break;
			case "wait":
				// Counts down only to 2, because the step after the switch runs the last frame. It
				// stops early if a script quits.
				for (int frames = (int)Math.Round(Number(words[1]) / Frame); frames > 1 && !Application.quitting; frames--)
					Engine.Step(Frame);
				break;
			// Prints without stepping a frame, so looking at the screen never advances the game.
			case "show": Show(); return;
			default: throw new FormatException();
			}
			Engine.Step(Frame);
		} catch (Exception e) when (e is FormatException || e is IndexOutOfRangeException || e is ArgumentException) {
			Console.WriteLine("Unknown command: " + line);
		}
	}

	/// <summary>
	/// The invariant culture makes "0.5" parse the same under any locale.
	/// </summary>
	static float Number(string word) { return float.Parse(word, CultureInfo.InvariantCulture); }
	static void Point(string[] words) { Input.mousePosition = new Vector3(Number(words[1]), Number(words[2]), 0); }

	static void Show() {
		Console.WriteLine("Scene " + Application.loadedLevel + " " + Application.loadedLevelName + ", timeScale " + Time.timeScale
			+ ", orthographic " + Camera.main.orthographic);
		// Hidden objects, such as the pause menu and the unlit indicators, are left out because
		// their renderers are disabled.
		foreach (Renderer shown in UnityEngine.Object.FindObjectsOfType<Renderer>().Where(r => r.enabled)) {
			string line = "  " + shown.name + " " + shown.transform.position;
			TextMesh text = shown.GetComponent<TextMesh>();
			if (text != null)
				line += " \"" + text.text.Replace("\n", "\\n") + "\"";
			PartI part = shown.GetComponent<PartI>();
			if (part != null)
				line += " part " + part.identifier + " " + part.position;
			// Shows a colour only when the material has that property, because GetColor on a
			// missing one would throw.
			foreach (string property in new[] { "_Color", "_ColorTint", "_RimColor" })
				if (shown.material.HasProperty(property))
					line += " " + property + " " + shown.material.GetColor(property);
			Console.WriteLine(line);
		}
		foreach (AudioSource sound in UnityEngine.Object.FindObjectsOfType<AudioSource>().Where(s => s.isPlaying))
			Console.WriteLine("  playing " + sound.name + ", pitch " + Math.Round(sound.pitch, 2));
	}

	static GameObject Make(string name, float x, float y, float z, Transform parent = null, string tag = null) {
		GameObject made = new GameObject(name);
		if (tag != null)
			made.tag = tag;
		// The parent setter keeps the world position, so localPosition is set afterwards to place
		// the object relative to its new parent.
		made.transform.parent = parent;
		made.transform.localPosition = new Vector3(x, y, z);
		return made;
	}

	/// <summary>An object shown as a blank box of the given size, with a collider when it can be hit.</summary>
	static GameObject Box(string name, float x, float y, float z, float width, float height, Transform parent = null, string tag = null, bool hit = true) {
		GameObject made = Make(name, x, y, z, parent, tag);
		// The depth of 2 gives every box thickness along z. Colliders read their bounds from this
		// renderer, so the box that can be hit is the same as the box that is shown.
		made.AddComponent<Renderer>().size = new Vector3(width, height, 2);
		if (hit)
			made.AddComponent<Collider>();
		return made;
	}

	static T Text<T>(GameObject on, string text) where T : Component, new() {
		on.AddComponent<TextMesh>().text = text;
		return on.AddComponent<T>();
	}

	/// <summary>
	/// The MainCamera tag is what Camera.main looks up.
	/// </summary>
	static void MainCamera(float y, float z) { Make("Main Camera", 0, y, z, null, "MainCamera").AddComponent<Camera>(); }

	static void Menu() {
		MainCamera(0, -10);
		// The curtains have no collider, so clicks pass through them to the buttons.
		Box("curtainLeft", -29.07722f, 0, -1, 20, 40, null, null, false);
		Box("curtainRight", 29.97237f, 0, -1, 20, 40, null, null, false);
		// The buttons sit relative to this group, so Play is at world y -33.24 and Exit at -33.24
		// - 9 = -42.24.
		Transform buttons = Make("menubuttons", 0, -33.23689f, 0).transform;
		Text<PlayGame>(Box("play", 0, 0, -3, 6, 2, buttons), "Play");
		Text<GoToHelp>(Box("help", 0, -3, -3, 6, 2, buttons), "Help");
		Text<RateApp>(Box("rate", 0, -6, -3, 6, 2, buttons), "Rate");
		Text<ExitGame>(Box("exit", 0, -9, -3, 6, 2, buttons), "Exit");
	}

	static void Help() {
		MainCamera(0, -10);
		Box("helpText", 0, 0, 0, 20, 10, null, null, false).AddComponent<TextMesh>().text =
			"Drag the parts between the columns so that each animal stands in order, feet first.";
	}

	/// <summary>Five columns 4 apart over one floor; a part at rest on the floor stands at y -1.6.</summary>
	static void Game() {
		MainCamera(8.123261f, -24);
		for (int i = 0; i < 5; i++)
			Make("side-" + i, -8 + 4 * i, -2.6f, 0, null, "side");
		// The floor's top is -3.1 + 1 / 2 = -2.6, so a 2-high part resting on it has its centre at
		// -2.6 + 1 = -1.6.
		Box("floor", 0, -3.1f, 0, 24, 1, null, "bottom");
		for (int i = 0; i < 5; i++)
			Box("indicator-" + i, -8 + 4 * i, 21.5f, 0, 2, 0.5f, null, "indicator", false).AddComponent<ShowIndicator>().renderer.enabled = false;
		Make("fire1", 0, 0, 0).AddComponent<AudioSource>().gameObject.AddComponent<FireEffect>();
		Make("bonuser", 0, 0, 0).AddComponent<BonusScript>();
		Make("achivementsound", 0, 0, 0).AddComponent<AudioSource>();
		string[] identifiers = Animals.Concat(new[] { "bomb" }).ToArray();
		for (int i = 0; i < identifiers.Length; i++) {
			// Seven hidden markers, spaced 3 apart from x -9 (cow) to x 9 (bomb).
			Box(identifiers[i] + "-bonus", -9 + 3 * i, 24, 0, 1, 1, null, "bonus", false).renderer.enabled = false;
			Make(identifiers[i] + "-poof", 0, 0, 0).AddComponent<AudioSource>();
		}
		Text<ScoreKeeper>(Box("ScoreKeeper", -11, 20.69549f, -1, 6, 2, null, null, false), "");
		// Only the switcher box can be hit; its 2D and 3D children have no collider.
		Transform switcher = Box("3dSwitcher", 12, 19.30367f, -1, 4, 2).AddComponent<SwitchDView>().transform;
		Box("2D", -1, 0, -0.5f, 1.5f, 1.5f, switcher, null, false);
		Box("3D", 1, 0, -0.5f, 1.5f, 1.5f, switcher, null, false);
		Make("levelInitializer", 0, 0, 0).AddComponent<LevelInitializer>();
		Transform menu = Make("menubuttons", 0, 8, -6).transform;
		Text<GameOverScore>(Box("gameOverText", 0, 6, 0, 12, 3, menu, null, false), "");
		// The continue box takes the click, and its label sits in front of it with no collider of
		// its own.
		Box("continueGame", 0, 3, 0, 6, 2, menu).AddComponent<PauseContinue>();
		Box("continueTxt", 0, 3, -0.5f, 5, 1, menu, null, false).AddComponent<TextMesh>().text = "Continue";
		Text<PauseRestart>(Box("restart", 0, 0.5f, 0, 6, 2, menu), "Restart");
		Text<StartGame>(Box("playAgain", 0, -2, 0, 6, 2, menu), "Play again");
		Text<FacebookShare>(Box("share", 0, -4.5f, 0, 6, 2, menu), "Share");
		Text<ExitGame>(Box("exit", 0, -7, 0, 6, 2, menu), "Exit");
		// Hides the whole pause menu and turns off its colliders, so none of its buttons can be
		// clicked until a script turns them back on.
		foreach (Renderer hidden in menu.gameObject.GetComponentsInChildren<Renderer>()) {
			hidden.enabled = false;
			if (hidden.collider != null)
				hidden.collider.enabled = false;
		}
	}

	/// <summary>Six three-part animals and a one-part bomb under "parts", and the effects' placeholders.</summary>
	static void Prefabs() {
		// Six animals with three parts each, plus the bomb, make 19 part prefabs.
		foreach (string animal in Animals)
			for (int position = 0; position < 3; position++)
				Part(animal, position, 3);
		Part("bomb", 0, 1);
		// Resources.Add takes each prefab out of the scene, so it appears only when it is
		// instantiated.
		Resources.Add("poofEffect", Box("poofEffect", 0, 0, -1, 1, 1, null, null, false));
		Resources.Add("bombEffect", Box("bombEffect", 0, 0, -1, 3, 3, null, null, false));
		Resources.Add("Score", Text<ScoreEffect>(Box("Score", 0, 0, -2, 1, 1, null, null, false), "+1").gameObject);
	}

	static void Part(string identifier, int position, int totalParts) {
		// Gives "cow-0" to "cow-2" for animal parts, and just "bomb" for the one-part bomb.
		string name = identifier + (totalParts > 1 ? "-" + position : "");
		GameObject part = Box(name, 0, 0, 0, 2, 2, null, "part");
		PartI info = part.AddComponent<PartI>();
		info.identifier = identifier;
		info.position = position;
		info.totalParts = totalParts;
		part.AddComponent<MoveObj>();
		part.AddComponent<AudioSource>();
		Resources.Add("parts/" + name, part);
	}
}
