using System.IO;
using UnityEngine;

// Runs the scene as a player would: launch, taps, and a tap timed on the target.
public static class Game {
	public static void Launch (bool build = true) {
		Engine.Clear ();
		Logger.DEBUG = false;
		Application.persistentDataPath = Path.Combine (Path.GetTempPath (), "game-test-" + Path.GetRandomFileName ());
		UserDataHelper.deleteAllData ();
		if (build) {
			Scene.Build ();
			Engine.Run (4f);
		}
	}

	public static void Tap () {
		Engine.Tap ();
		Engine.Frame (1f / 60f);
	}

	static GameObject target () {
		return GameObject.Find ("DormantElectron(Clone)") ?? GameObject.Find ("StarDormantElectron(Clone)");
	}

	// Waits until the electron is on the target, then taps.
	public static void Catch () {
		for (int i = 0; i < 200; i++) {
			Vector2 e = Scene.get<MasterElectronScript> (Scene.levelManager, "mMasterElectronScriptVisible").transform.position;
			Vector2 t = target ().transform.position;
			float d = Mathf.Abs (Mathf.Atan2 (e.y, e.x) - Mathf.Atan2 (t.y, t.x));
			if (System.Math.Min (d, 2 * Mathf.PI - d) < 0.06f)
				break;
			Engine.Frame (1f / 60f);
		}
		Tap ();
	}

	// Starts the visible level and catches every target, then lets the next level slide in.
	public static void PlayLevel () {
		int count = Scene.levelManager.getTotalElectrons ();
		Tap ();
		for (int i = 0; i < count; i++)
			Catch ();
		Engine.Run (3f);
	}
}
