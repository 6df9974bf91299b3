/*
 * Keeps the premium flag in a static field that other classes read without an instance, and
 * mirrors changes onto the GUIManager on the same GameObject.
 */
using UnityEngine;


public class IAPHelper : MonoBehaviour {
	
	private Logger log;
	
	static bool mIsPrem;
	private static GUIManager mGUIManagerScript;
	// Use this for initialization
	void Start () {
		log = new Logger(this.GetType().Name);
		mIsPrem = false;
		mGUIManagerScript = GetComponent<GUIManager>();		
	}
	
	public void OnPurchaseCompleteHelper (string productId) {
		log.d ("OnPurchaseCompleteHelper");
		setIsPRem (true);
	}

	public void OnPurchaseFailedHelper (string productId) {
		log.e ("OnPurchaseFailedHelper");
		mIsPrem = false;
	}

	public static bool getIsPrem ()
	{
		return mIsPrem;
	}

	/// <summary>
	/// Writes through the static GUIManager reference, so Start must have run first.
	/// </summary>
	public static void setIsPRem (bool prem) 
	{
		mIsPrem = prem;
		mGUIManagerScript.setPremiumGUI (mIsPrem);
	}
}
