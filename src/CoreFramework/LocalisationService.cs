/*
 * Loads one language's text tables from a bundled JSON resource and looks up strings by key.
 * LoadLanguage replaces both tables from the file's Framework and Games objects and then calls
 * back. Lookups before that use empty tables and so return their keys.
 */
using System;
using System.Collections.Generic;
using CoreFramework.Json;
using UnityEngine;

namespace CoreFramework
{
    /// <summary>
    /// The language and its texts: the framework table and the games table, read from the
    /// language's file in Resources/Localisation. A key a table lacks stands for itself.
    /// </summary>
    public sealed class LocalisationService : Service
    {
        public const SystemLanguage k_defaultLanguage = SystemLanguage.English;

        private const string k_tablePathFormat = "Localisation/{0}";
        private const string k_keyFramework = "Framework";
        private const string k_keyGames = "Games";

        public SystemLanguage m_language { get; private set; } = k_defaultLanguage;

        private Dictionary<string, object> m_frameworkTexts = new Dictionary<string, object>();
        private Dictionary<string, object> m_gamesTexts = new Dictionary<string, object>();

        public void LoadLanguage(Action callback)
        {
            // The enum name forms the path, so English reads Resources/Localisation/English. A
            // missing file or bad JSON leaves both tables empty.
            TextAsset file = Resources.Load<TextAsset>(string.Format(k_tablePathFormat, m_language));
            Dictionary<string, object> tables = JsonWrapper.AsDictionary(file != null ? JsonWrapper.Deserialize(file.text) : null);

            m_frameworkTexts = JsonWrapper.AsDictionary(JsonWrapper.GetValue(tables, k_keyFramework));
            m_gamesTexts = JsonWrapper.AsDictionary(JsonWrapper.GetValue(tables, k_keyGames));

            // The callback runs synchronously, before LoadLanguage returns.
            callback.SafeInvoke();
        }

        public string GetFrameworkText(string key)
        {
            return GetText(m_frameworkTexts, key);
        }

        public string GetGamesText(string key)
        {
            return GetText(m_gamesTexts, key);
        }

        private static string GetText(Dictionary<string, object> table, string key)
        {
            // Passing the key as the default makes a missing entry return the key itself. A number
            // stored in the table comes back as its invariant text.
            return JsonWrapper.AsString(JsonWrapper.GetValueOrDefault(table, key, key));
        }
    }
}
