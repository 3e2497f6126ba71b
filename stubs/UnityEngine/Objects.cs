// Stand-in for the Unity engine, written for this project (no Unity runs here): game objects, their
// components with the Unity 4 shortcuts, and transforms whose children move with them.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine {
	public class Object {
		public virtual string name { get; set; }

		public static Object Instantiate(Object original, Vector3 position, Quaternion rotation) {
			GameObject source = (GameObject)original;
			GameObject copy = Engine.Clone(source, null, source.name + "(Clone)");
			copy.transform.position = position;
			return copy;
		}
		public static T[] FindObjectsOfType<T>() where T : Component {
			return Engine.objects.SelectMany(o => o.components.OfType<T>()).ToArray();
		}
		/// <summary>Takes effect at the end of the frame, or once the delay has passed.</summary>
		public static void Destroy(Object obj, float t = 0f) {
			if (obj != null)
				Engine.destroys.Add(new KeyValuePair<Object, float>(obj, Time.time + t));
		}
	}

	public class GameObject : Object {
		public string tag = "Untagged";
		internal List<Component> components = new List<Component>();
		public Transform transform;

		/// <summary>A new object belongs to the scene until Resources.Add makes it a prefab.</summary>
		public GameObject(string name) {
			this.name = name;
			transform = AddComponent<Transform>();
			Engine.objects.Add(this);
		}
		public T AddComponent<T>() where T : Component, new() {
			T component = new T();
			component.gameObject = this;
			components.Add(component);
			return component;
		}
		public T GetComponent<T>() where T : Component { return components.OfType<T>().FirstOrDefault(); }
		public T[] GetComponentsInChildren<T>() where T : Component {
			return components.OfType<T>().Concat(transform.children.SelectMany(c => c.gameObject.GetComponentsInChildren<T>())).ToArray();
		}
		public void SendMessage(string methodName) { Engine.Send(this, methodName, null, true); }

		public Renderer renderer { get { return GetComponent<Renderer>(); } }
		public Rigidbody rigidbody { get { return GetComponent<Rigidbody>(); } }
		public Collider collider { get { return GetComponent<Collider>(); } }
		public AudioSource audio { get { return GetComponent<AudioSource>(); } }

		public static GameObject Find(string name) { return Engine.objects.Find(o => o.name == name); }
		public static GameObject[] FindGameObjectsWithTag(string tag) { return Engine.objects.FindAll(o => o.tag == tag).ToArray(); }
	}

	public class Component : Object {
		public GameObject gameObject;
		public override string name { get { return gameObject.name; } set { gameObject.name = value; } }
		public string tag { get { return gameObject.tag; } }
		public Transform transform { get { return gameObject.transform; } }
		public Renderer renderer { get { return gameObject.renderer; } }
		public Rigidbody rigidbody { get { return gameObject.rigidbody; } }
		public Collider collider { get { return gameObject.collider; } }
		public AudioSource audio { get { return gameObject.audio; } }
		public T GetComponent<T>() where T : Component { return gameObject.GetComponent<T>(); }
		public void SendMessage(string methodName) { gameObject.SendMessage(methodName); }
		internal Component Copy() { return (Component)MemberwiseClone(); }
	}

	public class Behaviour : Component {
		public bool enabled = true;
	}

	public class MonoBehaviour : Behaviour {
		internal bool started;
	}

	public class Transform : Component {
		Transform parentTransform;
		internal List<Transform> children = new List<Transform>();
		public Vector3 localPosition;

		public Vector3 position {
			get { return parentTransform == null ? localPosition : parentTransform.position + localPosition; }
			set { localPosition = parentTransform == null ? value : value - parentTransform.position; }
		}
		/// <summary>Setting the parent keeps the world position.</summary>
		public Transform parent {
			get { return parentTransform; }
			set {
				Vector3 world = position;
				if (parentTransform != null)
					parentTransform.children.Remove(this);
				parentTransform = value;
				if (value != null)
					value.children.Add(this);
				position = world;
			}
		}
		public int childCount { get { return children.Count; } }
		public Transform GetChild(int index) { return children[index]; }
		public Transform FindChild(string name) { return children.Find(c => c.name == name); }
	}

	/// <summary>Placeholder art: a blank box of the given size, centred on the object.</summary>
	public class Renderer : Component {
		public bool enabled = true;
		public Material material = new Material();
		public Vector3 size = new Vector3(1, 1, 1);
		public Bounds bounds { get { return new Bounds(transform.position, size); } }
	}

	/// <summary>A box as large as the object's renderer.</summary>
	public class Collider : Component {
		public bool enabled = true;
		public Bounds bounds { get { return renderer.bounds; } }
	}

	public class Rigidbody : Component {
		public Vector3 velocity;
		public bool isKinematic;
		public RigidbodyConstraints constraints;
	}

	public class TextMesh : Component {
		public string text = "";
	}

	/// <summary>There is no sound here: playing prints a line, and only a looping sound stays playing.</summary>
	public class AudioSource : Behaviour {
		public bool loop;
		public float pitch = 1f;
		bool playing;
		public bool isPlaying { get { return playing && loop; } }
		public void Play() {
			playing = true;
			System.Console.WriteLine("Sound: " + name);
		}
		public void Stop() { playing = false; }
	}

	/// <summary>Screen x and y are world x and y; screen z is the depth in front of the camera.</summary>
	public class Camera : Behaviour {
		public bool orthographic;
		public static Camera main {
			get {
				GameObject camera = Engine.objects.Find(o => o.tag == "MainCamera");
				return camera == null ? null : camera.GetComponent<Camera>();
			}
		}
		public Vector3 WorldToScreenPoint(Vector3 position) {
			return new Vector3(position.x, position.y, position.z - transform.position.z);
		}
		public Vector3 ScreenToWorldPoint(Vector3 position) {
			return new Vector3(position.x, position.y, transform.position.z + position.z);
		}
	}
}
