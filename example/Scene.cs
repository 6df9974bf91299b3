// The engine's part: builds in code the scene objects the scripts look up, by the names they use, and fills
// their fields as the scene file would. Art is left blank.
using System;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;

public static class Scene {
	/// <summary>
	/// This is the distance from the origin of the eight spawner edges and of the player's electron
	/// at the top of the ring.
	/// </summary>
	public const float RING_RADIUS = 2f;
	/// <summary>
	/// Build fills these, and Program reads them to click buttons and draw the screen line.
	/// </summary>
	public static LevelManager levelManager;
	public static GUIManager gui;
	public static IAPHelper iap;
	public static GameObject tutorial;
	public static GameObject howToPlay;
	public static GameObject rateUs;
	public static Text iapButtonText;

	// The scroller's animation clips: "show" slides it in to x = 0, "hide" out to the right.
	class SlideAnimation : MonoBehaviour {
		/// <summary>
		/// This jumps in one frame rather than sliding. Before any trigger the scroller stays at x
		/// = 10, where Build puts it, and any trigger other than "show" sends it back there.
		/// </summary>
		void Update () {
			Animator anim = GetComponent<Animator> ();
			if (anim.triggers.Count > 0)
				transform.position = new Vector2 (anim.triggers [anim.triggers.Count - 1] == "show" ? 0 : 10, 0);
		}
	}

	// The pending target electron, plain or star, if any.
	public static GameObject target () {
		// Find skips the prefabs themselves, so only spawned copies are found, named with the
		// "(Clone)" suffix that Instantiate adds. A plain electron wins if both exist.
		return GameObject.Find ("DormantElectron(Clone)") ?? GameObject.Find ("StarDormantElectron(Clone)");
	}

	/// <summary>
	/// The object starts as a root and is then parented. The parent setter keeps its world
	/// position, which is the origin.
	/// </summary>
	static GameObject add (string name, GameObject parent, bool active = true) {
		GameObject go = new GameObject (name);
		if (parent != null)
			go.transform.parent = parent.transform;
		go.SetActive (active);
		return go;
	}

	static T add<T> (string name, GameObject parent, bool active = true) where T : Component, new () {
		return add (name, parent, active).AddComponent<T> ();
	}

	// Sets a field, public or [SerializeField] private, as the scene file does.
	public static void set (object target, string field, object value) {
		// GetField gives null for a misspelt or renamed field, so Build stops here with a
		// NullReferenceException.
		target.GetType ().GetField (field, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic).SetValue (target, value);
	}

	public static T get<T> (object target, string field) {
		return (T)target.GetType ().GetField (field, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic).GetValue (target);
	}

	static AudioClip clip (string name) {
		// A clip carries only a name, and that name is what tells one played sound from another.
		return new AudioClip { name = name };
	}

	static Button button (string name, GameObject parent, string label) {
		Button b = add<Button> (name, parent);
		b.gameObject.AddComponent<Image> ();
		// The label lives on a child, where GetComponentInChildren<Text> finds it later.
		add<Text> ("Text", b.gameObject).text = label;
		return b;
	}

	public static void Build () {
		// Scripts reach LevelManager and Spawner through GameObject.Find on this exact name.
		GameObject camera = add ("Main Camera", null);
		camera.AddComponent<Camera> ().orthographicSize = 5f;
		levelManager = camera.AddComponent<LevelManager> ();
		Spawner spawner = camera.AddComponent<Spawner> ();
		camera.AddComponent<AdsScript> ();
		camera.AddComponent<AudioSource> ();

		GameObject splash = add ("SplashScreen", null);
		splash.AddComponent<Animator> ();
		splash.AddComponent<CanvasGroup> ();

		// The level: its count, its battery and the player's electron at the top of the ring.
		GameObject level = Engine.MakePrefab (add ("Level", null));
		level.AddComponent<Animator> ();
		add<Text> ("Count", level).gameObject.AddComponent<Animator> ();
		add<Animator> ("Battery", level);
		add<MasterElectronScript> ("electron_master", level).transform.localPosition = new Vector2 (0, RING_RADIUS);

		// Edge 0 at the top of the ring, the indices going clockwise.
		spawner.spawnerEdges = new Transform[8];
		// angle = π/2 − i·π/4 puts edge 0 at (0, 2), edge 2 at (2, 0) and edge 4 at (0, −2), 45°
		// apart.
		for (int i = 0; i < 8; i++) {
			float angle = Mathf.PI / 2 - i * Mathf.PI / 4;
			spawner.spawnerEdges [i] = add ("Edge" + i, camera).transform;
			spawner.spawnerEdges [i].position = new Vector2 (Mathf.Cos (angle) * RING_RADIUS, Mathf.Sin (angle) * RING_RADIUS);
		}
		// Spawned copies are named "DormantElectron(Clone)" and "StarDormantElectron(Clone)", the
		// names that target() and MasterElectronScript's star check look for.
		spawner.dormantElectron = Engine.MakePrefab (add ("DormantElectron", null));
		spawner.starDormantElectron = Engine.MakePrefab (add ("StarDormantElectron", null));

		// loadShopItems builds a fresh dictionary on each call. Each light key gets a prefab at
		// the Resources path "Prefabs/lights/" plus the key, e.g. "Prefabs/lights/lamp".
		foreach (string light in ShopManager.loadShopItems ().Keys) {
			GameObject prefab = Engine.MakePrefab (add (light, null));
			prefab.AddComponent<Animator> ();
			Engine.AddResource ("Prefabs/lights/" + light, prefab);
		}
		Engine.AddResource ("Sprites/share_btn", new Sprite { name = "share_btn" });

		// The menus stay hidden until the splash clears.
		GameObject options = add ("Options", null, false);
		gui = options.AddComponent<GUIManager> ();
		iap = options.AddComponent<IAPHelper> ();
		options.AddComponent<AdsScript> ();
		options.AddComponent<AudioSource> ();

		GameObject share = add ("ShareBtn", options);
		share.AddComponent<Animator> ();
		share.AddComponent<Button> ();
		share.AddComponent<Image> ();
		gui.shareBtn = share;
		add<Animator> ("MoreLightsBtn", options);

		GameObject scrollerCanvas = add ("ScrollerCanvas", null, false);
		GameObject scroller = add ("LightsScroller", scrollerCanvas);
		// The scroller starts off to the right at x = 10, and SlideAnimation moves it.
		scroller.transform.position = new Vector2 (10, 0);
		scroller.AddComponent<Animator> ();
		scroller.AddComponent<ShopManager> ();
		scroller.AddComponent<SlideAnimation> ();
		// Each light gets one child named by its key, each holding the "Lock" that ShopManager
		// hides by these names.
		foreach (string light in ShopManager.loadShopItems ().Keys)
			add ("Lock", add (light, scroller));
		gui.lightsOptionsScroller = scroller;

		GameObject settings = add ("Settings", null, false);
		settings.AddComponent<Animator> ();
		// These are nested as SettingsPanel/SetLevelPanel/SetLevelTxt.
		add<Text> ("SetLevelTxt", add ("SetLevelPanel", add ("SettingsPanel", settings)));
		howToPlay = add ("HowToPlayPanel", settings, false);
		gui.settingsPanelGameObject = settings;

		gui.userScore = add<Text> ("UserScore", options);
		gui.userScore.gameObject.AddComponent<Animator> ();
		gui.userStars = add<Text> ("UserStars", add<Animator> ("StarsPanel", options).gameObject);
		gui.anotherChancePanel = add<Animator> ("AnotherChancePanel", options).gameObject;
		gui.GeneralRewardNoticePanel = add ("GeneralRewardNoticePanel", options, false);
		set (gui, "GeneralRewardTitleTxt", add<Text> ("Title", gui.GeneralRewardNoticePanel));
		set (gui, "GeneralRewardNoticeTxt", add<Text> ("Notice", gui.GeneralRewardNoticePanel));
		set (gui, "moreStarsRewardedAnimationGO", add<Animator> ("MoreStarsAnimation", options, false).gameObject);
		gui.showRewardButtonPanel = add ("ShowRewardButtonPanel", options, false);
		rateUs = add ("RateUs", options, false);
		set (gui, "rateUsGameObject", rateUs);
		gui.LoadAnimation = add<Image> ("LoadAnimation", options);
		gui.LoadAnimation.gameObject.AddComponent<Animator> ();
		Button iapButton = button ("IAPButton", options, "REMOVE ADs");
		// This is kept so the screen line can show the purchase button's label.
		iapButtonText = iapButton.GetComponentInChildren<Text> ();
		set (gui, "IAPButton", iapButton);
		set (gui, "restoreButton", button ("RestoreButton", options, "RESTORE"));
		gui.loginText = add<Text> ("LoginText", options);
		gui.leaderboardBtn = add ("LeaderboardBtn", options);
		gui.buttonClickSound = clip ("buttonClick");
		gui.lightSwitchSound = clip ("lightSwitch");
		gui.newLightSound = clip ("newLight");
		gui.showRewardSound = clip ("showReward");
		gui.starsRewardedSound = clip ("starsRewarded");

		// No frame runs during Build, so no Start sees the scene half-built. The first Frame
		// starts behaviours on active objects only.
		levelManager.LevelGameObject = level;
		levelManager.OptionsMenu = options;
		levelManager.SettingsMenu = settings;
		levelManager.ScrollerCanvas = scrollerCanvas;
		levelManager.BrightLightAnimationObject = add<Animator> ("BrightLightAnimation", null, false).gameObject;
		tutorial = add ("Tutorial", null, false);
		// Program checks tutorial.activeSelf, the object's own flag, not whether a parent hides
		// it.
		set (levelManager, "tutorialGameObject", tutorial);
		levelManager.successSound = clip ("success");
		levelManager.nextStageSound = clip ("nextStage");
		levelManager.cheerSound = clip ("cheer");
	}
}
