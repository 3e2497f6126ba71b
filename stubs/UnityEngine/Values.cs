// Stand-in for the Unity engine, written for this project (no Unity runs here): the value types,
// time, randomness, log, saved settings and resources that the game's scripts use.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace UnityEngine {
	public struct Vector3 {
		public float x, y, z;
		public Vector3(float x, float y, float z) { this.x = x; this.y = y; this.z = z; }
		public static Vector3 zero { get { return new Vector3(0, 0, 0); } }
		public static Vector3 operator +(Vector3 a, Vector3 b) { return new Vector3(a.x + b.x, a.y + b.y, a.z + b.z); }
		public static Vector3 operator -(Vector3 a, Vector3 b) { return new Vector3(a.x - b.x, a.y - b.y, a.z - b.z); }
		public static Vector3 operator *(Vector3 a, float d) { return new Vector3(a.x * d, a.y * d, a.z * d); }
		public static float Distance(Vector3 a, Vector3 b) {
			Vector3 d = a - b;
			return (float)Math.Sqrt(d.x * d.x + d.y * d.y + d.z * d.z);
		}
		/// <summary>
		/// Rounds each part to two places, where Unity's Vector3.ToString prints one fixed decimal
		/// place.
		/// </summary>
		public override string ToString() { return "(" + Math.Round(x, 2) + ", " + Math.Round(y, 2) + ", " + Math.Round(z, 2) + ")"; }
	}

	public struct Quaternion {
		public static Quaternion identity { get { return new Quaternion(); } }
	}

	public struct Color {
		public float r, g, b, a;
		public Color(float r, float g, float b, float a = 1f) { this.r = r; this.g = g; this.b = b; this.a = a; }
		public static Color green { get { return new Color(0, 1, 0); } }
		public static Color black { get { return new Color(0, 0, 0); } }
		/// <summary>
		/// Prints three rounded parts and leaves out alpha, where Unity prints RGBA with all four.
		/// </summary>
		public override string ToString() { return "(" + Math.Round(r, 2) + ", " + Math.Round(g, 2) + ", " + Math.Round(b, 2) + ")"; }
	}

	public struct Bounds {
		public Vector3 center, size;
		public Bounds(Vector3 center, Vector3 size) { this.center = center; this.size = size; }
		public Vector3 min { get { return center - size * 0.5f; } }
		public Vector3 max { get { return center + size * 0.5f; } }
	}

	public enum KeyCode { None, Escape }

	[Flags]
	public enum RigidbodyConstraints { None = 0, FreezePositionX = 2, FreezePositionY = 4, FreezePositionZ = 8, FreezeRotation = 112 }

	/// <summary>Keeps colours and numbers by shader property name; color is "_Color".</summary>
	public class Material {
		internal Dictionary<string, Color> colors = new Dictionary<string, Color>();
		internal Dictionary<string, float> floats = new Dictionary<string, float>();
		public Material() { }
		public Material(Material source) {
			colors = new Dictionary<string, Color>(source.colors);
			floats = new Dictionary<string, float>(source.floats);
		}
		public Color color { get { return colors["_Color"]; } set { colors["_Color"] = value; } }
		public void SetColor(string name, Color value) { colors[name] = value; }
		public void SetFloat(string name, float value) { floats[name] = value; }
		public bool HasProperty(string name) { return colors.ContainsKey(name) || floats.ContainsKey(name); }
		public Color GetColor(string name) { return colors[name]; }
	}

	public class Collision {
		public GameObject gameObject;
		public Transform transform { get { return gameObject.transform; } }
	}

	public static class Mathf {
		public static float Abs(float f) { return Math.Abs(f); }
		public static float Sin(float f) { return (float)Math.Sin(f); }
	}

	public static class Random {
		static System.Random generator = new System.Random();
		static int seedValue;
		public static int seed { get { return seedValue; } set { seedValue = value; generator = new System.Random(value); } }
		/// <summary>The upper bound is excluded.</summary>
		public static int Range(int min, int max) { return min < max ? generator.Next(min, max) : min; }
		/// <summary>
		/// Can never return max, while Unity's float Range can.
		/// </summary>
		public static float Range(float min, float max) { return min + (float)generator.NextDouble() * (max - min); }
	}

	public static class Debug {
		public static void Log(object message) { Console.Error.WriteLine(message); }
		public static void LogError(object message) { Console.Error.WriteLine("Error: " + message); }
	}

	public static class Time {
		public static float deltaTime, time, timeScale = 1f;
	}

	/// <summary>Whole-number settings kept as key=value lines in a small file.</summary>
	public static class PlayerPrefs {
		public static string path = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "playerprefs.txt");
		static Dictionary<string, int> Read() {
			if (!File.Exists(path))
				return new Dictionary<string, int>();
			return File.ReadAllLines(path).Select(l => l.Split('=')).ToDictionary(p => p[0], p => int.Parse(p[1]));
		}
		public static bool HasKey(string key) { return Read().ContainsKey(key); }
		public static int GetInt(string key) {
			int value;
			Read().TryGetValue(key, out value);
			return value;
		}
		public static void SetInt(string key, int value) {
			Dictionary<string, int> all = Read();
			all[key] = value;
			Directory.CreateDirectory(Path.GetDirectoryName(Path.GetFullPath(path)));
			File.WriteAllLines(path, all.Select(p => p.Key + "=" + p.Value));
		}
	}

	/// <summary>Hands out the prefabs that the host registers under a path such as "parts/cow-0".</summary>
	public static class Resources {
		static Dictionary<string, GameObject> prefabs = new Dictionary<string, GameObject>();
		public static void Add(string path, GameObject prefab) {
			Engine.Remove(prefab);
			prefabs[path] = prefab;
		}
		public static T Load<T>(string path) where T : Object {
			GameObject prefab;
			prefabs.TryGetValue(path, out prefab);
			return prefab as T;
		}
		public static T[] LoadAll<T>(string folder) where T : Object {
			return prefabs.Where(p => p.Key.StartsWith(folder + "/")).Select(p => p.Value).OfType<T>().ToArray();
		}
	}

	/// <summary>Scenes that the host registers by build index; a load takes effect at the end of the frame.</summary>
	public static class Application {
		static List<KeyValuePair<string, Action>> levels = new List<KeyValuePair<string, Action>>();
		internal static int pendingLevel = -1;
		public static int loadedLevel;
		public static string loadedLevelName;
		public static bool quitting;

		public static void AddLevel(string name, Action build) { levels.Add(new KeyValuePair<string, Action>(name, build)); }
		public static void LoadLevel(int index) { pendingLevel = index; }
		/// <summary>
		/// An unknown name gives -1, which leaves no load pending and is silently ignored; Unity
		/// logs an error instead.
		/// </summary>
		public static void LoadLevel(string name) { pendingLevel = levels.FindIndex(l => l.Key == name); }
		internal static void Build(int index) {
			loadedLevel = index;
			loadedLevelName = levels[index].Key;
			levels[index].Value();
		}
		/// <summary>
		/// Only sets the flag that the host's input loop and wait command check, whereas Unity
		/// closes the player.
		/// </summary>
		public static void Quit() { quitting = true; }
		public static void OpenURL(string url) { Console.WriteLine("Opening " + url); }
	}

	/// <summary>Pointer and keys as the host hands them on; Engine.Step sends the mouse messages.</summary>
	public static class Input {
		public static Vector3 mousePosition;
		internal static bool pressed, released;
		internal static HashSet<KeyCode> keysDown = new HashSet<KeyCode>();
		public static bool GetKeyDown(KeyCode key) { return keysDown.Contains(key); }
		public static void Press() { pressed = true; }
		public static void Release() { released = true; }
		public static void PressKey(KeyCode key) { keysDown.Add(key); }
	}
}
