/*
 * Runs a level-based game scene: a splash phase, then a loop where two level copies take turns on
 * screen, taps start or retry a level, and completion or failure updates score, stars, rewards,
 * ads and leaderboards. Start only shows the splash. init builds both level copies and reads saved
 * progress, and it runs from clearSplashScreen. Update's game branch waits until the fade sets
 * isSplashScreenHidden. Level flow is kept in boolean flags that levelComplete, levelFailed and
 * delayed coroutines set and that Update reads each frame or tap. Leaderboard sign-in and score
 * sync go through Social and Play Games callbacks, which share gpgsState with the splash logic.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using System;
using UnityEngine.Advertisements;
using UnityEngine.SocialPlatforms;
using System.Runtime.InteropServices;
public class LevelManager : MonoBehaviour {
	/// <summary>
	/// Created in Start and null before it, which is why the pause handlers check it before
	/// logging.
	/// </summary>
	private Logger log;
	[SerializeField]
	private GameObject tutorialGameObject;

	#region Tag Constants
	/// <summary>
	/// These strings go to GameObject.Find or Transform.Find, which match object names, so they
	/// must equal the names used in the scene and level prefab.
	/// </summary>
	static string MAIN_CONTROLLER_TAG = "Main Camera";
	static string OPTIONS_GO_TAG = "Options";
	static string BATTERY_TAG = "Battery";
	#endregion

	#region Animation Flag Constants
	/// <summary>
	/// Parameter names on the light, score text, battery and level Animators; SetTrigger and
	/// SetBool silently do nothing useful if a name does not exist in the controller.
	/// </summary>
	static string LIGHT_ON_ANIM_FLAG = "lightOn";
	static string SCORE_ANIM_TRIGGER = "score";
	static string R2L_BATTERY_ANIM_TRIGGER = "r2l";
	static string L2R_BATTERY_ANIM_TRIGGER = "l2r";
	static string LEVEL_FAILED_ANIM_TRIGGER = "levelfailed";
	#endregion

	#region Leaderboard Constants
	/// <summary>
	/// getGPGSScore uses these ids as report and load keys, and also compares against them to tell
	/// which board a score response belongs to.
	/// </summary>
	static string LEADERBOARD_LEVEL_ID = "YOUR_LEVEL_LEADERBOARD_ID";
	public static string LEADERBOARD_STARS_ID = "YOUR_STARS_LEADERBOARD_ID";
	#endregion

	#region Reward Level Constants
	/// <summary>
	/// Levels where giveReward offers its fixed rewards; above the third, levelComplete asks for a
	/// reward at every multiple of ten.
	/// </summary>
	public static int FIRST_REWARD_LEVEL = 10;
	public static int SEC_REWARD_LEVEL = 20;
	public static int THIRD_REWARD_LEVEL = 30;

	/// <summary>
	/// Except the first-launch key, giveReward appends "_" and a level to these, e.g.
	/// "reward_stars_50_10", and that joined key is what UserDataHelper.checkIsRewarded looks up.
	/// </summary>
	public static string REWARD_STARS_50 = "reward_stars_50";
	public static string REWARD_STARS_75 = "reward_stars_75";
	public static string REWARD_STARS_100 = "reward_stars_100";
	public static string REWARD_STARS_FIRST_LAUNCH = "reward_stars_first_launch";
	#endregion
	//UI constants
	private static float X_DEFAULT_LOC;
	/// <summary>
	/// Together with X_DEFAULT_LOC, this is private and never assigned in this class, so both stay
	/// 0: the visible level sits at the origin and the next one waits at x = screenWidth.
	/// </summary>
	private static float Y_DEFAULT_LOC;

	//constants
	static float WAIT_FOR_NEXT_LEVEL = 1f;
	/// <summary>
	/// Sign-in progress shared with the splash logic: authenticate sets ACTIVATING, getGPGSScore
	/// sets GETTING_SCORE, the auth callback ends at LOGIN_COMPLETE and fadeOut returns to IDLE. A
	/// tap skips the splash only in IDLE, and the timed clear waits while GETTING_SCORE.
	/// </summary>
	private enum GPGS_States {
		IDLE,
		ACTIVATE,
		ACTIVATING,
		LOGIN_COMPLETE,
		GETTING_SCORE,
	}


	//all the colors the background will cycle through
	private Color[] mColorsLight = new Color[8]{new Color(0.72156864f, 0.9647059f, 0.78431374f, 0f), 
		new Color(0.9411765f, 0.72156864f, 0.8980392f, 0f), 
		new Color(0.8784314f, 0.7372549f, 0.9843137f, 0f), 
		new Color(0.7490196f, 0.7372549f, 0.9843137f, 0f), 
		new Color(0.65882355f, 0.78431374f, 0.84705883f, 0f), 
		new Color(0.65882355f, 0.84705883f, 0.8392157f, 0f), 
		new Color(0.9137255f, 0.91764706f, 0.56078434f, 0f), 
		new Color(0.972549f, 0.8509804f, 0.63529414f, 0f)};

	/// <summary>
	/// updateBackgroundColor indexes both eight-entry palettes by blocks of ten levels. The light
	/// set is shown on completion and the dark set during play; the index is taken modulo
	/// mColorsDark.Length, so the two arrays need the same length.
	/// </summary>
	private Color[] mColorsDark = new Color[8]{new Color(0.53333336f, 0.7137255f, 0.5803922f, 0f), 
		new Color(0.7137255f, 0.53333336f, 0.6784314f, 0f), 
		new Color(0.69411767f, 0.5803922f, 0.78039217f, 0f), 
		new Color(0.58431375f, 0.5803922f, 0.77254903f, 0f), 
		new Color(0.4862745f, 0.62352943f, 0.6901961f, 0f), 
		new Color(0.48235294f, 0.627451f, 0.6313726f, 0f), 
		new Color(0.6666667f, 0.67058825f, 0.40392157f, 0f), 
		new Color(0.79607844f, 0.6901961f, 0.50980395f, 0f)};

	//length of the background color lerp animation
	private float mLerpDuration = 2.5f;
	/// <summary>
	/// updateBackgroundColor sets this to 0, and Update then raises it to 1 over mLerpDuration
	/// seconds.
	/// </summary>
	private float mDelta = 1f;

	//dictionary with all lights tag names as keys and light specs as values
	private Dictionary<string,LightSpecs> mLightsSpecsDictionary = new Dictionary<string, LightSpecs>();

	/// <summary>
	/// Current level number, which is also the electron count given to the visible level; init
	/// overwrites the inspector value with the saved high score plus one.
	/// </summary>
	public int totalElectrons = 1;

    #region Public vars, use for hooking in Unity Editor
    /// <summary>
    /// clearSplashScreen activates the three menus, and init clones LevelGameObject twice, once for
    /// the visible level and once for the next.
    /// </summary>
    public GameObject OptionsMenu,SettingsMenu,ScrollerCanvas,LevelGameObject;
    #endregion
    #region private vars
    private GUIManager mGUIManagerScript;
    private MasterElectronScript mMasterElectronScriptVisible;
    private MasterElectronScript mMasterElectronScriptNext;
    public float screenWidth;
    private GameObject mVisibleLevel;
    private GameObject mNextLevel;
    //variables for the state transition between levels
    private bool goToNextLevel; //used by baby
    /// <summary>
    /// levelComplete's delayed coroutine sets goToNextLevel, and the next Update turns it into
    /// goingToNextLevel. That flag stays set until the next level has slid fully into place.
    /// </summary>
    private bool goingToNextLevel; //used by my brain
    /// <summary>
    /// True for WAIT_FOR_NEXT_LEVEL seconds after a completion, so a tap in that window cannot
    /// restart the finished level.
    /// </summary>
    private bool waitingForNextLevel;
    private bool applicationPaused;
    /// <summary>
    /// Set for 0.35 s after a plain failure so the tap that ended the level does not also start the
    /// retry.
    /// </summary>
    private bool waitForLevelRestart;
    private bool gameStarted;
    /// <summary>
    /// anotherChanceUserResponse sets mAnotherChance and mLevelFailed to opposite values, and
    /// Update's retry branches test one against the other.
    /// </summary>
    private bool mLevelFailed;
    private bool mAnotherChance;
    /// <summary>
    /// Holds only the most recently started coroutine; every StartCoroutine call in this class
    /// overwrites it.
    /// </summary>
    private IEnumerator mCoroutine;
    private IEnumerator mCoroutine2;
    private int col;
    private Camera camera;
    private GameObject mCurrentLight;
    private string mCurrentLightName;
    private Animator mScoreTextAnim;
    private Animator mBatteryAnim;
    /// <summary>
    /// Consecutive failures since the last completed level; levelFailed reads it before
    /// incrementing, so the third failure in a row is the first that can trigger an ad.
    /// </summary>
    private int mFailCount;
    public int totalStars;
    private Text visibleLevelText,nextLevelText;
    public GameObject BrightLightAnimationObject;
    public AudioClip successSound, nextStageSound, cheerSound;
    private AudioSource mAudioSource;
    /// <summary>
    /// Filled by checkSocialServicesSignIn with both ids, guarded by Contains so repeated sign-ins
    /// do not add duplicates; every score load loops over it.
    /// </summary>
    List<string> mAllLeaderboards = new List<string>();

    #endregion
    /// <summary>
    /// isSplashScreenHiding turns true when fadeOut starts and is reset only in Start, so it keeps
    /// clearSplashScreen from running again. isSplashScreenHidden turns true when the fade ends and
    /// opens Update's game branch.
    /// </summary>
    private bool isSplashScreenHidden = false;
    private bool isSplashScreenHiding = false;
    private GPGS_States gpgsState = GPGS_States.IDLE;
    private AdsScript mAdsScript;
    /// <summary>
    /// Level at which the last ad was shown, or the baseline set by init or by a higher remote
    /// score; levelComplete compares the new level against it.
    /// </summary>
    private int mPrevAdShownAtLevel;
    private int count;
    /// <summary>
    /// Reward key the reward button currently stands for, chosen by giveReward.
    /// </summary>
    public string currentReward = REWARD_STARS_FIRST_LAUNCH;

    // Use this for initialization
    void Start () {
		log = new Logger (GetType ().Name);
		isSplashScreenHidden = false;
		isSplashScreenHiding = false;
        // init runs only from clearSplashScreen. That call is reached through this splash
        // coroutine, a tap in Update, or a score response, so nothing level-related exists until
        // one of them fires.
        mCoroutine = LaunchSplashScreen();
        StartCoroutine(mCoroutine);
			log.d ("snuggly start");

        // Activate the Google Play Games platform
        GooglePlayGames.PlayGamesPlatform.Activate();
    }

    /// <summary>
    /// Reads saved progress, builds the two level copies and resets all flow flags. The sign-in
    /// coroutine starts here, so the sign-in flow never begins before the splash is being cleared.
    /// </summary>
    void init(){
        Application.targetFrameRate = 90;
        mGUIManagerScript = GameObject.Find(OPTIONS_GO_TAG).GetComponent<GUIManager>();
        // A saved high score is the last cleared level, so play resumes one above it: high score
        // 12 gives level 13, and no score gives level 1.
        totalElectrons = UserDataHelper.getUserHighScore() > 0 ? UserDataHelper.getUserHighScore() + 1 : 1;
		log.d ("snuggly totalElectrons " + totalElectrons);

        //camera values
		camera = GetComponent<Camera> ();
		camera.clearFlags = CameraClearFlags.SolidColor;
		Camera cam = UnityEngine.Camera.main;

		//In case you want it to be a vertical resolution
		float screenHeight = 2f * cam.orthographicSize;
		// The visible world width in units, e.g. orthographicSize 5 at aspect 0.5625 gives 10 ×
		// 0.5625 = 5.625; the next level is parked exactly this far to the right.
		screenWidth = screenHeight * cam.aspect;

		mVisibleLevel = Instantiate (LevelGameObject, new Vector2 (X_DEFAULT_LOC, Y_DEFAULT_LOC), Quaternion.identity);
		mNextLevel = Instantiate (LevelGameObject, new Vector2 (screenWidth, Y_DEFAULT_LOC), Quaternion.identity);

		visibleLevelText = mVisibleLevel.GetComponentInChildren<Text> ();
		visibleLevelText.text = getTotalElectrons ().ToString ();

		nextLevelText = mNextLevel.GetComponentInChildren<Text> ();

		// Both MasterElectronScript references come from the current level objects, and
		// createNextLevel fetches them again after each swap.
		mMasterElectronScriptVisible = mVisibleLevel.GetComponentInChildren<MasterElectronScript> ();
		mMasterElectronScriptVisible.setTotalNumberOfElectrons (getTotalElectrons ());

		mMasterElectronScriptNext = mNextLevel.GetComponentInChildren<MasterElectronScript> ();

		mMasterElectronScriptVisible.setInitialPosition (mVisibleLevel.transform.FindChild ("electron_master").position);
		mMasterElectronScriptNext.setInitialPosition (mNextLevel.transform.FindChild ("electron_master").position);

		goToNextLevel = false;
		goingToNextLevel = false;
		waitingForNextLevel = false;
		waitForLevelRestart = false;
		gameStarted = false;
		mLevelFailed = false;
		mAnotherChance = false;

		updateBackgroundColor (mColorsDark);

		mMasterElectronScriptVisible.setMasterElectronSize (getTotalElectrons ());
		mMasterElectronScriptNext.setMasterElectronSize (getTotalElectrons ());

		mScoreTextAnim = visibleLevelText.GetComponent<Animator> ();
		mBatteryAnim = mVisibleLevel.gameObject.transform.Find (BATTERY_TAG).GetComponent<Animator> ();
		// setLastSelectedLight's return value is used as the name, so a first run both saves and
		// loads Constants.LIGHT_BULB. Because mCurrentLight is still null here, the prefab is
		// instantiated directly.
		setCurrentLight (UserDataHelper.getLastSelectedLight () != string.Empty && UserDataHelper.getLastSelectedLight () != null ? UserDataHelper.getLastSelectedLight () : UserDataHelper.setLastSelectedLight (Constants.LIGHT_BULB));
		mFailCount = 0;
		applicationPaused = false;

		//ads
		mPrevAdShownAtLevel = totalElectrons;
		mAdsScript = GetComponent<AdsScript> ();

		mAudioSource = GetComponent<AudioSource> ();

		log.d ("Setting init UI level " + getTotalElectrons ());
		log.d ("Setting init UI stars " + getTotalStars ());

		// If no stars are stored, saveUserStars(0)'s return value becomes the total, so the stored
		// value and the UI start in step.
		setTotalStars (UserDataHelper.getUserStars () > 0 ? UserDataHelper.getUserStars () : UserDataHelper.saveUserStars (0));

		mGUIManagerScript.setLevelUI (getTotalElectrons (), false);
		mGUIManagerScript.setStarsUI (getTotalStars ());

		// A status of "denied" skips automatic sign-in. Any other stored status, including
		// "failed", retries after a 0.5 s delay.
		if (!UserDataHelper.getSocialSignInStatus ().Equals ("denied")) {
			mCoroutine = CheckGPGSSignIn ();
			StartCoroutine (mCoroutine);
		}

		showTutorial();
		// With runtime false, only the first-launch reward or the fixed rewards at levels 10, 20
		// and 30 can be offered at startup.
		giveReward (false);
	}
    void showTutorial()
    {
        if( !PlayerPrefs.HasKey("TutorialShown"))
        {
            log.d("show tutorial ------------------- ");
            tutorialGameObject.SetActive(true);
        }
    }
    /// <summary>
    /// The first branch that matches wins, and each one only sets currentReward and shows the
    /// button. For example, at level 25 with the level-20 reward unclaimed, the key is
    /// "reward_stars_75_20". At level 40 with the 30 reward claimed, runtime true and no 50/75/100
    /// key for 40, it becomes "reward_stars_100_40".
    /// </summary>
    void giveReward(bool runtime)
    {
        if(!UserDataHelper.checkIsRewarded(REWARD_STARS_FIRST_LAUNCH))
        {
            currentReward = REWARD_STARS_FIRST_LAUNCH;
            mGUIManagerScript.showRewardButtonVisibility(true);
 
        }else if (getTotalElectrons() >= FIRST_REWARD_LEVEL && getTotalElectrons() < SEC_REWARD_LEVEL && !UserDataHelper.checkIsRewarded(REWARD_STARS_50 + "_" + FIRST_REWARD_LEVEL))
        {
            currentReward = REWARD_STARS_50 + "_" + FIRST_REWARD_LEVEL;
            mGUIManagerScript.showRewardButtonVisibility(true);
 
        }else if (getTotalElectrons() >= SEC_REWARD_LEVEL && getTotalElectrons() < THIRD_REWARD_LEVEL && !UserDataHelper.checkIsRewarded(REWARD_STARS_75 + "_" + SEC_REWARD_LEVEL))
        {
            currentReward = REWARD_STARS_75 + "_" + SEC_REWARD_LEVEL;
            mGUIManagerScript.showRewardButtonVisibility(true);
 
        }
        else if (getTotalElectrons() >= THIRD_REWARD_LEVEL &&  !UserDataHelper.checkIsRewarded(REWARD_STARS_100+"_"+THIRD_REWARD_LEVEL) )
        {
            currentReward = REWARD_STARS_100 + "_" + THIRD_REWARD_LEVEL;
            mGUIManagerScript.showRewardButtonVisibility(true);
        }
        else if (runtime && !UserDataHelper.checkIsRewarded(REWARD_STARS_100 + "_" + getTotalElectrons()) && !UserDataHelper.checkIsRewarded(REWARD_STARS_75 + "_" + getTotalElectrons())&&!UserDataHelper.checkIsRewarded(REWARD_STARS_50 + "_" + getTotalElectrons()))
        {
            //no reward is given before;
            currentReward = REWARD_STARS_100 + "_" + getTotalElectrons();
            mGUIManagerScript.showRewardButtonVisibility(true);
        }
    }
	/// <summary>
	/// Makes sure both leaderboards are in the list before authenticating, because the success
	/// callback requests a score for each entry in it.
	/// </summary>
	private void checkSocialServicesSignIn(bool showLeaderboard){
		GooglePlayGames.PlayGamesPlatform.DebugLogEnabled = Logger.DEBUG;
		if (!mAllLeaderboards.Contains (LEADERBOARD_LEVEL_ID))
			mAllLeaderboards.Add (LEADERBOARD_LEVEL_ID);
		if (!mAllLeaderboards.Contains (LEADERBOARD_STARS_ID))
			mAllLeaderboards.Add (LEADERBOARD_STARS_ID);
		log.d ("UserDataHelper.getGoogleSignInStatus () " + UserDataHelper.getSocialSignInStatus ());
			authenticateGoogleServices (showLeaderboard);
	}

	/// <summary>
	/// The callback stores the outcome as "successful" or "failed", and init reads that status on
	/// later launches. The final assignment runs after the score requests are issued, so the state
	/// left behind is LOGIN_COMPLETE.
	/// </summary>
	public void authenticateGoogleServices(bool showLeaderboard){
		gpgsState = GPGS_States.ACTIVATING;
		mGUIManagerScript.showLoadAnimation ();
		Social.localUser.Authenticate ((bool success) => {
			if (success) {
				log.d ("login successful");
				UserDataHelper.setSocialSignInStatus ("successful");
				foreach (string leaderboardName in mAllLeaderboards) {
					getGPGSScore (showLeaderboard, leaderboardName);
				}
			}
			else {
				log.d ("login failed");
				UserDataHelper.setSocialSignInStatus ("failed");
				mGUIManagerScript.hideLoadAnimation ();
			}
			log.d ("login status " + UserDataHelper.getSocialSignInStatus ());
			mGUIManagerScript.hideGoogleServicesSignInNotice ();
			gpgsState = GPGS_States.LOGIN_COMPLETE;

		});
	}

	/// <summary>
	/// On success, scores are requested both right away and again 1.5 s later through
	/// getScoresFromGameCenterDelayed. On failure, only the delayed request runs.
	/// </summary>
	public void authenticateGameCenter(bool showLeaderboard){
		gpgsState = GPGS_States.ACTIVATING;
		mGUIManagerScript.showLoadAnimation ();
		string signInTxt = string.Empty;
		Social.localUser.Authenticate ((bool success) => {
			if (success) {
				log.d ("Game Center login successful");
				UserDataHelper.setSocialSignInStatus ("successful");
				signInTxt += " successful, ";
				foreach (string leaderboardName in mAllLeaderboards) {
					getGPGSScore (showLeaderboard, leaderboardName);
				}
			}
			else {
				log.d ("Game Center login failed");
				UserDataHelper.setSocialSignInStatus ("failed");
				mGUIManagerScript.hideLoadAnimation ();
				signInTxt += " failed, ";
			}
			log.d ("login status " + UserDataHelper.getSocialSignInStatus ());
			signInTxt += UserDataHelper.getSocialSignInStatus () + " . ";
			mGUIManagerScript.setSignInText (signInTxt);
			mGUIManagerScript.hideGoogleServicesSignInNotice ();
			gpgsState = GPGS_States.LOGIN_COMPLETE; 
			mCoroutine = getScoresFromGameCenterDelayed (showLeaderboard);
			StartCoroutine (mCoroutine);

		});
	}

	/// <summary>
	/// When signed in, both scores are reported, and only the stars report carries showLeaderBoard,
	/// so the UI opens once. When signed out, signing in with showLeaderboard true leads to the
	/// same reports through getGPGSScore.
	/// </summary>
	public void showLeaderBoards(){
		mGUIManagerScript.showLoadAnimation ();
		if (Social.localUser.authenticated) {
			foreach (string leaderboardName in mAllLeaderboards) {
				if (leaderboardName.Equals (LEADERBOARD_LEVEL_ID)) {
					// totalElectrons is the level being played, so the cleared level is one less:
					// at level 13, 12 is reported.
					addScoreToLeaderboard (getTotalElectrons () - 1, leaderboardName, false);
				} else if (leaderboardName.Equals (LEADERBOARD_STARS_ID)) {
					addScoreToLeaderboard (getTotalStars (), leaderboardName, true);
				}
			}
		} else {
			checkSocialServicesSignIn (true);
		}
	}
		
	/// <summary>
	/// Does nothing when signed out. The leaderboard UI opens after both success and failure, and
	/// the load animation is hidden after either.
	/// </summary>
	public void addScoreToLeaderboard (int score, string leaderboardName, bool showLeaderBoard){
		if (Social.localUser.authenticated) {
			Social.ReportScore (score, leaderboardName, (bool success) => {
				if (success) {
					log.d ("score update successful leaderboard: " + leaderboardName + ", score " + score);
					if(showLeaderBoard){
						// The string form of StartCoroutine needs the name to match the method
						// below exactly.
						StartCoroutine("showLeaderboardDelayed");
					}
				} else {
					log.e("score update failed leaderboard: " + leaderboardName);
					if(showLeaderBoard){
						StartCoroutine("showLeaderboardDelayed");
					}
				}
				mGUIManagerScript.hideLoadAnimation ();
			});
		}
	}

	/// <summary>
	/// The cast assumes the active social platform is PlayGamesPlatform, which Start activates.
	/// </summary>
	IEnumerator showLeaderboardDelayed(){
		yield return new WaitForSeconds (0.5f);
		(Social.Active as GooglePlayGames.PlayGamesPlatform).ShowLeaderboardUI ();
	}

	/// <summary>
	/// Starts the 10 s fallback before the load. Only the level board can change local progress,
	/// and only upward. For example, local high score 8 and remote 15 saves 15 and moves play to
	/// level 16. The stars board is only logged and reported back.
	/// </summary>
	void getGPGSScore(bool reportScore, string leaderboardName){
		mCoroutine = waitForRemoteScore ();
		StartCoroutine (mCoroutine);
		gpgsState = GPGS_States.GETTING_SCORE;
		GooglePlayGames.PlayGamesPlatform.Instance.LoadScores(leaderboardName, GooglePlayGames.BasicApi.LeaderboardStart.PlayerCentered, 1, GooglePlayGames.BasicApi.LeaderboardCollection.Public, GooglePlayGames.BasicApi.LeaderboardTimeSpan.AllTime, (data) => {
				if (data.Valid) {
					// A player with no entry yet has no score, which counts as 0, and formattedValue may
					// carry separators, so the number itself is read.
					int remoteScore = data.PlayerScore != null ? (int)data.PlayerScore.value : 0;
					log.d("remoteScore: " + remoteScore);
					
					if(leaderboardName.Equals(LEADERBOARD_LEVEL_ID)){
						//if remote score higher, update local
						if(remoteScore > UserDataHelper.getUserHighScore()){
							UserDataHelper.saveUserScore(remoteScore);
							totalElectrons = UserDataHelper.getUserHighScore() > 0 ? UserDataHelper.getUserHighScore() + 1 : 1;
							setTotalElectrons(totalElectrons);
							mGUIManagerScript.setLevelUI(totalElectrons, true);
							visibleLevelText.text = getTotalElectrons ().ToString ();
							mMasterElectronScriptVisible.setTotalNumberOfElectrons (getTotalElectrons ());
							mMasterElectronScriptVisible.setMasterElectronSize (getTotalElectrons ());
							// Moving the ad baseline to the restored level keeps the jump from
							// counting as levels played without an ad.
							mPrevAdShownAtLevel = remoteScore;
							updateBackgroundColor(mColorsDark);
						}
						
						if(reportScore)
							addScoreToLeaderboard (getTotalElectrons () - 1, LEADERBOARD_LEVEL_ID, false);
					}else if(leaderboardName.Equals(LEADERBOARD_STARS_ID)){
						log.d("leaderboardName: " + leaderboardName + ", local stars: " + UserDataHelper.getUserStars() + " remote stars: " + remoteScore);
						
						if(reportScore)
							addScoreToLeaderboard (getTotalStars(), LEADERBOARD_STARS_ID, true);
					}

				}
			// Any score response, valid or not, dismisses the splash if it is still up and not already fading.
			if(!isSplashScreenHidden && !isSplashScreenHiding){
				clearSplashScreen();
			}
			mGUIManagerScript.hideLoadAnimation ();
		});
	}
		

	/// <summary>
	/// pauseGame checks each reference for null because this can run before init has set them.
	/// </summary>
	void OnApplicationPause(){
		if (log != null) {
			log.d ("paused");
		}
		pauseGame ();
	}

	/// <summary>
	/// Stops the visible electron and pushes both scores, so progress reaches the leaderboards even
	/// if the app is not resumed.
	/// </summary>
	public void pauseGame(){
		applicationPaused = true;
		if (mMasterElectronScriptVisible != null) {
			mMasterElectronScriptVisible.run = false;
			mMasterElectronScriptVisible.started = false;
		}
		if (mGUIManagerScript != null) {
			mGUIManagerScript.hideLoadAnimation ();
		}
		updateRemoteScore ();
	}

	public void updateRemoteScore(){
		if (Social.localUser.authenticated) {
			addScoreToLeaderboard (getTotalElectrons () - 1, LEADERBOARD_LEVEL_ID, false);
			addScoreToLeaderboard (getTotalStars (), LEADERBOARD_STARS_ID, false);
		} else if (log != null) {
			log.d("--->>user not authenticated");
		}
	}

	public void resumeGame(){
		applicationPaused = false;
		if (mMasterElectronScriptVisible != null) {
			mMasterElectronScriptVisible.run = true;
			mMasterElectronScriptVisible.started = true;
		}
	}

	// Update is called once per frame
	void Update () {
		if (isSplashScreenHidden) {
			if (goToNextLevel || goingToNextLevel) {
				// Both levels slide at 8 units per second until the next one reaches the origin,
				// e.g. 5.625 / 8 ≈ 0.7 s for the width traced in init.
				mVisibleLevel.gameObject.transform.position = Vector2.MoveTowards (mVisibleLevel.gameObject.transform.position, new Vector2 (-screenWidth, Y_DEFAULT_LOC), Time.deltaTime * 8);
				mNextLevel.gameObject.transform.position = Vector2.MoveTowards (mNextLevel.gameObject.transform.position, new Vector2 (X_DEFAULT_LOC, Y_DEFAULT_LOC), Time.deltaTime * 8);
				// goToNextLevel is a one-frame trigger; from here on, goingToNextLevel keeps the
				// slide running.
				goToNextLevel = false;
				goingToNextLevel = true;
			}

			if (mDelta < 1) {
				mDelta += Time.deltaTime / mLerpDuration;
			}
			// Exact float equality works here because MoveTowards returns the target itself once
			// within reach.
			if (mNextLevel.gameObject.transform.position.x == X_DEFAULT_LOC && goingToNextLevel) {

				createNextLevel ();
				goingToNextLevel = false;
				applicationPaused = false;
				gameStarted = false;
				mAudioSource.PlayOneShot (nextStageSound, 1);

			}
			// Handle screen touches.
			if (Input.GetMouseButtonDown (0)) {
				//touched level complete or failed panel
				if (mGUIManagerScript.generalRewardPanelIsShowing()) {
					return;
				}

			
				//touched UI
				if (IsPointerOverUIObject ()) {
					return;
				}

				//if google signin notice is showing, override all click events
				if (mGUIManagerScript.isGoogleServicesSignsInNoticeShowing()) {
					return;
				}
			
			
				if (mGUIManagerScript.lightsShowing) {
					mGUIManagerScript.hideVisibleLightsScroller ();
					return;
				}
			
			
				//if another chance panel showing return
				if (mGUIManagerScript.anotherChancePanelShowing || GUIManager.showingAd || mGUIManagerScript.settingsVisible) {
					return;
				}

				//if share btn is showing just remove it do nothing
				if (mGUIManagerScript.getIsShareBtnShowing()) {
					mGUIManagerScript.showShareBtn (false);
				}

				//turn off the tutorial
				if (!PlayerPrefs.HasKey("TutorialShown")) {
					PlayerPrefs.SetString ("TutorialShown", "done");
					if (tutorialGameObject.activeSelf) {
						tutorialGameObject.SetActive (false);
					}
				}


				//game is starting
				if (!goingToNextLevel && !mMasterElectronScriptVisible.run && !mLevelFailed && !waitingForNextLevel && !mAnotherChance) {
					mMasterElectronScriptVisible.run = true;
					if (!gameStarted) {
						mMasterElectronScriptVisible.regenerateDormantElectron ();
						gameStarted = true;
					}
					applicationPaused = !applicationPaused;
				}

				//pressed to play again
				if (mLevelFailed && !waitForLevelRestart && !mMasterElectronScriptVisible.run && !mAnotherChance && !applicationPaused) {
					updateCurrentLevel (false);
					mMasterElectronScriptVisible.run = true;
					mMasterElectronScriptVisible.regenerateDormantElectron ();
					mLevelFailed = false;
				}

				//pressed to play again, but app was paused somewhere in the middle
				if (mLevelFailed && !waitForLevelRestart && !mMasterElectronScriptVisible.run && !mAnotherChance && applicationPaused) {
					updateCurrentLevel (false);
					mMasterElectronScriptVisible.run = true;
					mMasterElectronScriptVisible.regenerateDormantElectron ();
					mLevelFailed = false;
					applicationPaused = false;
				}

				//pressed for another chance
				if (!mLevelFailed && !mMasterElectronScriptVisible.run && mAnotherChance && !applicationPaused) {
					updateCurrentLevel (true);
					mMasterElectronScriptVisible.run = true;
					mMasterElectronScriptVisible.regenerateDormantElectron ();
					mAnotherChance = false;
				}

				//pressed for another chance, but app was paused somewhere in the middle
				if (!mLevelFailed && !mMasterElectronScriptVisible.run && mAnotherChance && applicationPaused) {
					updateCurrentLevel (true);
					mMasterElectronScriptVisible.run = true;
					mMasterElectronScriptVisible.regenerateDormantElectron ();
					mAnotherChance = false;
					applicationPaused = false;
				}
			}
		} else {
			// While the splash is up, a tap skips it only when no sign-in or score load is in
			// progress and it is not already fading.
			if (Input.GetMouseButtonDown (0)) {
				// Before the splash is gone, a tap clears it only while no sign-in is in progress.
				if (gpgsState == GPGS_States.IDLE && !isSplashScreenHiding) {
					clearSplashScreen ();
				}
			}
		}
	}


	
	/// <summary>
	/// Any raycast hit from the EventSystem at the pointer, whether interactive or not, counts as
	/// touching UI.
	/// </summary>
	private bool IsPointerOverUIObject() {
		PointerEventData eventDataCurrentPosition = new PointerEventData(EventSystem.current);
		eventDataCurrentPosition.position = new Vector2(Input.mousePosition.x, Input.mousePosition.y);
		List<RaycastResult> results = new List<RaycastResult>();
		EventSystem.current.RaycastAll(eventDataCurrentPosition, results);
		return results.Count > 0;
	}

	/// <summary>
	/// Called when a slide finishes and totalElectrons has already been raised by levelComplete.
	/// The two level objects swap roles, and the old visible one is parked off screen to the right
	/// and reset for later. All per-level references are then fetched again from the new visible
	/// level.
	/// </summary>
	void createNextLevel(){
		//swap
		GameObject temp = mVisibleLevel;
		mVisibleLevel = mNextLevel;
		mNextLevel = temp;

		//swap electron scripts
		mMasterElectronScriptVisible = mVisibleLevel.GetComponentInChildren<MasterElectronScript> ();
		mMasterElectronScriptNext = mNextLevel.GetComponentInChildren<MasterElectronScript> ();

		//update the position of mNextLevel
		mNextLevel.gameObject.transform.position = new Vector2 (screenWidth, Y_DEFAULT_LOC);

		//reset the new next level, it is out of the camera range, so it is done in the background,currentTotal electrons is increased in the next line after return
		mMasterElectronScriptNext.reset(true);


		visibleLevelText = mVisibleLevel.GetComponentInChildren<Text> ();
		nextLevelText = mNextLevel.GetComponentInChildren<Text> ();
		mScoreTextAnim = visibleLevelText.GetComponent<Animator> (); //text level anim

		mMasterElectronScriptVisible.setTotalNumberOfElectrons (getTotalElectrons ());

		//updatepolarity UI reset
		mBatteryAnim = mVisibleLevel.gameObject.transform.Find (BATTERY_TAG).GetComponent<Animator> ();
		mBatteryAnim.SetTrigger (R2L_BATTERY_ANIM_TRIGGER);


		mMasterElectronScriptVisible.setMasterElectronSize (getTotalElectrons ());
		mMasterElectronScriptNext.setMasterElectronSize (getTotalElectrons ());

		updateBackgroundColor (mColorsDark);

	}

	/// <summary>
	/// With anotherChance, the total comes from the number on screen when the level failed. Level
	/// 20 failed at 6 restarts at 6, while a plain retry restarts at 20.
	/// </summary>
	public void updateCurrentLevel(bool anotherChance){
		mMasterElectronScriptVisible.reset (false);
		int total = anotherChance ? int.Parse (visibleLevelText.text) : getTotalElectrons ();
		mMasterElectronScriptVisible.setTotalNumberOfElectrons (total);
		updateElectronCountUI (total);
		updateBackgroundColor (mColorsDark);
		GUIManager.showingAd = false;
	}

	public int getTotalElectrons(){
		return this.totalElectrons;
	}

	/// <summary>
	/// Only the field changes; saved progress is written separately by levelComplete and
	/// getGPGSScore.
	/// </summary>
	public void setTotalElectrons(int totalElecs){
		totalElectrons = totalElecs;
	}

	/// <summary>
	/// Only lowers the baseline below the saved high score, which brings the next ad closer.
	/// </summary>
	public void setPrevAdLevel(int level){
		//check if new level is greater than prev score
		if (level < UserDataHelper.getUserHighScore ()) {
			mPrevAdShownAtLevel = level;
			log.d ("mPrevAdShownAtLevel " + level);
		}
	}

	/// <summary>
	/// Keeps the field, the UI and saved data in step. getTotalStars reads saved data, not this
	/// field.
	/// </summary>
	public void setTotalStars(int stars){
		totalStars = stars;
		mGUIManagerScript.setStarsUI (stars);
		UserDataHelper.saveUserStars (stars);
	}

	public int getTotalStars(){
		return UserDataHelper.getUserStars ();
	}

	/// <summary>
	/// Everything up to setTotalElectrons works on the level just cleared, and after it on the next
	/// level. The slide starts WAIT_FOR_NEXT_LEVEL seconds later, when WaitForNextLevel raises
	/// goToNextLevel.
	/// </summary>
	public void levelComplete(){
		waitingForNextLevel = true;
		mCoroutine = WaitForNextLevel (WAIT_FOR_NEXT_LEVEL);
		StartCoroutine (mCoroutine);

		mAudioSource.PlayOneShot (cheerSound, 1);

		//save log level already played
		if (UserDataHelper.getUserHighScore () <= getTotalElectrons ()) {
			UserDataHelper.saveUserScore (getTotalElectrons ());
			addScoreToLeaderboard (getTotalElectrons (), LEADERBOARD_LEVEL_ID, false);
			log.d ("saving level cleared " + getTotalElectrons ());
		} else {
			log.d ("not saving level cleared " + getTotalElectrons ());
		}

		addScoreToLeaderboard (getTotalStars(), LEADERBOARD_STARS_ID, false);

		brightThisLight ();

		// && binds tighter than ||, so above 30 only multiples of ten qualify: 10, 20, 30, 40, 50
		// and so on.
		if(getTotalElectrons() == FIRST_REWARD_LEVEL || getTotalElectrons() == SEC_REWARD_LEVEL || getTotalElectrons() == THIRD_REWARD_LEVEL  || getTotalElectrons() > THIRD_REWARD_LEVEL && getTotalElectrons() % 10 == 0)
        {
            giveReward(true);
        }
        // Checked on the cleared level, so the rating request can appear at 6, 12, 18 and so on
        // until a rating is recorded.
        if(getTotalElectrons() % 6 == 0 && !UserDataHelper.isRatingDone())
        {
            mGUIManagerScript.showRateUsRequest(true);
        }
		setTotalElectrons (getTotalElectrons () + 1);

		mMasterElectronScriptNext.run = false;//master electron is false for the next level, will be turned on when transition complete
		mMasterElectronScriptVisible.run = false;
		nextLevelText.text = getTotalElectrons ().ToString ();
		//update high score ui
		mGUIManagerScript.setLevelUI (getTotalElectrons (), true);
		//level complete clear fail count
		mFailCount = 0;

		GameObject.Find (MAIN_CONTROLLER_TAG).GetComponent<Spawner> ().resetStartIndex ();//so that every new level is a new set


		if (!IAPHelper.getIsPrem ()) {
			log.d ("not premium");
			log.d ("getTotalElectrons () " + getTotalElectrons () + " mPrevAdShownAtLevel " + mPrevAdShownAtLevel + " getAdsFrequency " + getAdsFrequency ());
			// For example, the last ad at 10 and the new level at 13 gives a difference of 3,
			// which shows an ad only if the random frequency came out as 2.
			if(getTotalElectrons () - mPrevAdShownAtLevel > getAdsFrequency ()) {
				mAdsScript.ShowAd();
				mPrevAdShownAtLevel = getTotalElectrons ();
			}
		}
	}

	/// <summary>
	/// The count is the number still on screen, compared with fractions of the level; below level
	/// 7, only the final roll can't apply, so no chance is offered. For levels 7–44, a count up to
	/// 45% passes a roll of about 70%, and one up to 90% passes about 65%. From 45 on, the split is
	/// 65% at about 75%, and 90% at about 55%. A count of 5 or less gets an extra roll of about 90%
	/// that can only turn the answer to true.
	/// </summary>
	bool shouldGiveAnotherChance(){
		bool giveUser = false;
		var count = int.Parse(visibleLevelText.text);
		var levelCount = getTotalElectrons ();
		if (levelCount >= 7 && levelCount < 45) {
			if (count <= (levelCount * .45)) {
				if (UnityEngine.Random.Range (0f, 0.99f) >= 0.3f)
					giveUser = true;
			} else if (count <= (levelCount * .9)) {
				if (UnityEngine.Random.Range (0f, 0.99f) >= 0.35f)
					giveUser = true;
			}
		} else if (levelCount >= 45) {
			if (count <= (levelCount * .65)) {
				if(UnityEngine.Random.Range(0f,0.99f) >= 0.25f)
					giveUser = true;
			}else if (count <= (levelCount * .9)) {
				if(UnityEngine.Random.Range(0f,0.99f) >= 0.45f)
					giveUser = true;
			}
		} 
		if (count <= 5 && levelCount >= 7 && UnityEngine.Random.Range (0f, 0.99f) >= 0.1f) {//falls in all levels
			giveUser = true;
		}
		return giveUser;
	}

	/// <summary>
	/// If a second chance is offered, mLevelFailed stays false until the panel response calls
	/// anotherChanceUserResponse. Otherwise the retry is held back for 0.35 s.
	/// </summary>
	public void levelFailed(){
		addScoreToLeaderboard (getTotalStars(), LEADERBOARD_STARS_ID, false);
		if (shouldGiveAnotherChance ()) {
			mGUIManagerScript.showAnotherChancePanel ();
		} else {
			mLevelFailed = true;
			if (!IAPHelper.getIsPrem ()) {
				if (getFailCount () >= 2) {
					if(UnityEngine.Random.Range(0f,0.99f) >= 0.05f)//95% chance
						mAdsScript.ShowAd ();
				}
			}
		}
		//also let the outside of the battery animate
		mBatteryAnim.SetTrigger (R2L_BATTERY_ANIM_TRIGGER);
		mMasterElectronScriptVisible.run = false;

		runFailAnimation ();

		//clear background
		camera.backgroundColor = new Color (0.8980392f, 0.42352942f, 0.47058824f, 0f);

		// Incremented after the ad check, so that check sees failures before this one.
		mFailCount += 1;

		GameObject.Find (MAIN_CONTROLLER_TAG).GetComponent<Spawner> ().resetStartIndex ();//so that every new level is a new set

		//delay restart for x seconds
		if (mLevelFailed) {
			waitForLevelRestart = true;//wait for level restart
			mCoroutine = WaitAllowLevelRestart (0.35f);
			StartCoroutine (mCoroutine);
		}
	}

	/// <summary>
	/// Declining an offer sets mLevelFailed without waitForLevelRestart, so the next tap on the
	/// level retries at once.
	/// </summary>
	public void anotherChanceUserResponse(bool anotherChance){
		//if anoterChance is true, then mLevelFailed should be false and vice versa
		mAnotherChance = anotherChance;
		mLevelFailed = !anotherChance;
	}


	/// <summary>
	/// Enables the level's Animator only for the fail animation. DisableLevelAnimator turns it off
	/// after 0.25 s and moves the level back to Y_DEFAULT_LOC.
	/// </summary>
	private void runFailAnimation(){
		mVisibleLevel.GetComponent<Animator> ().enabled = true;
		mVisibleLevel.GetComponent<Animator> ().SetTrigger (LEVEL_FAILED_ANIM_TRIGGER);
		mCoroutine = DisableLevelAnimator (0.25f); //animator is long, best way to stop it, for some odd reson 
		StartCoroutine (mCoroutine);
	}

	/// <summary>
	/// Picks one colour per block of ten levels and wraps after eight blocks. Levels 1–10 use index
	/// 0, level 11 uses ceil(1.1) − 1 = 1, and level 85 uses 9 − 1 = 8 % 8 = 0. Level 0 is clamped
	/// to the first block.
	/// </summary>
	public void updateBackgroundColor(Color[] arr){
		float maxLevel = Mathf.Ceil (getTotalElectrons() / 10f); //every 10 levels
		if (maxLevel < 1)
			maxLevel = 1;
		int levelToUseIndex = ((int)maxLevel - 1) % mColorsDark.Length;
		log.d("color level >>>>>>>>>>>>>>>>>>>>>>>>>>>>>> " + levelToUseIndex);
		camera.backgroundColor = arr [levelToUseIndex];
		mDelta = 0;
	}

	public void updateElectronCountUI(int count){
		visibleLevelText.text = count.ToString ();
		mScoreTextAnim.SetTrigger (SCORE_ANIM_TRIGGER);
	}

	/// <summary>
	/// Only 0 and 1 are mapped; any other value leaves the battery animation as it is.
	/// </summary>
	public void updatePolarityUI(int polarity){
		if (polarity == 0) {
			mBatteryAnim.SetTrigger (R2L_BATTERY_ANIM_TRIGGER);
		} else if (polarity == 1) {
			mBatteryAnim.SetTrigger (L2R_BATTERY_ANIM_TRIGGER);
		}
	}

	public float getScreenWidth(){
		return screenWidth;
	}

	/// <summary>
	/// switchLights reads mCurrentLight, not the name, so the order here only affects when the name
	/// is saved.
	/// </summary>
	public void setCurrentLight(string name){
		switchLights (name);
		mCurrentLightName = name;
		log.d ("setting current light to " + name);
		UserDataHelper.setLastSelectedLight (name);
	}

	public string getCurrentLight(){
		return mCurrentLightName;
	}

	/// <summary>
	/// The first light is instantiated at full size, and later switches cross-scale from the old
	/// one. The prefab is loaded from Resources/Prefabs/lights, so the name must match a prefab
	/// there.
	/// </summary>
	void switchLights(string newLight){
		if (mCurrentLight != null) {
			log.d ("switching light to " + newLight);
			mCoroutine = SwitchLights (newLight);
			StartCoroutine(mCoroutine);

		} else {
			log.d ("mCurrentLight is null setting light to \"Prefabs/lights/\"" + newLight);
			mCurrentLight = Instantiate (Resources.Load ("Prefabs/lights/" + newLight)) as GameObject;
		}
	}

	/// <summary>
	/// The specs lookup needs setLightSpecsDictionary to have supplied an entry for the current
	/// light name; otherwise the dictionary indexer throws. The light background set here lasts
	/// until createNextLevel switches to the dark one.
	/// </summary>
	void brightThisLight(){
		//have to check if light is already on, as we're prewarming it(in the first level after tutorial)
		if (!mCurrentLight.GetComponent<Animator> ().GetBool (LIGHT_ON_ANIM_FLAG)) {
			mCurrentLight.GetComponent<Animator> ().SetBool (LIGHT_ON_ANIM_FLAG, true);
			mCoroutine = WaitForAnimationLaunch (mLightsSpecsDictionary [mCurrentLightName].getAnimDuration());
			StartCoroutine(mCoroutine);
		}

		if (!BrightLightAnimationObject.activeSelf) {
			BrightLightAnimationObject.SetActive (true);
		}
		BrightLightAnimationObject.GetComponent<Animator> ().SetTrigger ("brightOn");
		mCoroutine = disableCelebAnimationObjects();
		StartCoroutine (mCoroutine);
		mAudioSource.PlayOneShot (successSound, 1);
		updateBackgroundColor(mColorsLight);
	}
		
	public void setLightSpecsDictionary(Dictionary<string,LightSpecs> lightsDic){
		mLightsSpecsDictionary = lightsDic;
	}

	public int getFailCount(){
		return mFailCount;
	}

	/// <summary>
	/// Truncates a float in [2, 4], giving 2 or 3, and 4 only if the roll lands exactly on 4.
	/// </summary>
	int getAdsFrequency(){
		return (int)UnityEngine.Random.Range (2f, 4f);
	}

	#pragma warning disable
	IEnumerator WaitAllowLevelRestart(float waitTime){
		yield return new WaitForSeconds (waitTime);
		waitForLevelRestart = false;
	}

	IEnumerator DisableLevelAnimator(float waitTime){
		yield return new WaitForSeconds (waitTime);
		//reset the animator position
		mVisibleLevel.transform.position = new Vector2(mVisibleLevel.transform.position.x, Y_DEFAULT_LOC);
		mVisibleLevel.GetComponent<Animator> ().enabled = false;
	}

	/// <summary>
	/// Clears the wait and raises the trigger that Update picks up on the next frame to start the
	/// slide.
	/// </summary>
	IEnumerator WaitForNextLevel(float waitTime){
		yield return new WaitForSeconds (waitTime);
		waitingForNextLevel = false;
		goToNextLevel = true;
	}

	/// <summary>
	/// Turns the light flag back off after the light's animation length, if it is still on, so the
	/// next completion can turn it on again.
	/// </summary>
	IEnumerator WaitForAnimationLaunch(float waitTime){
		yield return new WaitForSeconds (waitTime);
		//check if value is true before setting it to false for prewarming to be turned off
		if (mCurrentLight.GetComponent<Animator> ().GetBool (LIGHT_ON_ANIM_FLAG)) {
			mCurrentLight.GetComponent<Animator> ().SetBool (LIGHT_ON_ANIM_FLAG, false);
		}
	}

	/// <summary>
	/// mCurrentLight points to the new light at once, so calls during the transition act on it.
	/// Each step adds one frame's deltaTime to the lerp factor, which shrinks the old light to zero
	/// and grows the new one to its prefab scale. The old light is destroyed once the factor passes
	/// 1.
	/// </summary>
	IEnumerator SwitchLights(string name){
		GameObject previousLight = mCurrentLight;
		mCurrentLight = Instantiate (Resources.Load ("Prefabs/lights/" + name)) as GameObject;
		Vector2 origScale = mCurrentLight.transform.localScale;
		mCurrentLight.transform.localScale = new Vector2 (0, 0);
		for (float i = 0f; i <= 1; i += Time.deltaTime) {
			previousLight.transform.localScale = Vector2.Lerp (previousLight.transform.localScale, new Vector2 (0,0), i);
			mCurrentLight.transform.localScale = Vector2.Lerp (mCurrentLight.transform.localScale, origScale, i);
			yield return new WaitForSeconds (.01f);
		}
		Destroy (previousLight.gameObject);
	}

	IEnumerator CheckGPGSSignIn(){
		//activate and activating?google play games is having issue with imei reading permissions, it shows that app is going undet the hood.. android bug
		yield return new WaitForSeconds (.5f);
		checkSocialServicesSignIn (false);
	}

	/// <summary>
	/// Runs the splash animation after 0.5 s and schedules the timed clear, unless a tap has
	/// already cleared the splash.
	/// </summary>
	IEnumerator LaunchSplashScreen(){
		yield return new WaitForSeconds (.5f);
		// some destroyed reference exceptions, as the user can click and we destroy the splash screen before this method launches new splash gif
		if (!isSplashScreenHidden) {
			GameObject.Find ("SplashScreen").GetComponent<Animator> ().SetTrigger ("lightOn");
			mCoroutine = ClearSplashScreen ();
			StartCoroutine (mCoroutine);
		}
	}

	IEnumerator ClearSplashScreen(){
		yield return new WaitForSeconds (2f);
		// some destroyed reference exceptions, as the user can click and we destroy the splash screen before this method launches new splash gif
		if (!isSplashScreenHidden && gpgsState != GPGS_States.GETTING_SCORE && !isSplashScreenHiding) {
			clearSplashScreen ();
		}
	}

	/// <summary>
	/// StartCoroutine runs this up to its first yield right away, so isSplashScreenHiding is
	/// already true when clearSplashScreen returns. The fade ends by disabling the splash, setting
	/// gpgsState back to IDLE and opening Update's game branch.
	/// </summary>
	IEnumerator fadeOut(){
		CanvasGroup c = GameObject.Find ("SplashScreen").GetComponent<CanvasGroup>();
		isSplashScreenHiding = true;
		for (float i = 0f; i <= 1; i += Time.deltaTime) {
			c.alpha = Mathf.Lerp (c.alpha, 0, i);
			yield return new WaitForSeconds (.001f);
		}
		GameObject.Find ("SplashScreen").SetActive (false);
		gpgsState = GPGS_States.IDLE;
		isSplashScreenHidden = true;
	}

	/// <summary>
	/// Fallback after 10 s that clears the splash if a score request is still marked as pending.
	/// </summary>
	IEnumerator waitForRemoteScore(){
		yield return new WaitForSeconds (10f);
		// some destroyed reference exceptions, as the user can click and we destroy the splash screen before this method launches new splash gif
		if (!isSplashScreenHidden && gpgsState == GPGS_States.GETTING_SCORE) {
			clearSplashScreen ();
		}
	}

	IEnumerator getScoresFromGameCenterDelayed(bool showLeaderboard){
		yield return new WaitForSeconds (1.5f);
		foreach (string leaderboardName in mAllLeaderboards) {
			getGPGSScore (showLeaderboard, leaderboardName);
		}
	}

	IEnumerator disableCelebAnimationObjects(){
		yield return new WaitForSeconds (2.10f);
		if (BrightLightAnimationObject.activeSelf) {
			BrightLightAnimationObject.SetActive (false);
		}
	}
	#pragma warning restore

	/// <summary>
	/// The menus turn on and the fade starts before init, and Update waits for the fade to finish
	/// before using what init builds.
	/// </summary>
	void clearSplashScreen(){
		OptionsMenu.SetActive (true);
		SettingsMenu.SetActive (true);
		ScrollerCanvas.SetActive (true);
		mCoroutine = fadeOut ();
		StartCoroutine (mCoroutine);
		count++;
		log.d ("count : " + count);
		init ();
	}
}
