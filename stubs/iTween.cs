// Stand-in for the iTween plug-in, written for this project: MoveTo and ShakePosition as components
// that move their object each frame, with an elastic in-out ease. Values may be float, double or int.
using System;
using System.Collections;
using UnityEngine;

public class iTween : MonoBehaviour {
	public enum EaseType { linear, easeInOutElastic }

	Hashtable args;
	bool shake;
	Vector3 from;
	float elapsed;

	public static Hashtable Hash(params object[] keysAndValues) {
		Hashtable hash = new Hashtable();
		for (int i = 0; i + 1 < keysAndValues.Length; i += 2)
			hash[keysAndValues[i]] = keysAndValues[i + 1];
		return hash;
	}
	/// <summary>Keys "x", "y", "time" (1 s unless given) and "easetype" (linear unless given).</summary>
	public static void MoveTo(GameObject target, Hashtable args) { Begin(target, args, false); }
	/// <summary>Keys "x", "y", "time" and "oncomplete", a message sent to the target when the shake ends.</summary>
	public static void ShakePosition(GameObject target, Hashtable args) { Begin(target, args, true); }

	static void Begin(GameObject target, Hashtable args, bool shake) {
		iTween tween = target.AddComponent<iTween>();
		tween.args = args;
		tween.shake = shake;
	}

	float Get(string key, float otherwise) { return args.ContainsKey(key) ? Convert.ToSingle(args[key]) : otherwise; }

	void Start() {
		from = transform.position;
	}

	void Update() {
		elapsed += Time.deltaTime;
		float t = Math.Min(elapsed / Get("time", 1f), 1f);
		Vector3 to = from;
		if (shake) {
			// The shake fades as it runs, and ends back where it began.
			if (t < 1f) {
				to.x += Get("x", 0) * (1f - t) * UnityEngine.Random.Range(-1f, 1f);
				to.y += Get("y", 0) * (1f - t) * UnityEngine.Random.Range(-1f, 1f);
			}
		} else {
			float eased = EaseType.easeInOutElastic.Equals(args["easetype"]) ? Elastic(t) : t;
			to.x = Toward(from.x, Get("x", from.x), eased);
			to.y = Toward(from.y, Get("y", from.y), eased);
		}
		transform.position = to;
		if (t >= 1f) {
			Destroy(this);
			if (args["oncomplete"] is string)
				Engine.Send(gameObject, (string)args["oncomplete"], null, false);
		}
	}

	/// <summary>Ends exactly on the target.</summary>
	static float Toward(float start, float end, float eased) { return eased == 1f ? end : start + (end - start) * eased; }

	static float Elastic(float t) {
		if (t <= 0f || t >= 1f)
			return t <= 0f ? 0f : 1f;
		double wave = Math.Sin((20 * t - 11.125) * 2 * Math.PI / 4.5);
		return (float)(t < 0.5f ? -Math.Pow(2, 20 * t - 10) * wave / 2 : Math.Pow(2, -20 * t + 10) * wave / 2 + 1);
	}
}
