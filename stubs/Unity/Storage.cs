// Stands in for the Unity engine: PlayerPrefs (a JSON file in the data folder), JsonUtility (on Newtonsoft.Json) and Resources.Load (files beside the program).
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Newtonsoft.Json.Serialization;

namespace UnityEngine
{
    // Kept in <data>/prefs_<deviceUniqueIdentifier>.json: read at first use (again after the player's Reset),
    // written on each change.
    public static class PlayerPrefs
    {
        static JObject s_data;
        static string s_file;

        static JObject Data
        {
            get
            {
                if (s_file == null)
                {
                    s_file = Path.Combine(Application.persistentDataPath, "prefs_" + SystemInfo.deviceUniqueIdentifier + ".json");
                    s_data = File.Exists(s_file) ? JObject.Parse(File.ReadAllText(s_file)) : new JObject();
                }
                return s_data;
            }
        }

        internal static void Reload() { s_file = null; }

        /// <summary>
        /// Writes the file on every change, where Unity keeps changes in memory until Save or quit.
        /// </summary>
        static void Set(string key, JToken value)
        {
            Data[key] = value;
            Save();
        }

        static JValue Get(string key, JTokenType type)
        {
            return Data[key] is JValue v && v.Type == type ? v : null;
        }

        public static int GetInt(string key) { return GetInt(key, 0); }
        public static int GetInt(string key, int defaultValue) { JValue v = Get(key, JTokenType.Integer); return v != null ? (int)v : defaultValue; }
        public static float GetFloat(string key) { return GetFloat(key, 0f); }
        public static float GetFloat(string key, float defaultValue) { JValue v = Get(key, JTokenType.Float); return v != null ? (float)v : defaultValue; }
        public static string GetString(string key) { return GetString(key, ""); }
        public static string GetString(string key, string defaultValue) { JValue v = Get(key, JTokenType.String); return v != null ? (string)v : defaultValue; }
        public static void SetInt(string key, int value) { Set(key, new JValue(value)); }
        public static void SetFloat(string key, float value) { Set(key, new JValue((double)value)); }
        public static void SetString(string key, string value) { Set(key, new JValue(value ?? "")); }
        public static bool HasKey(string key) { return Data.ContainsKey(key); }
        public static void DeleteKey(string key) { if (Data.Remove(key)) Save(); }
        public static void DeleteAll() { Data.RemoveAll(); Save(); }
        public static void Save()
        {
            JObject data = Data;
            File.WriteAllText(s_file, data.ToString(Formatting.Indented));
        }
    }

    // Public and [SerializeField] fields, never properties, as Unity's serializer.
    public static class JsonUtility
    {
        sealed class FieldsOnly : DefaultContractResolver
        {
            protected override List<MemberInfo> GetSerializableMembers(Type objectType)
            {
                return Serialized.Fields(objectType).ConvertAll(f => (MemberInfo)f);
            }

            protected override JsonProperty CreateProperty(MemberInfo member, MemberSerialization memberSerialization)
            {
                JsonProperty p = base.CreateProperty(member, memberSerialization);
                p.Readable = p.Writable = true;
                return p;
            }
        }

        static readonly JsonSerializerSettings s_settings = new JsonSerializerSettings
        {
            ContractResolver = new FieldsOnly(),
            ObjectCreationHandling = ObjectCreationHandling.Replace,
            ConstructorHandling = ConstructorHandling.AllowNonPublicDefaultConstructor,
            ReferenceLoopHandling = ReferenceLoopHandling.Ignore,
        };

        public static string ToJson(object obj) { return ToJson(obj, false); }
        public static string ToJson(object obj, bool prettyPrint)
        {
            return obj == null ? "" : JsonConvert.SerializeObject(obj, prettyPrint ? Formatting.Indented : Formatting.None, s_settings);
        }

        public static T FromJson<T>(string json) { return (T)FromJson(json, typeof(T)); }
        /// <summary>
        /// Unity's FromJson refuses MonoBehaviour and ScriptableObject types and asks for
        /// FromJsonOverwrite; this stub makes no such check.
        /// </summary>
        public static object FromJson(string json, Type type)
        {
            if (string.IsNullOrEmpty(json)) return null;
            return JsonConvert.DeserializeObject(json, type, s_settings);
        }

        public static void FromJsonOverwrite(string json, object objectToOverwrite)
        {
            JsonConvert.PopulateObject(json, objectToOverwrite, s_settings);
        }
    }

    // Reads <program folder>/Resources/<path>.*: text as a TextAsset (or, naming its class in
    // "m_Script", a settings asset), a .png as a blank Texture2D; missing is null.
    public static class Resources
    {
        public static T Load<T>(string path) where T : Object { return Load(path) as T; }

        public static Object Load(string path)
        {
            string file = Path.Combine(AppContext.BaseDirectory, "Resources", path);
            string dir = Path.GetDirectoryName(file), stem = Path.GetFileName(file);
            if (!Directory.Exists(dir)) return null;
            foreach (string found in Directory.GetFiles(dir))
            {
                if (!string.Equals(Path.GetFileNameWithoutExtension(found), stem, StringComparison.OrdinalIgnoreCase)) continue;
                string ext = Path.GetExtension(found).ToLowerInvariant();
                Object asset = ext == ".json" || ext == ".txt" ? Text(File.ReadAllText(found)) : ext == ".png" ? new Texture2D() : null;
                if (asset == null) continue;
                asset.name = stem;
                return asset;
            }
            return null;
        }

        static Object Text(string text)
        {
            Type type = null;
            try
            {
                if (text.TrimStart().StartsWith("{") && JObject.Parse(text)["m_Script"] is JValue v && v.Type == JTokenType.String)
                    type = FindType((string)v);
            }
            catch (JsonException) { }
            if (type == null) return new TextAsset(text);
            ScriptableObject asset = ScriptableObject.CreateInstance(type);
            JsonUtility.FromJsonOverwrite(text, asset);
            return asset;
        }

        static Type FindType(string fullName)
        {
            foreach (Assembly a in AppDomain.CurrentDomain.GetAssemblies())
            {
                Type t = a.GetType(fullName);
                if (t != null && typeof(ScriptableObject).IsAssignableFrom(t)) return t;
            }
            return null;
        }
    }
}
