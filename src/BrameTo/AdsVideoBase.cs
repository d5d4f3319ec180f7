/*
 * Defines the rewarded-video contract and a Topon implementation of it, which uses the SDK's
 * shared rewarded-video instance. Load registers this object as the listener and requests a video.
 * Show stores the reward callback and the name to report, then asks the SDK to play. The SDK
 * callbacks are passed on to AdsManager. The stored callback gets false when playback fails. When
 * the video closes, it gets the SDK's isReward flag, after a new video has been requested.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace BrameTo
{
    public abstract class RDVideoAd
    {
        public abstract void Init();
        public abstract bool IsLoaded();
        public abstract void Load();
        public abstract void Show(Action<bool> onReward, string placement = null);
    }

    public class ToponVideoAd : RDVideoAd, AnyThinkAds.Api.ATRewardedVideoListener
    {
        private string mPlacementId;
        private string mPlacementName;
        /// <summary>
        /// Set on each Show to the given placement, or to the constructor name when none is given.
        /// Only the play-start and click reports use it.
        /// </summary>
        private string mShowedPlacementName;
        private Action<bool> mOnRewardAction;
        public ToponVideoAd(string name, string id)
        {
            mPlacementId = id;
            mPlacementName = name;
        }
        public override void Init()
        {

        }

        public override bool IsLoaded()
        {
            return AnyThinkAds.Api.ATRewardedVideo.Instance.hasAdReady(mPlacementId);
        }

        public override void Load()
        {
            Dictionary<string, string> localInfo = new Dictionary<string, string>();
            // The local info sent with the request holds a UserId entry with an empty value.
            localInfo.Add("UserId", "");
            // Sets the listener before each request, so this object receives the callbacks for it.
            AnyThinkAds.Api.ATRewardedVideo.Instance.setListener(this);
            AnyThinkAds.Api.ATRewardedVideo.Instance.loadVideoAd(mPlacementId, localInfo);
        }

        public override void Show(Action<bool> onReward, string placement = null)
        {
            // Example: Show(cb) reports "RV", the name AdsManager passes in, while Show(cb,
            // "revive") reports "revive".
            mShowedPlacementName = placement ?? mPlacementName;
            mOnRewardAction = onReward;

            AnyThinkAds.Api.ATRewardedVideo.Instance.showAd(mPlacementId);
        }
        #region 继承Topon
        public void onRewardedVideoAdLoaded(string placementId)
        {
            MonoSingleton<AdsManager>.Instance.OnVideoLoaded("Topon", mPlacementName);
        }
        public void onRewardedVideoAdLoadFail(string placementId, string code, string message)
        {
            MonoSingleton<AdsManager>.Instance.OnVideoError("Topon", mPlacementName, message);
        }

        public void onRewardedVideoAdPlayStart(string placementId, AnyThinkAds.Api.ATCallbackInfo callbackInfo)
        {
            // The platform sent here is callbackInfo.adsource_id, so the report names the source
            // that filled the ad rather than "Topon".
            MonoSingleton<AdsManager>.Instance.OnVideoShowed(callbackInfo.adsource_id, mShowedPlacementName);
        }

        public void onRewardedVideoAdPlayEnd(string placementId, AnyThinkAds.Api.ATCallbackInfo callbackInfo)
        {
        }

        public void onRewardedVideoAdPlayFail(string placementId, string code, string message)
        {
            MonoSingleton<AdsManager>.Instance.OnVideoError("Topon", mPlacementName, message);
            // Failed playback gives false, so the caller grants no reward.
            mOnRewardAction?.Invoke(false);
        }

        public void onRewardedVideoAdPlayClosed(string placementId, bool isReward, AnyThinkAds.Api.ATCallbackInfo callbackInfo)
        {
            MonoSingleton<AdsManager>.Instance.OnVideoClosed("Topon", mPlacementName);
            // A new video is requested before the caller's callback runs, so the next Show can
            // find one ready.
            Load();
            // The reward decision comes from the isReward flag of the close callback, not from
            // onReward below.
            mOnRewardAction?.Invoke(isReward);
        }

        public void onRewardedVideoAdPlayClicked(string placementId, AnyThinkAds.Api.ATCallbackInfo callbackInfo)
        {
            MonoSingleton<AdsManager>.Instance.OnVideoClicked(callbackInfo.adsource_id, mShowedPlacementName);
        }

        /// <summary>
        /// Only notifies AdsManager. The game's reward callback gets its result on close.
        /// </summary>
        public void onReward(string placementId, AnyThinkAds.Api.ATCallbackInfo callbackInfo)
        {
            MonoSingleton<AdsManager>.Instance.OnVideoRewarded("Topon", mPlacementName);
        }
        #endregion

    }
}
