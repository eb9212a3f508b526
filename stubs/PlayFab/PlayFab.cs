// Stands in for the PlayFab SDK's core types (PlayFabSettings, PlayFabError, PlayFabErrorCode,
// PlayFabEntityAPI) and its JSON wrapper (PlayFab.Json.JsonWrapper, handing on to Newtonsoft.Json).
using System;
using System.Collections.Generic;
using Newtonsoft.Json;
using PlayFab.EntityModels;
using PlayFab.Internal;

namespace PlayFab
{
    public static class PlayFabSettings
    {
        public static string TitleId;
    }

    public enum PlayFabErrorCode
    {
        InvalidParams = 1000,
        AccountNotFound = 1001,
        AccountAlreadyLinked = 1011,
        LinkedAccountAlreadyClaimed = 1012,
        AccountNotLinked = 1014,
        FailedByPaymentProvider = 1015,
        InsufficientFunds = 1059,
        NotAuthenticated = 1074,
    }

    public class PlayFabError
    {
        public PlayFabErrorCode Error;
        public string ErrorMessage;
        public Dictionary<string, List<string>> ErrorDetails;

        public override string ToString()
        {
            return Error + " (" + (int)Error + "): " + ErrorMessage;
        }
    }

    /// <summary>Thrown by a back-end call's work to answer the caller with an error.</summary>
    internal sealed class PlayFabException : Exception
    {
        internal readonly PlayFabErrorCode Code;

        internal PlayFabException(PlayFabErrorCode code, string message) : base(message) { Code = code; }
    }

    public static class PlayFabEntityAPI
    {
        /// <summary>No entity files are kept on this back end: the list is empty.</summary>
        public static void GetFiles(GetFilesRequest request, Action<GetFilesResponse> resultCallback, Action<PlayFabError> errorCallback, object customData = null, Dictionary<string, string> extraHeaders = null)
        {
            Later.Run(() => resultCallback(new GetFilesResponse { Metadata = new Dictionary<string, GetFileMetadata>() }));
        }
    }
}

namespace PlayFab.Json
{
    public static class JsonWrapper
    {
        public static string SerializeObject(object json) { return JsonConvert.SerializeObject(json); }
        public static T DeserializeObject<T>(string json) { return JsonConvert.DeserializeObject<T>(json); }
    }
}
