/*
 * Prefixes each message with the tag; d prints only while the static DEBUG flag is on, and e
 * always prints through Debug.LogError.
 */
using UnityEngine;

public class Logger {
	public static bool DEBUG = true;
	private string mTag;

	public Logger (string tag) {
		mTag = tag;
	}

	public void d (string msg) {
		if (DEBUG) {
			Debug.Log (mTag + ": " + msg);
		}
	}

	public void e (string msg) {
		Debug.LogError (mTag + ": " + msg);
	}
}
