// Stand-in for the iTween tween library: the calls, keys and ease types the game uses. Tweens run
// frame by frame over their time, eased; callbacks are sent by name.
using System;
using System.Collections;
using UnityEngine;

public class iTween : MonoBehaviour {
	public enum EaseType { easeInOutSine, easeOutExpo, easeOutSine }

	private string kind;
	private Hashtable args;
	private Action<float> apply;
	private float time;
	private float elapsed;
	private EaseType easeType;
	private bool begun;

	public static Hashtable Hash(params object[] args) {
		Hashtable hash = new Hashtable();
		for (int i = 0; i + 1 < args.Length; i += 2) {
			hash[args[i]] = args[i + 1];
		}
		return hash;
	}

	/// <summary>
	/// Moves by "amount", or by "z" along Z, in world space.
	/// </summary>
	public static void MoveAdd(GameObject target, Hashtable args) {
		Transform t = target.transform;
		Vector3 from = t.position;
		Vector3 amount = args.Contains("amount") ? (Vector3)args["amount"] : new Vector3(0, 0, Convert.ToSingle(args["z"]));
		Launch(target, args, "move", e => t.position = from + amount * e);
	}

	public static void MoveTo(GameObject target, Hashtable args) {
		Transform t = target.transform;
		Vector3 from = t.position;
		Vector3 amount = (Vector3)args["position"] - from;
		Launch(target, args, "move", e => t.position = from + amount * e);
	}

	public static void ScaleAdd(GameObject target, Hashtable args) {
		Transform t = target.transform;
		Vector3 from = t.localScale;
		Vector3 amount = (Vector3)args["amount"];
		Launch(target, args, "scale", e => t.localScale = from + amount * e);
	}

	public static void ScaleTo(GameObject target, Hashtable args) {
		Transform t = target.transform;
		Vector3 from = t.localScale;
		Vector3 amount = (Vector3)args["scale"] - from;
		Launch(target, args, "scale", e => t.localScale = from + amount * e);
	}

	/// <summary>
	/// Turns by "amount" about the object's own axes.
	/// </summary>
	public static void RotateAdd(GameObject target, Hashtable args) {
		Transform t = target.transform;
		Quaternion from = t.localRotation;
		Vector3 amount = (Vector3)args["amount"];
		Launch(target, args, "rotate", e => t.localRotation = from * Quaternion.Euler(amount * e));
	}

	/// <summary>
	/// Turns at once to "rotation", then back to where the object was.
	/// </summary>
	public static void RotateFrom(GameObject target, Hashtable args) {
		Transform t = target.transform;
		Vector3 to = t.eulerAngles;
		Vector3 from = (Vector3)args["rotation"];
		t.eulerAngles = from;
		Launch(target, args, "rotate", e => t.eulerAngles = from + (to - from) * e);
	}

	/// <summary>
	/// A tween of the same kind already on the object is replaced.
	/// </summary>
	private static void Launch(GameObject target, Hashtable args, string kind, Action<float> apply) {
		foreach (Component component in target.components.ToArray()) {
			if (component is iTween && ((iTween)component).kind == kind) {
				DestroyImmediate(component);
			}
		}
		iTween tween = target.AddComponent<iTween>();
		tween.kind = kind;
		tween.args = args;
		tween.apply = apply;
		tween.time = args.Contains("time") ? Convert.ToSingle(args["time"]) : 1f;
		tween.easeType = args.Contains("easetype") ? (EaseType)args["easetype"] : EaseType.easeOutExpo;
	}

	void Update() {
		if (!begun) {
			begun = true;
			Send("onstart", gameObject);
		}
		elapsed += Time.deltaTime;
		float t = time > 0 ? Math.Min(elapsed / time, 1f) : 1f;
		apply(Ease(t));
		Send("onupdate", gameObject);
		if (t >= 1f) {
			DestroyImmediate(this);
			Send("oncomplete", args.Contains("oncompletetarget") ? (GameObject)args["oncompletetarget"] : gameObject);
		}
	}

	private float Ease(float t) {
		switch (easeType) {
		case EaseType.easeInOutSine:
			return (float)(-0.5 * (Math.Cos(Math.PI * t) - 1));
		case EaseType.easeOutSine:
			return (float)Math.Sin(t * Math.PI / 2);
		default:
			return t >= 1f ? 1f : (float)(1 - Math.Pow(2, -10 * t));
		}
	}

	private void Send(string key, GameObject receiver) {
		if (args.Contains(key)) {
			receiver.SendMessage((string)args[key]);
		}
	}
}
