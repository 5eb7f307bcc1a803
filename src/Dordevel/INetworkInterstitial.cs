/*
 * The steps a network implements for interstitials: init, begin loading, readiness and enabled
 * checks, and show.
 */
namespace Dordevel
{
    public interface INetworkInterstitial
    {
        void OnInitInterstitial();
        void OnBeginLoadInterstitial();
        bool IsInterstitialReady();
        void ShowInterstitial();
        bool IsInterstitialEnabled();
    }
}
