/*
 * Supplies one shared game settings asset, loaded from Resources under "GameVariables" on the
 * first call to Instance and falling back to "GameVariables_Default" when that asset is missing.
 * The result is cached in a static field. If neither asset exists, the cache stays null and the
 * next call tries both loads again.
 */
using UnityEngine;

[System.Serializable]
public class IAP_Products
{
    /// <summary>
    /// Entries are edited in the Inspector as part of the inAppPurchaseIDs array on the settings
    /// asset.
    /// </summary>
    public string name;
    public int credits;
}

[CreateAssetMenu(fileName = "GameVariables", menuName = "GameVariables", order = 100)]
public sealed class GameVariables : ScriptableObject
{
	static GameVariables s_instance = null;
    
	const string k_settingsFile = "GameVariables";

	const string k_defaultSettings = "GameVariables_Default";

    public string gameName;

    public string iTunesAppId;
    public string bundleId;

    public string admobAndroidBannerId;
    public string admobAndroidInterstitialId;
    public string admobiOSBannerId;
    public string admobiOSInterstitialId;

    // To use your own app id you must first obtain it from the area server - this is from Photon, please check their documentation 
    public string photonRealtimeAppId;

    public IAP_Products[] inAppPurchaseIDs;

    [Header("Multiplayer")]

    public int JoinRandomWaitTime;


    /// <summary>
    /// Lazy accessor. Only the first successful load touches Resources; later calls return the
    /// cached object.
    /// </summary>
    public static GameVariables Instance()
	{
		if (s_instance == null) 
		{
			GameVariables resource = Resources.Load(k_settingsFile) as GameVariables;

			if (resource != null) 
			{
				s_instance = resource;
			} 
			else 
			{
				resource = Resources.Load(k_defaultSettings) as GameVariables;
				s_instance = resource;
			}

		}

		return s_instance;
	}
}
