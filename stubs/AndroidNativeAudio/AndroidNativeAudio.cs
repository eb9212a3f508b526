// Stands in for the Android Native Audio plugin (global AndroidNativeAudio): nothing is played;
// loads and plays answer fresh ids.
using System;
using PlayFab.Internal;
using UnityEngine;

public static class AndroidNativeAudio
{
    static int s_lastId;

    public static void makePool(int maxStreams) { Debug.Log("AndroidNativeAudio: pool of " + maxStreams); }

    public static int load(string audioFile, bool usePersistentDataPath, Action<int> callback)
    {
        int fileId = ++s_lastId;
        if (callback != null)
        {
            Later.Run(() => callback(fileId));
        }
        return fileId;
    }

    public static int play(int fileID, float leftVolume, float rightVolume, int priority, int loop, float rate) { return ++s_lastId; }
    public static void stop(int streamID) { }
}
