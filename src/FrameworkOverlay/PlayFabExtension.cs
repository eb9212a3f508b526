/*
 * Adds IsSuccess to cloud script results, true when the result carries no error object.
 */
using PlayFab.ClientModels;

namespace FrameworkOverlay
{
    public static class PlayFabExtension
    {
        public static bool IsSuccess(this ExecuteCloudScriptResult result)
        {
            return result.Error == null;
        }
    }
}
