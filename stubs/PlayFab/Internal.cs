// Stands in for the PlayFab SDK's internal plumbing (namespace PlayFab.Internal): the one back end
// behind the PlayFab and Photon stand-ins, kept in <Application.persistentDataPath>/backend.json and
// read and written on each call (so two processes with two device ids are two players of one
// server), and the hidden runner that hands the service stand-ins' results to the game on a later
// frame.
using System;
using System.Collections.Generic;
using System.IO;
using System.Threading;
using Newtonsoft.Json;
using PlayFab.ClientModels;
using UnityEngine;

namespace PlayFab.Internal
{
    /// <summary>The whole server state.</summary>
    internal sealed class Backend
    {
        // "custom:<id>", "android:<id>", "ios:<id>", "facebook:<id>" -> PlayFabId
        public Dictionary<string, string> Logins = new Dictionary<string, string>();
        public Dictionary<string, Account> Accounts = new Dictionary<string, Account>();
        // shared group id -> key -> value
        public Dictionary<string, Dictionary<string, string>> Groups = new Dictionary<string, Dictionary<string, string>>();
        // Photon room name -> room
        public Dictionary<string, ExitGames.Client.Photon.LoadBalancing.RoomRecord> Rooms = new Dictionary<string, ExitGames.Client.Photon.LoadBalancing.RoomRecord>();

        /// <summary>
        /// Loads the back end from its file (locked against other processes), runs the work and
        /// saves it again, even when the work throws.
        /// </summary>
        internal static T Use<T>(Func<Backend, T> work)
        {
            string path = Path.Combine(Application.persistentDataPath, "backend.json");
            for (int attempt = 0; ; attempt++)
            {
                FileStream file;
                try
                {
                    file = new FileStream(path, FileMode.OpenOrCreate, FileAccess.ReadWrite, FileShare.None);
                }
                catch (IOException) when (attempt < 200)
                {
                    Thread.Sleep(10);
                    continue;
                }
                using (file)
                {
                    string text = new StreamReader(file).ReadToEnd();
                    Backend backend = JsonConvert.DeserializeObject<Backend>(text) ?? new Backend();
                    try
                    {
                        return work(backend);
                    }
                    finally
                    {
                        file.SetLength(0);
                        using (StreamWriter writer = new StreamWriter(file))
                        {
                            writer.Write(JsonConvert.SerializeObject(backend, Formatting.Indented));
                        }
                    }
                }
            }
        }

        internal Dictionary<string, string> Group(string id)
        {
            if (!Groups.TryGetValue(id, out Dictionary<string, string> group))
            {
                Groups[id] = group = new Dictionary<string, string>();
            }
            return group;
        }
    }

    /// <summary>A player (its statistics are declared beside the calls that use them).</summary>
    internal sealed partial class Account
    {
        public string DisplayName;
        public Dictionary<string, UserDataRecord> Data = new Dictionary<string, UserDataRecord>();
        public Dictionary<string, UserDataRecord> PublisherData = new Dictionary<string, UserDataRecord>();
        // PlayFab ids of the player's friends, as the server keeps them
        public List<string> Friends = new List<string>();
    }

    /// <summary>
    /// Hidden object kept across scenes that runs queued work on a later frame (re-created if
    /// destroyed; work queued before its destruction is dropped with it).
    /// </summary>
    internal sealed class Later : MonoBehaviour
    {
        static Later s_runner;
        static readonly Queue<(float time, Action action)> s_queue = new Queue<(float, Action)>();
        static readonly List<Func<bool>> s_ticks = new List<Func<bool>>();

        /// <summary>Runs the action on a frame after this one.</summary>
        internal static void Run(Action action)
        {
            Ensure();
            s_queue.Enqueue((Time.time, action));
        }

        /// <summary>Calls tick once a frame from the next frame on, until it answers false.</summary>
        internal static void Every(Func<bool> tick)
        {
            Run(() => s_ticks.Add(tick));
        }

        /// <summary>Runs, in order, the queued actions whose frame has passed.</summary>
        internal static void Drain(Queue<(float time, Action action)> queue)
        {
            while (queue.Count > 0 && queue.Peek().time < Time.time)
            {
                queue.Dequeue().action();
            }
        }

        static void Ensure()
        {
            if (s_runner == null)
            {
                GameObject go = new GameObject("StandInServices");
                DontDestroyOnLoad(go);
                s_runner = go.AddComponent<Later>();
            }
        }

        void Update()
        {
            Drain(s_queue);
            s_ticks.RemoveAll(tick => !tick());
        }

        void OnDestroy()
        {
            s_queue.Clear();
            s_ticks.Clear();
        }
    }
}
