// Stands in for the Facebook SDK (Facebook.Unity): it initialises, nobody is ever logged in, and
// login, Graph API and invite calls answer cancelled or failed on a later frame.
using System;
using System.Collections.Generic;
using PlayFab.Internal;
using UnityEngine;

namespace Facebook.Unity
{
    public delegate void InitDelegate();
    public delegate void FacebookDelegate<T>(T result) where T : IResult;

    public enum HttpMethod { GET }

    public interface IResult
    {
        string Error { get; }
        bool Cancelled { get; }
        IDictionary<string, object> ResultDictionary { get; }
    }

    public interface ILoginResult : IResult { }
    public interface IGraphResult : IResult { }
    public interface IAppInviteResult : IResult { }

    public class AccessToken
    {
        public static AccessToken CurrentAccessToken { get; private set; }
        public string UserId { get; private set; }
        public string TokenString { get; private set; }
    }

    public static class FB
    {
        /// <summary>
        /// Always false here; the real SDK reports whether a user is logged in.
        /// </summary>
        public static bool IsLoggedIn { get { return false; } }

        public static void Init(InitDelegate onInitComplete) { Later.Run(() => onInitComplete?.Invoke()); }

        /// <summary>
        /// No login dialog is shown and the result is always cancelled, so the game never gets an
        /// access token.
        /// </summary>
        public static void LogInWithReadPermissions(IEnumerable<string> permissions, FacebookDelegate<ILoginResult> callback)
        {
            Debug.Log("Facebook: login asked; cancelled");
            Later.Run(() => callback?.Invoke(new Result(null, true)));
        }

        public static void LogOut() { }

        public static void API(string query, HttpMethod method, FacebookDelegate<IGraphResult> callback)
        {
            Debug.Log("Facebook: " + method + " " + query + "; not logged in");
            Later.Run(() => callback?.Invoke(new Result("Not logged in", false)));
        }

        public static class Mobile
        {
            public static void AppInvite(Uri appLinkUrl, Uri previewImageUrl, FacebookDelegate<IAppInviteResult> callback)
            {
                Debug.Log("Facebook: invite " + appLinkUrl + "; cancelled");
                Later.Run(() => callback?.Invoke(new Result(null, true)));
            }
        }

        sealed class Result : ILoginResult, IGraphResult, IAppInviteResult
        {
            internal Result(string error, bool cancelled)
            {
                Error = error;
                Cancelled = cancelled;
            }

            public string Error { get; private set; }
            public bool Cancelled { get; private set; }
            public IDictionary<string, object> ResultDictionary { get; } = new Dictionary<string, object>();
        }
    }
}
