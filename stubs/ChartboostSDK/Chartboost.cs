// Stand-in for the Chartboost ad network SDK: no ad unless the host or a test gives one; callbacks are synchronous.
using System;
using UnityEngine;

namespace ChartboostSDK
{
    public class CBLocation
    {
        public static readonly CBLocation Default = new CBLocation("Default");
        readonly string name;
        CBLocation(string name) { this.name = name; }
        public override string ToString() { return name; }
    }

    public enum CBImpressionError { NoAdFound }

    public static class Chartboost
    {
        public static event Action<CBLocation> didCacheRewardedVideo, didCloseRewardedVideo, didDismissInterstitial, didCloseInterstitial, didDisplayRewardedVideo;
        public static event Action<CBLocation, CBImpressionError> didFailToLoadRewardedVideo;
        public static event Action<CBLocation, int> didCompleteRewardedVideo;
        public static event Func<CBLocation, bool> shouldDisplayRewardedVideo;

        static bool video, videoWatched, interstitial;

        static Chartboost()
        {
            Host.Resetting += () =>
            {
                video = videoWatched = interstitial = false;
                didCacheRewardedVideo = didCloseRewardedVideo = didDismissInterstitial = didCloseInterstitial = didDisplayRewardedVideo = null;
                didFailToLoadRewardedVideo = null;
                didCompleteRewardedVideo = null;
                shouldDisplayRewardedVideo = null;
            };
        }

        public static void HostGiveRewardedVideo(bool watchedToEnd = true) { video = true; videoWatched = watchedToEnd; }
        public static void HostGiveInterstitial() { interstitial = true; }

        public static bool hasRewardedVideo(CBLocation location) { return video; }

        public static void cacheRewardedVideo(CBLocation location)
        {
            if (video) didCacheRewardedVideo?.Invoke(location);
            else didFailToLoadRewardedVideo?.Invoke(location, CBImpressionError.NoAdFound);
        }

        public static void showRewardedVideo(CBLocation location)
        {
            if (!video) { didFailToLoadRewardedVideo?.Invoke(location, CBImpressionError.NoAdFound); return; }
            if (shouldDisplayRewardedVideo != null && !shouldDisplayRewardedVideo(location)) return;
            video = false;
            didDisplayRewardedVideo?.Invoke(location);
            if (videoWatched) didCompleteRewardedVideo?.Invoke(location, 1);
            didCloseRewardedVideo?.Invoke(location);
        }

        /// <summary>
        /// Does nothing in this stub, whereas in the Chartboost SDK this call requests an
        /// interstitial and caches it for a later showInterstitial.
        /// </summary>
        public static void cacheInterstitial(CBLocation location) { }

        public static void showInterstitial(CBLocation location)
        {
            if (!interstitial) { Debug.Log("Chartboost: interstitial at " + location + " failed to load"); return; }
            interstitial = false;
            Debug.Log("Chartboost: interstitial shown at " + location);
            didCloseInterstitial?.Invoke(location);
        }
    }
}
