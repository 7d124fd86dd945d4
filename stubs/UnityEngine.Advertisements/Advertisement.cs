// Stand-in for Unity Ads (UnityEngine.Advertisements): no ads are served. An ad shown with
// internet finishes, without internet it fails; the answer arrives on a later frame. Not Unity's
// code: a plain stand-in.
using System;

namespace UnityEngine.Advertisements
{
    public enum ShowResult { Failed, Skipped, Finished }
    public enum PlacementState { Ready, NoFill }

    public class ShowOptions
    {
        public Action<ShowResult> resultCallback;
    }

    public static class Advertisement
    {
        public static string version => "stand-in";
        /// <summary>The service starts itself on Android, once it can reach the network.</summary>
        public static bool isInitialized => Engine.Internet;
        public static bool isSupported => Application.platform == RuntimePlatform.Android;
        public static bool IsReady() => isInitialized;
        public static PlacementState GetPlacementState(string placementId) => IsReady() ? PlacementState.Ready : PlacementState.NoFill;

        public static void Show(string placementId, ShowOptions options)
        {
            var result = IsReady() ? ShowResult.Finished : ShowResult.Failed;
            Engine.Later(() => options?.resultCallback?.Invoke(result));
        }
    }
}
