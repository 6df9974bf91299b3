using UnityEngine;

/// <summary>
/// The player's electron: it circles its level's centre (its parent) while run is true, clockwise
/// for polarity 0, and a tap catches the target electron when the two meet.
/// </summary>
public class MasterElectronScript : MonoBehaviour {
	private static string MAIN_CONTROLLER_TAG = "Main Camera";
	//radians per second
	private static float SPEED = 3f;
	private static float MAX_SIZE = 0.6f;
	private static float MIN_SIZE = 0.3f;
	private static float SIZE_STEP = 0.005f;

	private Logger log;
	public bool run;
	public bool started;
	private int mElectronsLeft;
	private int mPolarity;
	private float mRadius;
	private float mInitialAngle;
	private float mAngle;
	private GameObject mDormantElectron;
	//angle still to travel before the electron meets the target
	private float mAngleToTarget;

	void Start () {
		log = new Logger (GetType ().Name);
	}

	void Update () {
		if (!run) {
			return;
		}
		// The tap that set run only marks the electron started; later taps try to catch.
		if (Input.GetMouseButtonDown (0) && started) {
			if (mDormantElectron != null && Mathf.Abs (mAngleToTarget) <= getReach ()) {
				catchDormantElectron ();
			} else {
				failLevel ();
			}
			return;
		}
		started = true;
		float step = SPEED * Time.deltaTime;
		mAngle += mPolarity == 0 ? -step : step;
		placeOnRing ();
		if (mDormantElectron != null) {
			mAngleToTarget -= step;
			if (mAngleToTarget < -getReach ()) {
				log.d ("target passed");
				failLevel ();
			}
		}
	}

	public void setInitialPosition (Vector3 position) {
		Vector3 offset = position - transform.parent.position;
		mRadius = new Vector2 (offset.x, offset.y).magnitude;
		mInitialAngle = Mathf.Atan2 (offset.y, offset.x);
		mAngle = mInitialAngle;
	}

	public void setTotalNumberOfElectrons (int total) {
		mElectronsLeft = total;
	}

	public void setMasterElectronSize (int level) {
		float size = Mathf.Max (MIN_SIZE, MAX_SIZE - level * SIZE_STEP);
		transform.localScale = new Vector3 (size, size, 1);
	}

	public void regenerateDormantElectron () {
		removeDormantElectron ();
		LevelManager levelManager = getLevelManager ();
		mDormantElectron = getSpawner ().spawnDormantElectron (mPolarity, levelManager.getFailCount (), levelManager.getTotalElectrons ());
		Vector3 offset = mDormantElectron.transform.position - transform.parent.position;
		float targetAngle = Mathf.Atan2 (offset.y, offset.x);
		mAngleToTarget = Mathf.Repeat (mPolarity == 0 ? mAngle - targetAngle : targetAngle - mAngle, 2 * Mathf.PI);
	}

	public void reset (bool offscreen) {
		run = false;
		started = false;
		removeDormantElectron ();
		mPolarity = 0;
		mAngle = mInitialAngle;
		placeOnRing ();
		if (!offscreen) {
			getLevelManager ().updatePolarityUI (0);
		}
	}

	private void catchDormantElectron () {
		LevelManager levelManager = getLevelManager ();
		bool star = mDormantElectron.name == getSpawner ().starDormantElectron.name + "(Clone)";
		removeDormantElectron ();
		if (star) {
			levelManager.setTotalStars (levelManager.getTotalStars () + 1);
		}
		mElectronsLeft--;
		levelManager.updateElectronCountUI (mElectronsLeft);
		mPolarity = mPolarity == 0 ? 1 : 0;
		levelManager.updatePolarityUI (mPolarity);
		if (mElectronsLeft == 0) {
			run = false;
			levelManager.levelComplete ();
		} else {
			regenerateDormantElectron ();
		}
	}

	private void failLevel () {
		removeDormantElectron ();
		run = false;
		getLevelManager ().levelFailed ();
	}

	private void removeDormantElectron () {
		if (mDormantElectron != null) {
			Destroy (mDormantElectron);
			mDormantElectron = null;
		}
	}

	private void placeOnRing () {
		transform.localPosition = new Vector3 (Mathf.Cos (mAngle) * mRadius, Mathf.Sin (mAngle) * mRadius, 0);
	}

	//the electron's size sets how far from the target, as an angle, a tap still catches it
	private float getReach () {
		return transform.localScale.x / mRadius;
	}

	private LevelManager getLevelManager () {
		return GameObject.Find (MAIN_CONTROLLER_TAG).GetComponent<LevelManager> ();
	}

	private Spawner getSpawner () {
		return GameObject.Find (MAIN_CONTROLLER_TAG).GetComponent<Spawner> ();
	}
}
