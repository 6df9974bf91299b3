using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Sits on the lights scroller, whose children are one item per light, named by the light, each
/// with a "Lock" child that hides once the light is owned.
/// </summary>
public class ShopManager : MonoBehaviour {
	private static ShopManager mInstance;

	public static Dictionary<string, LightSpecs> loadShopItems () {
		Dictionary<string, LightSpecs> items = new Dictionary<string, LightSpecs> ();
		items.Add (Constants.LIGHT_BULB, new LightSpecs (Constants.COST_TYPE_STARS, 0, 1.5f));
		items.Add ("lamp", new LightSpecs (Constants.COST_TYPE_STARS, 50, 1.5f));
		items.Add ("lantern", new LightSpecs (Constants.COST_TYPE_AD, 0, 2f));
		items.Add ("torch", new LightSpecs (Constants.COST_TYPE_STARS_AD, 30, 2f));
		//for level and ad lights the cost is the high score needed
		items.Add ("neon", new LightSpecs (Constants.COST_TYPE_LEVEL_AD, 20, 2.5f));
		return items;
	}

	void Start () {
		mInstance = this;
		foreach (string name in UserDataHelper.getAvailableLights ()) {
			setAvailableLight (name);
		}
	}

	public static void setAvailableLight (string name) {
		mInstance.transform.Find (name).Find ("Lock").gameObject.SetActive (false);
	}
}
