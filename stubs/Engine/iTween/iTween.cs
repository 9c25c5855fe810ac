// Stands in for iTween (the Unity tweening library): MoveTo, ScaleTo, RotateTo, RotateAdd with an argument Hashtable,
// MoveUpdate, and Hash. As iTween does, each tween is an iTween component on its object that moves, scales or turns it
// over the frames after its delay, on the named ease curve, then sends "oncomplete" to "oncompletetarget".
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class iTween : MonoBehaviour {
	static readonly List<iTween> running = new List<iTween>();

	string kind; // move, scale, rotate, rotateadd
	Hashtable args;
	float time, delay, elapsed;
	string easeType, loopType;
	bool isLocal, started, reverse;
	Vector3 from, to;
	Vector3[] path;

	public static Hashtable Hash(params object[] args) {
		Hashtable hash = new Hashtable(args.Length / 2);
		for (int i = 0; i + 1 < args.Length; i += 2) hash[args[i]] = args[i + 1];
		return hash;
	}

	public static void MoveTo(GameObject target, Hashtable args) {
		launch(target, "move", args);
	}

	public static void ScaleTo(GameObject target, Hashtable args) {
		launch(target, "scale", args);
	}

	public static void RotateTo(GameObject target, Hashtable args) {
		launch(target, "rotate", args);
	}

	public static void RotateAdd(GameObject target, Hashtable args) {
		launch(target, "rotateadd", args);
	}

	// called each frame: a smoothed step toward position that takes about `time` seconds to arrive
	public static void MoveUpdate(GameObject target, Vector3 position, float time) {
		float x = 2f / Math.Max(time, 0.0001f) * Time.deltaTime;
		float keep = (1 + x) / (1 + x + 0.48f * x * x + 0.235f * x * x * x);
		target.transform.position = position + (target.transform.position - position) * keep;
	}

	static void launch(GameObject target, string kind, Hashtable args) {
		iTween tween = target.AddComponent<iTween>();
		tween.kind = kind;
		// iTween's keys are not case sensitive ("easeType", "loopType")
		tween.args = new Hashtable();
		foreach (DictionaryEntry entry in args) tween.args[entry.Key.ToString().ToLowerInvariant()] = entry.Value;
		tween.time = tween.number("time", 1);
		tween.delay = tween.number("delay", 0);
		tween.easeType = (tween.args["easetype"] as string ?? "easeOutExpo").ToLowerInvariant();
		tween.loopType = (tween.args["looptype"] as string ?? "none").ToLowerInvariant();
		tween.isLocal = tween.args["islocal"] is bool local && local;
		running.Add(tween);
	}

	float number(string key, float otherwise) {
		object value = args[key];
		return value == null ? otherwise : Convert.ToSingle(value);
	}

	void Update() {
		if (!running.Contains(this)) return;
		if (!started) {
			delay -= Time.deltaTime;
			if (delay > 0) return;
			begin();
		}
		elapsed += Time.deltaTime;
		float done = time > 0 ? Math.Min(elapsed / time, 1) : 1;
		apply(ease(reverse ? 1 - done : done));
		if (done < 1) return;
		if (loopType == "pingpong") {
			reverse = !reverse;
			elapsed = 0;
		} else {
			running.Remove(this);
			Destroy(this);
		}
		complete();
	}

	void OnDestroy() {
		running.Remove(this);
	}

	void begin() {
		started = true;
		// a newer tween of the same kind takes the object over
		foreach (iTween other in running.ToArray()) {
			if (other != this && other.started && other.kind == kind && other.gameObject == gameObject) {
				running.Remove(other);
				Destroy(other);
			}
		}
		if (kind == "move") from = isLocal ? transform.localPosition : transform.position;
		else if (kind == "scale") from = transform.localScale;
		else from = (isLocal || kind == "rotateadd" ? transform.localRotation : transform.rotation).eulerAngles;
		if (kind == "rotateadd") {
			to = from + new Vector3(number("x", 0), number("y", 0), number("z", 0));
		} else {
			to = new Vector3(number("x", from.x), number("y", from.y), number("z", from.z));
		}
		// turn the short way round
		if (kind == "rotate") to = from + new Vector3(turn(from.x, to.x), turn(from.y, to.y), turn(from.z, to.z));
		Vector3[] points = args["path"] as Vector3[];
		if (points != null && points.Length > 0) {
			List<Vector3> through = new List<Vector3>(points);
			if (!(args["movetopath"] is bool moveToPath && !moveToPath) && through[0] != from) through.Insert(0, from);
			path = through.ToArray();
		}
	}

	static float turn(float from, float to) {
		float d = (to - from) % 360;
		if (d > 180) d -= 360;
		if (d < -180) d += 360;
		return d;
	}

	void apply(float k) {
		Vector3 v = path != null ? pathPoint(k) : from + (to - from) * k;
		if (kind == "move") {
			if (isLocal) transform.localPosition = v;
			else transform.position = v;
		} else if (kind == "scale") {
			transform.localScale = v;
		} else if (isLocal || kind == "rotateadd") {
			transform.localRotation = Quaternion.Euler(v);
		} else {
			transform.rotation = Quaternion.Euler(v);
		}
	}

	// a Catmull-Rom curve through the path points, k = 0 at the first and 1 at the last
	Vector3 pathPoint(float k) {
		int n = path.Length - 1;
		if (n == 0) return path[0];
		float at = Math.Max(0, Math.Min(k, 1)) * n;
		int i = Math.Min((int)at, n - 1);
		float u = at - i;
		Vector3 a = path[Math.Max(i - 1, 0)], b = path[i], c = path[i + 1], d = path[Math.Min(i + 2, n)];
		return (b * 2 + (c - a) * u + (a * 2 - b * 5 + c * 4 - d) * (u * u) + (b * 3 - a - c * 3 + d) * (u * u * u)) * 0.5f;
	}

	void complete() {
		string method = args["oncomplete"] as string;
		if (method == null) return;
		GameObject target = args["oncompletetarget"] as GameObject ?? gameObject;
		target.SendMessage(method, args["oncompleteparams"], SendMessageOptions.DontRequireReceiver);
	}

	// the ease curves the game names; iTween's default is easeOutExpo
	float ease(float t) {
		const float tau = 2 * (float)Math.PI;
		switch (easeType) {
		case "linear":
			return t;
		case "easeinquad":
			return t * t;
		case "easeoutback":
			t -= 1;
			return t * t * (2.70158f * t + 1.70158f) + 1;
		case "easeoutelastic":
			if (t <= 0 || t >= 1) return t;
			return (float)(Math.Pow(2, -10 * t) * Math.Sin((t - 0.075f) * tau / 0.3f)) + 1;
		case "easeinoutelastic":
			if (t <= 0 || t >= 1) return t;
			t = t * 2 - 1;
			float wave = (float)Math.Sin((t - 0.1125f) * tau / 0.45f);
			return t < 0 ? -0.5f * (float)Math.Pow(2, 10 * t) * wave : 0.5f * (float)Math.Pow(2, -10 * t) * wave + 1;
		case "easeoutbounce":
			if (t < 1 / 2.75f) return 7.5625f * t * t;
			if (t < 2 / 2.75f) { t -= 1.5f / 2.75f; return 7.5625f * t * t + 0.75f; }
			if (t < 2.5f / 2.75f) { t -= 2.25f / 2.75f; return 7.5625f * t * t + 0.9375f; }
			t -= 2.625f / 2.75f;
			return 7.5625f * t * t + 0.984375f;
		default:
			return t >= 1 ? 1 : 1 - (float)Math.Pow(2, -10 * t);
		}
	}
}
