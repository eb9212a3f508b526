/*
 * Fetches text from a URL on a worker task and hands the outcome to the TaskSchedulerService,
 * which runs it at its next update. With a checksum, the text is stored in a file of that name
 * under the persistent data path, and later requests read the file instead.
 */
using System;
using System.IO;
using System.Net.Http;
using System.Threading.Tasks;
using UnityEngine;

namespace CoreFramework
{
    /// <summary>
    /// Text over HTTP. A copy is kept under the file's checksum, so a file already fetched is
    /// read from it. Answers come on the main thread.
    /// </summary>
    public sealed class WebRequestService : Service
    {
        private const string k_cacheFolder = "WebCache";

        private static readonly HttpClient s_client = new HttpClient();

        private TaskSchedulerService m_taskSchedulerService;

        public override void OnCompleteInitialisation()
        {
            m_taskSchedulerService = GlobalDirector.Service<TaskSchedulerService>();
        }

        public void RequestText(string url, string checksum, Action<string> onSuccess, Action onError)
        {
            // Without a checksum nothing is cached and every call goes to the network.
            string cachePath = string.IsNullOrEmpty(checksum) ? null : Path.Combine(Application.persistentDataPath, k_cacheFolder, checksum);
            if (cachePath != null && File.Exists(cachePath))
            {
                // A cached answer comes at once, inside this call.
                onSuccess.SafeInvoke(File.ReadAllText(cachePath));
                return;
            }

            Task.Run(() => s_client.GetStringAsync(url)).ContinueWith((request) => m_taskSchedulerService.ScheduleMainThreadTask(() =>
            {
                // Faulted or cancelled requests reach here too; Result is read only after a
                // completed one.
                if (request.Status != TaskStatus.RanToCompletion)
                {
                    Debug.LogError("Request failed: " + url);
                    onError.SafeInvoke();
                    return;
                }

                if (cachePath != null)
                {
                    Directory.CreateDirectory(Path.GetDirectoryName(cachePath));
                    File.WriteAllText(cachePath, request.Result);
                }

                onSuccess.SafeInvoke(request.Result);
            }));
        }
    }
}
