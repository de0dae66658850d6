// Stand-in for Unity Ads, not the real service: no ad is fetched or shown. Show prints the
// placement and how the ad ended, and hands that to the callback at once.
using System;

namespace UnityEngine.Advertisements
{
    public enum ShowResult
    {
        Failed,
        Skipped,
        Finished
    }

    public class ShowOptions
    {
        public Action<ShowResult> resultCallback;
    }

    public static class Advertisement
    {
        static bool initialized;

        /// <summary>
        /// How the user ends the next ad: Finished unless the host says it is skipped or fails.
        /// </summary>
        public static ShowResult nextResult = ShowResult.Finished;

        public static bool isShowing { get; private set; }

        public static void Initialize(string gameId, bool testMode)
        {
            initialized = true;
        }

        public static bool IsReady()
        {
            return initialized;
        }

        public static void Show(string placementId, ShowOptions options)
        {
            ShowResult result = nextResult;
            nextResult = ShowResult.Finished;
            Console.WriteLine("ad: " + placementId + " " + result);
            isShowing = true;
            options.resultCallback?.Invoke(result);
            isShowing = false;
        }
    }
}
