// Stand-in for the Unity Ads SDK: not ready unless the host or a test makes it ready with the result Show will answer.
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
        static ShowResult? ready;

        static Advertisement() { Host.Resetting += () => ready = null; }

        public static void HostMakeReady(ShowResult result) { ready = result; }

        public static bool IsReady(string zoneId) { return ready.HasValue; }

        public static void Show(string zoneId, ShowOptions options)
        {
            ShowResult result = ready ?? ShowResult.Failed;
            ready = null;
            options.resultCallback(result);
        }
    }
}
