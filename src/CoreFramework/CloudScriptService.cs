using System;
using System.Collections.Generic;
using CoreFramework.Json;
using FrameworkOverlay;
using PlayFab;
using PlayFab.ClientModels;
using UnityEngine;

namespace CoreFramework
{
    /// <summary>
    /// Runs the back end's CloudScript functions.
    /// </summary>
    public sealed class CloudScriptService : Service
    {
        /// <summary>
        /// Runs the function now; its result reaches onSuccess as a dictionary (null when it is
        /// not an object).
        /// </summary>
        public void ImmediateCloudScript(string functionName, object args, Action<Dictionary<string, object>> onSuccess, Action onError)
        {
            PlayFabClientAPI.ExecuteCloudScript(new ExecuteCloudScriptRequest { FunctionName = functionName, FunctionParameter = args },
                (result) =>
                {
                    if (!result.IsSuccess())
                    {
                        Debug.LogError("CloudScript " + functionName + " failed");
                        onError.SafeInvoke();
                    }
                    else
                    {
                        onSuccess.SafeInvoke(JsonWrapper.AsDictionary(JsonWrapper.Deserialize(JsonWrapper.Serialize(result.FunctionResult)), true));
                    }
                },
                (error) =>
                {
                    Debug.LogError("CloudScript " + functionName + " failed: " + error.ErrorMessage);
                    onError.SafeInvoke();
                });
        }
    }
}
