/*
 * Drives the game's main-screen UI: it reacts to button taps, fires Animator triggers on panels
 * and plays click and reward sounds. It keeps almost no state of its own. It reads and writes
 * progress through the LevelManager looked up in Start and through the static UserDataHelper and
 * ShopManager. Start must run before any handler, since it resolves the LevelManager, AdsScript,
 * AudioSource and level text, and loads the light specs it shares with LevelManager. Lights paid
 * for with a rewarded ad are granted in two steps: onScrollLightClicked stores the pending name in
 * mAdRewardLight, and makeLightAvailableAfterAd later grants it.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.Advertisements;
using System.Collections.Generic;
using UnityEngine.UI;
using System;

public class GUIManager : MonoBehaviour {
	
	private Logger log;
	
	private LevelManager mLevelManagerScript;
	private AdsScript mAdsScript;
	private static string MAIN_CONTROLLER_TAG = "Main Camera";
	/// <summary>
	/// Light specs keyed by light name, replaced in Start by ShopManager's dictionary. Any lookup
	/// with a name missing from it throws KeyNotFoundException.
	/// </summary>
	private Dictionary<string, LightSpecs> mLightsSpecDictionary = new Dictionary<string, LightSpecs>();
	/// <summary>
	/// Name of the light waiting on a rewarded ad; string.Empty means none, which makes
	/// makeLightAvailableAfterAd do nothing.
	/// </summary>
	private string mAdRewardLight;
	
	
	/// <summary>
	/// Level chosen in the settings panel: the next and previous buttons edit its text, and
	/// onCloseSettingsClick parses it back as the new level.
	/// </summary>
	private  Text setLevelTxt;
	[SerializeField] private Button IAPButton;
	[SerializeField] private Button restoreButton;

	
	private float mXPosToGoTo; 
	public GameObject lightsOptionsScroller;
	public GameObject settingsPanelGameObject;
	public Text userScore;
	public Text userStars;
	
	public bool lightsShowing;
	#region Ad Details
	/// <summary>
	/// Static, so one flag is shared by all instances and other classes; set true just before a
	/// rewarded ad starts.
	/// </summary>
	public static bool showingAd;
	#endregion
	
	#region Already existing panels details
	public bool anotherChancePanelShowing;
	public bool settingsVisible;
	
	public bool shareBtnIsShowing;
	#endregion
	
	public bool showLeaderBoard;
	
	#region Already existing panels
	
	public GameObject anotherChancePanel;
	public GameObject leaderboardBtn;
	public GameObject shareBtn;
	#endregion
	
	#region General panel references
	public GameObject GeneralRewardNoticePanel;
	[SerializeField] private GameObject moreStarsRewardedAnimationGO;
	public GameObject showRewardButtonPanel;
	[SerializeField] private Text GeneralRewardTitleTxt;
	[SerializeField] private Text GeneralRewardNoticeTxt;
	[SerializeField] private GameObject rateUsGameObject;
	#endregion
	
	public Image LoadAnimation;
	
	#region sounds gameobjects
	public AudioClip buttonClickSound;
	public AudioClip lightSwitchSound;
	public AudioClip newLightSound;
	public AudioClip showRewardSound;
	public AudioClip starsRewardedSound;
	
	private  AudioSource mAudioSource;
	#endregion	
	
	public Text loginText;

	/// <summary>
	/// The scroller's x position stands in for its visibility: exactly 0 is taken as on screen, so
	/// the tap hides it, and any other x shows it. lightsShowing follows the trigger sent.
	/// </summary>
	public void onMoreLightsClick() {
		float posX = lightsOptionsScroller.gameObject.transform.position.x;
		if (posX == 0) {
			lightsOptionsScroller.GetComponentInParent<Animator> ().SetTrigger("hide");
			lightsShowing = false;
		}
		else {
			lightsOptionsScroller.GetComponentInParent<Animator> ().SetTrigger("show");
			lightsShowing = true;
		}
		playButtonClickSound ();
	}

	public void onNewLeaderboardClick() {
		log.d ("onNewLeaderboardClick");
		mLevelManagerScript.showLeaderBoards ();
		playButtonClickSound ();
	}

	/// <summary>
	/// Hides the share button first, then shares a plain-text message through an Android
	/// ACTION_SEND intent started from Unity's current activity. Uses Android Java classes, so it
	/// works only in an Android build.
	/// </summary>
	public void onShareBtnClick() {
		showShareBtn (false);
		string shareMsg = "Lights O is so AWESOME! I just reached level " + mLevelManagerScript.getTotalElectrons () + ". Wanna challenge my score? Check it out " + Constants.APP_LINK;
		AndroidJavaClass intentClass = new AndroidJavaClass("android.content.Intent");
		AndroidJavaObject intentObject = new AndroidJavaObject("android.content.Intent");
		intentObject.Call<AndroidJavaObject>("setAction", intentClass.GetStatic<string>("ACTION_SEND"));
		intentObject.Call<AndroidJavaObject>("putExtra", intentClass.GetStatic<string>("EXTRA_TEXT"), shareMsg);
		intentObject.Call<AndroidJavaObject>("setType", "text/plain");
		 
		AndroidJavaClass unity = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
		AndroidJavaObject currentActivity = unity.GetStatic<AndroidJavaObject>("currentActivity");
		currentActivity.Call("startActivity", intentObject);
		playButtonClickSound ();
	}
	
	public void onSettingsClick() {
		log.d ("Settings");
		// Opening copies the current level into setLevelTxt so the arrows start from it. Closing
		// from here only hides the panel and does not apply a level picked with the arrows.
		if (!settingsVisible) {
			settingsVisible = true;
			settingsPanelGameObject.GetComponent<Animator> ().SetTrigger ("showSettings");
			setLevelTxt.text = mLevelManagerScript.getTotalElectrons().ToString ();
		} else {
			settingsVisible = false;
			settingsPanelGameObject.GetComponent<Animator> ().SetTrigger ("hideSettings");
		}
		playButtonClickSound ();
	}

	#region set level
	/// <summary>
	/// Allows picking up to one past the saved high score. With a high score of 5 the text can rise
	/// to 6; at 6 the check 7 &lt;= 6 fails and nothing happens, not even the click sound.
	/// Int32.Parse throws if the text is not a number.
	/// </summary>
	public void onChangeToNextLevelClick() {
		if (Int32.Parse(setLevelTxt.text) + 1 <= UserDataHelper.getUserHighScore() + 1) {
			int newLevel = Int32.Parse(setLevelTxt.text) + 1;
			setLevelTxt.text = newLevel.ToString ();
			playButtonClickSound ();
		}
	}

	public void onChangeToPrevLevelClick() {	
		// The floor is 1: at 1 the check 0 >= 1 fails and the tap is silently ignored.
		if (Int32.Parse(setLevelTxt.text) - 1 >= 1) {
			int newLevel = Int32.Parse(setLevelTxt.text) - 1;
			setLevelTxt.text = newLevel.ToString ();
			playButtonClickSound ();
		}
	}
	
	/// <summary>
	/// Commits the picked level to LevelManager as both total electrons and prev-ad level. It then
	/// updates the label through setLevelUI, which may reveal the share button, and calls
	/// updateCurrentLevel(false). Passing "HowToPlayPanel" also hides that subpanel. Players
	/// without premium get an interstitial ad on every close.
	/// </summary>
	public void onCloseSettingsClick (string panel) {
		int selectedLevel = Int32.Parse(setLevelTxt.text);
		settingsVisible = false;
		settingsPanelGameObject.GetComponent<Animator> ().SetTrigger ("hideSettings");
		mLevelManagerScript.setTotalElectrons (selectedLevel);
		mLevelManagerScript.setPrevAdLevel (selectedLevel);
		setLevelUI (selectedLevel, true);
		mLevelManagerScript.updateCurrentLevel (false);
		if (panel == "HowToPlayPanel") {
			Transform panelObj = this.settingsPanelGameObject.transform.FindChild ("HowToPlayPanel");
			panelObj.gameObject.SetActive(false);
		}
		if (!IAPHelper.getIsPrem ()) {
			mAdsScript.ShowAd();
		}
		playButtonClickSound ();
	}
	#endregion



	#region how to play
	public void onHowToPlayClick() {
		Transform panelObj = this.settingsPanelGameObject.transform.FindChild ("HowToPlayPanel");
		panelObj.gameObject.SetActive(true);
		playButtonClickSound ();
	}

	public void onGoBackFromHowToPlayClick() {
		Transform panelObj = this.settingsPanelGameObject.transform.FindChild ("HowToPlayPanel");
		panelObj.gameObject.SetActive(false);	
		playButtonClickSound ();
	}

	#endregion

	/// <summary>
	/// Yes starts a rewarded ad whose result goes to LevelManager's handler, so LevelManager is not
	/// told anything here. No reports the refusal to LevelManager at once.
	/// </summary>
	public void onAnotherChanceButtonClick(bool anotherChance) {
		hideAnotherChancePanel ();
		if (anotherChance) {
			showingAd = true;
			mAdsScript.ShowRewardedAd(Constants.AD_RESULT_HANDLER_LEVELMANAGER);
		} else {
			mLevelManagerScript.anotherChanceUserResponse(anotherChance);
			// Interstitial only for non-premium players with at least two fails, and then only
			// when the draw from 0 to 0.99 is at least 0.1, roughly nine times in ten.
			if (!IAPHelper.getIsPrem () && mLevelManagerScript.getFailCount () >= 2 && UnityEngine.Random.Range (0f, 0.99f) >= 0.1f) {
				mAdsScript.ShowAd();
			}
		}
		
		playButtonClickSound ();
	}
	
	public void OnSocialSignInOKBtnClick() {
		log.d ("Social Sign in Authenticate");
		socialSignIn ();
	}

	private void socialSignIn() {
		mLevelManagerScript.authenticateGoogleServices (showLeaderBoard);
	}
	
	public void OnSocialSignInCancelBtnClick() {
		log.d ("Social Sign in Cancelled");
		// Stores the refusal as "denied" in user data before hiding the notice and the loading
		// animation.
		UserDataHelper.setSocialSignInStatus ("denied");
		hideGoogleServicesSignInNotice ();
		hideLoadAnimation ();
	}

	public void showLoadAnimation() {
		this.LoadAnimation.GetComponent<Animator> ().SetTrigger ("loadStart");
			}

	public void hideLoadAnimation() {
		this.LoadAnimation.GetComponent<Animator> ().SetTrigger ("loadEnd");
	}

	#region Another chance
	public void showAnotherChancePanel() {
		anotherChancePanelShowing = true;
		this.anotherChancePanel.GetComponent<Animator> ().SetTrigger ("show");
	}
	
	public void hideAnotherChancePanel() {
		anotherChancePanelShowing = false;
		this.anotherChancePanel.GetComponent<Animator> ().SetTrigger ("hide");
	}
	#endregion
	
	/// <summary>
	/// When the tapped light is already current, only the click sound plays. An owned light is
	/// switched to at once. An unowned light is handled by its cost type: stars are paid
	/// immediately, while ad, stars-plus-ad and level-plus-ad lights store the name in
	/// mAdRewardLight and start a rewarded ad.
	/// </summary>
	public void onScrollLightClicked(string name) {
		//If its not the current light
		if (mLevelManagerScript.getCurrentLight () != name) {
			//If the user has purchased it already
			if (UserDataHelper.getIsLightAvailable (name)) {
				mAudioSource.PlayOneShot(lightSwitchSound, 1.0f);
				mLevelManagerScript.setCurrentLight(name);
			} else if (mLightsSpecDictionary [name].getCostType () == Constants.COST_TYPE_STARS) {
				//check if he has enough stars to pay for the light
				if (UserDataHelper.getUserStars() >= mLightsSpecDictionary[name].getCost()) {
					makeLightAvailableAfterPurchaseWithStars(name);
				} else {
					this.userStars.GetComponentInParent<Animator>().SetTrigger("notEnoughStars");
				}
			} else if (mLightsSpecDictionary[name].getCostType() == Constants.COST_TYPE_AD) {
				mAdRewardLight = name;
				showingAd = true;
				mAdsScript.ShowRewardedAd(Constants.AD_RESULT_HANDLER_GUIMANAGER);
			} else if (mLightsSpecDictionary[name].getCostType() == Constants.COST_TYPE_STARS_AD) {				
				//check if he has enough stars to pay for the light				
				if (UserDataHelper.getUserStars() >= mLightsSpecDictionary[name].getCost()) {	
					// Stars are only checked here, not taken; makeLightAvailableAfterAd deducts
					// them after the ad.
					mAdRewardLight = name;
					showingAd = true;					
					mAdsScript.ShowRewardedAd(Constants.AD_RESULT_HANDLER_GUIMANAGER);
				} else {
					this.userStars.GetComponentInParent<Animator>().SetTrigger("notEnoughStars");
				}
			} else if (mLightsSpecDictionary [name].getCostType () == Constants.COST_TYPE_LEVEL_AD) {
				// For this cost type getCost is a level threshold compared with the saved high
				// score, not a star price.
				if (UserDataHelper.getUserHighScore () >= mLightsSpecDictionary [name].getCost ()) {
					mAdRewardLight = name;
					showingAd = true;					
					mAdsScript.ShowRewardedAd(Constants.AD_RESULT_HANDLER_GUIMANAGER);
				} else {
					log.d("not enough levels");
					// A shortfall in levels is signalled on the score label, not the stars label.
					this.userScore.GetComponent<Animator>().SetTrigger("notEnoughLevels");
				}
			}
		}
		playButtonClickSound ();
	}
	
	/// <summary>
	/// Does not check the balance itself; onScrollLightClicked does that first. Posts the
	/// pre-purchase star count to the stars leaderboard before deducting. Example: 120 stars and a
	/// cost of 80 leave 40, which is shown and saved.
	/// </summary>
	public void makeLightAvailableAfterPurchaseWithStars (string name) {
		//First post stars value to leaderboard!
		mLevelManagerScript.addScoreToLeaderboard (UserDataHelper.getUserStars (), LevelManager.LEADERBOARD_STARS_ID, false);
		int stars = UserDataHelper.getUserStars() - mLightsSpecDictionary[name].getCost();
		//update light shop manager 				
		ShopManager.setAvailableLight(name);
		//add the light to available lights
		UserDataHelper.addLightToAvailableLights(name);
		//Update user interface, after the light is added so the "more lights" hint counts it
		setStarsUI(stars);
		//Update user stars in memory and storage file			
		UserDataHelper.saveUserStars(stars);
		//set as current light
		mLevelManagerScript.setCurrentLight(name);
		mAudioSource.PlayOneShot(newLightSound, 1.0f);
	}
	
	/// <summary>
	/// Grants the light stored by onScrollLightClicked. Only stars-plus-ad lights cost stars at
	/// this point: with 100 stars and a cost of 60, 40 is shown and saved. The second setStarsUI
	/// call comes after the light is added, so the more-lights hint counts it.
	/// </summary>
	public void makeLightAvailableAfterAd() {
		if (mAdRewardLight != string.Empty) {
			//update light shop manager 				
			ShopManager.setAvailableLight(mAdRewardLight);
			if (mLightsSpecDictionary[mAdRewardLight].getCostType() == Constants.COST_TYPE_STARS_AD) {
				int stars = UserDataHelper.getUserStars() - mLightsSpecDictionary[mAdRewardLight].getCost();
				//Update user interface																
				setStarsUI(stars);
				//Update user stars in memory and storage file			
				UserDataHelper.saveUserStars(stars);	
			}
			//add the light to available lights
			UserDataHelper.addLightToAvailableLights(mAdRewardLight);
			setStarsUI(UserDataHelper.getUserStars());
			//set as current light
			mLevelManagerScript.setCurrentLight(mAdRewardLight);
			mAudioSource.PlayOneShot(newLightSound, 1.0f);
		}
	}
	
	/// <summary>
	/// The label shows one less than the level passed, so level 8 reads "LEVEL 7". When proceed is
	/// true, the share button is offered at level 7 and from level 10 up, but not at 8 or 9.
	/// </summary>
	public void setLevelUI(int level, bool proceed) {		
		userScore.text = "LEVEL " + (level-1);
		if (level == 7 || level >= 10)
		 if (proceed) showShareBtn (true);
	}
	
	public void showShareBtn (bool show) {
		log.d ("showShareBtn 1");
		log.d ("shareBtnIsShowing share " + shareBtnIsShowing);
		log.d ("showShareBtn 2");
		// A call with show false fires the hide trigger; a repeat call with show true leaves the
		// button showing.
		if (show && (shareBtnIsShowing != show)) {
			log.d ("showShareBtn 3");
			Transform panelObj = this.transform.FindChild ("ShareBtn");
			panelObj.GetComponent<Animator> (). SetTrigger ("shareBtnShow");
			log.d ("showShareBtn 4");
		}
		else if (!show) {
			log.d ("showShareBtn 5");
			Transform panelObj = this.transform.FindChild ("ShareBtn");
			panelObj.GetComponent<Animator> (). SetTrigger ("shareBtnHide");
			log.d ("showShareBtn 6");
		}
		log.d ("showShareBtn 7");
		// The flag is updated even when no trigger fires, so it always matches the last request.
		shareBtnIsShowing = show;
		log.d ("showShareBtn 8");
	}

	
	public bool getIsShareBtnShowing() {
		return shareBtnIsShowing;
	}
	
	#region stars
	/// <summary>
	/// Besides the number, this sets the MoreLightsBtn animator bool. It is true while fewer lights
	/// are owned than Constants.TOTAL_LIGHTS, so a purchase must add the light before calling this
	/// for the hint to clear on the last one.
	/// </summary>
	public void setStarsUI(int stars) {
		userStars.text = stars + "";
		
		if (UserDataHelper.getAvailableLights().Count < Constants.TOTAL_LIGHTS) {
			Transform btnObj = this.transform.FindChild ("MoreLightsBtn");
			btnObj.GetComponent<Animator>().SetBool("moreLightsAvailable", true);
		} else {
			Transform btnObj = this.transform.FindChild ("MoreLightsBtn");
			btnObj.GetComponent<Animator>().SetBool("moreLightsAvailable", false);
		}
	}
	#endregion	

	public void showGoogleServicesSignInNotice(bool showLB) {
		socialSignIn ();
	}
	
	public void hideGoogleServicesSignInNotice() {
		if (isGoogleServicesSignsInNoticeShowing ()) {
		}
	}
	
	public bool isGoogleServicesSignsInNoticeShowing() {
		return false;
	}
	
	
	#region general popups
	public void showRewardButtonVisibility (bool visibility) {
		showRewardButtonPanel.SetActive(visibility);
	}
	
	/// <summary>
	/// The check on the active panel means a second tap cannot grant the reward twice. The amount
	/// comes from the prefix of LevelManager.currentReward. The first-launch reward gives 100 at or
	/// past FIRST_REWARD_LEVEL and 50 below it. A reward that matches no prefix is still recorded
	/// but adds 0 stars.
	/// </summary>
	public void generalRewardNoticeAcceptClicked() {
		log.d ("reward type " + mLevelManagerScript.currentReward);
		if (GeneralRewardNoticePanel.activeSelf) {
			GeneralRewardNoticePanel.SetActive(false);
			int amount = 0;

			if (mLevelManagerScript.currentReward.StartsWith (LevelManager.REWARD_STARS_50)) {
				amount = 50;
			} else if (mLevelManagerScript.currentReward.StartsWith (LevelManager.REWARD_STARS_75)) {
				amount = 75;
			} else if (mLevelManagerScript.currentReward.StartsWith (LevelManager.REWARD_STARS_100)) {
				amount = 100;
			} else if (mLevelManagerScript.currentReward.StartsWith (LevelManager.REWARD_STARS_FIRST_LAUNCH)) {
				//first time playing the game
				if(mLevelManagerScript.getTotalElectrons () >= LevelManager.FIRST_REWARD_LEVEL) {
					amount = 100;
				} else {
					amount = 50;
				}
			} 

			UserDataHelper.addRewardedAward(mLevelManagerScript.currentReward);			
			int currentStarsAmount = UserDataHelper.getUserStars();
			currentStarsAmount += amount;					
			UserDataHelper.saveUserStars(currentStarsAmount);
			setStarsUI(currentStarsAmount);
			if(!moreStarsRewardedAnimationGO.activeSelf) {
				moreStarsRewardedAnimationGO.SetActive(true);
			}
			moreStarsRewardedAnimationGO.GetComponent<Animator>().SetTrigger("moreStarsAdded");
			// Started by method name, so renaming makeMoreStarsDisappear stops the animation from
			// being hidden.
			StartCoroutine ("makeMoreStarsDisappear");
			userStars.GetComponentInParent<Animator>().SetTrigger("moreStarsAdded");
			mAudioSource.PlayOneShot(starsRewardedSound, 1.0f);
		}
	}
	
	/// <summary>
	/// Fills the notice with the same amounts that generalRewardNoticeAcceptClicked grants, so the
	/// two branch lists must change together. The reward button is hidden even when the panel was
	/// already open.
	/// </summary>
	public void onShowRewardButtonClicked() {
		if (!GeneralRewardNoticePanel.activeSelf) {
			if (mLevelManagerScript.currentReward.StartsWith(LevelManager.REWARD_STARS_50)) {
				GeneralRewardTitleTxt.text = "50 Stars";
				GeneralRewardNoticeTxt.text = "Please accept a gift of 50 stars #CuzWeLoveYou =)";				
			} else if (mLevelManagerScript.currentReward.StartsWith(LevelManager.REWARD_STARS_75)) {
				GeneralRewardTitleTxt.text = "75 Stars";
				GeneralRewardNoticeTxt.text = "Please accept a gift of 75 stars #CuzWeLoveYou =)";															
			} else if (mLevelManagerScript.currentReward.StartsWith(LevelManager.REWARD_STARS_100)) {
				GeneralRewardTitleTxt.text = "100 Stars";
				GeneralRewardNoticeTxt.text = "Please accept a gift of 100 stars #CuzWeLoveYou =)";				
			} else if (mLevelManagerScript.currentReward.StartsWith(LevelManager.REWARD_STARS_FIRST_LAUNCH)) {
				//first time playing the game
				if(mLevelManagerScript.getTotalElectrons () >= LevelManager.FIRST_REWARD_LEVEL) {					
					GeneralRewardTitleTxt.text = "100 Stars";
					GeneralRewardNoticeTxt.text = "Please accept a gift of 100 stars #CuzWeLoveYou =)";
				} else {
					GeneralRewardTitleTxt.text = "50 Stars";
					GeneralRewardNoticeTxt.text = "Please accept a gift of 50 stars #CuzWeLoveYou =)";
				}
			} 
			mAudioSource.PlayOneShot(showRewardSound, 1.0f);
			GeneralRewardNoticePanel.SetActive(true);
		}	
		showRewardButtonVisibility(false);		
	}
	
	public bool generalRewardPanelIsShowing() {
		return GeneralRewardNoticePanel.activeSelf;
	}
	
	#endregion
	
	#region rate us
			
	public void showRateUsRequest (bool show) {
		rateUsGameObject.SetActive(show);
	}
	
	/// <summary>
	/// Only this button records the rating in user data; onRateUsLaterBtnClicked just closes the
	/// request.
	/// </summary>
	public void onRateUsOkBtnClicked() {
		UserDataHelper.setRatingDone ();
		RateUsScript.rateUs ();
		showRateUsRequest (false);
	}
	
	public void onRateUsLaterBtnClicked() {
		showRateUsRequest (false);
	}
	
	#endregion
	
	// Use this for initialization
	void Start () {
		// The logger is created first because handlers log. Because showingAd is static, it is
		// reset for all readers whenever a GUIManager starts.
		log = new Logger (this.GetType().Name);
		lightsShowing = false;
		anotherChancePanelShowing = false;
		showingAd = false;
		settingsVisible = false;
		mAdRewardLight = string.Empty;
		
		
		shareBtnIsShowing = shareBtnIsShowing ? shareBtnIsShowing : false;
		
		// Finds the object by the name held in MAIN_CONTROLLER_TAG; GameObject.Find returns null
		// when no active object has that name.
		mLevelManagerScript = GameObject.Find (MAIN_CONTROLLER_TAG).GetComponent<LevelManager>();
		
		mAdsScript = GetComponent<AdsScript> ();
		
		// The text is reached through SettingsPanel, then SetLevelPanel, then SetLevelTxt under
		// the settings panel object, so renaming any of these in the scene breaks the lookup.
		setLevelTxt = this.settingsPanelGameObject.transform.FindChild ("SettingsPanel").FindChild ("SetLevelPanel").Find ("SetLevelTxt").GetComponent<Text>();
		// Must run after mLevelManagerScript is set, because it hands the specs to LevelManager.
		loadSpritesSpecs ();
		setupShareBtn ();
		mAudioSource = GetComponent<AudioSource>();
	}
	
	// Update is called once per frame
	void Update () {
		// Escape, which Android's back button maps to, saves user data and sends the app to the
		// background instead of quitting.
		if (Input.GetKeyUp(KeyCode.Escape)) {
			UserDataHelper.saveUserDataToFile();
			AndroidJavaObject unity = new AndroidJavaClass("com.unity3d.player.UnityPlayer").GetStatic<AndroidJavaObject>("currentActivity"); 
			unity.Call<bool>("moveTaskToBack", true);
		}
	}
	
	private void setupShareBtn() {
		Button btnComponent = shareBtn.GetComponent<Button>();
		// Resources.Load needs the sprite at Sprites/share_btn inside a Resources folder.
		btnComponent.image.sprite = Resources.Load<Sprite>("Sprites/share_btn");
	}
	
	public void setSignInText(string status) {
		loginText.text = status;
	}

	/// <summary>
	/// Premium dims both purchase buttons and disables their Button components so they stop taking
	/// taps. Non-premium restores the normal colours and re-enables both.
	/// </summary>
	public void setPremiumGUI (bool prem) {
		if (prem) {
			log.d ("set premium GUI");
			this.IAPButton.GetComponentInChildren<UnityEngine.UI.Text>().text = "PREMIUM";
			this.IAPButton.GetComponentInChildren<UnityEngine.UI.Text>().color = new Color(255/255f, 255/255f, 255/255f, 204/255f);
			this.IAPButton.GetComponent<UnityEngine.UI.Image> ().color = new Color (0.44f, 0.934f, 0.506f, 0.5f);
			this.IAPButton.enabled  = false;
			this.restoreButton.GetComponent<UnityEngine.UI.Image> ().color = new Color (0.456f, 0.443f, 0.443f, 1f);
			this.restoreButton.GetComponentInChildren<UnityEngine.UI.Text>().color = new Color(255/255f, 255/255f, 255/255f, 0.5f);
			this.restoreButton.enabled  = false;
		} else {
			log.d ("set not premium GUI");
			this.IAPButton.GetComponentInChildren<UnityEngine.UI.Text>().text = "REMOVE ADs";
			this.IAPButton.GetComponentInChildren<UnityEngine.UI.Text>().color = new Color(253/255f, 193/255f, 13/255f);
			this.IAPButton.GetComponent<UnityEngine.UI.Image> ().color = new Color (238/255f, 112/255f, 112/255f);
			this.IAPButton.enabled  = true;
			this.restoreButton.GetComponent<UnityEngine.UI.Image> ().color = new Color (238/255f, 112/255f, 112/255f);
			this.restoreButton.GetComponentInChildren<UnityEngine.UI.Text>().color = new Color(253/255f, 193/255f, 13/255f);
			this.restoreButton.enabled  = true;
		}
	}

	public void hideVisibleLightsScroller() {
		lightsOptionsScroller.GetComponentInParent<Animator> ().SetTrigger ("hide");
		lightsShowing = false;
	}
	
	private void loadSpritesSpecs() {
		// The same dictionary instance goes to LevelManager, so both see any change made to it.
		mLightsSpecDictionary = ShopManager.loadShopItems();
		mLevelManagerScript.setLightSpecsDictionary (mLightsSpecDictionary);
	}

	public void clearData() {
		UserDataHelper.deleteAllData ();
	}

	private void playButtonClickSound () {
		mAudioSource.PlayOneShot(buttonClickSound, 1.0f);
	}
	
	/// <summary>
	/// Hides the stars-added animation 2.5 seconds after the reward, unless it is already hidden.
	/// </summary>
	private IEnumerator makeMoreStarsDisappear() {
		yield return new WaitForSeconds(2.5f);
		if (moreStarsRewardedAnimationGO.activeSelf) {
			moreStarsRewardedAnimationGO.SetActive(false);
		}
	}
}
