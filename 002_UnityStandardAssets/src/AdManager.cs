/*
 * Plays a rewarded video ad through Unity Ads when its zone is ready, and otherwise through
 * Chartboost. It reports each show's outcome through the three static events. OnEnable subscribes
 * to the Chartboost callbacks and starts caching. Update then runs a retry coroutine that requests
 * a rewarded video after a one-second cooldown, until one is cached or the attempt limit is
 * reached. startShowVideoAds resets the per-show flags before showing. The Chartboost callbacks
 * share tryToShowAd and the chartBoost flags, so display is allowed only while a show is wanted
 * and each outcome is raised once.
 */
using System;
using System.Collections;
using UnityEngine;
using ChartboostSDK;
using UnityEngine.UI;
using UnityEngine.Advertisements;

public class AdManager : MonoBehaviour
{
    public delegate void videoAdShowFinished();
    public delegate void videoAdShowFailed();
    public delegate void videoAdShowSkipped();
    public static event videoAdShowFinished onVideoAdShowFinished;
    public static event videoAdShowFailed onVideoAdShowFailed;
    public static event videoAdShowSkipped onVideoAdShowSkipped;

    /// <summary>
    /// Counts the retry coroutines finished since caching started. Caching stops once this reaches
    /// attemptMaxNumber, so with the default of 1 only a single retry is made.
    /// </summary>
    private int attemptNumber;
    private int attemptMaxNumber = 1;
    private bool cachingAds;
    /// <summary>
    /// Stays set for the whole life of a retry coroutine, so Update starts at most one retry at a
    /// time.
    /// </summary>
    private bool cooldown;
    /// <summary>
    /// This is the answer given to Chartboost's shouldDisplayRewardedVideo. It is cleared once an
    /// ad is displayed or a Unity Ads result arrives, so a Chartboost ad that loads late is not
    /// shown.
    /// </summary>
    private bool tryToShowAd;
    private bool videoCompleted;

    /// <summary>
    /// The four chartBoost flags are reset for each show, and each one makes its callback act only
    /// once per show.
    /// </summary>
    private bool chartBoostVideoAdActive;
    private bool chartBoostVideoAdDisplayed;
    private bool chartBoostVideoAdLoadFailed;
    private bool chartBoostVideoAdCompleted;

    public int rewardQty = 250;
    public string zoneId;
    public bool testMode = false;
    private Text testText;

    void Update ()
    {
        // Checked each frame: with no cached rewarded video a retry starts, and once one exists
        // caching ends. cooldown keeps a second retry from starting while one is still waiting.
        if(cachingAds)
        {
            if(!cooldown && !Chartboost.hasRewardedVideo(CBLocation.Default))
            {
                StartCoroutine(retryCacheVideoAd());
            }
            
            if(!cooldown && Chartboost.hasRewardedVideo(CBLocation.Default))
            {
                cachingAds = false;
            }
        }
    }

    public void startCacheAds()
    {
        // Only an interstitial is requested here; rewarded videos are requested by the retry
        // coroutine.
        Chartboost.cacheInterstitial(CBLocation.Default);
        // Calling this again while caching is underway does not reset the attempt count.
        if(!cachingAds)
        {
            cachingAds = true;
            attemptNumber = 0;
        }
    }

    IEnumerator retryCacheVideoAd()
    {
        cooldown = true;
        float waitTime = 0f;
        // Waits about one second of accumulated frame time before retrying.
        while(waitTime < 1f) 
        { 
            waitTime += Time.deltaTime; 
            yield return 0; 
        }
        // Checked again because a video may have been cached during the wait.
        if (!Chartboost.hasRewardedVideo(CBLocation.Default))
        {
            Chartboost.cacheRewardedVideo(CBLocation.Default);
        }
        attemptNumber += 1;
        if (attemptNumber >= attemptMaxNumber)
        {
            cachingAds = false;
        }
        cooldown = false;
    }

    //Start Video Ad Functions
    public void startShowVideoAds()
    {
        // Stops any pending retry. cooldown is reset below because the stopped coroutine can no
        // longer clear it.
        StopAllCoroutines();
        // Unsubscribing first keeps each handler registered only once, even when this is called
        // repeatedly.
        chartboostUnSubscribe();
        chartboostSubscribe();
        tryToShowAd = true;
        cooldown = false;

        chartBoostVideoAdActive = true;
        chartBoostVideoAdDisplayed = false;
        chartBoostVideoAdLoadFailed = false;
        chartBoostVideoAdCompleted = false;

        videoCompleted = false;
        ShowUnityAd();

        if (testMode) { testText.text = "startShowVideoAds"; }
    }

    public void stopShowVideoAd()
    {
        tryToShowAd = false;
    }


    //Chartboost Video Methods
    void didDisplayRewardedVideo(CBLocation location)
    {
        // Clearing tryToShowAd here also keeps didFailToLoadRewardedVideo from reporting a failure
        // after the ad has appeared.
        if (!chartBoostVideoAdDisplayed)
        {
            stopShowVideoAd();
            if (testMode) { testText.text += "\n didDisplayRewardedVideo"; }
            chartBoostVideoAdDisplayed = true;
        }
    }

    bool shouldDisplayRewardedVideo(CBLocation location)
    {
        if (testMode) { testText.text += "\n shouldDisplayRewardedVideo " + tryToShowAd; }
        return tryToShowAd;
    }

    void didCompleteRewardedVideo(CBLocation location, int reward)
    {
        if (!chartBoostVideoAdCompleted)
        {
            videoCompleted = true;
            if (testMode) { testText.text += "\n didCompleteRewardedVideo"; }
            chartBoostVideoAdCompleted = true;
        }
    }

    void didCloseRewardedVideo(CBLocation location)
    {
        // Reports Finished when didCompleteRewardedVideo ran first, and Skipped otherwise.
        // Clearing chartBoostVideoAdActive makes this fire once per show.
        if (chartBoostVideoAdActive)
        {
            if (videoCompleted)
            {
                onVideoAdShowFinished();
            }
            else
            {
                onVideoAdShowSkipped();
            }
            stopShowVideoAd();
            if (testMode) { testText.text += "\n didCloseRewardedVideo " + videoCompleted; }
            chartBoostVideoAdActive = false;
        }
        
    }

    void didFailToLoadRewardedVideo(CBLocation location, CBImpressionError error)
    {
        if (!chartBoostVideoAdLoadFailed)
        {
            if (testMode) { testText.text += "\n didFailToLoadRewardedVideo"; }
            // A load failure is reported only while a show is still wanted and nothing has been
            // displayed. For example, a failure arriving after a displayed ad was closed raises
            // nothing.
            if (tryToShowAd && !chartBoostVideoAdDisplayed)
            {
                onVideoAdShowFailed();
            }
            chartBoostVideoAdLoadFailed = true;
        }
        
    }

    // Others methods
    void ShowUnityAd()
    {
        if (testMode) { testText.text += "\n ShowUnityAd"; }
        ShowOptions options = new ShowOptions();
        options.resultCallback = HandleShowResult;

        // Unity Ads takes priority. Chartboost is asked only when the zone isn't ready, and it
        // displays only if shouldDisplayRewardedVideo still returns true.
        if (Advertisement.IsReady(zoneId))
        {
            Advertisement.Show(zoneId, options);
        }
        else
        {
            Chartboost.showRewardedVideo(CBLocation.Default);
        }
    }

    void HandleShowResult(ShowResult result)
    {
        // Unity Ads reports its own outcome here, so the Chartboost flags play no part on this
        // path.
        tryToShowAd = false;
        switch (result)
        {
            case ShowResult.Finished:
                onVideoAdShowFinished();
                break;
            case ShowResult.Skipped:
                onVideoAdShowSkipped();
                break;
            case ShowResult.Failed:
                onVideoAdShowFailed();
                break;
        }
    }
    //end start Video

    void OnEnable()
    {
        StopAllCoroutines();
        chartboostSubscribe();
        // The TestText object must exist in the scene; it is made visible only in test mode.
        testText = GameObject.Find("TestText").GetComponent<Text>();
        testText.gameObject.SetActive(testMode);
        // An empty zone id from the inspector is turned into null before it is passed to
        // Advertisement.
        if (String.IsNullOrEmpty(zoneId))
        {
            zoneId = null;
        }

        chartBoostVideoAdActive = true;
        chartBoostVideoAdDisplayed = false;
        chartBoostVideoAdLoadFailed = false;
        chartBoostVideoAdCompleted = false;

        cachingAds = false;
        cooldown = false;
        tryToShowAd = false;

        // Starts the caching loop that Update drives.
        startCacheAds();

    }

    void OnDisable()
    {
        cachingAds = false;
        cooldown = false;
        tryToShowAd = false;
        StopAllCoroutines();
        // Pairs with the subscription in OnEnable, so a disabled instance no longer receives
        // Chartboost callbacks.
        chartboostUnSubscribe();
    }

    //Chartboost Video Methods
    void didCacheRewardedVideo(CBLocation location)
    {
        if(testMode)
        {
            testText.text += "\n didCacheRewardedVideo";
        }
    }

    void didDismissInterstitial(CBLocation location)
    {
    }

    void didCloseInterstitial(CBLocation location)
    {
    }

    public void chartboostSubscribe()
    {
        Chartboost.didCacheRewardedVideo += didCacheRewardedVideo;
        Chartboost.didFailToLoadRewardedVideo += didFailToLoadRewardedVideo;
        Chartboost.didCompleteRewardedVideo += didCompleteRewardedVideo;
        Chartboost.didCloseRewardedVideo += didCloseRewardedVideo;
        Chartboost.didDismissInterstitial += didDismissInterstitial;
        Chartboost.didCloseInterstitial += didCloseInterstitial;
        Chartboost.didDisplayRewardedVideo += didDisplayRewardedVideo;
        Chartboost.shouldDisplayRewardedVideo += shouldDisplayRewardedVideo;
    }

    public void chartboostUnSubscribe()
    {
        Chartboost.didCacheRewardedVideo -= didCacheRewardedVideo;
        Chartboost.didFailToLoadRewardedVideo -= didFailToLoadRewardedVideo;
        Chartboost.didCompleteRewardedVideo -= didCompleteRewardedVideo;
        Chartboost.didCloseRewardedVideo -= didCloseRewardedVideo;
        Chartboost.didDismissInterstitial -= didDismissInterstitial;
        Chartboost.didCloseInterstitial -= didCloseInterstitial;
        Chartboost.didDisplayRewardedVideo -= didDisplayRewardedVideo;
        Chartboost.shouldDisplayRewardedVideo -= shouldDisplayRewardedVideo;
    }

}
