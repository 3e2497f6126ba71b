// Shared set-up: each test starts the example as a player would, with its own saved settings file,
// a fixed random seed and standard output captured. Tests share the engine's static state, so none
// runs in parallel.
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public abstract class Play : IDisposable {
	protected readonly StringWriter output = new StringWriter();

	protected Play() {
		PlayerPrefs.path = Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".prefs");
		UnityEngine.Random.seed = 7;
		// A game over that an earlier test left stays until a part starts, as after a restart in the game.
		MoveObj.gameOverSide = -1;
		Console.SetOut(output);
		Host.Setup();
	}

	public void Dispose() {
		Console.SetOut(new StreamWriter(Console.OpenStandardOutput()) { AutoFlush = true });
		File.Delete(PlayerPrefs.path);
	}

	protected static void Run(params string[] commands) {
		foreach (string command in commands)
			Host.Command(command);
	}

	/// <summary>Loads "scene1"; before its scripts start, the LevelInitializer's fields are set as an inspector would.</summary>
	protected static LevelInitializer Game(int startParts = 0) {
		Application.LoadLevel("scene1");
		Engine.Step(0);
		LevelInitializer initializer = UnityEngine.Object.FindObjectsOfType<LevelInitializer>().Single();
		initializer.startParts = startParts;
		return initializer;
	}

	/// <summary>Drops a prefab from Resources over a column, as LevelInitializer does; k counts up from the floor.</summary>
	protected static GameObject Part(string name, int side, int k = 0) {
		GameObject part = (GameObject)UnityEngine.Object.Instantiate(Resources.Load<GameObject>("parts/" + name), new Vector3(-8 + 4 * side, -0.6f + 2 * k, 0), Quaternion.identity);
		part.GetComponent<MoveObj>().mySide = side;
		return part;
	}

	protected static GameObject[] Parts() { return GameObject.FindGameObjectsWithTag("part"); }
	protected static GameObject Find(string name) { return GameObject.Find(name); }
	protected static bool Shown(string name) { return Find(name).renderer.enabled; }
	protected static bool Green(GameObject part) { return part.renderer.material.HasProperty("_RimColor") && part.renderer.material.GetColor("_RimColor").g == 1; }
}
