/*
 * Wraps the PlayFab client calls the game needs into one long-lived singleton component: login
 * type, display name, user and publisher data, friends, multiplayer shared-group data,
 * cloud-script game events, device-ID relinking, and receipt validation. Most methods forward to
 * PlayFabClientAPI and report success or failure through a caller-supplied callback. Several flows
 * keep that callback in a single field, so a second call made before the first answers replaces
 * the callback that both answers will reach. A cached list of store items, loaded from PlayerPrefs
 * in Awake or refreshed from the server store, supplies the purchase price for each receipt
 * validation. Initialise must run before anything that reads PlayFabId or the profile and login
 * services.
 */
using System.Collections.Generic;
using UnityEngine.UI;
using Facebook.Unity;
using PlayFab;
using PlayFab.ClientModels;
using PlayFab.Json;
using System;
using UnityEngine;
using UnityEngine.Purchasing;
using UnityEngine.Purchasing.Security;

using FrameworkOverlay;
using CoreFramework;
using Trivialist;
using StateStructure.UI;

/// <summary>
/// Pairs a product id with its price. Entries come either from the server store or from the
/// PlayerPrefs cache, and the receipt methods look them up by id.
/// </summary>
[Serializable]
public class StoreBundle
{
    public string itemId;
    public uint cost;
}

/// <summary>
/// Persistent MonoBehaviour reached through Instance. Server answers arrive through PlayFab
/// callbacks, and the state they set is kept in the fields below.
/// </summary>
public class playfabManager : MonoBehaviour {
	/// <summary>
	/// Codes passed to the Facebook-login result callback. Only NEW_ACCOUNT and DIFFERENT_ACCOUNT
	/// are sent from this class.
	/// </summary>
	public const int LOGIN_RESULT_NEW_ACCOUNT = 0;
	public const int LOGIN_RESULT_EXISTING_ACCOUNT = 1;
	public const int LOGIN_RESULT_NO_CONNECTION = 2;
	public const int LOGIN_RESULT_DIFFERENT_ACCOUNT = 3;

    /// <summary>
    /// Codes passed to the CheckDeviceID callback: OK on a match, ERROR when the account lookup
    /// fails, CLASH when the stored device id is missing or differs.
    /// </summary>
    public const int DEVICE_ID_CHECK_RESULT_OK = 0;
    public const int DEVICE_ID_CHECK_RESULT_ERROR = 1;
    public const int DEVICE_ID_CHECK_RESULT_CLASH = 2;

	/// <summary>
	/// Set only by the Instance getter.
	/// </summary>
	private static playfabManager instance;

	/// <summary>
	/// Single-slot callbacks. Each is stored when its flow starts and called from a named result or
	/// error handler. Starting the same flow again before it answers overwrites the slot.
	/// </summary>
	private System.Action<int> m_loginCallback;
	private System.Action<int, int> m_loginWithFacebookResultCallback;

	private System.Action<int> m_displayNameSetCallback;

	/// <summary>
	/// Receives the outcome of GetMultiplayerData. It can be replaced while a request is pending
	/// when overrideCallback is true.
	/// </summary>
	private System.Action<bool> m_GetMPDataResultCallback;

	private System.Action<bool> m_GetAccountInfoCallback;
	private System.Action m_unlinkDeviceIDCallback;
	private System.Action<bool> m_RelinkAccountCallback;

    private System.Action<int> m_CheckDeviceIDCallback;

    public string DisplayName = string.Empty;
	public bool DisplayNameSet = false;
	/// <summary>
	/// Holds one of the login* values below. SetLoginType mirrors it to PlayerPrefs under
	/// "playfab_login_type".
	/// </summary>
	public byte LoginType = 0;
	public const byte loginNotSet = 0;
	public const byte loginDeviceID = 1;
	public const byte loginFacebook = 2;
	public const byte loginUsername = 3;

    public const int PLAYFAB_STATE_DISCONNECTED = 0;
    public const int PLAYFAB_STATE_CONNECTING = 1;
    public const int PLAYFAB_STATE_CONNECTED = 2;

	public int m_iState = 0;

    public string PlayFabId
    {
        get { return m_loginService.m_playFabID; }
    }

    public const int FACEBOOK_LINK_ACCOUNT_ERROR = 0;
	public const int FACEBOOK_LINK_ACCOUNT_SUCCESS = 1;
	public const int FACEBOOK_LINK_ACCOUNT_CANCELLED = 2;
	public const int FACEBOOK_LINK_ACCOUNT_CLASH = 3;
	public const int FACEBOOK_LINK_ACCOUNT_FAILED_ALREADY_ACTIVE = 4;

	/// <summary>
	/// Stays -1 until SetProfilePicIndex is called. GetProfilePicIndex takes its value from the
	/// profile service instead.
	/// </summary>
	private int m_iProfilePic = -1;

	/// <summary>
	/// Guards GetMultiplayerData so only one shared-group request is in flight. It is cleared in
	/// both the result and the error handler.
	/// </summary>
	private bool m_bGettingMultiplayerData = false;

	/// <summary>
	/// Local timestamp taken just after the game details arrive. It pairs with
	/// m_GameDetailData.timestamp to estimate server time.
	/// </summary>
	private int m_StartupTimestamp;
	public GameDetailData m_GameDetailData;

    /// <summary>
    /// Price list used by the receipt methods. It is replaced as a whole by LoadStoreItemCache and
    /// by GetGameStore.
    /// </summary>
    private List<StoreBundle> storeItems;

	private LoginService m_loginService;
	private ProfileService m_profileService;

	/// <summary>
	/// Creates a new GameObject carrying this component on first access if none is stored yet, so
	/// callers never get null.
	/// </summary>
	public static playfabManager Instance
	{
		get {
			if (instance == null) {
				GameObject newGO = new GameObject ();
				instance = newGO.AddComponent<playfabManager> ();
			}
			return instance;
		}
	}

	// Use this for initialization
	public void Awake() {
		// Keeps the manager alive across scene loads. The price cache is filled here from
		// PlayerPrefs so receipts can be priced before the server store is fetched.
		DontDestroyOnLoad (this);
		LoadStoreItemCache ();
	}
	/// <summary>
	/// Must run before PlayFabId, GetDisplayName, GetProfilePicIndex or IsFacebookLogin are used,
	/// because those dereference these services.
	/// </summary>
	public void Initialise () {
		m_loginService = (LoginService)GlobalDirector.Service<LoginService> ();
		m_profileService = (ProfileService)GlobalDirector.Service<ProfileService> ();
	}
	/// <summary>
	/// True once SetLoginType has ever saved a login type on this device.
	/// </summary>
	public bool HasLoginKey() {
		return PlayerPrefs.HasKey ("playfab_login_type");
	}


	/// <summary>
	/// ForceLink moves the Facebook identity to this account even if it is linked to another. The
	/// token is read from facebookManager when the request is built.
	/// </summary>
	public void LinkFacebookAccount(System.Action<LinkFacebookAccountResult> linkCallback, System.Action<PlayFabError> linkFailed) {
		PlayFabClientAPI.LinkFacebookAccount(new LinkFacebookAccountRequest
			{ 
				AccessToken = facebookManager.Instance.GetToken(),
				ForceLink = true
			},
			linkCallback, linkFailed
		);
		// Runs as soon as the request is sent, not in the callback, so the stored login type
		// becomes Facebook whatever the link outcome.
		SetLoginType (loginFacebook);
	}

    /// <summary>
    /// Fetches the fixed catalog version and store id and rebuilds storeItems from it. The new list
    /// is not written to PlayerPrefs here; SaveStoreItemCache does that.
    /// </summary>
    public void GetGameStore(System.Action<bool> GetGameStoreCallback)
    {
        GetStoreItemsRequest request = new GetStoreItemsRequest();
        request.CatalogVersion = "1";
        request.StoreId = "credits_store_android";
        // The list is emptied before the request, so receipt lookups made while the request is
        // pending find no price.
        storeItems = new List<StoreBundle>();
        PlayFabClientAPI.GetStoreItems(request, (GetStoreItemsResult res) =>
        {
            // A null result still reaches the callback with true, leaving storeItems empty.
            if (res != null)
            {
                for (int i = 0; i < res.Store.Count; i++)
                {
                    StoreBundle item = new StoreBundle();
                    item.itemId = res.Store[i].ItemId;
                    // Each store item must have a price under this currency key, because the
                    // dictionary indexer throws on a missing key.
                    item.cost = res.Store[i].VirtualCurrencyPrices["RM"];
                    storeItems.Add(item);
                }
            }
            // True means the request returned; it says nothing about how many items were loaded.
            GetGameStoreCallback(true);
        }, (PlayFabError error) =>
        {
            Debug.Log("Got error requesting friends: ");
            GetGameStoreCallback(false);
        });
    }
    /// <summary>
    /// Rebuilds storeItems only from products the IAP store manager reports that also have a cached
    /// "IAP_&lt;id&gt;" price. Products without a cached price are left out, and a null product
    /// array leaves the list empty.
    /// </summary>
    public void LoadStoreItemCache()
    {
        storeItems = new List<StoreBundle>();
        // The product list comes from Unity IAP, so prices can only be cached for products it
        // already knows.
        Product[] products = UnityEngine.Purchasing.IAPButton.IAPButtonStoreManager.Instance.GetProducts();
        if (products != null)
        {
            for (int i = 0; i < products.Length; i++)
            {
                string itemId = products[i].definition.id;

                if (PlayerPrefs.HasKey("IAP_" + itemId))
                {
                    // The price was stored as int by SaveStoreItemCache. Casting back to uint
                    // restores the original bits, so a value above int.MaxValue round-trips
                    // intact.
                    uint cost = (uint)PlayerPrefs.GetInt("IAP_" + itemId);

                    StoreBundle item = new StoreBundle();
                    item.itemId = itemId;
                    item.cost = cost;
                    storeItems.Add(item);
                }
            }
        }
    }
    /// <summary>
    /// Writes one "IAP_&lt;id&gt;" key per cached item and saves once at the end. Keys for items no
    /// longer in the list are left in place.
    /// </summary>
    public void SaveStoreItemCache()
    {
        for (int i = 0; i < storeItems.Count; i++)
        {
            // The unchecked cast lets any uint fit in PlayerPrefs' int storage. For example,
            // 4294967295 is stored as -1 and read back as 4294967295.
            PlayerPrefs.SetInt("IAP_" + storeItems[i].itemId, (int)storeItems[i].cost);
        }
        PlayerPrefs.Save();
    }

	/// <summary>
	/// Keys left null asks PlayFab for every user-data key of the current PlayFabId. The callback
	/// receives false and null on error.
	/// </summary>
	public void GetPlayerData(Action<bool, Dictionary<string, UserDataRecord>> callback)
	{
		GetUserDataRequest request = new GetUserDataRequest()
		{
			PlayFabId = PlayFabId,
			Keys = null
		};
		PlayFabClientAPI.GetUserData(request, (GetUserDataResult result) => {
			Debug.Log("Got user data:");
			callback(true, result.Data);
		},
			(PlayFabError error) => {
				Debug.Log("Got error retrieving user data:");
				Debug.Log(error.ErrorMessage);
				callback (false, null);
			}
		);
	}

	/// <summary>
	/// Requests the friends list with Facebook friends included. Each friend is handed to
	/// socialManager before the callback reports true.
	/// </summary>
	public void GetFriends(System.Action<bool> GetFriendsCallback)
	{
		PlayFabClientAPI.GetFriendsList(new GetFriendsListRequest()
			{IncludeFacebookFriends = true},
			(GetFriendsListResult result) => {
				Debug.Log("Successfully got friends: ");
				GetFriendsResult(result);
				GetFriendsCallback(true);
			},
			(PlayFabError error) => {
				Debug.Log("Got error requesting friends: ");
				Debug.Log(error.ErrorDetails);
				GetFriendsCallback(false);
			}
		);
	}

	/// <summary>
	/// Every friend entry is read through FacebookInfo, so each entry must carry Facebook details.
	/// Friends are appended to the social list without clearing it first.
	/// </summary>
	public void GetFriendsResult(GetFriendsListResult result)
	{
		for (int i = 0; i < result.Friends.Count; i++) {
			string name = result.Friends [i].FacebookInfo.FullName;
			string facebookId = result.Friends [i].FacebookInfo.FacebookId;
			string playfabId = result.Friends [i].FriendPlayFabId; 

			socialManager.Instance.friendsList.AddFriendFromFacebook (name, facebookId, playfabId);		
		}
	}

	public bool IsConnected() {
		return true;
	}

	/// <summary>
	/// Writes one key as publicly readable title user data. The key is echoed back in the callback
	/// so one handler can track several writes.
	/// </summary>
	public void UpdateUserData(string key, string value, Action<string, bool> callback) {
		UpdateUserDataRequest request = new UpdateUserDataRequest { Data = new Dictionary<string, string>() { {key, value}} };
		request.Permission = UserDataPermission.Public;
		PlayFabClientAPI.UpdateUserData(request,
			result => {
				Debug.Log("Successfully updated user data: " + key);
				callback(key, true);
			},
			error => {
				Debug.Log("Got error setting user data: " + key);
				Debug.Log(error.ErrorDetails);
				callback(key, false);
			}
		);	
	}

    /// <summary>
    /// Same shape as UpdateUserData, but it writes user publisher data through
    /// UpdateUserPublisherData and sets no permission.
    /// </summary>
    public void UpdatePubData(string key, string value, Action<string, bool> callback)
    {
        UpdateUserDataRequest request = new UpdateUserDataRequest { Data = new Dictionary<string, string>() { { key, value } }, };
        PlayFabClientAPI.UpdateUserPublisherData(request,
            result => {
                Debug.Log("Successfully updated user data: " + key);
                callback(key, true);
            },
            error => {
                Debug.Log("Got error setting user data: " + key);
                Debug.Log(error.ErrorDetails);
                callback(key, false);
            }
        );
    }

	/// <summary>
	/// Thin pass-through. Unlike SetDisplayName, it does not touch DisplayName, DisplayNameSet or
	/// PlayerPrefs.
	/// </summary>
	public void SaveDisplayName(string displayNameToSave, Action<UpdateUserTitleDisplayNameResult> saveResult, Action<PlayFabError> errorResult)
	{
		PlayFabClientAPI.UpdateUserTitleDisplayName(new UpdateUserTitleDisplayNameRequest () {
			DisplayName = displayNameToSave,
		}, saveResult, errorResult);
	}


	/// <summary>
	/// Attaches username, password and email credentials to the signed-in account. The outcome goes
	/// straight to the caller's handlers.
	/// </summary>
	public void AddUsernamePassword(string username, string password, string email, Action<AddUsernamePasswordResult> addUsernameResult, Action<PlayFabError> errorResult) {
		PlayFabClientAPI.AddUsernamePassword (new AddUsernamePasswordRequest {
			Email = email,
			Password = password,
			Username = username
			}, addUsernameResult, errorResult);
	}

	/// <summary>
	/// Counts completed levels from a fetched account's "LevelMapData" and reports them with
	/// LOGIN_RESULT_DIFFERENT_ACCOUNT. It relies on m_loginWithFacebookResultCallback already being
	/// set.
	/// </summary>
	public void GetUserDataForSwitchAccount(GetUserDataResult result) {
		int levelsCompleted = -1;
		// No data leaves the count at -1. If there is data but no "LevelMapData" key, the
		// dictionary indexer throws.
		if (result.Data.Count > 0) {
			string levelMapRaw = result.Data ["LevelMapData"].Value;
			// levelMapRaw is passed by ref, so this helper call can change the string before the
			// scan below.
			int packSeperator = helper.GetCommaSeperatedValue(ref levelMapRaw, ",");
			for(int i = 0; i < levelMapRaw.Length ; i++) {
				char level = levelMapRaw[i];
				// GetNumericValue gives -1 for a non-digit, which is not zero, so non-digit
				// characters are counted too.
				int levelValue = (int)(char.GetNumericValue(level));
				// if level value is not a zero
				if (levelValue != 0) {
					levelsCompleted++;
				}
			}
		}
		// Starting at -1 and adding one afterwards turns the count into the number of non-zero
		// characters. For "1203": -1, then +3 gives 2, then +1 gives 3. A map of only zeros stays
		// at -1, the same as no data.
		if (levelsCompleted != -1) {
			levelsCompleted++;
		}
		m_loginWithFacebookResultCallback (LOGIN_RESULT_DIFFERENT_ACCOUNT,levelsCompleted);
	}

	/// <summary>
	/// Any failure to read the other account is reported as a new account with no level count.
	/// </summary>
	public void SwitchAccountError(PlayFabError error) {
		m_loginWithFacebookResultCallback (LOGIN_RESULT_NEW_ACCOUNT, -1);
	}

	/// <summary>
	/// Reads the saved login type straight from PlayerPrefs, giving loginNotSet when nothing was
	/// saved. The LoginType field is not updated here.
	/// </summary>
	public byte GetLoginType() {
		Debug.Log ("GetLoginType");
		byte eResult = loginNotSet;
		if (PlayerPrefs.HasKey ("playfab_login_type")) {
			eResult = (byte)PlayerPrefs.GetInt ("playfab_login_type");
		}
		Debug.Log ("GetLoginType = " + eResult);
		return eResult;
	}

	/// <summary>
	/// The callback gets 1 on success and 0 on failure.
	/// </summary>
	public void SetDisplayName(string name, System.Action<int> displayNameSetCallback) {
		m_displayNameSetCallback = displayNameSetCallback;
		var request = new UpdateUserTitleDisplayNameRequest ();
		request.DisplayName = name;
		// DisplayName is updated before the server answers and keeps the new name even if the
		// request fails.
		DisplayName = name;

		PlayFabClientAPI.UpdateUserTitleDisplayName (
			request, UpdateDisplayNameResult, UpdateDisplayNameError
		);
	}

	public string GetDisplayName() {
		return m_profileService.GetDisplayName ();
	}

	/// <summary>
	/// Only a confirmed name is written to PlayerPrefs and marks DisplayNameSet.
	/// </summary>
	private void UpdateDisplayNameResult(UpdateUserTitleDisplayNameResult result) {

		PlayerPrefs.SetString ("Playfab_DisplayName", DisplayName);
		PlayerPrefs.Save ();

		DisplayNameSet = true;
		m_displayNameSetCallback (1);
	}

	/// <summary>
	/// DisplayNameSet and PlayerPrefs are left unchanged on failure.
	/// </summary>
	private void UpdateDisplayNameError(PlayFabError error) {
		m_displayNameSetCallback (0);
	}

	/// <summary>
	/// The byte is saved as an int and saved at once, so HasLoginKey and GetLoginType see it right
	/// away.
	/// </summary>
	public void SetLoginType(byte newLoginType) {

		LoginType = newLoginType;
		PlayerPrefs.SetInt("playfab_login_type",LoginType);
		PlayerPrefs.Save ();
	}

	/// <summary>
	/// Only the stored login type changes here. Compare UnlinkFacebook, which also unlinks on the
	/// server and logs out of Facebook.
	/// </summary>
	public void LogoutFacebook() {
		SetLoginType (loginDeviceID);
	}

	/// <summary>
	/// Stores the index locally and in "Player_ProfilePic".
	/// </summary>
	public void SetProfilePicIndex(int index) {
		Debug.Log ("SetProfilePicIndex");
		m_iProfilePic = index;
		PlayerPrefs.SetInt ("Player_ProfilePic", m_iProfilePic);
		PlayerPrefs.Save ();
	}

	/// <summary>
	/// Maps the profile service's picture id to an index through MigrateAccountService.
	/// </summary>
	public int GetProfilePicIndex() {
		int index = MigrateAccountService.GetPictureIndex(m_profileService.GetProfilePictureID());

		return index;
	}

    public bool IsFacebookLogin()
    {
        Debug.Log("IsFacebookLogin");
        return m_loginService.IsFacebookLogin();
    }

    /// <summary>
    /// Runs the "GetGameInformation" cloud script. Its result is turned back into JSON and then
    /// read as GameDetailData, because FunctionResult arrives as a generic object.
    /// </summary>
    public void GetGameDetails(System.Action<bool> GetGameDetailsCallback) {
        PlayFabClientAPI.ExecuteCloudScript(new ExecuteCloudScriptRequest()
        {
          FunctionName = "GetGameInformation",
          FunctionParameter = new gd()
        },
        (ExecuteCloudScriptResult result) =>
        {
            Debug.Log("Successfully got game details");
            string scriptResultJSON = JsonWrapper.SerializeObject(result.FunctionResult);
	        m_GameDetailData = JsonWrapper.DeserializeObject<GameDetailData> (scriptResultJSON);
            // The local timestamp is taken right after the server data is stored, so
            // GetEstimatedServerTimestamp measures elapsed time from this moment.
            SetupTimestamps();
            GetGameDetailsCallback(true);
        },
        (PlayFabError error) =>
        {
            Debug.Log("got game details: ");
            Debug.Log(error.ErrorDetails);
            GetGameDetailsCallback(false);
        });
    }

	/// <summary>
	/// Loads this player's active multiplayer games from a shared group whose id joins PlayFabId,
	/// the title id and a fixed suffix.
	/// </summary>
	public void GetMultiplayerData(System.Action<bool> GetMPDataResultCallback, bool overrideCallback = false)
	{
		// A call made while a request is pending starts nothing new. With overrideCallback it
		// redirects the pending answer to the new callback; otherwise the new callback is never
		// called.
		if (m_bGettingMultiplayerData) {
			if (overrideCallback) {
				m_GetMPDataResultCallback = GetMPDataResultCallback;
			}
			return;
		}

		// Set before the request, so a reentrant call from anywhere sees the guard.
		m_bGettingMultiplayerData = true;

		m_GetMPDataResultCallback = GetMPDataResultCallback;
		var request = new PlayFab.ClientModels.GetSharedGroupDataRequest()
		{
			SharedGroupId = PlayFabId + "_" + PlayFab.PlayFabSettings.TitleId + "_active_mp_games_v2"
		};  

		PlayFabClientAPI.GetSharedGroupData(request, GetMultiplayerDataResult, GetMultiplayerDataError);
	}

	public void GetMultiplayerDataResult(GetSharedGroupDataResult result)
	{
		m_bGettingMultiplayerData = false;
		// Empty or missing data leaves photonManager's room store as it was but still reports
		// success.
		if (result.Data == null || result.Data.Count == 0) {
		} else {
			// Non-empty data replaces the stored rooms: the store is cleared, rebuilt from every
			// key, then copied into save data.
			photonManager.Instance.ClearRoomStore ();
			foreach(var eachPiece in result.Data) {
				Debug.Log ("    " + eachPiece.Key + " == " + eachPiece.Value.Value);
				string roomID = eachPiece.Key;
				string puzzleData = eachPiece.Value.Value;
				// Keys containing "undefined" are skipped rather than added as rooms.
				if (!roomID.Contains ("undefined")) {
					photonManager.Instance.AddPhotonRoom (roomID, puzzleData);
				}
			}
			photonManager.Instance.AddRoomsToSaveData ();
		}

		m_GetMPDataResultCallback (true);
	}

	/// <summary>
	/// The guard is cleared so a later call can retry.
	/// </summary>
	public void GetMultiplayerDataError(PlayFabError error)
	{
		m_bGettingMultiplayerData = false;
		m_GetMPDataResultCallback (false);
	}

	/// <summary>
	/// Runs the "DeleteMultiplayerGroup" cloud script. Only success or failure is reported; the
	/// script's result is not read.
	/// </summary>
	public void DeleteMultiplayerGames (System.Action<bool> deleteCallback) 
    {
        PlayFabClientAPI.ExecuteCloudScript(new ExecuteCloudScriptRequest()
        { 
			FunctionName = "DeleteMultiplayerGroup",
			FunctionParameter = new gd()
        },
        (ExecuteCloudScriptResult result) =>
        {
				Debug.Log("Successfully deleted group: ");
				deleteCallback(true);
        },
        (PlayFabError error) =>
        {
            Debug.Log("Got error deleting group: ");
            Debug.Log(error.ErrorDetails);
			deleteCallback(false);
        });
	}

	/// <summary>
	/// On success it also logs out of Facebook and falls back to the device-ID login type. On
	/// failure none of that local state changes.
	/// </summary>
	public void UnlinkFacebook(System.Action<bool> unlinkAccountCallback) {
		var request = new UnlinkFacebookAccountRequest (); 
		PlayFabClientAPI.UnlinkFacebookAccount(request,
			(UnlinkFacebookAccountResult result) => {
				Debug.Log("Successfully unlinked account: ");
				facebookManager.Instance.Logout();
				// SetLoginType already saves PlayerPrefs, so the next Save only flushes anything
				// else pending.
				SetLoginType (loginDeviceID);
				PlayerPrefs.Save ();
				unlinkAccountCallback (true);
			},
			(PlayFabError error) => {
				Debug.Log("error unlinking account: ");
				Debug.Log(error.ErrorDetails);
                unlinkAccountCallback(false);
			});
	}

    /// <summary>
    /// Loads account info for PlayFabId and copies the title display name when one exists.
    /// </summary>
    public void GetPlayerAccount(System.Action<bool> GetAccountInfoCallback) {

        m_GetAccountInfoCallback = GetAccountInfoCallback;

        PlayFabClientAPI.GetAccountInfo(new GetAccountInfoRequest()
            {PlayFabId = PlayFabId},
            AccountInfoResult, OnGetAccountInfoError
        );
    }

    void AccountInfoResult(GetAccountInfoResult result)
    {
        // A null title name leaves DisplayName and DisplayNameSet as they were.
        if (result.AccountInfo.TitleInfo.DisplayName != null)
        {
            DisplayName = result.AccountInfo.TitleInfo.DisplayName;
            DisplayNameSet = true;
        }

        // The flag is set without PlayerPrefs.Save, so it lasts only once prefs are next saved.
        PlayerPrefs.SetInt("checked_account_info", 1);
        m_GetAccountInfoCallback(true);
    }
        

    void OnGetAccountInfoError(PlayFabError error)
    {
        m_GetAccountInfoCallback(false);
    }

    /// <summary>
    /// Writes a whole dictionary of keys in one publicly readable user-data update, reporting only
    /// success or failure.
    /// </summary>
    public void UploadGameData(Dictionary<string, string> saveData, Action<bool> saveDataCallback)
    {
        PlayFabClientAPI.UpdateUserData(new UpdateUserDataRequest
        {
            Data = saveData,
            Permission = UserDataPermission.Public
        },
            result => {
                Debug.Log("Successfully updated user data: ");
                saveDataCallback(true);
            },
            error => {
                Debug.Log("Got error setting user data: ");
                Debug.Log(error.ErrorDetails);
                saveDataCallback(false);
            }
        );
    }

    /// <summary>
    /// Builds the room name as PlayFabId, a four-digit random number and the seed. Random.Range
    /// with int bounds gives 0 to 9999, and "D4" pads it, so 42 becomes "0042", as in
    /// "ABC-0042-seed". The name is returned as soon as the request is sent, before the cloud
    /// script answers.
    /// </summary>
    public string CreateChallengeRoom(string seed, string friendId, string myName, int myProfilePic, string friendName, int timeBonus, int livesBonus, System.Action<ExecuteCloudScriptResult> resultCallback, System.Action<PlayFabError> errorCallback)
    {
        // use playfabId + random 4 number + seed, like this:
        // xxx-0000-1234567890
        string roomName = PlayFabId + "-" + UnityEngine.Random.Range(0, 10000).ToString("D4") + "-" + seed;
        Debug.Log("CreateChallengeRoom() will create: " + roomName);

        PlayFabClientAPI.ExecuteCloudScript(new ExecuteCloudScriptRequest()
        {
            FunctionName = "CreateChallenge",
            FunctionParameter = new gi<string, string, string, int, string, int, int>(roomName, friendId, myName, myProfilePic, friendName, timeBonus, livesBonus)
        },
        resultCallback,
        errorCallback);

        return roomName;
    }

    /// <summary>
    /// A null opponent id is sent as an empty string.
    /// </summary>
    public void playerWon(string dataKey, int timeBonus, int livesBonus, int roundNumber, string otherPlayerId, int myProfilePic, Action<ExecuteCloudScriptResult> resultCallback, Action<PlayFabError> errorCallback)
    {
        Debug.Log("Player Won Event");
        if (otherPlayerId == null)
        {
            otherPlayerId = String.Empty;
        }

        // The constructor takes myProfilePic before roundNumber, the reverse of this method's
        // parameters. Keep that order when either side changes.
        PlayFabClientAPI.ExecuteCloudScript(new ExecuteCloudScriptRequest()
        {
            FunctionName = "playerWonRound",
            FunctionParameter = new gj<string, int, int, int, int, string>(dataKey, timeBonus, livesBonus, myProfilePic, roundNumber, otherPlayerId)
        },
            resultCallback,
            errorCallback);
    }

    /// <summary>
    /// Same as playerWon but without the profile picture. A null opponent id becomes an empty
    /// string.
    /// </summary>
    public void playerLost(string dataKey, int timeBonus, int livesBonus, int roundNumber, string otherPlayerId, Action<ExecuteCloudScriptResult> resultCallback, Action<PlayFabError> errorCallback)
    {
        Debug.Log("Player Lost Event");
        if (otherPlayerId == null)
        {
            otherPlayerId = String.Empty;
        }

        PlayFabClientAPI.ExecuteCloudScript(new ExecuteCloudScriptRequest()
        {
            FunctionName = "playerLostRound",
            FunctionParameter = new gk<string, int, int, int, string>(dataKey, timeBonus, livesBonus, roundNumber, otherPlayerId)
        },
            resultCallback,
            errorCallback);
    }
    
	/// <summary>
	/// Either key may be null and is sent as an empty string in that case.
	/// </summary>
	public void deleteGame(string DataKey1, string DataKey2, Action<ExecuteCloudScriptResult> resultCallback, Action<PlayFabError> errorCallback)
	{
		Debug.Log("Player Won Event");
		if (DataKey1 == null) 
		{
			DataKey1 = String.Empty;
		}
		if (DataKey2 == null) 
		{
			DataKey2 = String.Empty;
		}

		PlayFabClientAPI.ExecuteCloudScript(new ExecuteCloudScriptRequest()
			{
				FunctionName = "deleteGame",
				FunctionParameter = new gl<string, string>(DataKey1, DataKey2)
			},
			resultCallback,
			errorCallback);
	}

	/// <summary>
	/// Sends the room and opponent ids to the "forfeitGame" script unchanged, with no null
	/// substitution.
	/// </summary>
	public void forfeitGame(string roomId, string opponentPlayerId, Action<ExecuteCloudScriptResult> resultCallback, Action<PlayFabError> errorCallback)
	{
		Debug.Log("Player Won Event");
		

		PlayFabClientAPI.ExecuteCloudScript(new ExecuteCloudScriptRequest()
			{
				FunctionName = "forfeitGame",
				FunctionParameter = new gm<string, string>(roomId, opponentPlayerId)
			},
			resultCallback,
			errorCallback);
	}
	/// <summary>
	/// Same parameter shape as forfeitGame, sent to the "declineGame" script.
	/// </summary>
	public void declineGame(string roomId, string opponentPlayerId, Action<ExecuteCloudScriptResult> resultCallback, Action<PlayFabError> errorCallback)
	{
		Debug.Log("Player Won Event");


		PlayFabClientAPI.ExecuteCloudScript(new ExecuteCloudScriptRequest()
			{
				FunctionName = "declineGame",
				FunctionParameter = new gm<string, string>(roomId, opponentPlayerId)
			},
			resultCallback,
			errorCallback);
	}

    /// <summary>
    /// Called from GetGameDetails after m_GameDetailData is set. Calling it at any other time moves
    /// the base of the estimate.
    /// </summary>
    public void SetupTimestamps()
    {
        m_StartupTimestamp = helper.GetCurrentTimestamp();
    }

    /// <summary>
    /// Falls back to local time until game details have been loaded.
    /// </summary>
    public int GetEstimatedServerTimestamp()
    {
        if (m_GameDetailData == null)
        {
            return helper.GetCurrentTimestamp();
        }

        int currentTimestamp = helper.GetCurrentTimestamp();

        // Server time at fetch plus local time elapsed since then. Server 1000, local start 5000
        // and local now 5030 give 1030.
        int estimatedTimestamp = m_GameDetailData.timestamp + (currentTimestamp - m_StartupTimestamp);

        return estimatedTimestamp;
    }
        

    /// <summary>
    /// Checks whether the signed-in account's device id for this platform matches
    /// globals.m_UniqueDUID, reporting one of the DEVICE_ID_CHECK_RESULT codes.
    /// </summary>
    public void CheckDeviceID(System.Action<int> CheckDeviceIDCallback)
    {
        m_CheckDeviceIDCallback = CheckDeviceIDCallback;

        PlayFabClientAPI.GetAccountInfo(new GetAccountInfoRequest()
            {PlayFabId = PlayFabId},
            GetDeviceIDResult, OnGetDeviceIDError
        );
    }

    void GetDeviceIDResult(GetAccountInfoResult result)
    {
        // Android and iOS compare their own device-info records. Every other platform compares the
        // custom id.
        if (Application.platform == RuntimePlatform.Android)
        {
            // A missing device record counts as a clash, the same as a different id.
            if (result.AccountInfo.AndroidDeviceInfo == null || result.AccountInfo.AndroidDeviceInfo.AndroidDeviceId != globals.m_UniqueDUID)
            {
                m_CheckDeviceIDCallback(DEVICE_ID_CHECK_RESULT_CLASH);
                return;
            }
        }
        else if (Application.platform == RuntimePlatform.IPhonePlayer)
        {
            if (result.AccountInfo.IosDeviceInfo == null || result.AccountInfo.IosDeviceInfo.IosDeviceId != globals.m_UniqueDUID)
            {
                m_CheckDeviceIDCallback(DEVICE_ID_CHECK_RESULT_CLASH);
                return;
            }
        }
        else
        {
            if (result.AccountInfo.CustomIdInfo == null || result.AccountInfo.CustomIdInfo.CustomId != globals.m_UniqueDUID)
            {
                m_CheckDeviceIDCallback(DEVICE_ID_CHECK_RESULT_CLASH);
                return;
            }
        }

        // Reached only when the platform's id exists and matches.
        m_CheckDeviceIDCallback(DEVICE_ID_CHECK_RESULT_OK);
    }
        

    void OnGetDeviceIDError(PlayFabError error)
    {
        m_CheckDeviceIDCallback(DEVICE_ID_CHECK_RESULT_ERROR);
    }

    /// <summary>
    /// Re-links the account to this device: it reads account info, unlinks one existing device or
    /// custom id, force-links the current id, and logs in again. Only the final login or link
    /// failure reaches the callback.
    /// </summary>
    public void RelinkAccount(System.Action<bool> RelinkAccountCallback) {

        m_RelinkAccountCallback = RelinkAccountCallback;

        PlayFabClientAPI.GetAccountInfo(new GetAccountInfoRequest()
            {PlayFabId = PlayFabId},
            GetDeviceInfoResult, OnGetDeviceInfoError
        );
    }

    public void OnGetDeviceInfoError(PlayFabError error)
    {
        m_RelinkAccountCallback(false);
    }

    /// <summary>
    /// Only the first id found is unlinked, checking custom id, then Android, then iOS, even if the
    /// account has more than one.
    /// </summary>
    public void GetDeviceInfoResult(GetAccountInfoResult result)
    {
        if (result.AccountInfo.CustomIdInfo != null)
        {
            UnlinkCustomID(result.AccountInfo.CustomIdInfo.CustomId);
        }
        else if (result.AccountInfo.AndroidDeviceInfo != null)
        {
            UnlinkAndroidID(result.AccountInfo.AndroidDeviceInfo.AndroidDeviceId);
        }
        else if (result.AccountInfo.IosDeviceInfo != null)
        {
            UnlinkIosID(result.AccountInfo.IosDeviceInfo.IosDeviceId);
        }
        else
        {
            // With nothing to unlink, it goes straight to linking.
            LinkDeviceID();
        }
    }

    public void UnlinkAndroidID(string ID)
    {
        PlayFabClientAPI.UnlinkAndroidDeviceID(new UnlinkAndroidDeviceIDRequest
        {
            AndroidDeviceId = ID
        },
            UnlinkAndroidDeviceIDCallback, OnUnlinkDeviceIDError
        );
    }

    public void UnlinkCustomID(string ID)
    {
        PlayFabClientAPI.UnlinkCustomID(new UnlinkCustomIDRequest
        {
            CustomId = ID
        },
            UnlinkCustomIDCallback, OnUnlinkDeviceIDError
        );
    }

    public void UnlinkIosID(string ID)
    {
        PlayFabClientAPI.UnlinkIOSDeviceID(new UnlinkIOSDeviceIDRequest
        {
            DeviceId = ID
        },
            UnlinkIosDeviceIDCallback, OnUnlinkDeviceIDError
        );
    }

    /// <summary>
    /// Each unlink success handler just moves on to linking.
    /// </summary>
    public void UnlinkAndroidDeviceIDCallback(UnlinkAndroidDeviceIDResult result)
    {
        LinkDeviceID();
    }

    public void UnlinkCustomIDCallback(UnlinkCustomIDResult result)
    {
        LinkDeviceID();
    }

    public void UnlinkIosDeviceIDCallback(UnlinkIOSDeviceIDResult result)
    {
        LinkDeviceID();
    }

    /// <summary>
    /// A failed unlink does not stop the flow; linking is still attempted and its own result
    /// decides the callback.
    /// </summary>
    public void OnUnlinkDeviceIDError(PlayFabError error)
    {
        LinkDeviceID();
    }

    /// <summary>
    /// ForceLink takes the current device id from any other account it is linked to. The branch
    /// matches the platform checks in GetDeviceIDResult.
    /// </summary>
    public void LinkDeviceID()
    {
        if (Application.platform == RuntimePlatform.Android)
        {
            PlayFabClientAPI.LinkAndroidDeviceID(new LinkAndroidDeviceIDRequest
            { 
                AndroidDeviceId = globals.m_UniqueDUID,
                ForceLink = true
            },
                UpdateAndroidLinkResult, UpdateLinkFail
            );
        }
        else if (Application.platform == RuntimePlatform.IPhonePlayer)
        {
            PlayFabClientAPI.LinkIOSDeviceID(new LinkIOSDeviceIDRequest
            { 
                DeviceId = globals.m_UniqueDUID,
                ForceLink = true
            },
                UpdateIosLinkResult, UpdateLinkFail
            );
        }
        else
        {
            PlayFabClientAPI.LinkCustomID(new LinkCustomIDRequest()
            { 
                CustomId = globals.m_UniqueDUID,
                ForceLink = true
            },
                UpdateCustomLinkResult, UpdateLinkFail
            );
        }
    }

    /// <summary>
    /// After linking, the platform login sets the session to the linked account. CreateAccount is
    /// true, so the login call does not fail for lack of an account.
    /// </summary>
    public void UpdateAndroidLinkResult(LinkAndroidDeviceIDResult result)
    {
        PlayFabClientAPI.LoginWithAndroidDeviceID(new LoginWithAndroidDeviceIDRequest()
        {
            AndroidDeviceId = globals.m_UniqueDUID,
            TitleId = PlayFabSettings.TitleId,
            CreateAccount = true
        },
            RelinkOnLoginSuccess, UpdateLinkFail
        );
    }

    public void UpdateIosLinkResult(LinkIOSDeviceIDResult result)
    {
        PlayFabClientAPI.LoginWithIOSDeviceID(new LoginWithIOSDeviceIDRequest()
        {
            DeviceId = globals.m_UniqueDUID,
            TitleId = PlayFabSettings.TitleId,
            CreateAccount = true
        },
            RelinkOnLoginSuccess, UpdateLinkFail
        );
    }

    public void UpdateCustomLinkResult(LinkCustomIDResult result)
    {
        PlayFabClientAPI.LoginWithCustomID(new LoginWithCustomIDRequest()
        {
            CustomId = globals.m_UniqueDUID,
            TitleId = PlayFabSettings.TitleId,
            CreateAccount = true
        },
            RelinkOnLoginSuccess, UpdateLinkFail
        );
    }

    /// <summary>
    /// Success is reported only after the re-login. The LoginResult is not stored here.
    /// </summary>
    public void RelinkOnLoginSuccess(LoginResult result)
    {
        m_RelinkAccountCallback(true);
    }

    /// <summary>
    /// Shared by the three link calls and the three logins, so the callback cannot tell which step
    /// failed.
    /// </summary>
    public void UpdateLinkFail(PlayFabError error)
    {
        m_RelinkAccountCallback(false);
    }




    /// <summary>
    /// Validates an App Store receipt with the cached price of itemId. The callback gets 0 on
    /// success and 1 on any error.
    /// </summary>
    public void processIOSReceipt(string itemId, string receiptData, System.Action<int> ValidateIOSReceiptCallback )
    {
        ValidateIOSReceiptRequest request = new ValidateIOSReceiptRequest();
        request.CurrencyCode = "RM";
        request.ReceiptData = receiptData;
        // The whole list is scanned, so with duplicate ids the last match wins. With no match,
        // PurchasePrice keeps its default.
        for (int i = 0; i < storeItems.Count; i++)
        {
            if (storeItems[i].itemId == itemId)
            {
                request.PurchasePrice = (int)storeItems[i].cost;
            }
        }

        // No result data is read; only success or failure matters here.
        PlayFabClientAPI.ValidateIOSReceipt(request, (ValidateIOSReceiptResult res) =>
        {
            ValidateIOSReceiptCallback(0);
        }, (PlayFabError error) =>
        {
            ValidateIOSReceiptCallback(1);
        });
    }




    /// <summary>
    /// Like processIOSReceipt, but the callback gets 0 on success or the PlayFab error code as an
    /// int, so callers can tell errors apart.
    /// </summary>
    public void processGoogleReceipt(string itemId, string ReceiptJson, string signature, System.Action<int> ValidateAndroidReceiptCallback)
    {
        ValidateGooglePlayPurchaseRequest request = new ValidateGooglePlayPurchaseRequest();
        request.CurrencyCode = "RM";
        request.ReceiptJson = ReceiptJson;
        request.Signature = signature;

        for (int i = 0; i < storeItems.Count; i++)
        {
            if (storeItems[i].itemId == itemId)
            {
                // This request takes the uint price as it is, while the iOS and Amazon requests
                // cast it to int.
                request.PurchasePrice = storeItems[i].cost;
            }
        }

        PlayFabClientAPI.ValidateGooglePlayPurchase(request, (ValidateGooglePlayPurchaseResult res) =>
        {
            Debug.Log("ValidateGooglePlayPurchase Success");
            ValidateAndroidReceiptCallback(0);
        }, (PlayFabError error) =>
        {
            Debug.Log("ValidateGooglePlayPurchase Error - " + error.ToString());
            // The enum value of the error code is passed through, not a fixed 1.
            ValidateAndroidReceiptCallback((int)error.Error);
        });
    }

    /// <summary>
    /// Validates an Amazon receipt for the given receipt and user ids with the cached price. The
    /// callback gets 0 on success and 1 on error.
    /// </summary>
    public void processAmazonReceipt(string itemId, string ReceiptId, string UserId, System.Action<int> ValidateAmazonReceiptCallback)
    {
        ValidateAmazonReceiptRequest request = new ValidateAmazonReceiptRequest();
        request.CurrencyCode = "RM";
        request.ReceiptId = ReceiptId;
        request.UserId = UserId;

        Debug.Log("Process Amazon Receipt - " + request.ReceiptId);

        for (int i = 0; i < storeItems.Count; i++)
        {
            if (storeItems[i].itemId == itemId)
            {
                request.PurchasePrice = (int)storeItems[i].cost;
            }
        }

        // The callback reports only the outcome; the returned result is not read.
        PlayFabClientAPI.ValidateAmazonIAPReceipt(request, (ValidateAmazonReceiptResult res) =>
        {
            Debug.Log("Process Amazon Receipt Success");
            ValidateAmazonReceiptCallback(0);
        }, (PlayFabError error) =>
        {
            Debug.Log("Process Amazon Receipt Error " + error.ErrorMessage);
            ValidateAmazonReceiptCallback(1);
        });
    }




    /// <summary>
    /// Runs the "convertVirtualCurrency" cloud script with no parameter and passes the currency
    /// field of its result to the caller. Errors go through untouched to errorCallback.
    /// </summary>
    public void convertVirtualCurrency(System.Action<int> resultCallback, System.Action<PlayFabError> errorCallback)
    {
        Debug.Log("convertVirtualCurrency");
        PlayFabClientAPI.ExecuteCloudScript(new ExecuteCloudScriptRequest()
        {
            FunctionName = "convertVirtualCurrency"
        },
        (ExecuteCloudScriptResult result) =>
        {
            // FunctionResult is a generic object, so it is serialized and then read as
            // CurrencyConvertResult to reach its fields.
            string scriptResultJSON = JsonWrapper.SerializeObject(result.FunctionResult);
            CurrencyConvertResult convertResult = JsonWrapper.DeserializeObject<CurrencyConvertResult>(scriptResultJSON);
            resultCallback(convertResult.currency);
        },
        (PlayFabError error) =>
        {
            Debug.Log("got game details: ");
            Debug.Log(error.ErrorDetails);
            errorCallback(error);
        });
    }
}
