// Stand-in for the MoPub Unity SDK (an ad service, not rebuilt): the calls into the native SDK.
// Nothing is fetched or shown; each call's outcome arrives later as MoPubManager's events. See
// README.md.
using System.Collections.Generic;
using com.unity3d.player;

public class MoPubAndroid : MoPubBase
{
    #region Stand-in settings

    /// <summary>
    /// Whether requests fill; a test switches it off to reach the failure path.
    /// </summary>
    public static bool Fill = true;

    /// <summary>
    /// Whether MoPub asks for its own consent dialog; false unless a test sets it.
    /// </summary>
    public static bool ShouldShowConsentDialog { get; set; }
    #endregion

    private static readonly HashSet<string> pluginsLoaded = new HashSet<string>();
    private static readonly HashSet<string> interstitialsLoaded = new HashSet<string>();
    private static readonly HashSet<string> rewardedLoaded = new HashSet<string>();

    public static void InitializeSdk(SdkConfiguration configuration)
    {
        MoPubManager.Later(() => MoPubManager.RaiseSdkInitialized(configuration.AdUnitId));
    }

    /// <summary>
    /// The dialog loads, or fails when fill is off.
    /// </summary>
    public static void LoadConsentDialog()
    {
        bool fills = Fill;
        MoPubManager.Later(() =>
        {
            if (fills)
            {
                MoPubManager.RaiseConsentDialogLoaded();
            }
            else
            {
                MoPubManager.RaiseConsentDialogFailed("NO_FILL");
            }
        });
    }

    public static void ShowConsentDialog()
    {
        MoPubManager.Later(() => MoPubManager.RaiseConsentStatusChanged("explicit_yes", "unknown", true));
    }

    public static void LoadInterstitialPluginsForAdUnits(string[] adUnits)
    {
        pluginsLoaded.UnionWith(adUnits);
    }

    public static void LoadRewardedVideoPluginsForAdUnits(string[] adUnits)
    {
        pluginsLoaded.UnionWith(adUnits);
    }

    public static void RequestInterstitialAd(string adUnit, string keywords, string userDataKeywords)
    {
        bool fills = Fill && pluginsLoaded.Contains(adUnit);
        MoPubManager.Later(() =>
        {
            if (!fills)
            {
                MoPubManager.RaiseInterstitialFailed(adUnit, "NO_FILL");
                return;
            }

            interstitialsLoaded.Add(adUnit);
            MoPubManager.RaiseInterstitialLoaded(adUnit);
            UnityPlayer.UnitySendMessage("MopubReceiver", "OnInterstitialLoaded", adUnit + "|MoPub");
        });
    }

    public static void ShowInterstitialAd(string adUnit)
    {
        if (interstitialsLoaded.Remove(adUnit))
        {
            MoPubManager.Later(() => MoPubManager.RaiseInterstitialDismissed(adUnit));
        }
    }

    public static void RequestRewardedVideo(string adUnit)
    {
        bool fills = Fill && pluginsLoaded.Contains(adUnit);
        MoPubManager.Later(() =>
        {
            if (!fills)
            {
                MoPubManager.RaiseRewardedVideoFailed(adUnit, "NO_FILL");
                return;
            }

            rewardedLoaded.Add(adUnit);
            MoPubManager.RaiseRewardedVideoLoaded(adUnit);
            UnityPlayer.UnitySendMessage("MopubReceiver", "OnRewardedLoaded", adUnit + "|MoPub");
        });
    }

    public static void ShowRewardedVideo(string adUnit)
    {
        if (rewardedLoaded.Remove(adUnit))
        {
            MoPubManager.Later(() =>
            {
                MoPubManager.RaiseRewardedVideoReceivedReward(adUnit, "reward", 1f);
                MoPubManager.RaiseRewardedVideoClosed(adUnit);
            });
        }
    }

    /// <summary>
    /// Stand-in only: the loaded ad on this unit expires, as the SDK reports when an ad grows old.
    /// </summary>
    public static void ExpireAd(string adUnit)
    {
        if (interstitialsLoaded.Remove(adUnit))
        {
            MoPubManager.Later(() => MoPubManager.RaiseInterstitialExpired(adUnit));
        }

        if (rewardedLoaded.Remove(adUnit))
        {
            MoPubManager.Later(() => MoPubManager.RaiseRewardedVideoExpired(adUnit));
        }
    }
}
