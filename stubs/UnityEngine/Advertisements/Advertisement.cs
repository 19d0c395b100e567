// Stand-in for Unity Ads (UnityEngine.Advertisements): every placement is ready; a shown ad reports NextResult to its callback on the next frame; banners only record their state.
using System;

namespace UnityEngine.Advertisements
{
    public enum ShowResult { Failed, Skipped, Finished }

    public class ShowOptions
    {
        public Action<ShowResult> resultCallback { get; set; }
    }

    public static class Advertisement
    {
        // Stand-in only: the result the next shown ad reports.
        public static ShowResult NextResult = ShowResult.Finished;

        public static bool isInitialized { get; private set; }

        public static void Initialize(string gameId, bool testMode)
        {
            isInitialized = true;
        }

        public static bool IsReady(string placementId)
        {
            return true;
        }

        public static void Show(string placementId, ShowOptions options)
        {
            ShowResult result = NextResult;
            ServiceCallbacks.Later(() =>
            {
                if (options != null && options.resultCallback != null) options.resultCallback(result);
            });
        }

        public static class Banner
        {
            public static bool isLoaded { get; private set; }
            // Stand-in only: whether a banner is on screen.
            public static bool isShown { get; private set; }

            public static void Load(string placementId)
            {
                isLoaded = true;
            }

            public static void Show(string placementId)
            {
                isLoaded = isShown = true;
            }

            public static void Hide(bool destroy = false)
            {
                isShown = false;
                if (destroy) isLoaded = false;
            }
        }
    }
}
