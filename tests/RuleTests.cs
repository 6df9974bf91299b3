using System.IO;
using UnityEngine;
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
}
