/*
 * Plays ads through Unity Ads: ShowAd shows an interstitial with no callback, while ShowRewardedAd
 * shows the rewarded placement and remembers which handler asked. The answer goes to the Main
 * Camera's LevelManager on every outcome, true only for Finished, or to the Options object's
 * GUIManager only when Finished; both are found by object name. GUIManager.showingAd is cleared
 * after each rewarded answer.
 */
using UnityEngine;
using UnityEngine.Advertisements;

/// <summary>
/// Shows interstitial and rewarded ads; a rewarded ad's result goes to the script named by its
/// handler.
/// </summary>
public class AdsScript : MonoBehaviour {
	private static string MAIN_CONTROLLER_TAG = "Main Camera";
	private static string OPTIONS_GO_TAG = "Options";
	private static string REWARDED_PLACEMENT = "rewardedVideo";
	private Logger log;
	private string mResultHandler;

	void Start () {
		log = new Logger (GetType ().Name);
	}

	public void ShowAd () {
		log.d ("showing interstitial");
		Advertisement.Show ();
	}

	public void ShowRewardedAd (string handler) {
		mResultHandler = handler;
		Advertisement.Show (REWARDED_PLACEMENT, new ShowOptions { resultCallback = handleShowResult });
	}

	private void handleShowResult (ShowResult result) {
		log.d ("rewarded ad " + result + " for " + mResultHandler);
		if (mResultHandler == Constants.AD_RESULT_HANDLER_LEVELMANAGER) {
			GameObject.Find (MAIN_CONTROLLER_TAG).GetComponent<LevelManager> ().anotherChanceUserResponse (result == ShowResult.Finished);
		} else if (mResultHandler == Constants.AD_RESULT_HANDLER_GUIMANAGER && result == ShowResult.Finished) {
			GameObject.Find (OPTIONS_GO_TAG).GetComponent<GUIManager> ().makeLightAvailableAfterAd ();
		}
		GUIManager.showingAd = false;
	}
}
