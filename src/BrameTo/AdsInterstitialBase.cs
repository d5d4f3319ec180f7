/*
 * Defines the interstitial contract and a Topon implementation of it, which uses the SDK's shared
 * interstitial instance. Load registers this object as the SDK listener and then requests an ad.
 * Show stores the close callback and the name to report, then asks the SDK to display the ad. The
 * SDK callbacks are passed on to AdsManager, tagged with "Topon" and a placement name. When the ad
 * closes, a new ad is requested before the stored callback runs, so the next Show can find an ad
 * ready.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace BrameTo
{
    public abstract class RDInterstitialAd
    {
        public abstract void Init();
        public abstract bool IsLoaded();
        public abstract void Load();
        public abstract void Show(Action onClose, string placement = null);
    }

    public class ToponInterstitialAd : RDInterstitialAd, AnyThinkAds.Api.ATInterstitialAdListener
    {
        private string mPlacementId;
        private string mPlacementName;
        /// <summary>
        /// Set on each Show to the given placement, or to the constructor name when none is given.
        /// Only the show and click reports use it; the load, error and close reports use
        /// mPlacementName.
        /// </summary>
        private string mShowedPlacementName;
        /// <summary>
        /// Replaced on each Show. It runs both when the ad closes and when it fails to show.
        /// </summary>
        private Action mOnCloseAction;

        public ToponInterstitialAd(string name, string id)
        {
            mPlacementId = id;
            mPlacementName = name;
        }
        public override void Init()
        {

        }

        public override bool IsLoaded()
        {
            return AnyThinkAds.Api.ATInterstitialAd.Instance.hasInterstitialAdReady(mPlacementId);
        }

        public override void Load()
        {
            Dictionary<string, string> localInfo = new Dictionary<string, string>();
            // The local info sent with the request holds a UserId entry with an empty value.
            localInfo.Add("UserId", "");
            // The listener is set just before each load request, so this object receives the
            // callbacks for the request.
            AnyThinkAds.Api.ATInterstitialAd.Instance.setListener(this);
            AnyThinkAds.Api.ATInterstitialAd.Instance.loadInterstitialAd(mPlacementId, localInfo);
        }

        public override void Show(Action onClose, string placement = null)
        {
            // Example: Show(cb) reports the placement as "INTER", the name AdsManager passes in,
            // while Show(cb, "level_end") reports "level_end".
            mShowedPlacementName = placement ?? mPlacementName;
            mOnCloseAction = onClose;

            AnyThinkAds.Api.ATInterstitialAd.Instance.showInterstitialAd(mPlacementId);
        }
        #region 继承Topon
        public void onInterstitialAdLoad(string placementId)
        {
            MonoSingleton<AdsManager>.Instance.OnInterstitialLoaded("Topon", mPlacementName);
        }
        public void onInterstitialAdLoadFail(string placementId, string code, string message)
        {
            MonoSingleton<AdsManager>.Instance.OnInterstitialError("Topon", mPlacementName, message);
        }

        public void onInterstitialAdShow(string placementId, AnyThinkAds.Api.ATCallbackInfo callbackInfo)
        {
            MonoSingleton<AdsManager>.Instance.OnInterstitialShowed("Topon", mShowedPlacementName);
        }

        /// <summary>
        /// A failed show still runs the close callback, so the caller's flow continues as if the ad
        /// had closed.
        /// </summary>
        public void onInterstitialAdFailedToShow(string placementId)
        {
            MonoSingleton<AdsManager>.Instance.OnInterstitialError("Topon", mPlacementName, "failed to show.");
            mOnCloseAction?.Invoke();
        }

        public void onInterstitialAdClose(string placementId, AnyThinkAds.Api.ATCallbackInfo callbackInfo)
        {
            MonoSingleton<AdsManager>.Instance.OnInterstitialClosed("Topon", mPlacementName);
            // A new ad is requested before the caller's callback runs. The caller can therefore
            // start work right away while the next ad loads.
            Load();
            mOnCloseAction?.Invoke();
        }

        public void onInterstitialAdClick(string placementId, AnyThinkAds.Api.ATCallbackInfo callbackInfo)
        {
            MonoSingleton<AdsManager>.Instance.OnInterstitialClicked("Topon", mShowedPlacementName);
        }

        public void onInterstitialAdStartPlayingVideo(string placementId, AnyThinkAds.Api.ATCallbackInfo callbackInfo)
        {
        }

        public void onInterstitialAdEndPlayingVideo(string placementId, AnyThinkAds.Api.ATCallbackInfo callbackInfo)
        {
        }

        public void onInterstitialAdFailedToPlayVideo(string placementId, string code, string message)
        {
        }
        #endregion
    }
}
