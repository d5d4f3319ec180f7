/*
 * Each report method joins its arguments with spaces into one Debug.Log line, and AdsManager calls
 * the ad reports. UserDailyData stores the time of the last ad show through the ES3 helper from
 * EasyDataHelper. InitData loads that value, defaulting to 0 when the key is missing, and Save
 * writes it back under the same key. UserDataBase is the Save and Load contract it follows.
 */
using BrameToUtil;
using UnityEngine;

namespace BrameTo
{
    /// <summary>
    /// Stand-in for the client of the game's reporting server, which can't be had here: each
    /// report is only logged.
    /// </summary>
    public class Server : MonoSingleton<Server>
    {
        public void ReportLevelStart(string game, string stage, int level)
        {
            // Example: ("idiom", "s1", 3) logs "ReportLevelStart idiom s1 3".
            Debug.Log("ReportLevelStart " + game + " " + stage + " " + level);
        }

        public void ReportLevelSucceed(string game, string stage, int level)
        {
            Debug.Log("ReportLevelSucceed " + game + " " + stage + " " + level);
        }

        public void ReportRewardedVideoAdShow(string platform, string placement)
        {
            Debug.Log("ReportRewardedVideoAdShow " + platform + " " + placement);
        }

        public void ReportRewardedVideoAdClick(string platform, string placement)
        {
            Debug.Log("ReportRewardedVideoAdClick " + platform + " " + placement);
        }

        public void ReportInterstitialAdShow(string platform, string placement)
        {
            Debug.Log("ReportInterstitialAdShow " + platform + " " + placement);
        }

        public void ReportInterstitialAdClick(string platform, string placement)
        {
            Debug.Log("ReportInterstitialAdClick " + platform + " " + placement);
        }
    }

    // 用户日数据
    public class UserDailyData : UserDataBase
    {
        // 用户上次广告播放时间
        private const string USER_LAST_ADS_SHOW_TIME = "USER_LAST_ADS_SHOW_TIME";
        /// <summary>
        /// Stored as a long, and 0 when the key has never been saved.
        /// </summary>
        public long UserLastAdsShowTime;
        public void InitData()
        {
            Load();
        }

        public override void Save()
        {
            SaveData(USER_LAST_ADS_SHOW_TIME, UserLastAdsShowTime);
        }

        private void SaveData<T>(string key, T value)
        {
            // T is taken from the value passed in, which is long for the only key here.
            Singleton<EasyDataHelper>.Instance.GetES3Helper().Save<T>(key, value);
        }

        protected override void Load()
        {
            // The 0L makes T long, so the default matches the saved type; a plain 0 would make T
            // int.
            this.UserLastAdsShowTime = LoadData(USER_LAST_ADS_SHOW_TIME, 0L);
        }

        private T LoadData<T>(string key, T defaultValue)
        {
            return Singleton<EasyDataHelper>.Instance.GetES3Helper().Load<T>(key, defaultValue);
        }
    }

    public abstract class UserDataBase
    {
        public abstract void Save();
        protected abstract void Load();
    }
}
