/*
 * Extension helpers used across the framework: delegate and Unity calls that tolerate null,
 * animation playback with a completion callback, dictionary and list helpers, and local saving of
 * ISavable objects. The completion wait runs as a coroutine on the global director. Save and
 * RegisterCaching pair up, because both build their PlayerPrefs key from the type name.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using CoreFramework.Json;
using TMPro;
using UnityEngine;

namespace CoreFramework
{
    public static class ActionExtensions
    {
        /// <summary>
        /// Each SafeInvoke overload calls the delegate only when it is not null, so an event with
        /// no subscribers can be raised without a check.
        /// </summary>
        public static void SafeInvoke(this Action action)
        {
            if (action != null)
            {
                action();
            }
        }

        public static void SafeInvoke<T>(this Action<T> action, T arg)
        {
            if (action != null)
            {
                action(arg);
            }
        }

        public static void SafeInvoke<T1, T2>(this Action<T1, T2> action, T1 arg1, T2 arg2)
        {
            if (action != null)
            {
                action(arg1, arg2);
            }
        }

        public static void SafeInvoke<T1, T2, T3>(this Action<T1, T2, T3> action, T1 arg1, T2 arg2, T3 arg3)
        {
            if (action != null)
            {
                action(arg1, arg2, arg3);
            }
        }
    }

    public static class UnityExtensions
    {
        public static void SafeSetActive(this GameObject gameObject, bool active)
        {
            if (gameObject != null)
            {
                gameObject.SetActive(active);
            }
        }

        public static void SafeText(this TextMeshProUGUI textField, string text)
        {
            if (textField != null)
            {
                textField.text = text;
            }
        }

        /// <summary>
        /// Plays the state from its start; onFinished runs once it has played through, unless the
        /// animator goes first.
        /// </summary>
        public static void PlayAnimation(this Animator animator, string stateName, Action onFinished = null)
        {
            if (animator == null)
            {
                return;
            }

            // Layer 0 at normalized time 0 restarts the state even if it is already playing.
            animator.Play(stateName, 0, 0.0f);
            if (onFinished != null)
            {
                // The wait runs on the global director; with no global director the coroutine
                // never starts and onFinished never runs.
                GlobalDirector.RunCoroutine(WaitForAnimation(animator, stateName, onFinished));
            }
        }

        private static IEnumerator WaitForAnimation(Animator animator, string stateName, Action onFinished)
        {
            // The loop waits while the animator exists, layer 0 is still in that state and one
            // full pass (normalized time 1) is not yet reached; leaving the state early also ends
            // the wait.
            while (animator != null
                && animator.GetCurrentAnimatorStateInfo(0).IsName(stateName)
                && animator.GetCurrentAnimatorStateInfo(0).normalizedTime < 1.0f)
            {
                yield return null;
            }

            // A destroyed animator skips the callback.
            if (animator != null)
            {
                onFinished();
            }
        }

        /// <summary>
        /// The text of the key in the games table; a key it lacks stands for itself.
        /// </summary>
        public static string LocaliseGames(this string key)
        {
            return GlobalDirector.Service<LocalisationService>().GetGamesText(key);
        }
    }

    public static class ContainerExtensions
    {
        public static void AddOrUpdate<TKey, TValue>(this Dictionary<TKey, TValue> dictionary, TKey key, TValue value)
        {
            dictionary[key] = value;
        }

        public static void AddOrUpdate(this Dictionary<string, object> dictionary, Dictionary<string, object> values)
        {
            foreach (KeyValuePair<string, object> pair in values)
            {
                dictionary[pair.Key] = pair.Value;
            }
        }

        /// <summary>
        /// Contains compares with default equality and scans the whole list on each call; an equal
        /// item already present returns false and leaves the list unchanged.
        /// </summary>
        public static bool AddUnique<T>(this List<T> list, T item)
        {
            if (list.Contains(item))
            {
                return false;
            }

            list.Add(item);
            return true;
        }

        public static bool GetBool(this Dictionary<string, object> data, string key)
        {
            return Convert.ToBoolean(GetValue(data, key, true), CultureInfo.InvariantCulture);
        }

        public static int GetInt(this Dictionary<string, object> data, string key, bool logIfMissing = true)
        {
            return Convert.ToInt32(GetValue(data, key, logIfMissing), CultureInfo.InvariantCulture);
        }

        public static float GetFloat(this Dictionary<string, object> data, string key)
        {
            return Convert.ToSingle(GetValue(data, key, true), CultureInfo.InvariantCulture);
        }

        private static object GetValue(Dictionary<string, object> data, string key, bool logIfMissing)
        {
            object value;
            if (!data.TryGetValue(key, out value) && logIfMissing)
            {
                Debug.LogWarning("Missing key " + key);
            }

            // On a missing key the value stays null, which the Convert calls above turn into
            // false, 0 or 0f. For example, GetInt on an empty dictionary with key "Count" logs
            // "Missing key Count" and returns 0.
            return value;
        }
    }

    public static class SavableExtensions
    {
        private const string k_keyFormat = "Cache_{0}";

        /// <summary>
        /// Restores the object from its local copy, when there is one.
        /// </summary>
        public static void RegisterCaching(this ISavable savable)
        {
            // The key comes from the type's short name, so a class named PlayerData is kept under
            // Cache_PlayerData.
            string key = string.Format(k_keyFormat, savable.GetType().Name);
            if (PlayerPrefs.HasKey(key))
            {
                // Stored text that is not JSON deserializes to null and is still passed to
                // Deserialize.
                savable.Deserialize(JsonWrapper.Deserialize(PlayerPrefs.GetString(key)));
            }
        }

        public static void Save(this ISavable savable)
        {
            PlayerPrefs.SetString(string.Format(k_keyFormat, savable.GetType().Name), JsonWrapper.Serialize(savable.Serialize()));
            // Writes the preferences to disk at once instead of when the application quits.
            PlayerPrefs.Save();
        }
    }
}
