/*
 * Opens the link held in Constants.APP_LINK.
 */
using UnityEngine;

public class RateUsScript {
	public static void rateUs () {
		Application.OpenURL (Constants.APP_LINK);
	}
}
