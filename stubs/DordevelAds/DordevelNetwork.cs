// Stand-in for the house-ads SDK's network (an ad service, not rebuilt): its loads always fill;
// its native ad is a blank placeholder picture with a title. See README.md.
using System;
using UnityEngine;
using UnityEngine.UI;

namespace Dordevel
{
    public class DordevelNetwork : NetworkSingleton, INetworkInterstitial, INetworkNative
    {
        private bool isInterstitialLoaded;
        private DordevelButton nativeAd;

        public void OnInitInterstitial()
        {
        }

        public void OnBeginLoadInterstitial()
        {
            isInterstitialLoaded = true;
        }

        public bool IsInterstitialReady()
        {
            return isInterstitialLoaded;
        }

        public void ShowInterstitial()
        {
            Debug.Log("DordevelAds interstitial shown");
        }

        public bool IsInterstitialEnabled()
        {
            return true;
        }

        public void OnInitNative()
        {
        }

        public void LoadNative()
        {
            nativeAd = new DordevelButton
            {
                Texture = new Texture2D(64, 64),
                Text = "More games",
                Action = () => Debug.Log("DordevelAds native ad clicked")
            };
        }

        public bool IsSupported()
        {
            return true;
        }

        public void OnUpdateNative()
        {
        }

        public bool IsNativeLoaded()
        {
            return nativeAd != null;
        }

        public Action ShowNative(Image icon, Text label)
        {
            icon.sprite = nativeAd.GetSprite();
            label.text = nativeAd.Text;
            return nativeAd.Action;
        }
    }
}
