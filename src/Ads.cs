/*
 * Runs rewarded-ad requests through the Fentaza SDK: a Unity Ads video is tried first, a
 * Chartboost interstitial can serve as fallback, and the stored reward is granted when the video
 * completes or the interstitial is clicked. Initialize must run first so SDK close, click and
 * completion events reach the private raisers, which re-raise them as this class's public events.
 * ShowIncentivizedAds hooks its handlers onto those events, and either terminal handler unhooks
 * all of them. Callbacks and the pending reward sit in static fields, so one request is tracked at
 * a time.
 */
using System;
using UnityEngine;
using Soomla;
using Fentaza.Framework;

public static class Ads
{
    /// <summary>
    /// Caller callbacks for the current incentivized request; both terminal handlers clear both
    /// fields after running the matching one.
    /// </summary>
    private static Action _onAdsFailedOrClosed;
    private static Action _onAdsSuccessful;

    /// <summary>
    /// Reward pending for the ad on screen; it is given and cleared on video completion or on an
    /// interstitial click.
    /// </summary>
    static Reward savedReward;

    public static event Action onInterstitialClosed;
    public static event Action onInterstitialClicked;
    public static event Action onVideoAdEnd;
    public static event Action onVideoAdStart;
    public static event Action onHasVideoAd;
    public static event Action onVideoAdViewed;

    #region Init Ads
    public static void Initialize()
    {
        FentazaSDK.Advertisement.didCloseInterstitial += OnInterstitialClosed;
        FentazaSDK.Advertisement.didClickInterstitial += OnInterstitialClicked;

        FentazaSDK.Advertisement.didCloseVideo        += OnVideoAdEnd;
        FentazaSDK.Advertisement.didCompleteVideo     += OnVideoAdViewed;
    }

    #endregion

    #region Incentivized Ads API
    public static void ShowIncentivizedAds(Reward reward, Action onAdsFailedOrClosed, Action onAdsSuccessful, bool skipInterstitials = false)
    {
        _onAdsFailedOrClosed = onAdsFailedOrClosed;
        _onAdsSuccessful     = onAdsSuccessful;

        // With skipInterstitials an ended video goes straight to failure; otherwise OnVideoFailed
        // falls back to an interstitial.
        if (skipInterstitials)
        {
            onVideoAdEnd += OnInterstitialFailed;
        }
        else
        {
            onVideoAdEnd += OnVideoFailed;
        }
        onVideoAdViewed += OnAdsSuccessful;

        onInterstitialClosed  += OnInterstitialFailed;
        onInterstitialClicked += OnAdsSuccessful;

        // If no video is available, PlayVideo raises the end event at once, so the handlers above
        // must be attached before this call.
        PlayVideo(reward, true);
    }

    private static void OnVideoFailed()
    {
        // Reuses the reward PlayVideo stored, so a click on the fallback interstitial still grants
        // it.
        ShowInterstitials(savedReward);
    }

    private static void OnInterstitialFailed()
    {
        // Removing a handler that was never added does nothing, so both end handlers are removed
        // whichever branch subscribed.
        onVideoAdEnd          -= OnVideoFailed;
        onVideoAdEnd          -= OnInterstitialFailed;
        onVideoAdViewed       -= OnAdsSuccessful;
        onInterstitialClosed  -= OnInterstitialFailed;
        onInterstitialClicked -= OnAdsSuccessful;

        if (_onAdsFailedOrClosed != null)
        {
            _onAdsFailedOrClosed();
        }

        _onAdsFailedOrClosed = null;
        _onAdsSuccessful     = null;
    }

    private static void OnAdsSuccessful()
    {
        // Unhooking the video-end handlers here keeps a video close that follows completion from
        // starting the interstitial fallback.
        onVideoAdEnd          -= OnVideoFailed;
        onVideoAdEnd          -= OnInterstitialFailed;
        onVideoAdViewed       -= OnAdsSuccessful;
        onInterstitialClosed  -= OnInterstitialFailed;
        onInterstitialClicked -= OnAdsSuccessful;

        if (_onAdsSuccessful != null)
        {
            _onAdsSuccessful();
        }

        _onAdsFailedOrClosed = null;
        _onAdsSuccessful     = null;
    }
    #endregion

    #region Interstitial Ads API
    public static void ShowInterstitials(Reward reward)
    {
        savedReward = reward;
        if (HasInterstitials())
        {
            FentazaSDK.Advertisement.ShowAds(AdsProvider.Chartboost, AdsType.Interstitial);
        }
        else
        {
            // With no interstitial loaded, the close event is raised immediately, which for an
            // incentivized request ends in the failure callback.
            OnInterstitialClosed();
        }
    }

    public static bool HasInterstitials()
    {
        return FentazaSDK.Advertisement.CheckAds(AdsProvider.Chartboost, AdsType.Interstitial);
    }
        
    private static void OnInterstitialClosed()
    {
        if (onInterstitialClosed != null)
        {
            onInterstitialClosed();
        }
    }

    private static void OnInterstitialClicked()
    {
        // Clearing the reward after giving it keeps a later click or completion from granting it
        // again.
        if (savedReward != null)
        {
            savedReward.Give();
            savedReward = null;
        }

        if (onInterstitialClicked != null)
        {
            onInterstitialClicked();
        }
    }
    #endregion

    #region Video API
    public static void PlayVideo(Reward reward, bool incentivized)
    {
        savedReward = reward;
        if (HasVideo())
        {
            FentazaSDK.Advertisement.ShowAds(AdsProvider.UnityAds, AdsType.Video);
        }
        else
        {
            // No video available is treated like a finished video, so listeners can fall back or
            // fail.
            OnVideoAdEnd();
        }
    }

    public static bool HasVideo()
    {
        return FentazaSDK.Advertisement.CheckAds(AdsProvider.UnityAds, AdsType.Video);
    }

    private static void OnVideoAdEnd()
    {
        if (onVideoAdEnd != null)
        {
            onVideoAdEnd();
        }
    }

    private static void OnVideoAdStart()
    {
        if (onVideoAdStart != null)
        {
            onVideoAdStart();
        }
    }

    private static void OnHasVideoAd()
    {
        if (onHasVideoAd != null)
        {
            onHasVideoAd();
        }
    }

    //only id user successfully watch
    private static void OnVideoAdViewed()
    {
        // The reward is given before onVideoAdViewed is raised, so success callbacks run with it
        // already granted.
        if (savedReward != null)
        {
            savedReward.Give();
            savedReward = null;
        }

        if (onVideoAdViewed != null)
        {
            onVideoAdViewed();
        }
    }
    #endregion
}
