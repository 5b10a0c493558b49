// Stand-in for Unity's ad service (UnityEngine.Advertisements), which cannot be had here: ready
// once initialised; showing writes a line and reports the ad as watched to the caller.
using System;

namespace UnityEngine.Advertisements
{
    public enum ShowResult { Failed, Skipped, Finished }

    public class ShowOptions
    {
        public Action<ShowResult> resultCallback;
    }

    public static class Advertisement
    {
        public static bool isSupported = true, allowPrecache, isShowing;
        static bool initialized;

        public static void Initialize(string gameId, bool testMode)
        {
            initialized = true;
            Console.WriteLine($"Ads: initialised for {gameId}{(testMode ? ", test mode" : "")}");
        }

        public static bool isReady() => initialized;

        public static void Show(string zoneId, ShowOptions options)
        {
            Console.WriteLine("Ads: an ad was shown and watched to the end");
            options.resultCallback(ShowResult.Finished);
        }
    }
}
