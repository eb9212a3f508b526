/*
 * Parses a purchase payload string that holds a JSON object with json and signature fields.
 */
using System.Collections.Generic;
using CoreFramework;
using CoreFramework.Json;

namespace FrameworkOverlay
{
    public sealed class GooglePlayPayloadData
    {
        private const string k_keyJson          = "json";
        private const string k_keySignature     = "signature";

        public string m_json { get; private set; }
        public string m_signature { get; private set; }

        #region Public Methods

        public void Deserialize(string dataString)
        {
            // Both fields are reset first. Where IsKindle is true, parsing is skipped and they
            // stay empty instead of keeping a previous payload's values.
            m_json = string.Empty;
            m_signature = string.Empty;

            if( DeviceUtils.IsKindle() == false )
            {
                // Parse the data
                Dictionary<string, object>  jsonData = JsonWrapper.AsDictionary(JsonWrapper.Deserialize(dataString));

                m_json = JsonWrapper.AsString(JsonWrapper.GetValue(jsonData, k_keyJson));
                m_signature = JsonWrapper.AsString(JsonWrapper.GetValue(jsonData, k_keySignature));
            }
        }

        #endregion
    }
}
