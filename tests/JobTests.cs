/*
 * Each test plays one job the way a player would, using the Game helpers. Most tests launch on a
 * fresh temporary data folder with build: false, seed saved values through UserDataHelper, and
 * only then call Game.Build, so the scene is built over the seeded data. They then assert on scene
 * objects, saved data, the counters recorded by the Advertisement and AndroidJavaObject stubs, and
 * the console output captured in Game.output. J1 and J14 instead run the program as a separate
 * process with Game.Start, which passes the same data folder through GAME_DATA_DIR, and check its
 * time-stamped status lines.
 */
using System.IO;
using System.Linq;
using GooglePlayGames;
using UnityEngine;
using UnityEngine.Advertisements;
using UnityEngine.UI;
using Xunit;

// One test a job of JOBS.md, each through the scene as the start builds it.
public class JobTests {
	/// <summary>
	/// Both shorthands read Scene again on every access, so they always follow the scene rebuilt by
	/// the latest launch rather than one kept from an earlier test.
	/// </summary>
	static GUIManager gui { get { return Scene.gui; } }
	static LevelManager lm { get { return Scene.levelManager; } }

	[Fact]
	public void J1_LaunchReadsTheSavedDataAndShowsTheTutorialOnTheFirstLaunchOnly () {
		// The scene is not built here because only the separate processes started below are
		// checked, and they read what is saved to this folder.
		Game.Launch (build: false);
		UserDataHelper.saveUserScore (12);
		UserDataHelper.saveUserStars (40);
		UserDataHelper.addLightToAvailableLights ("lamp");
		UserDataHelper.setLastSelectedLight ("lamp");

		// The first start shows the splash at 1.00s, and by 4.02s the status line shows the seeded
		// values plus the tutorial panel. The count of 13 is one more than the saved score of 12.
		string[] first = Game.Start ("wait 1\ntap\nwait 3\ntap");
		Assert.Single (first, l => l.Contains ("count : "));
		Assert.Contains ("splash", first.Last (l => l.StartsWith ("[1.00s]")));
		Assert.Contains ("LEVEL 12 | stars 40 | count 13 | light lamp | REMOVE ADs | panels: tutorial reward-button |", first.Last (l => l.StartsWith ("[4.02s]")));

		// The second start on the same folder shows the splash and not the tutorial at 2.60s, and
		// only the reward button by 4.62s, which is how the test shows the tutorial is limited to
		// the first launch.
		string[] second = Game.Start ("wait 2.4\nwait 0.2\ntap\nwait 2");
		Assert.Single (second, l => l.Contains ("count : "));
		Assert.Contains ("count - ", second.First (l => l.StartsWith ("[2.40s]")));
		Assert.Contains ("LEVEL 12 | stars 40 | count 13 | light lamp | REMOVE ADs | panels: splash reward-button |", second.First (l => l.StartsWith ("[2.60s]")));
		Assert.Contains ("panels: reward-button |", second.First (l => l.StartsWith ("[4.62s]")));
	}

	[Fact]
	public void J2_ClearingLevelsBrightensTheLightSavesTheScoreAndSlidesInTheNextLevel () {
		Game.Launch ();
		// PlayLevel taps to start, catches as many targets as getTotalElectrons reported, then
		// runs 3 s. Two levels cleared from level 0 give LEVEL 2, a count of 3, a high score of 2
		// and a leaderboard score of 2, and the level has slid back to x = 0.
		Game.PlayLevel ();
		Assert.Contains ("brightOn", lm.BrightLightAnimationObject.GetComponent<Animator> ().triggers);
		Game.PlayLevel ();

		Assert.Equal ("3", Game.Count ());
		Assert.Equal ("LEVEL 2", gui.userScore.text);
		Assert.Equal (0f, Game.Electron ().transform.parent.position.x);
		Assert.Equal (2, UserDataHelper.getUserHighScore ());
		Assert.Equal ("2", Game.Score (Game.LEVEL_BOARD));
	}

	[Fact]
	public void J3_AFailedLevelTurnsRedAndATapReplaysItAtItsFullCount () {
		// A saved score of 1 gives a count of 2. One catch leaves 1, and the tap that follows
		// misses and fails the level.
		Game.Launch (build: false);
		UserDataHelper.saveUserScore (1);
		Game.Build ();
		Game.Tap ();
		Game.Catch ();
		Game.Tap ();

		Assert.Equal ("1", Game.Count ());
		Assert.Contains ("levelfailed", Game.Electron ().transform.parent.gameObject.GetComponent<Animator> ().triggers);
		Assert.Equal (0.8980392f, Game.Background ().r);
		Assert.Equal (1, lm.getFailCount ());
		// This tap clears the target. After 0.5 s the next tap replays the level at its full count
		// of 2.
		Game.Tap ();
		Assert.Null (Scene.target ());

		Engine.Run (0.5f);
		Game.Tap ();
		Assert.Equal ("2", Game.Count ());
		Assert.NotNull (Scene.target ());
		// A second failure follows. The ad is not shown on the tap that fails, only on the next
		// one.
		Game.Tap ();
		Engine.Run (0.5f);
		Game.Tap ();
		Assert.Equal (0, Advertisement.shown);
		Game.Tap ();
		Assert.Equal (1, Advertisement.shown);
	}

	[Fact]
	public void J4_AnotherChanceResumesAtTheCountShownAndAnUnfinishedAdLeavesTheLevelFailed () {
		// A saved score of 6 gives a count of 7. Two catches leave 5, and the tap after them fails
		// and opens the another-chance panel.
		Game.Launch (build: false);
		UserDataHelper.saveUserScore (6);
		Game.Build ();
		Game.Tap ();
		Game.Catch ();
		Game.Catch ();
		Game.Tap ();
		Assert.True (gui.anotherChancePanelShowing);
		gui.onAnotherChanceButtonClick (true);
		Game.Tap ();
		Assert.Equal ("5", Game.Count ());
		Assert.True (Game.Electron ().run);

		// With the stub answering Skipped, the level fails again and the chance is accepted, but
		// play restarts at the full count of 7 rather than at the count shown.
		Advertisement.result = ShowResult.Skipped;
		Game.Tap ();
		Assert.True (gui.anotherChancePanelShowing);
		gui.onAnotherChanceButtonClick (true);
		Game.Tap ();
		Assert.Equal ("7", Game.Count ());
	}

	[Fact]
	public void J5_SettingsSelectAPlayedLevelAndMakeItLive () {
		// After a saved score of 2, the settings level starts at 3 and cannot go above it. Three
		// back steps stop at 1.
		Game.Launch (build: false);
		UserDataHelper.saveUserScore (2);
		Game.Build ();
		gui.onSettingsClick ();
		Text setLevel = GameObject.Find ("SetLevelTxt").GetComponent<Text> ();
		Assert.Equal ("3", setLevel.text);
		gui.onChangeToNextLevelClick ();
		Assert.Equal ("3", setLevel.text);
		for (int i = 0; i < 3; i++)
			gui.onChangeToPrevLevelClick ();
		Assert.Equal ("1", setLevel.text);
		gui.onHowToPlayClick ();
		Assert.True (Scene.howToPlay.activeSelf);
		gui.onGoBackFromHowToPlayClick ();
		Assert.False (Scene.howToPlay.activeSelf);

		// Closing settings makes the selected level live with one electron, shows LEVEL 0 and
		// shows one ad.
		gui.onCloseSettingsClick ("SettingsPanel");
		Assert.False (gui.settingsVisible);
		Assert.Equal (1, lm.getTotalElectrons ());
		Assert.Equal ("1", Game.Count ());
		Assert.Equal ("LEVEL 0", gui.userScore.text);
		Assert.Equal (1, Advertisement.shown);
	}

	[Fact]
	public void J6_TheShopSellsEachKindOfLightAndSwitchesOwnedOnes () {
		// Forty stars are too few for the lamp. After raising the balance to 90, the stars
		// leaderboard holds 90, and the four purchases leave 10 stars in total, so together they
		// cost 80.
		Game.Launch (build: false);
		UserDataHelper.saveUserScore (20);
		UserDataHelper.saveUserStars (40);
		Game.Build ();
		gui.onMoreLightsClick ();
		Assert.True (gui.lightsShowing);

		gui.onScrollLightClicked ("lamp");
		Assert.Contains ("notEnoughStars", gui.userStars.GetComponentInParent<Animator> ().triggers);
		UserDataHelper.saveUserStars (90);
		gui.onScrollLightClicked ("lamp");
		Assert.Equal ("90", Game.Score (LevelManager.LEADERBOARD_STARS_ID));
		gui.onScrollLightClicked ("torch");
		gui.onScrollLightClicked ("lantern");
		gui.onScrollLightClicked ("neon");
		Assert.Equal ("neon", lm.getCurrentLight ());
		Assert.Equal (10, UserDataHelper.getUserStars ());
		Assert.False (GameObject.Find ("LightsScroller").transform.Find ("neon").Find ("Lock").gameObject.activeSelf);
		Assert.False (GameObject.Find ("MoreLightsBtn").GetComponent<Animator> ().GetBool ("moreLightsAvailable"));

		// The bulb is already owned, so choosing it does not change the balance checked above.
		// After 1.5 s the neon clone is gone, and the available lights keep the order in which
		// they were bought.
		gui.onScrollLightClicked (Constants.LIGHT_BULB);
		Engine.Run (1.5f);
		Assert.Null (GameObject.Find ("neon(Clone)"));
		Assert.NotNull (GameObject.Find ("bulb(Clone)"));
		Assert.Equal (new[] { "bulb", "lamp", "torch", "lantern", "neon" }, UserDataHelper.getAvailableLights ());
	}

	[Fact]
	public void J7_TheFirstLaunchRewardAddsItsStarsOnce () {
		// The second accept click adds nothing, so the balance stays at the 50 stars shown in the
		// notice.
		Game.Launch ();
		Assert.True (gui.showRewardButtonPanel.activeSelf);
		gui.onShowRewardButtonClicked ();
		Assert.Equal ("50 Stars", GameObject.Find ("Title").GetComponent<Text> ().text);
		gui.generalRewardNoticeAcceptClicked ();
		gui.generalRewardNoticeAcceptClicked ();

		Assert.Equal (50, UserDataHelper.getUserStars ());
		Assert.Equal ("50", gui.userStars.text);
		Assert.True (UserDataHelper.checkIsRewarded (LevelManager.REWARD_STARS_FIRST_LAUNCH));
	}

	[Fact]
	public void J8_RateUsShowsOnTheSixthLevelAndOkOpensTheStore () {
		// From a saved score of 5, clearing one level reaches the sixth level, where the rate-us
		// panel opens. Choosing later leaves the rating undone.
		Game.Launch (build: false);
		UserDataHelper.saveUserScore (5);
		Game.Build ();
		Game.PlayLevel ();
		Assert.True (Scene.rateUs.activeSelf);
		gui.onRateUsLaterBtnClicked ();
		Assert.False (Scene.rateUs.activeSelf);
		Assert.False (UserDataHelper.isRatingDone ());

		gui.onRateUsOkBtnClicked ();
		Assert.True (UserDataHelper.isRatingDone ());
		// The URL that was opened is checked in the console output captured by Game.Launch.
		Assert.Contains ("[url opened] " + Constants.APP_LINK, Game.output.ToString ());
	}

	[Fact]
	public void J9_ShareSendsAnIntentWithTheLevel () {
		// The share button appears after the level is cleared. A settings round trip shows it
		// again, and shareBtnShow is the last trigger on its animator.
		Game.Launch (build: false);
		UserDataHelper.saveUserScore (5);
		Game.Build ();
		Game.PlayLevel ();
		Assert.True (gui.getIsShareBtnShowing ());
		gui.onSettingsClick ();
		gui.onCloseSettingsClick ("SettingsPanel");
		Assert.Equal ("shareBtnShow", gui.shareBtn.GetComponent<Animator> ().triggers.Last ());

		gui.onShareBtnClick ();
		Assert.False (gui.getIsShareBtnShowing ());
		// The intent is checked through the call strings recorded by the AndroidJavaObject stub.
		Assert.Contains (AndroidJavaObject.calls, c => c.Contains ("putExtra(EXTRA_TEXT") && c.Contains ("reached level 7."));
		Assert.Contains ("com.unity3d.player.UnityPlayer.currentActivity.startActivity(android.content.Intent)", AndroidJavaObject.calls);
	}

	[Fact]
	public void J10_SignInAdoptsAHigherRemoteLevelAndTheLeaderboardOpens () {
		// Signing in and reporting a remote level of 30 before the build makes the build adopt it,
		// giving a high score of 30 and a count of 31.
		Game.Launch (build: false);
		PlayGamesPlatform.Instance.Authenticate (ok => {});
		PlayGamesPlatform.Instance.ReportScore (30, Game.LEVEL_BOARD, ok => {});
		Game.Build ();
		Assert.Equal ("loadEnd", gui.LoadAnimation.GetComponent<Animator> ().triggers.Last ());
		Assert.Equal ("successful", UserDataHelper.getSocialSignInStatus ());
		Assert.Equal ("31", Game.Count ());
		Assert.Equal (30, UserDataHelper.getUserHighScore ());

		UserDataHelper.saveUserStars (9);
		gui.onNewLeaderboardClick ();
		Engine.Run (1f);
		Assert.Equal ("9", Game.Score (LevelManager.LEADERBOARD_STARS_ID));
		Assert.Contains ("[leaderboard] YOUR_STARS_LEADERBOARD_ID: 9", Game.output.ToString ());

		// A later remote score of 1200 is adopted on a new authentication, giving a count of 1201.
		PlayGamesPlatform.Instance.ReportScore (1200, Game.LEVEL_BOARD, ok => {});
		lm.authenticateGameCenter (false);
		Assert.Equal (" successful, successful . ", gui.loginText.text);
		Assert.Equal ("1201", Game.Count ());
	}

	[Fact]
	public void J11_BillingAnswersUnpaidAndOnlyACompletedPurchaseMakesThePlayerPremium () {
		// Buying through the store handlers leaves the player not premium, and a settings round
		// trip still shows one ad.
		Game.Launch ();
		UnityEngine.Purchasing.Store.Buy ("remove_ads", Scene.iap.OnPurchaseCompleteHelper, Scene.iap.OnPurchaseFailedHelper);
		Assert.False (IAPHelper.getIsPrem ());
		Assert.Equal ("REMOVE ADs", Scene.iapButtonText.text);
		gui.onSettingsClick ();
		gui.onCloseSettingsClick ("SettingsPanel");
		Assert.Equal (1, Advertisement.shown);

		// Only the completion callback makes the player premium and disables both billing buttons.
		// The ad counter then stays at 1 across another settings round trip.
		Scene.iap.OnPurchaseCompleteHelper ("remove_ads");
		Assert.Equal ("PREMIUM", Scene.iapButtonText.text);
		Assert.False (Scene.get<Button> (gui, "IAPButton").enabled);
		Assert.False (Scene.get<Button> (gui, "restoreButton").enabled);
		gui.onSettingsClick ();
		gui.onCloseSettingsClick ("SettingsPanel");
		Assert.Equal (1, Advertisement.shown);
	}

	[Fact]
	public void J12_PauseStopsTheElectronAndPushesTheScoresATapResumes () {
		Game.Launch ();
		Game.Tap ();
		Engine.Run (0.2f);
		// The pause is sent while the electron is moving. Its position is unchanged after 0.5 s,
		// and the level score of 0 has been pushed to the leaderboard.
		Engine.Send ("OnApplicationPause", true);
		Vector2 stopped = Game.Electron ().transform.position;
		Engine.Run (0.5f);
		Assert.Equal (stopped, (Vector2)Game.Electron ().transform.position);
		Assert.Equal ("0", Game.Score (Game.LEVEL_BOARD));

		Game.Tap ();
		Engine.Run (0.1f);
		Assert.NotEqual (stopped, (Vector2)Game.Electron ().transform.position);
	}

	[Fact]
	public void J13_TheBackKeySavesAndMovesTheAppToTheBack () {
		Game.Launch ();
		// The save file is deleted first, so finding it after Escape shows that the back key wrote
		// it.
		string file = Path.Combine (Application.persistentDataPath, "userdata.txt");
		File.Delete (file);
		Engine.KeyUp (KeyCode.Escape);
		Engine.Frame (1f / 60f);

		Assert.True (File.Exists (file));
		Assert.Contains ("com.unity3d.player.UnityPlayer.currentActivity.moveTaskToBack(True)", AndroidJavaObject.calls);
	}

	[Fact]
	public void J14_ClearDataStartsTheNextLaunchFromTheBeginning () {
		Game.Launch (build: false);
		UserDataHelper.saveUserScore (8);
		UserDataHelper.saveUserStars (30);
		UserDataHelper.addLightToAvailableLights ("lamp");
		UserDataHelper.setLastSelectedLight ("lamp");
		Game.Build ();
		// Clearing data removes the save file, and a new process on the same folder starts from
		// the defaults: level 0, no stars, a count of 1 and the bulb.
		gui.clearData ();
		Assert.False (File.Exists (Path.Combine (Application.persistentDataPath, "userdata.txt")));

		string[] next = Game.Start ("wait 4");
		Assert.Contains ("LEVEL 0 | stars 0 | count 1 | light bulb |", next.Last (l => l.StartsWith ("[4.00s]")));
	}
}
