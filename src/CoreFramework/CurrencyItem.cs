/*
 * Holds an amount of one currency. It is built either directly or from a JSON object with the keys
 * CurrencyID and Value.
 */
using System.Collections.Generic;
using CoreFramework.Json;

namespace CoreFramework
{
    /// <summary>
    /// An amount of one currency, such as a reward.
    /// </summary>
    public sealed class CurrencyItem
    {
        private const string k_keyCurrencyID = "CurrencyID";
        private const string k_keyValue = "Value";

        public string m_currencyID;
        public int m_value;

        public CurrencyItem()
        {
        }

        public CurrencyItem(string currencyID, int value)
        {
            m_currencyID = currencyID;
            m_value = value;
        }

        public void Deserialize(object data)
        {
            // Data that is not a dictionary becomes an empty one, so a missing key leaves a null
            // ID and a zero value instead of failing.
            Dictionary<string, object> jsonData = JsonWrapper.AsDictionary(data);

            m_currencyID = JsonWrapper.AsString(JsonWrapper.GetValue(jsonData, k_keyCurrencyID));
            m_value = JsonWrapper.AsInt(JsonWrapper.GetValue(jsonData, k_keyValue));
        }
    }
}
