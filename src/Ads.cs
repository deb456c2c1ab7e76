/*
 * Wraps the Appodeal SDK for rewarded videos and interstitials and is its own callback listener.
 * Start sets up both ad types and registers this object for callbacks. ShowReward stores the gold
 * that onRewardedVideoFinished later credits, and ShowAds spaces out interstitials with a
 * PlayerPrefs counter.
 */
using UnityEngine;
using AppodealAds.Unity.Api;
using AppodealAds.Unity.Common;

public class Ads : MonoBehaviour, IRewardedVideoAdListener, IInterstitialAdListener
{
    public static Ads instance;

    void Awake()
    {
        instance = this;

        // Resetting the counter on wake means the first ShowAds call after this object wakes
        // always shows an interstitial.
        PlayerPrefs.SetInt("ads_count", 0);
    }

    void Start()
    {
        // Keeps the listener alive across scene loads so later callbacks still reach this object.
        DontDestroyOnLoad(gameObject);

        string key = string.Empty;
        if (Application.platform == RuntimePlatform.Android)
        {
            key = "YOUR_ANDROID_APPODEAL_APP_KEY";
        }
        else
        {
            key = "YOUR_DEFAULT_APPODEAL_APP_KEY";
        }
        
        Appodeal.initialize(key, Appodeal.REWARDED_VIDEO | Appodeal.INTERSTITIAL, false);
        Appodeal.setRewardedVideoCallbacks(this);
        Appodeal.setInterstitialCallbacks(this);
    }

    int reward = 0;
    public void ShowReward(int reward)
    {
        this.reward = reward;

        Appodeal.show(Appodeal.REWARDED_VIDEO);
    }

    public void ShowAds()
    {
        bool isPremium = PlayerPrefs.GetInt("premium", 0) == 1;
        if (isPremium)
            return;

        int curAds = PlayerPrefs.GetInt("ads_count", 0);
        // Even counts show an ad: counts 0, 2 and 4 show, while 1 and 3 skip, so every other call
        // shows one.
        if (curAds % 2 == 0)
        {
            Appodeal.show(Appodeal.INTERSTITIAL);
        }
        curAds++;
        PlayerPrefs.SetInt("ads_count", curAds);
    }

    public void onRewardedVideoLoaded(bool precache)
    {

    }

    public void onRewardedVideoFailedToLoad()
    {

    }

    public void onRewardedVideoShown()
    {

    }

    public void onRewardedVideoFinished(double amount, string name)
    {
        // Credits the amount saved by ShowReward rather than the SDK's amount, then hides the
        // reward button.
        GameData.instance.ChangeGold(reward);

        MenuManager.instance.buttonReward.SetActive(false);
    }

    public void onRewardedVideoClosed(bool finished)
    {

    }

    public void onRewardedVideoExpired()
    {

    }

    public void onInterstitialLoaded(bool isPrecache)
    {

    }

    public void onInterstitialFailedToLoad()
    {

    }

    public void onInterstitialShown()
    {

    }

    public void onInterstitialClosed()
    {

    }

    public void onInterstitialClicked() { }

    public void onInterstitialExpired()
    {
    }

    public bool IsRewardLoading()
    {
        return Appodeal.isLoaded(Appodeal.REWARDED_VIDEO);
    }
}
