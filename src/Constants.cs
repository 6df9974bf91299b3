/// <summary>
/// Shared constants: the handler names AdsScript matches on, the four cost types ShopManager's
/// price list uses, the free light's name and the shop's light count.
/// </summary>
public class Constants {
	public static string APP_LINK = "YOUR_APP_STORE_LINK";

	public static string AD_RESULT_HANDLER_LEVELMANAGER = "levelManager";
	public static string AD_RESULT_HANDLER_GUIMANAGER = "guiManager";

	public static int COST_TYPE_STARS = 0;
	public static int COST_TYPE_AD = 1;
	public static int COST_TYPE_STARS_AD = 2;
	public static int COST_TYPE_LEVEL_AD = 3;

	public static string LIGHT_BULB = "bulb";
	//the number of lights the shop sells, see ShopManager.loadShopItems
	public static int TOTAL_LIGHTS = 5;
}
