/*
 * Each getter and setter calls load first, and load does its work once per process: it sets
 * defaults, then overrides them with any key=value lines in the file, ignoring unknown keys.
 * Setters change one static field and then rewrite the whole file through saveUserDataToFile, so a
 * saved file always holds all seven keys. deleteAllData removes the file and marks the defaults as
 * loaded, so the old file is not read again in this process.
 */
using System.Collections.Generic;
using System.IO;
using UnityEngine;

/// <summary>
/// The player's data, held in memory and in one plain text file of key=value lines under
/// Application.persistentDataPath; read at first use, written on each save.
/// </summary>
public class UserDataHelper {
	private static Logger log = new Logger ("UserDataHelper");
	private static string FILE_NAME = "userdata.txt";

	private static bool mLoaded;
	private static int mHighScore;
	private static int mStars;
	private static List<string> mAvailableLights;
	private static string mLastSelectedLight;
	private static string mSocialSignInStatus;
	private static List<string> mRewards;
	private static bool mRatingDone;

	private static string getFilePath () {
		return Path.Combine (Application.persistentDataPath, FILE_NAME);
	}

	private static void setDefaults () {
		mHighScore = 0;
		mStars = 0;
		// A new player owns only the bulb.
		mAvailableLights = new List<string> { Constants.LIGHT_BULB };
		mLastSelectedLight = string.Empty;
		mSocialSignInStatus = string.Empty;
		mRewards = new List<string> ();
		mRatingDone = false;
	}

	private static void load () {
		if (mLoaded) {
			return;
		}
		// This is set before reading, so a parse error is not retried. Later calls keep the
		// defaults plus whatever lines were read before the error.
		mLoaded = true;
		setDefaults ();
		if (!File.Exists (getFilePath ())) {
			return;
		}
		foreach (string line in File.ReadAllLines (getFilePath ())) {
			int split = line.IndexOf ('=');
			// The value is everything after the first '=', so "lastLight=a=b" gives "a=b".
			string value = line.Substring (split + 1);
			switch (line.Substring (0, split)) {
			case "highScore": mHighScore = int.Parse (value); break;
			case "stars": mStars = int.Parse (value); break;
			// Empty entries are kept here but dropped for rewards, so "rewards=" gives an empty
			// list.
			case "lights": mAvailableLights = new List<string> (value.Split (',')); break;
			case "lastLight": mLastSelectedLight = value; break;
			case "signIn": mSocialSignInStatus = value; break;
			case "rewards": mRewards = new List<string> (value.Split (new char[] { ',' }, System.StringSplitOptions.RemoveEmptyEntries)); break;
			// bool.Parse reads the "True" or "False" that saving writes.
			case "rated": mRatingDone = bool.Parse (value); break;
			}
		}
		log.d ("user data read from " + getFilePath ());
	}

	public static void saveUserDataToFile () {
		// Loading first means the fields hold the file's values, not unset statics, when they are
		// written back.
		load ();
		Directory.CreateDirectory (Application.persistentDataPath);
		File.WriteAllLines (getFilePath (), new string[] {
			"highScore=" + mHighScore,
			"stars=" + mStars,
			"lights=" + string.Join (",", mAvailableLights),
			"lastLight=" + mLastSelectedLight,
			"signIn=" + mSocialSignInStatus,
			"rewards=" + string.Join (",", mRewards),
			"rated=" + mRatingDone
		});
	}

	public static int getUserHighScore () {
		load ();
		return mHighScore;
	}

	public static void saveUserScore (int score) {
		load ();
		// This overwrites without comparing, so keeping the higher score is up to the caller.
		mHighScore = score;
		saveUserDataToFile ();
	}

	public static int getUserStars () {
		load ();
		return mStars;
	}

	public static int saveUserStars (int stars) {
		load ();
		mStars = stars;
		saveUserDataToFile ();
		return mStars;
	}

	public static List<string> getAvailableLights () {
		load ();
		// This returns the stored list itself, not a copy. Changes made through it reach the file
		// only at the next save.
		return mAvailableLights;
	}

	public static bool getIsLightAvailable (string name) {
		return getAvailableLights ().Contains (name);
	}

	public static void addLightToAvailableLights (string name) {
		if (!getIsLightAvailable (name)) {
			mAvailableLights.Add (name);
			saveUserDataToFile ();
		}
	}

	public static string getLastSelectedLight () {
		load ();
		return mLastSelectedLight;
	}

	public static string setLastSelectedLight (string name) {
		load ();
		mLastSelectedLight = name;
		saveUserDataToFile ();
		return mLastSelectedLight;
	}

	public static string getSocialSignInStatus () {
		load ();
		return mSocialSignInStatus;
	}

	public static void setSocialSignInStatus (string status) {
		load ();
		mSocialSignInStatus = status;
		saveUserDataToFile ();
	}

	public static void addRewardedAward (string reward) {
		if (!checkIsRewarded (reward)) {
			mRewards.Add (reward);
			saveUserDataToFile ();
		}
	}

	public static bool checkIsRewarded (string reward) {
		load ();
		return mRewards.Contains (reward);
	}

	public static void setRatingDone () {
		load ();
		mRatingDone = true;
		saveUserDataToFile ();
	}

	public static bool isRatingDone () {
		load ();
		return mRatingDone;
	}

	public static void deleteAllData () {
		if (File.Exists (getFilePath ())) {
			File.Delete (getFilePath ());
		}
		// The file is not rewritten here; the next setter writes the defaults together with its
		// change.
		setDefaults ();
		mLoaded = true;
		log.d ("user data deleted");
	}
}
