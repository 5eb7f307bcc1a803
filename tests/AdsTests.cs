using System.Globalization;
using Dordevel;
using Dordevel.IDChecker;
using ExampleHost;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class AdsTests
{
    const string Key = "_lastLoadedPrices32525756rdfb33b43b";
    static readonly string Unit = DordevelIDChecker.GetTokenByType(TokenType.Mopub_interstitial);

    static IDordevel Start(bool fill = true)
    {
        App.Fresh();
        MoPubAndroid.Fill = fill;
        var p = DordevelLocator.getPlugin();
        App.Run(1);
        return p;
    }

    static MopubReceiver Receiver(string cache)
    {
        App.Fresh();
        CultureInfo.CurrentCulture = new CultureInfo("de-DE");
        PlayerPrefs.SetString(Key, cache);
        return new GameObject().AddComponent<MopubReceiver>();
    }

    [Fact]
    public void PluginFoundOrMadeAndLoads()
    {
        App.Fresh();
        var own = new GameObject().AddComponent<DordevelPlugin>();
        Assert.Same(own, DordevelLocator.getPlugin());
        var p = Start();
        Assert.Same(p, DordevelLocator.getPlugin());
        Assert.NotNull(p.GetGameObject().GetComponent<DordevelAds>());
        Assert.True(p.IsInterstitialLoaded && p.IsRewardedVideoLoaded);
        Assert.Equal(1, App.Count("Begin load native: DordevelAds"));
    }

    [Fact]
    public void InterstitialOnceFromMopubThenDisabled()
    {
        var p = Start();
        p.ShowInterstitial();
        p.ShowInterstitial();
        Assert.Equal(1, App.Count("Show Mopub interstitial"));
        Assert.Equal(0, App.Count("Show DordevelAds interstitial"));
        App.Run(6);
        p.DisableAds();
        p.ShowInterstitial();
        Assert.Equal(1, App.Count("interstitial show..."));
        Assert.True(p.IsRewardedVideoLoaded);
        Assert.NotNull(p.ShowNativeOn(new GameObject().AddComponent<Image>(), new GameObject().AddComponent<Text>()));
    }

    [Fact]
    public void RewardedCallbacksAndSecondCallDropped()
    {
        var p = Start();
        int done = 0, closed = 0, other = 0;
        p.ShowRewardedVideoAd(() => done++, () => closed++);
        Assert.True(p.IsRewardedVideoShowing);
        p.ShowRewardedVideoAd(() => other++, () => other++);
        Assert.Equal(1, App.Count("Already showing!"));
        App.Run(0.1f);
        Assert.Equal((1, 1, 0), (done, closed, other));
        Assert.False(p.IsRewardedVideoShowing);
    }

    [Fact]
    public void NativeFillsImageAndText()
    {
        var p = Start();
        var img = new GameObject().AddComponent<Image>();
        var txt = new GameObject().AddComponent<Text>();
        var click = p.ShowNativeOn(img, txt);
        Assert.NotNull(img.sprite);
        Assert.Equal("More games", txt.text);
        click();
        Assert.Equal(1, App.Count("DordevelAds native ad clicked"));
        img.sprite = null;
        txt.text = "x";
        Assert.Same(click, p.ShowNativeOn(img, txt));
        Assert.Null(img.sprite);
        Assert.Equal("x", txt.text);
    }

    [Fact]
    public void EventsAndIdsReachDordevelAds()
    {
        var p = Start();
        p.SendEvent("a");
        p.SendEvent("a", "b");
        p.SendEvent("a", "b", "c");
        p.SendEvent("a", "b", "c", "d");
        p.SendEvent("a", "b", "c", "d", "e");
        var ads = p.GetGameObject().GetComponent<DordevelAds>();
        Assert.Equal(new[] { 1, 2, 3, 4, 5 }, ads.SentEvents.ConvertAll(e => e.Length));
        Assert.Equal(new[] { "a", "b", "c", "d", "e" }, ads.SentEvents[4]);
        Assert.Equal(ads.GetUserIds(), p.GetUserIds());
    }

    [Fact]
    public void ExecuteWithDelayUsesScaledTime()
    {
        var p = Start();
        int n = 0;
        Time.timeScale = 0.5f;
        p.ExecuteWithDelay(1, () => n++);
        p.ExecuteWithDelay(1, null);
        App.Run(1.9f);
        Assert.Equal(0, n);
        App.Run(0.2f);
        Assert.Equal(1, n);
        Assert.DoesNotContain("Exception", App.Log.ToString());
    }

    [Fact]
    public void ExpiredDismissedAndFocusReload()
    {
        var p = Start();
        MoPubAndroid.ExpireAd(Unit);
        App.Run(0.1f);
        Assert.Equal(2, App.Count("interstitial ads loaded"));
        p.ShowInterstitial();
        App.Run(0.1f);
        Assert.Equal(3, App.Count("interstitial ads loaded"));
        EngineHost.SendFocus(true);
        App.Run(0.4f);
        Assert.Equal(3, App.Count("interstitial ads begin to load"));
        App.Run(0.2f);
        Assert.Equal(4, App.Count("interstitial ads loaded"));
        EngineHost.SendFocus(true);
        App.Run(1);
        Assert.Equal(4, App.Count("interstitial ads begin to load"));
        Assert.Equal(1, App.Count("rewarded ads begin to load"));
    }

    [Fact]
    public void GameOversShowAdsEveryTwoToFive()
    {
        App.Fresh();
        App.Launch();
        App.Run(1);
        var gs = Object.FindObjectOfType<GameState>();
        for (int ad = 1; ad <= 2; ad++)
        {
            int n = 0;
            while (App.Count("SHOWING ADS RIGHT HERE!") < ad && n < 9)
            {
                gs.BeginGameplay();
                gs.GameOver();
                n++;
            }
            Assert.InRange(n, 2, 5);
        }
        Assert.Equal(1, App.Count("Show Mopub interstitial"));
    }

    [Fact]
    public void ReceiverMergesCacheAndServerPrices()
    {
        var r = Receiver("a|b|1.5;" + Unit + "|MoPub|9");
        r.OnInterstitialLoaded("a|b");
        Assert.Equal(1.5f, r.InterstitialPrice);
        Assert.True(Scenes.RunUntil(() => PlayerPrefs.GetString(Key).Contains("house-ads")));
        DordevelLocator.getPlugin();
        App.Run(0.1f);
        Assert.Equal((1.25f, 2.5f), (r.InterstitialPrice, r.RewardedPrice));
        r.OnRewardedLoaded("a|b");
        Assert.Equal(1.5f, r.RewardedPrice);
        r.OnRewardedLoaded("none|x");
        Assert.Equal(0f, r.RewardedPrice);
    }

    [Fact]
    public void FailedLoadFallsBackAndRetriesAfter30s()
    {
        var p = Start(false);
        Assert.False(p.IsRewardedVideoLoaded);
        p.ShowInterstitial();
        Assert.Equal(1, App.Count("Show DordevelAds interstitial"));
        MoPubAndroid.Fill = true;
        App.Run(28.5f);
        Assert.False(p.IsRewardedVideoLoaded);
        App.Run(1);
        Assert.True(p.IsRewardedVideoLoaded);
        Assert.Equal(1, App.Count("MopubNetwork interstitial ads loaded"));
    }

    [Fact]
    public void InterstitialDelayWindow()
    {
        var p = Start();
        p.ShowInterstitial();
        App.Run(4.8f);
        p.ShowInterstitial();
        Assert.Equal(1, App.Count("interstitial show..."));
        App.Run(0.4f);
        p.ShowInterstitial();
        Assert.Equal(2, App.Count("Show Mopub interstitial"));
    }

    [Fact]
    public void RewardedCallbacksOnUpdateAfterEventsOnce()
    {
        var p = Start();
        int done = 0, closed = 0;
        p.ShowRewardedVideoAd(() => done++, () => closed++);
        EngineHost.Frame();
        Assert.Equal((0, 0), (done, closed));
        EngineHost.Frame();
        Assert.Equal((1, 1), (done, closed));
        App.Run(1);
        p.ShowRewardedVideoAd(null, () => closed++);
        App.Run(1);
        Assert.Equal((1, 2), (done, closed));
    }

    [Fact]
    public void NativeRateWindowAndRoundRobin()
    {
        var p = Start();
        var img = new GameObject().AddComponent<Image>();
        var txt = new GameObject().AddComponent<Text>();
        p.ShowNativeOn(img, txt);
        txt.text = "x";
        App.Run(19.8f);
        p.ShowNativeOn(img, txt);
        Assert.Equal("x", txt.text);
        App.Run(0.3f);
        Assert.NotNull(p.ShowNativeOn(img, txt));
        Assert.Equal("More games", txt.text);
        Assert.Equal(2, App.Count("Show native: DordevelAds"));
    }

    [Fact]
    public void PriceListSkipsBadEntries()
    {
        var r = Receiver(" x|y ; b|z|no ;c|d|3|x; e|f|4 ");
        Assert.Equal(2, r.Prices.Length);
        r.OnInterstitialLoaded("c|d");
        Assert.Equal(3f, r.InterstitialPrice);
        r.OnInterstitialLoaded("e|f");
        Assert.Equal(4f, r.InterstitialPrice);
        r.OnInterstitialLoaded("x|y");
        Assert.Equal(0f, r.InterstitialPrice);
    }
}
