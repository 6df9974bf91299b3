using System;
using System.Diagnostics;
using System.IO;
using GooglePlayGames;
using GooglePlayGames.BasicApi;
using UnityEngine;

// Runs the scene as a player would: launch, taps, and a tap timed on the target.
public static class Game {
	public const string LEVEL_BOARD = "YOUR_LEVEL_LEADERBOARD_ID";
	public static StringWriter output;

	// A fresh launch starts on an empty data folder; build adds the scene and runs past the splash.
	public static void Launch (bool fresh = true, bool build = true) {
		Engine.Clear ();
		UnityEngine.Random.InitState (7);
		Logger.DEBUG = false;
		Console.SetOut (output = new StringWriter ());
		if (fresh) {
			Application.persistentDataPath = Path.Combine (Path.GetTempPath (), "game-test-" + Path.GetRandomFileName ());
			UserDataHelper.deleteAllData ();
		}
		if (build)
			Build ();
	}

	public static void Build () {
		Scene.Build ();
		Engine.Run (4f);
	}

	// Runs the start as its own process on this data folder, and returns what it printed.
	public static string[] Start (string commands) {
		ProcessStartInfo info = new ProcessStartInfo ("dotnet", Path.Combine (AppContext.BaseDirectory, "Example.dll")) { RedirectStandardInput = true, RedirectStandardOutput = true };
		info.Environment ["GAME_DATA_DIR"] = Application.persistentDataPath;
		using (Process p = Process.Start (info)) {
			p.StandardInput.Write (commands + "\nquit\n");
			string printed = p.StandardOutput.ReadToEnd ();
			p.WaitForExit ();
			return printed.Split ('\n');
		}
	}

	public static void Tap () {
		Engine.Tap ();
		Engine.Frame (1f / 60f);
	}

	public static MasterElectronScript Electron () {
		return Scene.get<MasterElectronScript> (Scene.levelManager, "mMasterElectronScriptVisible");
	}

	public static string Count () {
		return Scene.get<UnityEngine.UI.Text> (Scene.levelManager, "visibleLevelText").text;
	}

	// Waits until the electron is on the target, then taps.
	public static void Catch () {
		for (int i = 0; i < 200; i++) {
			Vector2 e = Electron ().transform.position;
			Vector2 t = Scene.target ().transform.position;
			float d = Mathf.Abs (Mathf.Atan2 (e.y, e.x) - Mathf.Atan2 (t.y, t.x));
			if (Math.Min (d, 2 * Mathf.PI - d) < 0.06f)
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

	public static string Score (string board) {
		string score = null;
		PlayGamesPlatform.Instance.LoadScores (board, LeaderboardStart.PlayerCentered, 1, LeaderboardCollection.Public, LeaderboardTimeSpan.AllTime,
			data => score = data.PlayerScore != null ? data.PlayerScore.formattedValue : null);
		return score;
	}

	public static Color Background () {
		return Scene.levelManager.GetComponent<Camera> ().backgroundColor;
	}

	public static Color[] DarkColours () {
		return Scene.get<Color[]> (Scene.levelManager, "mColorsDark");
	}
}
