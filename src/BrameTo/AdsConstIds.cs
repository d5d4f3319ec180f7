/*
 * Holds the app id, app key and placement ids for the Topon and MAX ad SDKs as static strings.
 * AdsManager reads the Topon ones when it starts the SDK and builds its two ads.
 */
using UnityEngine;

namespace BrameTo
{
    public class AdsConstIds
    {
        public static string TOPON_APP_ID = "YOUR_TOPON_APP_ID";
        public static string TOPON_APP_KEY = "YOUR_TOPON_APP_KEY";
        public static string TOPON_VIDEO_REVIVE = "YOUR_TOPON_VIDEO_PLACEMENT_ID";
        public static string TOPON_INTERSTITIAL_AFTER_LEVEL = "YOUR_TOPON_INTERSTITIAL_PLACEMENT_ID";

        public static string MAX_SDK_KEY = "YOUR_MAX_SDK_KEY";
        public static string MAX_REWARDED_VIDEO = "YOUR_MAX_REWARDED_VIDEO_ID";
        public static string MAX_INTERSTITIAL = "YOUR_MAX_INTERSTITIAL_ID";
    }
}
