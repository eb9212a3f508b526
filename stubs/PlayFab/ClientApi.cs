// Stands in for the PlayFab SDK's client API (PlayFabClientAPI): sign-in and the game's server,
// answered by the one back end kept in <data>/backend.json (PlayFab.Internal.Backend). Results and
// errors reach the game on a later frame.
//
// Call(resultCallback, errorCallback, work) runs work at once on the back end (read from its file,
// saved after) and hands its result to resultCallback on a later frame. Inside work, Me(backend) is
// the logged-in player's Account (or the NotAuthenticated error), and a thrown PlayFabException
// answers errorCallback instead.
using System;
using System.Collections.Generic;
using System.Linq;
using PlayFab.ClientModels;
using PlayFab.Internal;
using UnityEngine.Purchasing;

namespace PlayFab
{
    public static partial class PlayFabClientAPI
    {
        const string k_storeId = "credits_store_android";
        const string k_catalogVersion = "1";

        static string s_playFabId;

        /// <summary>
        /// Unlike the SDK, which sends an HTTP request and answers when the reply arrives, work
        /// runs at once against the local back end, and customData is not handed back on the
        /// result.
        /// </summary>
        internal static void Call<TResult>(Action<TResult> resultCallback, Action<PlayFabError> errorCallback, Func<Backend, TResult> work)
        {
            TResult result = default(TResult);
            PlayFabError error = null;
            try
            {
                result = Backend.Use(work);
            }
            catch (PlayFabException e)
            {
                error = new PlayFabError { Error = e.Code, ErrorMessage = e.Message };
            }
            Later.Run(() =>
            {
                if (error == null)
                {
                    resultCallback?.Invoke(result);
                }
                else
                {
                    errorCallback?.Invoke(error);
                }
            });
        }

        /// <summary>
        /// Calling before login gives NotAuthenticated through errorCallback on a later frame in
        /// this stub, whereas the SDK throws a PlayFabException at once from the calling method.
        /// </summary>
        internal static Account Me(Backend backend)
        {
            if (s_playFabId == null || !backend.Accounts.TryGetValue(s_playFabId, out Account account))
            {
                throw new PlayFabException(PlayFabErrorCode.NotAuthenticated, "Must be logged in to call this method");
            }
            return account;
        }

        public static void LoginWithCustomID(LoginWithCustomIDRequest request, Action<LoginResult> resultCallback, Action<PlayFabError> errorCallback, object customData = null, Dictionary<string, string> extraHeaders = null)
            => Call(resultCallback, errorCallback, b => Login(b, "custom", request.CustomId, request.CreateAccount));

        public static void LoginWithAndroidDeviceID(LoginWithAndroidDeviceIDRequest request, Action<LoginResult> resultCallback, Action<PlayFabError> errorCallback, object customData = null, Dictionary<string, string> extraHeaders = null)
            => Call(resultCallback, errorCallback, b => Login(b, "android", request.AndroidDeviceId, request.CreateAccount));

        public static void LoginWithIOSDeviceID(LoginWithIOSDeviceIDRequest request, Action<LoginResult> resultCallback, Action<PlayFabError> errorCallback, object customData = null, Dictionary<string, string> extraHeaders = null)
            => Call(resultCallback, errorCallback, b => Login(b, "ios", request.DeviceId, request.CreateAccount));

        public static void LinkCustomID(LinkCustomIDRequest request, Action<LinkCustomIDResult> resultCallback, Action<PlayFabError> errorCallback, object customData = null, Dictionary<string, string> extraHeaders = null)
            => Call(resultCallback, errorCallback, b => Link<LinkCustomIDResult>(b, "custom", request.CustomId, request.ForceLink));

        public static void LinkAndroidDeviceID(LinkAndroidDeviceIDRequest request, Action<LinkAndroidDeviceIDResult> resultCallback, Action<PlayFabError> errorCallback, object customData = null, Dictionary<string, string> extraHeaders = null)
            => Call(resultCallback, errorCallback, b => Link<LinkAndroidDeviceIDResult>(b, "android", request.AndroidDeviceId, request.ForceLink));

        public static void LinkIOSDeviceID(LinkIOSDeviceIDRequest request, Action<LinkIOSDeviceIDResult> resultCallback, Action<PlayFabError> errorCallback, object customData = null, Dictionary<string, string> extraHeaders = null)
            => Call(resultCallback, errorCallback, b => Link<LinkIOSDeviceIDResult>(b, "ios", request.DeviceId, request.ForceLink));

        /// <summary>
        /// The access token itself is stored as the Facebook id, whereas the SDK has PlayFab check
        /// the token with Facebook.
        /// </summary>
        public static void LinkFacebookAccount(LinkFacebookAccountRequest request, Action<LinkFacebookAccountResult> resultCallback, Action<PlayFabError> errorCallback, object customData = null, Dictionary<string, string> extraHeaders = null)
            => Call(resultCallback, errorCallback, b => Link<LinkFacebookAccountResult>(b, "facebook", request.AccessToken, request.ForceLink));

        /// <summary>
        /// Only the username is linked here. The password and email that the SDK sends are ignored,
        /// and no length rules are checked.
        /// </summary>
        public static void AddUsernamePassword(AddUsernamePasswordRequest request, Action<AddUsernamePasswordResult> resultCallback, Action<PlayFabError> errorCallback, object customData = null, Dictionary<string, string> extraHeaders = null)
            => Call(resultCallback, errorCallback, b => Link<AddUsernamePasswordResult>(b, "username", request.Username, false));

        public static void UnlinkCustomID(UnlinkCustomIDRequest request, Action<UnlinkCustomIDResult> resultCallback, Action<PlayFabError> errorCallback, object customData = null, Dictionary<string, string> extraHeaders = null)
            => Call(resultCallback, errorCallback, b => Unlink<UnlinkCustomIDResult>(b, "custom", request.CustomId));

        public static void UnlinkAndroidDeviceID(UnlinkAndroidDeviceIDRequest request, Action<UnlinkAndroidDeviceIDResult> resultCallback, Action<PlayFabError> errorCallback, object customData = null, Dictionary<string, string> extraHeaders = null)
            => Call(resultCallback, errorCallback, b => Unlink<UnlinkAndroidDeviceIDResult>(b, "android", request.AndroidDeviceId));

        public static void UnlinkIOSDeviceID(UnlinkIOSDeviceIDRequest request, Action<UnlinkIOSDeviceIDResult> resultCallback, Action<PlayFabError> errorCallback, object customData = null, Dictionary<string, string> extraHeaders = null)
            => Call(resultCallback, errorCallback, b => Unlink<UnlinkIOSDeviceIDResult>(b, "ios", request.DeviceId));

        public static void UnlinkFacebookAccount(UnlinkFacebookAccountRequest request, Action<UnlinkFacebookAccountResult> resultCallback, Action<PlayFabError> errorCallback, object customData = null, Dictionary<string, string> extraHeaders = null)
            => Call(resultCallback, errorCallback, b => Unlink<UnlinkFacebookAccountResult>(b, "facebook", Linked(b, s_playFabId, "facebook")));

        public static void GetAccountInfo(GetAccountInfoRequest request, Action<GetAccountInfoResult> resultCallback, Action<PlayFabError> errorCallback, object customData = null, Dictionary<string, string> extraHeaders = null)
        {
            Call(resultCallback, errorCallback, b =>
            {
                // The request's Username, Email and TitleDisplayName lookups, which the SDK
                // supports, are ignored here, so only PlayFabId (or the logged-in player) picks
                // the account.
                string id = request.PlayFabId ?? s_playFabId;
                Account account = Player(b, id);
                string custom = Linked(b, id, "custom"), android = Linked(b, id, "android"), ios = Linked(b, id, "ios");
                return new GetAccountInfoResult
                {
                    AccountInfo = new UserAccountInfo
                    {
                        TitleInfo = new UserTitleInfo { DisplayName = account.DisplayName },
                        CustomIdInfo = custom == null ? null : new UserCustomIdInfo { CustomId = custom },
                        AndroidDeviceInfo = android == null ? null : new UserAndroidDeviceInfo { AndroidDeviceId = android },
                        IosDeviceInfo = ios == null ? null : new UserIosDeviceInfo { IosDeviceId = ios },
                    }
                };
            });
        }

        /// <summary>
        /// Any display name, including an empty or null one, is stored here, while PlayFab rejects
        /// names outside 3 to 25 characters and names another player already holds.
        /// </summary>
        public static void UpdateUserTitleDisplayName(UpdateUserTitleDisplayNameRequest request, Action<UpdateUserTitleDisplayNameResult> resultCallback, Action<PlayFabError> errorCallback, object customData = null, Dictionary<string, string> extraHeaders = null)
        {
            Call(resultCallback, errorCallback, b =>
            {
                Me(b).DisplayName = request.DisplayName;
                return new UpdateUserTitleDisplayNameResult();
            });
        }

        /// <summary>Another player's data answers only its public records.</summary>
        public static void GetUserData(GetUserDataRequest request, Action<GetUserDataResult> resultCallback, Action<PlayFabError> errorCallback, object customData = null, Dictionary<string, string> extraHeaders = null)
            => Call(resultCallback, errorCallback, b => Read(b, request, account => account.Data));

        /// <summary>
        /// KeysToRemove is ignored in this stub, unlike the SDK, where those keys are deleted from
        /// the player's data.
        /// </summary>
        public static void UpdateUserData(UpdateUserDataRequest request, Action<UpdateUserDataResult> resultCallback, Action<PlayFabError> errorCallback, object customData = null, Dictionary<string, string> extraHeaders = null)
            => Call(resultCallback, errorCallback, b => Update(Me(b).Data, request));

        public static void UpdateUserPublisherData(UpdateUserDataRequest request, Action<UpdateUserDataResult> resultCallback, Action<PlayFabError> errorCallback, object customData = null, Dictionary<string, string> extraHeaders = null)
            => Call(resultCallback, errorCallback, b => Update(Me(b).PublisherData, request));

        /// <summary>The friends the server keeps for the player (none of them Facebook friends).</summary>
        public static void GetFriendsList(GetFriendsListRequest request, Action<GetFriendsListResult> resultCallback, Action<PlayFabError> errorCallback, object customData = null, Dictionary<string, string> extraHeaders = null)
        {
            Call(resultCallback, errorCallback, b => new GetFriendsListResult { Friends = Me(b).Friends.Select(id => new FriendInfo { FriendPlayFabId = id }).ToList() });
        }

        /// <summary>A group that does not exist reads as empty.</summary>
        public static void GetSharedGroupData(GetSharedGroupDataRequest request, Action<GetSharedGroupDataResult> resultCallback, Action<PlayFabError> errorCallback, object customData = null, Dictionary<string, string> extraHeaders = null)
        {
            Call(resultCallback, errorCallback, b =>
            {
                Me(b);
                b.Groups.TryGetValue(request.SharedGroupId ?? string.Empty, out Dictionary<string, string> group);
                return new GetSharedGroupDataResult
                {
                    Data = (group ?? new Dictionary<string, string>()).ToDictionary(p => p.Key, p => new SharedGroupDataRecord { Value = p.Value })
                };
            });
        }

        /// <summary>The title's one store: the products of the game's IAP catalog, priced in "RM" (cents).</summary>
        public static void GetStoreItems(GetStoreItemsRequest request, Action<GetStoreItemsResult> resultCallback, Action<PlayFabError> errorCallback, object customData = null, Dictionary<string, string> extraHeaders = null)
        {
            Call(resultCallback, errorCallback, b =>
            {
                Me(b);
                if (request.StoreId != k_storeId || request.CatalogVersion != k_catalogVersion)
                {
                    throw new PlayFabException(PlayFabErrorCode.InvalidParams, "No store " + request.StoreId + " in catalog " + request.CatalogVersion);
                }
                return new GetStoreItemsResult
                {
                    Store = IAPButton.IAPButtonStoreManager.Instance.GetProducts().Select(p => new StoreItem
                    {
                        ItemId = p.definition.id,
                        VirtualCurrencyPrices = new Dictionary<string, uint> { { "RM", (uint)(p.metadata.localizedPrice * 100) } }
                    }).ToList()
                };
            });
        }

        public static void ValidateIOSReceipt(ValidateIOSReceiptRequest request, Action<ValidateIOSReceiptResult> resultCallback, Action<PlayFabError> errorCallback, object customData = null, Dictionary<string, string> extraHeaders = null)
            => Call(resultCallback, errorCallback, Refuse<ValidateIOSReceiptResult>);

        public static void ValidateGooglePlayPurchase(ValidateGooglePlayPurchaseRequest request, Action<ValidateGooglePlayPurchaseResult> resultCallback, Action<PlayFabError> errorCallback, object customData = null, Dictionary<string, string> extraHeaders = null)
            => Call(resultCallback, errorCallback, Refuse<ValidateGooglePlayPurchaseResult>);

        public static void ValidateAmazonIAPReceipt(ValidateAmazonReceiptRequest request, Action<ValidateAmazonReceiptResult> resultCallback, Action<PlayFabError> errorCallback, object customData = null, Dictionary<string, string> extraHeaders = null)
            => Call(resultCallback, errorCallback, Refuse<ValidateAmazonReceiptResult>);

        /// <summary>
        /// The function runs as a local handler rather than as the title's CloudScript on the
        /// server, and Logs always comes back empty.
        /// </summary>
        public static void ExecuteCloudScript(ExecuteCloudScriptRequest request, Action<ExecuteCloudScriptResult> resultCallback, Action<PlayFabError> errorCallback, object customData = null, Dictionary<string, string> extraHeaders = null)
            => Call(resultCallback, errorCallback, b => RunCloudScript(b, request));

        public static void GetPhotonAuthenticationToken(GetPhotonAuthenticationTokenRequest request, Action<GetPhotonAuthenticationTokenResult> resultCallback, Action<PlayFabError> errorCallback, object customData = null, Dictionary<string, string> extraHeaders = null)
        {
            Call(resultCallback, errorCallback, b =>
            {
                Me(b);
                // The token is a random GUID string, not one issued by PlayFab that Photon could
                // verify.
                return new GetPhotonAuthenticationTokenResult { PhotonCustomAuthenticationToken = Guid.NewGuid().ToString("N") };
            });
        }

        /// <summary>
        /// Logs in as the player the id is linked to; an unknown id makes a new player (with a new
        /// PlayFabId of 16 hex digits) only when createAccount is true.
        /// </summary>
        static LoginResult Login(Backend backend, string kind, string id, bool? createAccount)
        {
            if (string.IsNullOrEmpty(id))
            {
                throw new PlayFabException(PlayFabErrorCode.InvalidParams, "No " + kind + " id given");
            }
            if (!backend.Logins.TryGetValue(kind + ":" + id, out string playFabId))
            {
                if (createAccount != true)
                {
                    throw new PlayFabException(PlayFabErrorCode.AccountNotFound, "User not found");
                }
                playFabId = Guid.NewGuid().ToString("N").Substring(0, 16).ToUpperInvariant();
                backend.Accounts[playFabId] = new Account();
                backend.Logins[kind + ":" + id] = playFabId;
            }
            s_playFabId = playFabId;
            // The SDK's LoginResult also carries a SessionTicket and other login details; only
            // PlayFabId is set here.
            return new LoginResult { PlayFabId = playFabId };
        }

        /// <summary>
        /// Links the id to the logged-in player. An id held by another player moves only with
        /// forceLink; a player already linked to another id of that kind must unlink it first.
        /// </summary>
        static T Link<T>(Backend backend, string kind, string id, bool? forceLink) where T : new()
        {
            Me(backend);
            if (string.IsNullOrEmpty(id))
            {
                throw new PlayFabException(PlayFabErrorCode.InvalidParams, "No " + kind + " id given");
            }
            if (backend.Logins.TryGetValue(kind + ":" + id, out string owner) && owner != s_playFabId && forceLink != true)
            {
                throw new PlayFabException(PlayFabErrorCode.LinkedAccountAlreadyClaimed, "Another player is linked to this " + kind + " id");
            }
            string linked = Linked(backend, s_playFabId, kind);
            if (linked != null && linked != id)
            {
                throw new PlayFabException(PlayFabErrorCode.AccountAlreadyLinked, "This player is already linked to a " + kind + " id");
            }
            backend.Logins[kind + ":" + id] = s_playFabId;
            return new T();
        }

        static T Unlink<T>(Backend backend, string kind, string id) where T : new()
        {
            Me(backend);
            if (id == null || !backend.Logins.TryGetValue(kind + ":" + id, out string owner) || owner != s_playFabId)
            {
                throw new PlayFabException(PlayFabErrorCode.AccountNotLinked, "No such " + kind + " id is linked to this player");
            }
            backend.Logins.Remove(kind + ":" + id);
            return new T();
        }

        static string Linked(Backend backend, string playFabId, string kind)
        {
            return backend.Logins.Where(p => p.Value == playFabId && p.Key.StartsWith(kind + ":", StringComparison.Ordinal))
                .Select(p => p.Key.Substring(kind.Length + 1)).FirstOrDefault();
        }

        static Account Player(Backend backend, string playFabId)
        {
            Me(backend);
            if (!backend.Accounts.TryGetValue(playFabId, out Account account))
            {
                throw new PlayFabException(PlayFabErrorCode.AccountNotFound, "User not found");
            }
            return account;
        }

        static GetUserDataResult Read(Backend backend, GetUserDataRequest request, Func<Account, Dictionary<string, UserDataRecord>> store)
        {
            string id = request.PlayFabId ?? s_playFabId;
            return new GetUserDataResult
            {
                Data = store(Player(backend, id))
                    .Where(p => (request.Keys == null || request.Keys.Contains(p.Key)) && (id == s_playFabId || p.Value.Permission == UserDataPermission.Public))
                    .ToDictionary(p => p.Key, p => p.Value)
            };
        }

        static UpdateUserDataResult Update(Dictionary<string, UserDataRecord> records, UpdateUserDataRequest request)
        {
            foreach (KeyValuePair<string, string> pair in request.Data ?? new Dictionary<string, string>())
            {
                records[pair.Key] = new UserDataRecord { Value = pair.Value, Permission = request.Permission ?? UserDataPermission.Private };
            }
            return new UpdateUserDataResult();
        }

        /// <summary>No receipt can be checked here: validation always refuses.</summary>
        static T Refuse<T>(Backend backend)
        {
            Me(backend);
            throw new PlayFabException(PlayFabErrorCode.FailedByPaymentProvider, "The receipt could not be validated");
        }
    }
}
