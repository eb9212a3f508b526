using System;
using UnityEngine;

namespace CoreFramework
{
    public static class DeviceUtils
    {
        /// <summary>
        /// Store keys, as the HideFrom lists of the games data name them.
        /// </summary>
        public const string k_keyStoreAmazon = "Amazon";
        public const string k_keyStoreGoogle = "Google";

        public static bool IsKindle()
        {
            return SystemInfo.deviceModel.Contains("Amazon");
        }

        /// <summary>
        /// This build has no advertising ID provider, so it gives the device identifier.
        /// </summary>
        public static void RetrieveAdvertisingID(Action<string> callback)
        {
            callback.SafeInvoke(SystemInfo.deviceUniqueIdentifier);
        }
    }
}
