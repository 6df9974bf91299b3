/*
 * Checks single game rules directly on the built scene: target placement by the Spawner, data
 * reset, catch and fail behaviour, background steps every ten levels, shop conditions and sign-in
 * status. The tests share static state through Scene, Engine and the stubs, so the assembly
 * attribute below turns off parallel test runs.
 */
using System.IO;
using System.Linq;
using GooglePlayGames;
using UnityEngine;
using UnityEngine.Advertisements;
using Xunit;

[assembly: CollectionBehavior (DisableTestParallelization = true)]

public class RuleTests {
	[Fact]
	public void SpawnerPlacesHardTargetsAtMidpointsEasyOnesBetweenAndNeverRepeatsAPair () {
		Game.Launch ();
		Spawner spawner = Scene.levelManager.GetComponent<Spawner> ();
		Transform[] e = spawner.spawnerEdges;
		Vector2 previous = new Vector2 (99, 99);
		for (int i = 0; i < 40; i++) {
			Vector2 hard = spawner.findNextNodePair (1, 2, 8, "hard", 0, 1);
			bool atMidpoint = false;
			for (int n = 0; n < 8; n++) {
				Vector2 a = e [n].position, b = e [(n + 1) % 8].position;
				atMidpoint |= Mathf.Abs (hard.x - (a.x + b.x) / 2) < 1e-4f && Mathf.Abs (hard.y - (a.y + b.y) / 2) < 1e-4f;
			}
			Assert.True (atMidpoint);
			Assert.False (hard.x == previous.x && hard.y == previous.y);
			previous = hard;
		}
		for (int i = 0; i < 40; i++) {
			Vector2 easy = spawner.findNextNodePair (0, 1, 8, "easy", 0, 1);
			bool between = false;
			for (int n = 0; n < 8; n++) {
				Vector2 a = e [n].position, b = e [(n + 1) % 8].position;
				between |= easy.x >= System.Math.Min (a.x, b.x) - 1e-4f && easy.x <= System.Math.Max (a.x, b.x) + 1e-4f
					&& easy.y >= System.Math.Min (a.y, b.y) - 1e-4f && easy.y <= System.Math.Max (a.y, b.y) + 1e-4f;
			}
			Assert.True (between);
		}
	}

	[Fact]
	public void DeleteAllDataRemovesTheFileAndBringsBackTheDefaults () {
		Game.Launch ();
		UserDataHelper.saveUserStars (40);
		UserDataHelper.saveUserScore (12);
		UserDataHelper.addLightToAvailableLights ("lamp");
		string file = Path.Combine (Application.persistentDataPath, "userdata.txt");
		Assert.True (File.Exists (file));

		UserDataHelper.deleteAllData ();

		Assert.False (File.Exists (file));
		Assert.Equal (0, UserDataHelper.getUserStars ());
		Assert.Equal (0, UserDataHelper.getUserHighScore ());
		Assert.Equal (new[] { Constants.LIGHT_BULB }, UserDataHelper.getAvailableLights ());
	}

	[Fact]
	public void ACatchFlipsDirectionAndBatteryAStarAddsAStarAndAPassedTargetFailsTheLevel () {
		Game.Launch (build: false);
		UserDataHelper.saveUserScore (2);
		// The build is split so the star electron can be swapped into the spawner before the scene
		// runs past the splash.
		Scene.Build ();
		Spawner spawner = Scene.levelManager.GetComponent<Spawner> ();
		spawner.dormantElectron = spawner.starDormantElectron;
		Engine.Run (4f);
		Game.Tap ();
		// Catching a star target takes the count from 3 to 2 and adds one star. The battery turns
		// l2r, and the electron's angle grows on the next frame.
		Game.Catch ();
		Assert.Equal (1, UserDataHelper.getUserStars ());
		Assert.Equal ("2", Game.Count ());
		Assert.Equal ("l2r", Game.Electron ().transform.parent.Find ("Battery").GetComponent<Animator> ().triggers.Last ());
		float before = Mathf.Atan2 (Game.Electron ().transform.position.y, Game.Electron ().transform.position.x);
		Engine.Frame (1f / 60f);
		Assert.True (Mathf.Atan2 (Game.Electron ().transform.position.y, Game.Electron ().transform.position.x) > before);

		// Running 2.5 s without a tap lets the electron pass its target, which stops it, removes
		// the target and counts one failure.
		Engine.Run (2.5f);
		Assert.False (Game.Electron ().run);
		Assert.Null (Scene.target ());
		Assert.Equal (1, Scene.levelManager.getFailCount ());
	}

	[Fact]
	public void ClearingATenthLevelStepsTheBackgroundColourAndOffersItsReward () {
		Game.Launch (build: false);
		// Both earlier rewards are marked as given, so no reward panel shows at level 39. Level 39
		// uses dark colour 3, and clearing to level 40 moves to colour 4 and offers
		// reward_stars_100_40, which is worth 100 stars.
		UserDataHelper.saveUserScore (39);
		UserDataHelper.addRewardedAward (LevelManager.REWARD_STARS_FIRST_LAUNCH);
		UserDataHelper.addRewardedAward ("reward_stars_100_30");
		Game.Build ();
		Assert.Equal (Game.DarkColours () [3], Game.Background ());
		Assert.False (Scene.gui.showRewardButtonPanel.activeSelf);
		Game.PlayLevel ();

		Assert.Equal (Game.DarkColours () [4], Game.Background ());
		Assert.True (Scene.gui.showRewardButtonPanel.activeSelf);
		int stars = UserDataHelper.getUserStars ();
		Scene.gui.onShowRewardButtonClicked ();
		Scene.gui.generalRewardNoticeAcceptClicked ();
		Assert.Equal (stars + 100, UserDataHelper.getUserStars ());
		Assert.True (UserDataHelper.checkIsRewarded ("reward_stars_100_40"));
	}

	[Fact]
	public void TheShopWantsTheLevelsAndAFinishedAd () {
		Game.Launch ();
		// At level 0 the neon light asks for more levels. The lantern shows an ad instead, and
		// because the ad is skipped the lantern stays locked and the bulb stays selected.
		Scene.gui.onScrollLightClicked ("neon");
		Assert.Contains ("notEnoughLevels", Scene.gui.userScore.GetComponent<Animator> ().triggers);
		Advertisement.result = ShowResult.Skipped;
		Scene.gui.onScrollLightClicked ("lantern");

		Assert.Equal (1, Advertisement.shown);
		Assert.False (UserDataHelper.getIsLightAvailable ("lantern"));
		Assert.True (GameObject.Find ("LightsScroller").transform.Find ("lantern").Find ("Lock").gameObject.activeSelf);
		Assert.Equal (Constants.LIGHT_BULB, Scene.levelManager.getCurrentLight ());
		Assert.False (GUIManager.showingAd);
	}

	[Fact]
	public void ARefusedSignInIsSavedADeniedOneIsNotRetriedAndTheLeaderboardSignsInFirst () {
		Game.Launch (build: false);
		// A refusal is saved as failed, and cancelling turns it into denied. Relaunching with
		// fresh: false keeps the same folder, so the denied status stays and no sign-in happens
		// until the leaderboard is opened.
		PlayGamesPlatform.PlayerRefuses = true;
		Game.Build ();
		Assert.Equal ("failed", UserDataHelper.getSocialSignInStatus ());
		Scene.gui.OnSocialSignInCancelBtnClick ();
		Assert.Equal ("denied", UserDataHelper.getSocialSignInStatus ());

		Game.Launch (fresh: false);
		Assert.False (Social.localUser.authenticated);
		Assert.Equal ("denied", UserDataHelper.getSocialSignInStatus ());
		Scene.gui.onNewLeaderboardClick ();
		Assert.True (Social.localUser.authenticated);
		Assert.Equal ("successful", UserDataHelper.getSocialSignInStatus ());
	}
}
