// Stand-ins for third-party SDKs that can't run here:
// - I2 Localization (I2.Loc): the language code comes from the machine's culture.
// - GameAnalytics (GameAnalyticsSDK): Initialize only records that it ran; nothing is sent.
// - Nice Vibrations (MoreMountains.NiceVibrations): no device; the game imports the namespace only.
using System.Globalization;

namespace I2.Loc
{
    public static class LocalizationManager
    {
        public static string CurrentLanguageCode => CultureInfo.CurrentCulture.Name;
    }
}

namespace GameAnalyticsSDK
{
    public static class GameAnalytics
    {
        public static bool Initialized { get; private set; }
        public static void Initialize() { Initialized = true; }
    }
}

namespace MoreMountains.NiceVibrations
{
    internal static class NiceVibrations { }
}
