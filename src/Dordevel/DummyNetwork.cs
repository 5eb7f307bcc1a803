/*
 * Ad network that does nothing: every readiness, enabled and support check returns false, loads
 * and shows are empty, and ShowNative returns null. NetworksFactory hands it out as the fallback,
 * and NetworkSingleton returns its interfaces for any capability another network lacks, so callers
 * always get a non-null interface object.
 */
using System;
using UnityEngine.UI;

namespace Dordevel
{
    public class DummyNetwork : NetworkSingleton, INetworkInterstitial, INetworkRewarded, INetworkNative
    {

        void INetworkInterstitial.OnInitInterstitial()
        {
        }

        void INetworkInterstitial.OnBeginLoadInterstitial()
        {
        }

        bool INetworkInterstitial.IsInterstitialReady()
        {
            return false;
        }

        void INetworkInterstitial.ShowInterstitial()
        {
        }

        bool INetworkInterstitial.IsInterstitialEnabled()
        {
            return false;
        }

        /// <summary>
        /// The callbacks are ignored, so neither onComplete nor onClose is ever invoked.
        /// </summary>
        void INetworkRewarded.OnInitRewarded(Action onComplete, Action onClose)
        {
        }

        void INetworkRewarded.OnBeginLoadRewarded()
        {
        }
        bool INetworkRewarded.IsRewardedReady()
        {
            return false;
        }

        void INetworkRewarded.ShowRewarded()
        {
        }

        bool INetworkRewarded.IsRewardedEnabled()
        {
            return false;
        }

        public void OnInitNative()
        {
        }

        public void LoadNative()
        {
        }

        public bool IsSupported()
        {
            return false;
        }

        public void OnUpdateNative()
        {
        }
        public bool IsNativeLoaded()
        {
            return false;
        }

        public Action ShowNative(Image icon, Text label)
        {
            // Callers receive a null Action and must check it before invoking it.
            return null;
        }
    }
}
