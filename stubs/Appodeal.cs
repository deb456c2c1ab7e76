// Stand-in for the Appodeal ads SDK: nothing is shown; an ad is logged and the listener is called
// back as the SDK does after the ad. Nothing here sets "premium".
namespace AppodealAds.Unity.Common
{
    public interface IRewardedVideoAdListener
    {
        void onRewardedVideoShown();
        void onRewardedVideoFinished(double amount, string name);
        void onRewardedVideoClosed(bool finished);
    }

    public interface IInterstitialAdListener
    {
        void onInterstitialShown();
        void onInterstitialClosed();
    }
}

namespace AppodealAds.Unity.Api
{
    using AppodealAds.Unity.Common;

    public static class Appodeal
    {
        public const int INTERSTITIAL = 1;
        public const int REWARDED_VIDEO = 2;
        static bool initialized;
        static IRewardedVideoAdListener rewardedListener;
        static IInterstitialAdListener interstitialListener;

        public static void initialize(string appKey, int adTypes, bool hasConsent) => initialized = true;
        public static void setRewardedVideoCallbacks(IRewardedVideoAdListener listener) => rewardedListener = listener;
        public static void setInterstitialCallbacks(IInterstitialAdListener listener) => interstitialListener = listener;
        /// <summary>
        /// In this stub any ad type counts as loaded once initialize has run; the SDK reports true
        /// only after an ad of that type has finished loading.
        /// </summary>
        public static bool isLoaded(int adType) => initialized;

        public static bool show(int adType)
        {
            if (!isLoaded(adType))
                return false;
            if (adType == REWARDED_VIDEO)
            {
                UnityEngine.Debug.Log("Ad: rewarded video");
                rewardedListener?.onRewardedVideoShown();
                rewardedListener?.onRewardedVideoFinished(1, "reward");
                rewardedListener?.onRewardedVideoClosed(true);
            }
            else
            {
                UnityEngine.Debug.Log("Ad: interstitial");
                interstitialListener?.onInterstitialShown();
                interstitialListener?.onInterstitialClosed();
            }
            return true;
        }
    }
}
