// Small working replacement of the iTween plug-in: a component that runs one tween (MoveTo, ScaleFrom,
// ValueTo) on scaled time with linear easing, sends "onupdate" and "oncomplete" by name to their
// target, and removes itself when it ends.
using System;
using System.Collections;
using UnityEngine;

public class iTween : MonoBehaviour {
	public enum EaseType { linear }

	Hashtable args;
	string method;
	float delay, time, elapsed;
	bool begun;
	Vector3 from, to;

	public static Hashtable Hash (params object[] args)
	{
		Hashtable hash = new Hashtable ();
		for (int i = 0; i < args.Length; i += 2)
			hash [args [i]] = args [i + 1];
		return hash;
	}

	public static void MoveTo (GameObject target, Hashtable args)
	{
		Launch (target, args, "move");
	}

	public static void ScaleFrom (GameObject target, Hashtable args)
	{
		Launch (target, args, "scale");
	}

	public static void ValueTo (GameObject target, Hashtable args)
	{
		Launch (target, args, "value");
	}

	static void Launch (GameObject target, Hashtable args, string method)
	{
		// A new move or scale replaces the one running on the object; value tweens run side by side.
		foreach (iTween running in target.GetComponentsInChildren<iTween> ())
			if (running.gameObject == target && running.method == method && method != "value")
				Destroy (running);
		iTween tween = target.AddComponent<iTween> ();
		tween.args = args;
		tween.method = method;
		tween.time = Number (args, "time", 1);
		tween.delay = Number (args, "delay", 0);
		if (method == "scale") {
			tween.to = target.transform.localScale;
			tween.from = (Vector3)args ["scale"];
			target.transform.localScale = tween.from;
		}
	}

	void Update ()
	{
		if (!begun) {
			if ((delay -= Time.deltaTime) > 0)
				return;
			begun = true;
			Begin ();
		}
		elapsed += Time.deltaTime;
		float t = time > 0 ? elapsed / time : 1;
		Vector3 now = Vector3.Lerp (from, to, t);
		if (method == "move")
			transform.position = now;
		else if (method == "scale")
			transform.localScale = now;
		else
			Send ("onupdate", now.x);
		if (t >= 1) {
			Destroy (this);
			Send ("oncomplete", args ["oncompleteparams"]);
		}
	}

	void Begin ()
	{
		if (method == "move") {
			from = transform.position;
			to = args.Contains ("position") ? (Vector3)args ["position"] : new Vector3 (from.x, Number (args, "y", 0), from.z);
		} else if (method == "value") {
			from = new Vector3 (Number (args, "from", 0), 0, 0);
			to = new Vector3 (Number (args, "to", 0), 0, 0);
		}
	}

	static float Number (Hashtable args, string key, float fallback)
	{
		return args.Contains (key) ? Convert.ToSingle (args [key]) : fallback;
	}

	void Send (string key, object value)
	{
		if (!args.Contains (key))
			return;
		GameObject target = args [key + "target"] as GameObject ?? gameObject;
		target.SendMessage ((string)args [key], value);
	}
}
