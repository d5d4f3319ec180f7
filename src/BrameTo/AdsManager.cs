/*
 * Owns one Topon rewarded video and one Topon interstitial, and is the entry point the game uses
 * for ads. Init must run first: it starts the SDK with the app id and key, reads the region from
 * the current I2 language code and creates both ad wrappers. Load then requests both ads. The
 * public Show methods pass straight to their CN variants, which show an ad only when the SDK
 * reports one ready. The wrappers call back into the On* methods of this same singleton, and those
 * methods send shows and clicks to Server.
 */
using I2.Loc;
using System;
using UnityEngine;

namespace BrameTo
{
    public class AdsManager : MonoSingleton<AdsManager>
    {
        private string mCurrentRegion;
        private bool mIsInChina;
        private bool mIsIOS;
        private ToponVideoAd mToponVideoAd;
        private ToponInterstitialAd mToponInterstitialAd;

        public void Init()
        {
            AnyThinkAds.Api.ATSDKAPI.initSDK(AdsConstIds.TOPON_APP_ID, AdsConstIds.TOPON_APP_KEY);
            mCurrentRegion = LocalizationManager.CurrentLanguageCode;
            // The language code is lowercased and then searched for "cn". For example, "zh-CN"
            // becomes "zh-cn" and matches, while "en" does not.
            mIsInChina = mCurrentRegion.ToLower().Contains("cn");

            mToponVideoAd = new ToponVideoAd("RV", AdsConstIds.TOPON_VIDEO_REVIVE);
            mToponVideoAd.Init();

            mToponInterstitialAd = new ToponInterstitialAd("INTER", AdsConstIds.TOPON_INTERSTITIAL_AFTER_LEVEL);
            mToponInterstitialAd.Init();
        }

        /// <summary>
        /// Needs Init to have run first, because the wrapper fields stay null until then.
        /// </summary>
        public void Load()
        {
            LoadRewardedVideo();
            LoadInterstitial();
        }

        #region 插屏
        public void LoadInterstitial()
        {
            mToponInterstitialAd.Load();
        }

        public bool IsInterstitialLoaded()
        {
            return mToponInterstitialAd.IsLoaded();
        }

        /// <summary>
        /// The placement is optional. When it is null, the wrapper reports its own name, "INTER".
        /// </summary>
        public void ShowInterstitial(Action onClose, string placement = null)
        {
            ShowInterstitialCN(onClose, placement);
        }

        public void ShowInterstitialCN(Action onClose, string placement = null)
        {
            // When no ad is ready, nothing is shown and onClose is not called. A caller that waits
            // on onClose should check IsInterstitialLoaded first.
            if (mToponInterstitialAd.IsLoaded())
            {
                mToponInterstitialAd.Show(onClose, placement);
            }
        }
        #endregion

        #region 视频广告
        /**加载广告**/
        public void LoadRewardedVideo()
        {
            mToponVideoAd.Load();
        }

        /**是否准备好**/
        public bool IsRewardedVideoLoaded()
        {
            return mToponVideoAd.IsLoaded();
        }

        /**播发广告**/
        public void ShowRewardedVideo(Action<bool> onReward, string placement = null)
        {
            ShowRewardedVideoCN(onReward, placement);
        }

        public void ShowRewardedVideoCN(Action<bool> onReward, string placement = null)
        {
            // When no video is ready, nothing plays and onReward is not called. Otherwise onReward
            // later gets false if playback fails, or the SDK's reward flag when the video closes.
            if (mToponVideoAd.IsLoaded())
            {
                mToponVideoAd.Show(onReward, placement);
            }
        }
        #endregion

        #region 视频广告回调
        public void OnVideoLoaded(string platform, string placement)
        {

        }

        /// <summary>
        /// For videos, the wrapper passes the ad source id from the SDK callback as the platform.
        /// Interstitial shows pass the fixed string "Topon".
        /// </summary>
        public void OnVideoShowed(string platform, string placement)
        {
            MonoSingleton<Server>.Instance.ReportRewardedVideoAdShow(platform, placement);
        }

        public void OnVideoClosed(string platform, string placement)
        {

        }

        public void OnVideoRewarded(string platform, string placement)
        {

        }

        /// <summary>
        /// As with shows, the platform here is the ad source id from the video callback.
        /// </summary>
        public void OnVideoClicked(string platform, string placement)
        {
            MonoSingleton<Server>.Instance.ReportRewardedVideoAdClick(platform, placement);
        }

        public void OnVideoError(string platform, string placement, string errMsg)
        {
            
        }
        #endregion

        #region 插屏广告回调
        public void OnInterstitialLoaded(string platform, string placement)
        {

        }

        public void OnInterstitialShowed(string platform, string placement)
        {
            MonoSingleton<Server>.Instance.ReportInterstitialAdShow(platform, placement);
        }

        public void OnInterstitialClosed(string platform, string placement)
        {

        }

        public void OnInterstitialClicked(string platform, string placement)
        {
            MonoSingleton<Server>.Instance.ReportInterstitialAdClick(platform, placement);
        }

        public void OnInterstitialError(string platform, string placement, string errMsg)
        {

        }
        #endregion

        public void ShowSplashAd()
        {
            // Uses Unity's Android Java bridge to get the current activity and call its Java
            // method ShowSplashAd, with no arguments.
            AndroidJavaClass unityPlayer = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
            unityPlayer.GetStatic<AndroidJavaObject>("currentActivity").Call("ShowSplashAd");
        }
    }
}
