// Stand-in for the TopOn ads SDK (AnyThinkAds.Api). No network: an ad loads at once (ready on the
// frame after the load call), and a show plays it through on the next frame: the video is watched
// to the end, rewarded and closed; an interstitial shows and closes.
using System.Collections.Generic;
using UnityEngine;

namespace AnyThinkAds.Api
{
    public class ATCallbackInfo
    {
        public string adsource_id = "standin";
    }

    public interface ATRewardedVideoListener
    {
        void onRewardedVideoAdLoaded(string placementId);
        void onRewardedVideoAdLoadFail(string placementId, string code, string message);
        void onRewardedVideoAdPlayStart(string placementId, ATCallbackInfo callbackInfo);
        void onRewardedVideoAdPlayEnd(string placementId, ATCallbackInfo callbackInfo);
        void onRewardedVideoAdPlayFail(string placementId, string code, string message);
        void onRewardedVideoAdPlayClosed(string placementId, bool isReward, ATCallbackInfo callbackInfo);
        void onRewardedVideoAdPlayClicked(string placementId, ATCallbackInfo callbackInfo);
        void onReward(string placementId, ATCallbackInfo callbackInfo);
    }

    public interface ATInterstitialAdListener
    {
        void onInterstitialAdLoad(string placementId);
        void onInterstitialAdLoadFail(string placementId, string code, string message);
        void onInterstitialAdShow(string placementId, ATCallbackInfo callbackInfo);
        void onInterstitialAdFailedToShow(string placementId);
        void onInterstitialAdClose(string placementId, ATCallbackInfo callbackInfo);
        void onInterstitialAdClick(string placementId, ATCallbackInfo callbackInfo);
        void onInterstitialAdStartPlayingVideo(string placementId, ATCallbackInfo callbackInfo);
        void onInterstitialAdEndPlayingVideo(string placementId, ATCallbackInfo callbackInfo);
        void onInterstitialAdFailedToPlayVideo(string placementId, string code, string message);
    }

    public static class ATSDKAPI
    {
        public static bool Initialized { get; private set; }
        public static void initSDK(string appId, string appKey) { Initialized = true; }
    }

    public class ATRewardedVideo
    {
        public static ATRewardedVideo Instance { get; } = new ATRewardedVideo();
        ATRewardedVideoListener mListener;
        readonly HashSet<string> mReady = new HashSet<string>();

        public void setListener(ATRewardedVideoListener listener) { mListener = listener; }

        public void loadVideoAd(string placementId, Dictionary<string, string> extra)
        {
            // Loading here always succeeds with no network request and ignores the extra settings,
            // whereas the real SDK can report onRewardedVideoAdLoadFail.
            Engine.Later(() =>
            {
                mReady.Add(placementId);
                Debug.Log("ads stand-in: rewarded video " + placementId + " ready");
                mListener?.onRewardedVideoAdLoaded(placementId);
            });
        }

        public bool hasAdReady(string placementId) => mReady.Contains(placementId);

        public void showAd(string placementId)
        {
            if (!mReady.Remove(placementId)) return;
            var info = new ATCallbackInfo();
            // Each shown video here reports start, end, reward and close with isReward true all at
            // once. The real SDK reports these as the user watches and may give no reward.
            Engine.Later(() =>
            {
                mListener?.onRewardedVideoAdPlayStart(placementId, info);
                mListener?.onRewardedVideoAdPlayEnd(placementId, info);
                mListener?.onReward(placementId, info);
                mListener?.onRewardedVideoAdPlayClosed(placementId, true, info);
            });
        }
    }

    public class ATInterstitialAd
    {
        public static ATInterstitialAd Instance { get; } = new ATInterstitialAd();
        ATInterstitialAdListener mListener;
        readonly HashSet<string> mReady = new HashSet<string>();

        public void setListener(ATInterstitialAdListener listener) { mListener = listener; }

        public void loadInterstitialAd(string placementId, Dictionary<string, string> extra)
        {
            Engine.Later(() => { mReady.Add(placementId); mListener?.onInterstitialAdLoad(placementId); });
        }

        public bool hasInterstitialAdReady(string placementId) => mReady.Contains(placementId);

        public void showInterstitialAd(string placementId)
        {
            if (!mReady.Remove(placementId)) return;
            var info = new ATCallbackInfo();
            Engine.Later(() =>
            {
                mListener?.onInterstitialAdShow(placementId, info);
                mListener?.onInterstitialAdClose(placementId, info);
            });
        }
    }
}
