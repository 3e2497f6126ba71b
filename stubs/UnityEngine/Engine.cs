// Stand-in for the Unity engine, written for this project (no Unity runs here): the frame loop that
// the host steps, script messages, the least physics that lets parts fall and stack, and mouse messages.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine {
	public static class Engine {
		internal static List<GameObject> objects = new List<GameObject>();
		internal static List<KeyValuePair<Object, float>> destroys = new List<KeyValuePair<Object, float>>();
		static HashSet<Tuple<Collider, Collider>> contacts = new HashSet<Tuple<Collider, Collider>>();
		static Dictionary<Tuple<Type, string>, MethodInfo> methods = new Dictionary<Tuple<Type, string>, MethodInfo>();
		static GameObject mouseTarget;
		const float Gravity = 9.81f, Contact = 0.001f;

		/// <summary>One frame, in Unity's order: physics, mouse, Start, Update, then destroys and a scene load.</summary>
		public static void Step(float seconds) {
			Time.deltaTime = seconds * Time.timeScale;
			Time.time += Time.deltaTime;
			Physics(Time.deltaTime);
			Mouse();
			List<MonoBehaviour> fresh;
			while ((fresh = Scripts().Where(s => !s.started && s.enabled).ToList()).Count > 0) {
				foreach (MonoBehaviour script in fresh) {
					script.started = true;
					Call(script, "Start", null, false);
				}
			}
			foreach (MonoBehaviour script in Scripts())
				if (script.enabled && script.started)
					Call(script, "Update", null, false);
			Input.keysDown.Clear();
			foreach (KeyValuePair<Object, float> due in destroys.Where(d => d.Value <= Time.time).ToList()) {
				destroys.Remove(due);
				Remove(due.Key);
			}
			if (Application.pendingLevel >= 0) {
				objects.Clear();
				destroys.Clear();
				contacts.Clear();
				mouseTarget = null;
				int level = Application.pendingLevel;
				Application.pendingLevel = -1;
				Application.Build(level);
			}
		}

		static List<MonoBehaviour> Scripts() { return objects.SelectMany(o => o.components.OfType<MonoBehaviour>()).ToList(); }

		/// <summary>Removes a component, or an object with its children, from the scene.</summary>
		internal static void Remove(Object obj) {
			Component component = obj as Component;
			if (component != null) {
				component.gameObject.components.Remove(component);
				return;
			}
			GameObject gameObject = (GameObject)obj;
			gameObject.transform.parent = null;
			foreach (Transform child in gameObject.transform.children.ToList())
				Remove(child.gameObject);
			objects.Remove(gameObject);
		}

		internal static GameObject Clone(GameObject source, Transform parent, string name) {
			GameObject copy = new GameObject(name);
			copy.tag = source.tag;
			copy.transform.parent = parent;
			copy.transform.localPosition = source.transform.localPosition;
			foreach (Component component in source.components.Where(c => !(c is Transform))) {
				Component clone = component.Copy();
				clone.gameObject = copy;
				if (clone is MonoBehaviour)
					((MonoBehaviour)clone).started = false;
				copy.components.Add(clone);
			}
			foreach (Transform child in source.transform.children)
				Clone(child.gameObject, copy.transform, child.name);
			return copy;
		}

		/// <summary>Calls the method, whatever its access, on each script of the object.</summary>
		internal static void Send(GameObject target, string methodName, object argument, bool requireReceiver) {
			bool received = false;
			foreach (MonoBehaviour script in target.components.OfType<MonoBehaviour>().ToList())
				received |= Call(script, methodName, argument, true);
			if (!received && requireReceiver)
				Debug.LogError("SendMessage " + methodName + " has no receiver on " + target.name);
		}

		static bool Call(MonoBehaviour script, string methodName, object argument, bool withArgument) {
			Tuple<Type, string> key = Tuple.Create(script.GetType(), methodName);
			MethodInfo method;
			if (!methods.TryGetValue(key, out method))
				methods[key] = method = script.GetType().GetMethod(methodName, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
			if (method == null)
				return false;
			try {
				method.Invoke(script, withArgument && method.GetParameters().Length == 1 ? new[] { argument } : null);
			} catch (TargetInvocationException e) {
				// As in Unity, a script's exception is logged and the frame goes on.
				Debug.LogError(e.InnerException);
			}
			return true;
		}

		static void Physics(float dt) {
			List<Collider> colliders = objects.Select(o => o.collider).Where(c => c != null && c.enabled).ToList();
			foreach (Rigidbody body in objects.Select(o => o.rigidbody).Where(r => r != null && !r.isKinematic).OrderBy(r => r.transform.position.y).ToList()) {
				body.velocity.y -= Gravity * dt;
				// Only the y velocity moves a body here, and a body stops dead when it lands.
				// Unity's physics also moves bodies along x and z, turns them and applies
				// constraints; this stub does none of that.
				float fall = body.velocity.y * dt;
				Collider own = body.collider;
				if (own != null && own.enabled) {
					// A falling body stops on the highest top that it would pass this step.
					Bounds b = own.bounds;
					float bottom = b.min.y, landing = float.NegativeInfinity;
					foreach (Collider other in colliders) {
						Bounds o = other.bounds;
						if (other != own && Overlap(b.min.x, b.max.x, o.min.x, o.max.x, -Contact) && Overlap(b.min.z, b.max.z, o.min.z, o.max.z, -Contact)
							&& o.max.y <= bottom + Contact && o.max.y > bottom + fall && o.max.y > landing)
							landing = o.max.y;
					}
					if (!float.IsNegativeInfinity(landing)) {
						fall = landing - bottom;
						body.velocity = Vector3.zero;
					}
				}
				body.transform.position = body.transform.position + new Vector3(0, fall, 0);
			}
			// Collision messages go to both sides of each new contact in which a body moves freely.
			HashSet<Tuple<Collider, Collider>> touching = new HashSet<Tuple<Collider, Collider>>();
			for (int i = 0; i < colliders.Count; i++)
				for (int j = i + 1; j < colliders.Count; j++)
					if ((Free(colliders[i]) || Free(colliders[j])) && Touch(colliders[i].bounds, colliders[j].bounds))
						touching.Add(Tuple.Create(colliders[i], colliders[j]));
			foreach (Tuple<Collider, Collider> pair in touching.Where(p => !contacts.Contains(p)).ToList()) {
				Send(pair.Item1.gameObject, "OnCollisionEnter", new Collision { gameObject = pair.Item2.gameObject }, false);
				Send(pair.Item2.gameObject, "OnCollisionEnter", new Collision { gameObject = pair.Item1.gameObject }, false);
			}
			contacts = touching;
		}

		static bool Free(Collider collider) { return collider.rigidbody != null && !collider.rigidbody.isKinematic; }
		static bool Overlap(float minA, float maxA, float minB, float maxB, float margin) { return minA <= maxB + margin && minB <= maxA + margin; }
		static bool Touch(Bounds a, Bounds b) {
			return Overlap(a.min.x, a.max.x, b.min.x, b.max.x, Contact) && Overlap(a.min.y, a.max.y, b.min.y, b.max.y, Contact)
				&& Overlap(a.min.z, a.max.z, b.min.z, b.max.z, Contact);
		}

		/// <summary>A press goes to the enabled collider under the pointer nearest to the camera.</summary>
		static void Mouse() {
			if (Input.pressed) {
				Vector3 p = Input.mousePosition;
				// The pointer's x and y are compared directly with world bounds, and the smallest
				// z wins. Unity instead casts a ray from the camera through pixel coordinates.
				Collider hit = objects.Select(o => o.collider).Where(c => c != null && c.enabled && Overlap(c.bounds.min.x, c.bounds.max.x, p.x, p.x, 0)
					&& Overlap(c.bounds.min.y, c.bounds.max.y, p.y, p.y, 0)).OrderBy(c => c.bounds.min.z).FirstOrDefault();
				mouseTarget = hit == null ? null : hit.gameObject;
				if (mouseTarget != null)
					Send(mouseTarget, "OnMouseDown", null, false);
			} else if (mouseTarget != null && !Input.released) {
				Send(mouseTarget, "OnMouseDrag", null, false);
			}
			if (Input.released && mouseTarget != null) {
				Send(mouseTarget, "OnMouseUp", null, false);
				mouseTarget = null;
			}
			Input.pressed = Input.released = false;
		}
	}
}
