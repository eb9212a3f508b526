// Stands in for the PlayFab SDK's request and result models (PlayFab.ClientModels,
// PlayFab.EntityModels): the fields the game sets and reads.
using System.Collections.Generic;

namespace PlayFab.ClientModels
{
    public class LoginWithCustomIDRequest { public string CustomId, TitleId; public bool? CreateAccount; }
    public class LoginWithAndroidDeviceIDRequest { public string AndroidDeviceId, TitleId; public bool? CreateAccount; }
    public class LoginWithIOSDeviceIDRequest { public string DeviceId, TitleId; public bool? CreateAccount; }
    /// <summary>
    /// Carries only PlayFabId; the SDK's LoginResult also carries fields such as SessionTicket and
    /// NewlyCreated, and derives from PlayFabResultCommon.
    /// </summary>
    public class LoginResult { public string PlayFabId; }

    public class LinkCustomIDRequest { public string CustomId; public bool? ForceLink; }
    public class LinkAndroidDeviceIDRequest { public string AndroidDeviceId; public bool? ForceLink; }
    public class LinkIOSDeviceIDRequest { public string DeviceId; public bool? ForceLink; }
    public class LinkFacebookAccountRequest { public string AccessToken; public bool? ForceLink; }
    public class LinkCustomIDResult { }
    public class LinkAndroidDeviceIDResult { }
    public class LinkIOSDeviceIDResult { }
    public class LinkFacebookAccountResult { }

    public class UnlinkCustomIDRequest { public string CustomId; }
    public class UnlinkAndroidDeviceIDRequest { public string AndroidDeviceId; }
    public class UnlinkIOSDeviceIDRequest { public string DeviceId; }
    public class UnlinkFacebookAccountRequest { }
    public class UnlinkCustomIDResult { }
    public class UnlinkAndroidDeviceIDResult { }
    public class UnlinkIOSDeviceIDResult { }
    public class UnlinkFacebookAccountResult { }

    public class AddUsernamePasswordRequest { public string Email, Password, Username; }
    public class AddUsernamePasswordResult { }

    public class GetAccountInfoRequest { public string PlayFabId; }
    public class GetAccountInfoResult { public UserAccountInfo AccountInfo; }
    /// <summary>
    /// Holds only these four parts; the SDK's UserAccountInfo also has PlayFabId, Username, Created
    /// and FacebookInfo, among others.
    /// </summary>
    public class UserAccountInfo
    {
        public UserTitleInfo TitleInfo;
        public UserCustomIdInfo CustomIdInfo;
        public UserAndroidDeviceInfo AndroidDeviceInfo;
        public UserIosDeviceInfo IosDeviceInfo;
    }
    public class UserTitleInfo { public string DisplayName; }
    public class UserCustomIdInfo { public string CustomId; }
    public class UserAndroidDeviceInfo { public string AndroidDeviceId; }
    public class UserIosDeviceInfo { public string IosDeviceId; }

    public class UpdateUserTitleDisplayNameRequest { public string DisplayName; }
    public class UpdateUserTitleDisplayNameResult { }

    public enum UserDataPermission { Private, Public }
    public class UserDataRecord { public string Value; public UserDataPermission? Permission; }
    public class GetUserDataRequest { public string PlayFabId; public List<string> Keys; }
    public class GetUserDataResult { public Dictionary<string, UserDataRecord> Data; }
    public class UpdateUserDataRequest { public Dictionary<string, string> Data; public UserDataPermission? Permission; }
    public class UpdateUserDataResult { }

    public class GetFriendsListRequest { public bool? IncludeFacebookFriends; }
    public class GetFriendsListResult { public List<FriendInfo> Friends; }
    public class FriendInfo { public string FriendPlayFabId; public UserFacebookInfo FacebookInfo; }
    public class UserFacebookInfo { public string FacebookId, FullName; }

    public class GetSharedGroupDataRequest { public string SharedGroupId; }
    public class GetSharedGroupDataResult { public Dictionary<string, SharedGroupDataRecord> Data; }
    public class SharedGroupDataRecord { public string Value; }

    public class GetStoreItemsRequest { public string CatalogVersion, StoreId; }
    public class GetStoreItemsResult { public List<StoreItem> Store; }
    public class StoreItem { public string ItemId; public Dictionary<string, uint> VirtualCurrencyPrices; }

    public class ValidateIOSReceiptRequest { public string CurrencyCode, ReceiptData; public int PurchasePrice; }
    public class ValidateGooglePlayPurchaseRequest { public string CurrencyCode, ReceiptJson, Signature; public uint? PurchasePrice; }
    public class ValidateAmazonReceiptRequest { public string CurrencyCode, ReceiptId, UserId; public int PurchasePrice; }
    public class ValidateIOSReceiptResult { }
    public class ValidateGooglePlayPurchaseResult { }
    public class ValidateAmazonReceiptResult { }

    public class ExecuteCloudScriptRequest { public string FunctionName; public object FunctionParameter; }
    public class ExecuteCloudScriptResult
    {
        public object FunctionResult;
        public List<LogStatement> Logs;
        public ScriptExecutionError Error;
    }
    public class LogStatement { public string Message; }
    public class ScriptExecutionError { public string Error, Message; }

    public class GetPhotonAuthenticationTokenRequest { public string PhotonApplicationId; }
    public class GetPhotonAuthenticationTokenResult { public string PhotonCustomAuthenticationToken; }
}

namespace PlayFab.EntityModels
{
    /// <summary>
    /// Declares no members, so a value here can only come from a cast number; the SDK's enum names
    /// entity kinds such as title and title_player_account.
    /// </summary>
    public enum EntityTypes { }
    public class EntityKey { public string Id; public EntityTypes? Type; }
    public class GetFilesRequest { public EntityKey Entity; }
    public class GetFilesResponse { public Dictionary<string, GetFileMetadata> Metadata; }
    public class GetFileMetadata { public string DownloadUrl, Checksum; }
}
