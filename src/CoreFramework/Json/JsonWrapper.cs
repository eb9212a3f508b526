/*
 * Converts JSON text with Newtonsoft.Json to trees of plain dictionaries, lists and values, and
 * back, and gives lenient readers for those trees. Deserialize parses the text to a JToken and
 * ToPlain walks it recursively. The As* and GetValue helpers then read fields without throwing on
 * a missing key or a wrong shape, and fall back to null, empty collections or defaults.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace CoreFramework.Json
{
    /// <summary>
    /// JSON text to and from plain trees: JsonDictionary for objects, List&lt;object&gt; for
    /// arrays, and long, double, bool, string or null for values.
    /// </summary>
    public static class JsonWrapper
    {
        /// <summary>
        /// Without DateParseHandling.None, strings that look like dates would come back as DateTime
        /// values instead of their text.
        /// </summary>
        private static readonly JsonSerializerSettings k_settings = new JsonSerializerSettings { DateParseHandling = DateParseHandling.None };

        /// <summary>
        /// Null when the text is not JSON.
        /// </summary>
        public static object Deserialize(string json)
        {
            try
            {
                // Null or empty text gives null without parsing. Integers come back from JValue as
                // long and decimals as double.
                return string.IsNullOrEmpty(json) ? null : ToPlain(JsonConvert.DeserializeObject<JToken>(json, k_settings));
            }
            catch (JsonException)
            {
                return null;
            }
        }

        public static string Serialize(object value)
        {
            return JsonConvert.SerializeObject(value);
        }

        /// <summary>
        /// Data that is not a dictionary gives null when allowNull is set, otherwise an empty
        /// dictionary.
        /// </summary>
        public static Dictionary<string, object> AsDictionary(object data, bool allowNull = false)
        {
            Dictionary<string, object> dictionary = data as Dictionary<string, object>;
            if (dictionary == null && !allowNull)
            {
                dictionary = new JsonDictionary();
            }

            return dictionary;
        }

        public static string AsString(object data)
        {
            if (data == null || data is string)
            {
                return data as string;
            }

            // Numbers and bools are converted with the invariant culture, so 1.5 gives "1.5" and
            // true gives "True". Dictionaries and lists are not IConvertible, so they come back as
            // their JSON text.
            return data is IConvertible ? Convert.ToString(data, CultureInfo.InvariantCulture) : Serialize(data);
        }

        public static bool AsBool(object data)
        {
            return Convert.ToBoolean(data, CultureInfo.InvariantCulture);
        }

        public static int AsInt(object data)
        {
            // Null gives 0; a long outside the int range throws OverflowException.
            return Convert.ToInt32(data, CultureInfo.InvariantCulture);
        }

        public static List<T> AsList<T>(object data)
        {
            IEnumerable items = data as IEnumerable;
            // A string is enumerable as characters, so it is excluded here and gives an empty
            // list, as any value that is not a collection does.
            if (items == null || data is string)
            {
                return new List<T>();
            }

            // Each element is converted, so a parsed array [1, 2] of longs read as List<int> gives
            // 1 and 2.
            return items.Cast<object>().Select(item => (T)Convert.ChangeType(item, typeof(T), CultureInfo.InvariantCulture)).ToList();
        }

        /// <summary>
        /// Enum values by name; names the enum lacks are left out.
        /// </summary>
        public static List<T> AsEnumList<T>(object data) where T : struct, Enum
        {
            List<T> values = new List<T>();
            foreach (string name in AsList<string>(data))
            {
                T value;
                if (Enum.TryParse(name, out value))
                {
                    values.Add(value);
                }
            }

            return values;
        }

        public static object GetValue(Dictionary<string, object> data, string key)
        {
            return GetValueOrDefault(data, key, null);
        }

        public static object GetValueOrDefault(Dictionary<string, object> data, string key, object defaultValue)
        {
            object value;
            // Null data gives the default, so chained lookups on missing objects need no checks.
            return data != null && data.TryGetValue(key, out value) ? value : defaultValue;
        }

        public static List<object> SerializeListOfTypes<T>(List<T> list)
        {
            // Boxes each element so the list serializes as a plain JSON array.
            return list.Cast<object>().ToList();
        }

        private static object ToPlain(JToken token)
        {
            switch (token)
            {
                case JObject jsonObject:
                    JsonDictionary dictionary = new JsonDictionary();
                    foreach (JProperty property in jsonObject.Properties())
                    {
                        dictionary[property.Name] = ToPlain(property.Value);
                    }
                    return dictionary;

                case JArray jsonArray:
                    return jsonArray.Select(ToPlain).ToList();

                case JValue jsonValue:
                    // JSON null gives a JValue whose Value is null.
                    return jsonValue.Value;
            }

            return null;
        }
    }
}
