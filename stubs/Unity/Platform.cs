// Stands in for the Unity engine: platform, device, logging, input, audio, animation and canvas classes.
using System;
using System.IO;

namespace UnityEngine
{
    public enum RuntimePlatform { IPhonePlayer = 8, Android = 11, LinuxPlayer = 13 }

    public enum SystemLanguage { English = 10 }

    public static class Application
    {
        /// <summary>
        /// Fixed values here: Unity reports the platform actually running, whether it runs in the
        /// editor, and the version from the player settings.
        /// </summary>
        public static RuntimePlatform platform { get { return RuntimePlatform.LinuxPlayer; } }
        public static bool isEditor { get { return false; } }
        public static string version { get { return "1.0"; } }
        public static int targetFrameRate { get; set; } = -1;

        // The data folder: TRIVIALIST_DATA, else <LocalApplicationData>/Trivialist; made when missing.
        public static string persistentDataPath
        {
            get
            {
                string dir = Environment.GetEnvironmentVariable("TRIVIALIST_DATA");
                if (string.IsNullOrEmpty(dir))
                    dir = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData, Environment.SpecialFolderOption.Create), "Trivialist");
                Directory.CreateDirectory(dir);
                return dir;
            }
        }

        /// <summary>
        /// Only logs the address in this stub; Unity opens it in the system's browser or handler.
        /// </summary>
        public static void OpenURL(string url) { Debug.Log("OpenURL: " + url); }
    }

    public static class Debug
    {
        public static bool isDebugBuild { get { return false; } }
        public static void Log(object message) { Write("", message); }
        public static void LogWarning(object message) { Write("Warning: ", message); }
        public static void LogError(object message) { Write("Error: ", message); }
        public static void LogErrorFormat(string format, params object[] args) { Write("Error: ", string.Format(format, args)); }
        public static void LogException(Exception exception)
        {
            string at = exception.StackTrace?.Split('\n')[0].Split(" in ")[0].Trim();
            Write("Exception: ", exception.GetType().Name + ": " + exception.Message + (at != null ? " " + at : ""));
        }

        static void Write(string prefix, object message)
        {
            string text = message == null ? "Null" : message.ToString();
            Console.Out.WriteLine(prefix + text.Replace("\r\n", " ").Replace('\n', ' '));
        }
    }

    public static class Screen
    {
        public static bool autorotateToPortrait { get; set; } = true;
        public static bool autorotateToPortraitUpsideDown { get; set; } = true;
        public static bool autorotateToLandscapeLeft { get; set; } = true;
        public static bool autorotateToLandscapeRight { get; set; } = true;
    }

    public static class QualitySettings
    {
        public static int vSyncCount { get; set; } = 1;
    }

    public static class Input
    {
        public static Vector3 mousePosition { get; internal set; }
        public static bool multiTouchEnabled { get; set; } = true;
    }

    public static class SystemInfo
    {
        public static string deviceModel { get { return "Linux"; } }

        // TRIVIALIST_DEVICE_ID, else an id made once and kept in the data folder.
        public static string deviceUniqueIdentifier
        {
            get
            {
                string id = Environment.GetEnvironmentVariable("TRIVIALIST_DEVICE_ID");
                if (!string.IsNullOrEmpty(id)) return id;
                string file = Path.Combine(Application.persistentDataPath, "device_id");
                if (File.Exists(file)) id = File.ReadAllText(file).Trim();
                if (string.IsNullOrEmpty(id)) File.WriteAllText(file, id = Guid.NewGuid().ToString("N"));
                return id;
            }
        }
    }

    public class AndroidJavaObject : IDisposable
    {
        /// <summary>
        /// Every call here ignores its arguments and returns the default value, where Unity calls
        /// into Java through JNI.
        /// </summary>
        public FieldType GetStatic<FieldType>(string fieldName) { return default(FieldType); }
        public ReturnType Call<ReturnType>(string methodName, params object[] args) { return default(ReturnType); }
        public ReturnType CallStatic<ReturnType>(string methodName, params object[] args) { return default(ReturnType); }
        public void Dispose() { }
    }

    public class AndroidJavaClass : AndroidJavaObject
    {
        public AndroidJavaClass(string className) { }
    }

    public static class AudioListener
    {
        public static bool pause { get; set; }
        public static float volume { get; set; } = 1f;
    }

    public class AudioBehaviour : Behaviour { }

    public sealed class AudioSource : AudioBehaviour
    {
        [SerializeField] float m_Volume = 1f;
        public float volume { get { return m_Volume; } set { m_Volume = value; } }
        public bool isPlaying { get; private set; }
        /// <summary>
        /// Only sets a flag; nothing clears isPlaying when a clip would end, unlike Unity.
        /// </summary>
        public void Play() { isPlaying = true; }
        public void Stop() { isPlaying = false; }
    }

    public struct AnimatorStateInfo
    {
        internal string m_name;
        internal float m_time;
        public float normalizedTime { get { return m_time; } }
        /// <summary>
        /// Fixed at one second, where Unity gives the state's length.
        /// </summary>
        public float length { get { return 1f; } }
        public bool IsName(string name) { return m_name != null && (name == m_name || name.EndsWith("." + m_name)); }
    }

    // A state clock: Play records the state and its start; normalizedTime grows by speed per second of
    // game time (from the start, for the default state that plays before any Play).
    public class Animator : Behaviour
    {
        string m_state;
        double m_start = Engine.s_time;
        float m_speed = 1f, m_startTime;

        public float speed
        {
            get { return m_speed; }
            set { m_startTime = Elapsed(); m_start = Engine.s_time; m_speed = value; }
        }

        float Elapsed() { return m_startTime + (float)(Engine.s_time - m_start) * m_speed; }

        public void Play(string stateName) { Play(stateName, -1, float.NegativeInfinity); }
        public void Play(string stateName, int layer, float normalizedTime)
        {
            if (float.IsNegativeInfinity(normalizedTime) && stateName == m_state) return;   // already playing: goes on
            m_state = stateName;
            m_start = Engine.s_time;
            m_startTime = float.IsInfinity(normalizedTime) ? 0f : normalizedTime;
        }

        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex)
        {
            return new AnimatorStateInfo { m_name = m_state, m_time = Elapsed() };
        }

        /// <summary>
        /// Always false in this stub; Unity reports true while the layer blends between states.
        /// </summary>
        public bool IsInTransition(int layerIndex) { return false; }
        public void Rebind() { m_state = null; m_startTime = 0f; m_start = Engine.s_time; }
    }

    public sealed class Canvas : Behaviour
    {
        public static void ForceUpdateCanvases() { }
    }

    public sealed class CanvasGroup : Behaviour
    {
        [SerializeField] float m_Alpha = 1f;
        [SerializeField] bool m_Interactable = true;
        public float alpha { get { return m_Alpha; } set { m_Alpha = value; } }
        public bool interactable { get { return m_Interactable; } set { m_Interactable = value; } }
    }
}
