// A small working replacement for the iTween tween library, written from its callers in the
// game's scripts. Each tween is a component on the object that it changes, so it ends with that
// object and runs on game time.
using System;
using System.Collections;
using System.Linq;
using UnityEngine;

public class iTween : MonoBehaviour {

	const string cameraFadeName = "iTween Camera Fade";

	string kind;
	string method;
	Hashtable args;
	Func<Vector3> read;
	Action<Vector3> write;
	Func<Vector3, Vector3> goal;
	Vector3 from, to;
	float delay, elapsed;
	bool begun, done;

	// Keys are read without regard to case.
	public static Hashtable Hash(params object[] args){
		Hashtable hash = new Hashtable(StringComparer.OrdinalIgnoreCase);
		// An odd trailing argument is dropped silently here; iTween logs an error for an odd count
		// and returns null.
		for (int i = 0; i + 1 < args.Length; i += 2){
			hash[args[i]] = args[i+1];
		}
		return hash;
	}

	public static void MoveTo(GameObject target, Vector3 position, float time){
		MoveTo(target, Hash("position", position, "time", time));
	}

	public static void MoveTo(GameObject target, Hashtable args){
		Vector3 position = (Vector3)args["position"];
		Move(target, "MoveTo", args, start => position, false);
	}

	public static void MoveFrom(GameObject target, Vector3 position, float time){
		Move(target, "MoveFrom", Hash("position", position, "time", time), start => position, true);
	}

	// The amount is added along the object's own axes.
	public static void MoveAdd(GameObject target, Hashtable args){
		Vector3 amount = (Vector3)args["amount"];
		Move(target, "MoveAdd", args, start => start + target.transform.rotation * amount, false);
	}

	static void Move(GameObject target, string method, Hashtable args, Func<Vector3, Vector3> goal, bool backwards){
		Transform t = target.transform;
		Launch(target, "move", method, args, () => t.position, v => t.position = v, goal, backwards);
	}

	public static void ScaleTo(GameObject target, Hashtable args){
		Vector3 scale = (Vector3)args["scale"];
		Scale(target, "ScaleTo", args, start => scale, false);
	}

	public static void ScaleBy(GameObject target, Hashtable args){
		Vector3 amount = (Vector3)args["amount"];
		Scale(target, "ScaleBy", args, start => Vector3.Scale(start, amount), false);
	}

	public static void ScaleFrom(GameObject target, Vector3 scale, float time){
		Scale(target, "ScaleFrom", Hash("scale", scale, "time", time), start => scale, true);
	}

	static void Scale(GameObject target, string method, Hashtable args, Func<Vector3, Vector3> goal, bool backwards){
		Transform t = target.transform;
		Launch(target, "scale", method, args, () => t.localScale, v => t.localScale = v, goal, backwards);
	}

	// Turns the shorter way to the given Euler angles.
	public static void RotateTo(GameObject target, Hashtable args){
		Vector3 rotation = (Vector3)args["rotation"];
		Transform t = target.transform;
		Launch(target, "rotate", "RotateTo", args, () => t.eulerAngles, v => t.eulerAngles = v,
			start => new Vector3(Nearest(start.x, rotation.x), Nearest(start.y, rotation.y), Nearest(start.z, rotation.z)), false);
	}

	static float Nearest(float from, float to){
		float turn = (to - from) % 360;
		return from + (turn > 180 ? turn - 360 : turn < -180 ? turn + 360 : turn);
	}

	// Fades the alpha of the material colours of the object's renderers and its children's.
	public static void FadeTo(GameObject target, Hashtable args){
		Fade(target, "FadeTo", args, false);
	}

	public static void FadeFrom(GameObject target, Hashtable args){
		Fade(target, "FadeFrom", args, true);
	}

	static void Fade(GameObject target, string method, Hashtable args, bool backwards){
		// Only renderer materials are faded here; iTween fades an attached GUITexture or GUIText
		// instead when one is present.
		Renderer[] renderers = target.GetComponentsInChildren<Renderer>(true);
		float alpha = Convert.ToSingle(args["alpha"]);
		Launch(target, "fade", method, args,
			() => new Vector3(renderers.Length > 0 ? renderers[0].material.color.a : 0, 0, 0),
			v => {
				foreach (Renderer r in renderers){
					Color c = r.material.color;
					r.material.color = new Color(c.r, c.g, c.b, v.x);
				}
			},
			start => new Vector3(alpha, 0, 0), backwards);
	}

	public static GameObject CameraFadeAdd(){
		return CameraFadeAdd(null);
	}

	// Made once: a screen cover at alpha 0, with the given texture or a plain black one.
	public static GameObject CameraFadeAdd(Texture2D texture){
		GameObject fade = GameObject.Find(cameraFadeName);
		if (fade == null){
			fade = new GameObject(cameraFadeName);
			GUITexture cover = fade.AddComponent<GUITexture>();
			cover.texture = texture ?? new Texture2D(1, 1) { name = "black" };
			cover.color = new Color(0.5f, 0.5f, 0.5f, 0);
		}
		return fade;
	}

	public static void CameraFadeSwap(Texture2D texture){
		GameObject fade = GameObject.Find(cameraFadeName);
		if (fade != null){
			fade.guiTexture.texture = texture;
		}
	}

	public static void CameraFadeTo(Hashtable args){
		CameraFade("CameraFadeTo", args, false);
	}

	public static void CameraFadeFrom(Hashtable args){
		CameraFade("CameraFadeFrom", args, true);
	}

	static void CameraFade(string method, Hashtable args, bool backwards){
		GameObject fade = GameObject.Find(cameraFadeName);
		if (fade == null){
			Debug.LogError("iTween: " + method + " needs CameraFadeAdd first");
			return;
		}
		GUITexture cover = fade.guiTexture;
		float amount = Convert.ToSingle(args["amount"]);
		Launch(fade, "camerafade", method, args, () => new Vector3(cover.color.a, 0, 0),
			v => cover.color = new Color(cover.color.r, cover.color.g, cover.color.b, v.x), start => new Vector3(amount, 0, 0), backwards);
	}

	// A new tween of a kind replaces the running one on the object, unless it asks for the same.
	static void Launch(GameObject target, string kind, string method, Hashtable args, Func<Vector3> read, Action<Vector3> write, Func<Vector3, Vector3> goal, bool backwards){
		foreach (iTween running in target.GetComponentsInChildren<iTween>(true).Where(t => t.gameObject == target && t.kind == kind && !t.done)){
			if (running.method == method && SameArgs(running.args, args)){
				return;
			}
			running.done = true;
			Destroy(running);
		}
		iTween tween = target.AddComponent<iTween>();
		tween.kind = kind;
		tween.method = method;
		tween.args = args;
		tween.read = read;
		tween.write = write;
		tween.goal = goal;
		tween.delay = args.ContainsKey("delay") ? Convert.ToSingle(args["delay"]) : 0;
		if (backwards){
			// "From" runs from the given value back to the current one.
			tween.to = read();
			tween.from = goal(tween.to);
			tween.begun = true;
			write(tween.from);
		}
	}

	static bool SameArgs(Hashtable a, Hashtable b){
		return a.Count == b.Count && a.Keys.Cast<object>().All(k => b.ContainsKey(k) && Equals(a[k], b[k]));
	}

	void Update(){
		if (done){
			return;
		}
		if (delay > 0){
			delay -= Time.deltaTime;
			return;
		}
		if (!begun){
			from = read();
			to = goal(from);
			begun = true;
		}
		elapsed += Time.deltaTime;
		float time = args.ContainsKey("time") ? Convert.ToSingle(args["time"]) : 1;
		float t = time > 0 ? elapsed / time : 1;
		if (args.ContainsKey("looptype") && string.Equals((string)args["looptype"], "pingpong", StringComparison.OrdinalIgnoreCase)){
			t %= 2;
			write(Vector3.LerpUnclamped(from, to, Ease(t > 1 ? 2 - t : t)));
			return;
		}
		if (t < 1){
			write(Vector3.LerpUnclamped(from, to, Ease(t)));
			return;
		}
		write(to);
		done = true;
		Destroy(this);
		if (args.ContainsKey("oncomplete")){
			GameObject receiver = args["oncompletetarget"] as GameObject ?? gameObject;
			receiver.SendMessage((string)args["oncomplete"], args["oncompleteparams"]);
		}
	}

	// The ease curves that the game names; linear where none is named.
	float Ease(float t){
		const float back = 1.70158f;
		// With no easetype, this stub eases linearly, while iTween's default ease is easeOutExpo.
		switch (args.ContainsKey("easetype") ? ((string)args["easetype"]).ToLowerInvariant() : "linear"){
			case "easeinquad": return t * t;
			case "easeoutquad": return t * (2 - t);
			case "easeinoutquad": return t < 0.5f ? 2 * t * t : -1 + (4 - 2 * t) * t;
			case "easeincubic": return t * t * t;
			case "easeinsine": return 1 - Mathf.Cos(t * Mathf.PI / 2);
			case "easeinoutsine": return (1 - Mathf.Cos(t * Mathf.PI)) / 2;
			case "easeinback": return (back + 1) * t * t * t - back * t * t;
			case "easeoutback": return 1 + (back + 1) * Mathf.Pow(t - 1, 3) + back * Mathf.Pow(t - 1, 2);
			default: return t;
		}
	}
}
