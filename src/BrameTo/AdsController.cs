/*
 * Keeps folder/asset path strings for the game's views, and wraps the ad manager for playing ads
 * and deciding when interstitials may run. `AdsController` pauses background music while an ad
 * plays and resumes it in the ad's completion callback. It also stamps each ad request into the
 * daily user data and saves it. The two `ShouldShow` checks read that stamp for a 90-second
 * cooldown, together with the player's current level.
 */
using UnityEngine;
using BrameTo;

namespace BrameTo
{
    public class ViewName
    {
        /// <summary>
        /// Each value names a folder and then an asset of the same name inside it.
        /// </summary>
        public static string FINISH_LEVEL_VIEW = "FinishLevelView/FinishLevelView";
        public static string GAME_VIEW = "GameView/GameView";
        public static string HOME_VIEW = "HomeView/HomeView";
        public static string IDIOM_BOOK_VIEW = "IdiomBookView/IdiomBookView";
        public static string REWARD_ITEM_VIEW = "RewardItemView/RewardItemView";
        public static string TRANSLATION_VIEW = "TranslationView/TranslationView";
        public static string TUTORIAL_VIEW = "TutorialView/TutorialView";
        public static string TOAST = "Widgets/Toast/Toast";
        public static string SETTING_VIEW = "SettingView/SettingView";
        public static string IDIOM_FILL_GAME_VIEW = "IdiomFillGameView/IdiomFillGameView";
        public static string PAUSE_VIEW = "PauseView/PauseView";
        public static string LEVEL_LIST_VIEW = "LevelListView/LevelListView";
        public static string VIDEO_GET_BTN_TOOL_VIEW = "VideoGetBtnToolView/VideoGetBtnToolView";
        public static string RIDDLE_GAME_VIEW = "RiddleGameView/RiddleGameView";
        public static string POETRY_GAME_VIEW = "PoetryGameView/PoetryGameView";
        public static string COMBINATION_GAME_VIEW = "CombinationGameView/CombinationGameView";
        public static string NETWORK_VIEW = "NetworkView/NetworkView";
    }
}

namespace BrameTo
{
    public class AdsController : MonoSingleton<AdsController>
    {
        /// <summary>
        /// Initializes the ad manager before asking it to load ads.
        /// </summary>
        public void init()
        {
            AdsManager.Instance.Init();
            AdsManager.Instance.Load();
        }

        /// <summary>
        /// Stores the current time as the last ad time and saves it, which restarts the 90-second
        /// cooldown that both `ShouldShow` checks read.
        /// </summary>
        public void ResetLastAdsShowTime()
        {
            Singleton<UserDataController>.Instance.UserDailyData.UserLastAdsShowTime =
                BrameToUtil.TimeUtils.GetCurrentUTSeconds();
            Singleton<UserDataController>.Instance.Save();
        }

        public bool IsRewardedVideoLoaded()
        {
            return AdsManager.Instance.IsRewardedVideoLoaded(); 
        }

        public void ShowInterstitial(System.Action onClose, string placement = null)
        {

            // Music is stopped before the ad and resumes only in the close callback, so it stays
            // silent until the manager reports the ad closed.
            SoundController.StopGameBgMusic();

            AdsManager.Instance.ShowInterstitial(() =>
            {
                // ad closed

                SoundController.PlayGameBgMusic();

                onClose?.Invoke();

            }, placement);

            // The stamp is written once the show call returns, not inside the close callback, so
            // the cooldown counts from when the ad was requested.
            Singleton<UserDataController>.Instance.UserDailyData.UserLastAdsShowTime =
                BrameToUtil.TimeUtils.GetCurrentUTSeconds();
            Singleton<UserDataController>.Instance.Save();

        }


        public void ShowRewardedVideo(System.Action onRewarded, string placement)
        {

            SoundController.StopGameBgMusic();

            AdsManager.Instance.ShowRewardedVideo((isReward) =>
            {

                // Music resumes whenever the video ends; onRewarded runs only when the callback
                // reports a reward.
                SoundController.PlayGameBgMusic();
                if(isReward)
                {
                    onRewarded?.Invoke();
                }

            }, placement);

            // Rewarded videos write the same stamp as interstitials, so watching one also holds
            // back the next interstitial for 90 seconds.
            Singleton<UserDataController>.Instance.UserDailyData.UserLastAdsShowTime =
                BrameToUtil.TimeUtils.GetCurrentUTSeconds();
            Singleton<UserDataController>.Instance.Save();
        }

        public bool ShouldShowInterAdsAfterLevel()
        {

            long lastAdsShowTime = Singleton<UserDataController>.Instance.UserDailyData.UserLastAdsShowTime;

            // With a stored stamp of 1000, a current value of 1089 gives false and 1090 gives
            // true.
            bool isMoreThan90 = (BrameToUtil.TimeUtils.GetCurrentUTSeconds() - lastAdsShowTime) >= 90;

            int level = Singleton<UserDataController>.Instance.LevelData.UserCurrentLevel;

            // Only even levels above 3 qualify: 4, 6 and 8 pass, while 2 and 5 do not. An
            // interstitial must also be loaded and the cooldown elapsed.
            return (level > 3 && level % 2 == 0 && AdsManager.Instance.IsInterstitialLoaded() && isMoreThan90);
        }

        public bool ShouldShowInterAdsAfterFailOrRestart()
        {

            long lastAdsShowTime = Singleton<UserDataController>.Instance.UserDailyData.UserLastAdsShowTime;

            bool isMoreThan90 = (BrameToUtil.TimeUtils.GetCurrentUTSeconds() - lastAdsShowTime) >= 90;

            int level = Singleton<UserDataController>.Instance.LevelData.UserCurrentLevel;

            // Unlike the after-level check, level parity is ignored here, so every level from 4 up
            // qualifies.
            return (level > 3 && AdsManager.Instance.IsInterstitialLoaded() && isMoreThan90);

        }

    }
}
