// Stand-in for the iTween plug-in: a move lands its object on the target at once and sends its
// oncomplete message to its oncompletetarget; a shake leaves the object where it is.
using System;
using System.Collections;
using UnityEngine;

public class iTween : MonoBehaviour
{
	public enum EaseType { linear, easeOutBack }

	public static Hashtable Hash (params object[] args) {
		Hashtable table = new Hashtable ();
		for (int i = 0; i + 1 < args.Length; i += 2) {
			table[args[i]] = args[i + 1];
		}
		return table;
	}

	static object Get (Hashtable args, string key) {
		foreach (DictionaryEntry entry in args) {
			if (string.Equals ((string)entry.Key, key, StringComparison.OrdinalIgnoreCase)) {
				return entry.Value;
			}
		}
		return null;
	}

	public static void MoveTo (GameObject target, Hashtable args) {
		Vector3 position = (Vector3)Get (args, "position");
		if (Get (args, "isLocal") is bool local && local) {
			target.transform.localPosition = position;
		} else {
			target.transform.position = position;
		}
		if (Get (args, "oncomplete") is string message) {
			GameObject receiver = Get (args, "oncompletetarget") as GameObject ?? target;
			receiver.SendMessage (message, Get (args, "oncompleteparams"), SendMessageOptions.DontRequireReceiver);
		}
	}

	public static void ShakePosition (GameObject target, Vector3 amount, float time) { }

	public static void Stop (GameObject target) { }

	public static void Pause (GameObject target) { }

	public static void Resume (GameObject target) { }
}
