// Stand-in for the iTween library: linear value tweens that send each frame's value to the target's scripts.
using System;
using System.Collections;
using UnityEngine;

public class iTween : MonoBehaviour
{
	Hashtable args;
	float elapsed;

	public static Hashtable Hash(params object[] pairs)
	{
		var hash = new Hashtable();
		for (int i = 0; i + 1 < pairs.Length; i += 2) hash[pairs[i]] = pairs[i + 1];
		return hash;
	}

	public static void ValueTo(GameObject target, Hashtable args) => target.AddComponent<iTween>().args = args;

	public static void Stop(GameObject target)
	{
		foreach (var tween in target.GetComponents<iTween>()) Destroy(tween);
	}

	void Update()
	{
		// Only from, to, time and onupdate are read; iTween's easing, delay and oncomplete are
		// ignored.
		float from = Convert.ToSingle(args["from"]), to = Convert.ToSingle(args["to"]), time = Convert.ToSingle(args["time"]);
		elapsed += Time.deltaTime;
		bool done = elapsed >= time;
		gameObject.SendMessage((string)args["onupdate"], done ? to : from + (to - from) * elapsed / time);
		if (done) Destroy(this);
	}
}
