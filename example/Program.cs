// The start: builds the scene, then runs the game from typed commands, one a line, and prints one screen line
// after each. Commands: tap, click NAME [ARG], buy, back, pause, wait SECONDS, quit.
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;

public static class Program {
	public static void Main () {
		// Set first, since UserDataHelper and PlayerPrefs build their file paths from this on each
		// call. GAME_DATA_DIR, when present, wins over the local application data folder.
		Application.persistentDataPath = Environment.GetEnvironmentVariable ("GAME_DATA_DIR")
			?? Path.Combine (Environment.GetFolderPath (Environment.SpecialFolder.LocalApplicationData), "electron-ring");
		Scene.Build ();
		string line;
		while ((line = Console.ReadLine ()) != null) {
			// Runs of spaces count as one, so a blank or all-space line gives no words and is
			// skipped.
			string[] words = line.Split (' ', StringSplitOptions.RemoveEmptyEntries);
			if (words.Length == 0)
				continue;
			// quit prints nothing, and the end of input also stops the loop.
			if (words [0] == "quit")
				break;
			Console.WriteLine (Run (words));
		}
	}

	static string Run (string[] words) {
		switch (words [0]) {
		case "tap":
			// Only the one frame run next sees the tap, and that frame then clears it.
			Engine.Tap ();
			Engine.Frame (1f / 60f);
			break;
		case "click":
			// Any public GUIManager method can be clicked by its exact name, not only button
			// handlers.
			MethodInfo method = words.Length > 1 ? typeof (GUIManager).GetMethod (words [1]) : null;
			if (method == null)
				return "unknown button " + (words.Length > 1 ? words [1] : "");
			ParameterInfo[] parameters = method.GetParameters ();
			// Only a first parameter is filled, with ARG converted to that parameter's type. For
			// an int parameter, ARG 3 becomes 3; a missing ARG is converted from an empty string.
			object[] args = parameters.Length == 0 ? null : new object[] { Convert.ChangeType (words.Length > 2 ? words [2] : "", parameters [0].ParameterType) };
			// No frame runs after a click, so the screen line shows the state the handler left
			// behind.
			method.Invoke (Scene.gui, args);
			break;
		case "buy":
			// Goes straight to the store's Buy with IAPHelper's completion and failure handlers,
			// and no frame runs.
			UnityEngine.Purchasing.Store.Buy ("remove_ads", Scene.iap.OnPurchaseCompleteHelper, Scene.iap.OnPurchaseFailedHelper);
			break;
		case "back":
			// Escape is how Unity reports Android's back button, and it lasts for the one frame
			// run next.
			Engine.KeyUp (KeyCode.Escape);
			Engine.Frame (1f / 60f);
			break;
		case "pause":
			Engine.Send ("OnApplicationPause", true);
			break;
		case "wait":
			// Invariant culture makes "0.5" parse the same under any locale. Run then plays
			// round(0.5 × 60) = 30 frames of 1/60 s.
			Engine.Run (float.Parse (words [1], System.Globalization.CultureInfo.InvariantCulture));
			break;
		default:
			return "unknown command " + words [0] + " (tap, click NAME [ARG], buy, back, pause, wait SECONDS, quit)";
		}
		return Screen ();
	}

	// One line: what a player would see.
	public static string Screen () {
		LevelManager lm = Scene.levelManager;
		GUIManager gui = Scene.gui;
		List<string> panels = new List<string> ();
		// Find returns only active objects, so splash is listed while SplashScreen exists and is
		// active.
		if (GameObject.Find ("SplashScreen") != null) panels.Add ("splash");
		if (Scene.tutorial.activeSelf) panels.Add ("tutorial");
		if (gui.settingsVisible) panels.Add ("settings");
		if (Scene.howToPlay.activeSelf) panels.Add ("how-to-play");
		if (gui.anotherChancePanelShowing) panels.Add ("another-chance");
		if (gui.showRewardButtonPanel.activeSelf) panels.Add ("reward-button");
		if (gui.GeneralRewardNoticePanel.activeSelf) panels.Add ("reward-notice");
		if (Scene.rateUs.activeSelf) panels.Add ("rate-us");
		if (gui.shareBtnIsShowing) panels.Add ("share");
		if (gui.lightsShowing) panels.Add ("lights");
		// These are private LevelManager fields read by reflection. Either may be null, and a null
		// is shown as "-".
		Text count = Scene.get<Text> (lm, "visibleLevelText");
		MasterElectronScript electron = Scene.get<MasterElectronScript> (lm, "mMasterElectronScriptVisible");
		GameObject target = Scene.target ();
		return string.Format ("[{0:0.00}s] {1} | stars {2} | count {3} | light {4} | {5} | panels: {6} | electron {7} target {8}",
			Time.time, gui.userScore.text, gui.userStars.text, count == null ? "-" : count.text, lm.getCurrentLight (),
			Scene.iapButtonText.text, string.Join (" ", panels),
			electron == null ? "-" : electron.transform.position.ToString (),
			target == null ? "-" : (target.name.StartsWith ("Star") ? "star " : "") + target.transform.position);
	}
}
