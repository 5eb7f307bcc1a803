/*
 * Wraps the MoPub Android plugin for interstitial and rewarded ads behind the project's network
 * interfaces. For each format, the OnInit method reads the ad unit from the ID checker and loads
 * plugins, then the OnBeginLoad method subscribes to MoPubManager's static events and makes the
 * first request; init must come first, since the handlers compare against the stored ad unit and
 * the rewarded callbacks are stored there. Loaded and loading flags, updated by the handlers, keep
 * one request in flight and answer the ready checks. Showing an ad records its type so the next
 * OnApplicationFocus can request a replacement.
 */
using System;

namespace Dordevel
{
    public class MopubNetwork : NetworkSingleton, INetworkInterstitial, INetworkRewarded
    {
        private bool isInterstitialEnabled;
        private bool isRewardedEnabled;
        private bool isInterstitialLoaded;
        private bool isRewardedLoaded;

        private Action onComplete;
        private Action onClose;

        private string interstitialAdUnit;
        private string rewardedAdUnit;

        private bool isInterstitialLoading;
        private bool isRewardedLoading;

        /// <summary>
        /// 0 means nothing pending, 1 an interstitial and 2 a rewarded ad was last shown;
        /// OnApplicationFocus reads and resets it.
        /// </summary>
        private int lastShownAdType = 0;

        public void OnInitInterstitial()
        {
            interstitialAdUnit = IDChecker.DordevelIDChecker.GetTokenByType(IDChecker.TokenType.Mopub_interstitial);

            // An empty or missing ad unit marks the format disabled and skips the plugin load.
            isInterstitialEnabled = !string.IsNullOrEmpty(interstitialAdUnit);
            isInterstitialLoading = false;
            if (isInterstitialEnabled)
            {
                MoPubAndroid.LoadInterstitialPluginsForAdUnits(new[] {interstitialAdUnit});
            }
        }

        private void LoadInterstitialIfNotLoaded()
        {
            if (!isInterstitialLoaded)
                LoadInterstitial();
		}
		
        private void LoadInterstitial()
		{
            // While a request is in flight, extra calls from expiry, dismissal, focus or retry are
            // dropped here.
            if (isInterstitialLoading)
                return;

		    // Cleared so IsInterstitialReady reports false until the loaded event arrives.
		    isInterstitialLoaded = false;
		    isInterstitialLoading = true;
		    MoPubAndroid.RequestInterstitialAd(interstitialAdUnit, "", "");
		    UnityEngine.Debug.Log(GetType().Name+ " interstitial ads begin to load...");
		}

        public void OnBeginLoadInterstitial()
        {
            // Handlers are added on every call and are not removed here; each ignores events for
            // other ad units.
            MoPubManager.OnInterstitialFailedEvent += (adUnit, error) =>
            {
                if (adUnit != interstitialAdUnit)
                    return;

                isInterstitialLoading = false;
                // After a failed load, retries after a delay of 30 through the plugin, but only if
                // nothing has loaded meanwhile.
                DordevelLocator.getPlugin().ExecuteWithDelay(30, LoadInterstitialIfNotLoaded);
                UnityEngine.Debug.Log(GetType().Name + " interstitial ads failed to load... " + error);
            };

            MoPubManager.OnInterstitialLoadedEvent += (adUnit) =>
            {
                if (adUnit != interstitialAdUnit)
                    return;

                isInterstitialLoading = false;
                isInterstitialLoaded = true;
                UnityEngine.Debug.Log(GetType().Name + " interstitial ads loaded...");
            };

            // Expiry and dismissal both start a new request, which also clears the loaded flag.
            MoPubManager.OnInterstitialExpiredEvent += (adUnit) =>
            {
                if (adUnit != interstitialAdUnit)
                    return;

                LoadInterstitial();
            };

            MoPubManager.OnInterstitialDismissedEvent += (adUnit) =>
            {
                if (adUnit != interstitialAdUnit)
                    return;

                LoadInterstitial();
            };
            LoadInterstitial();
        }

        public bool IsInterstitialReady()
        {
            // Only the loaded flag is checked; showing does not clear it, the reload after
            // dismissal does.
            return isInterstitialLoaded;
        }

        public void ShowInterstitial()
        {
            UnityEngine.Debug.Log(GetType().Name + " interstitial show...");
            // Lets OnApplicationFocus reload this format when the app regains focus after the ad.
            lastShownAdType = 1;
            MoPubAndroid.ShowInterstitialAd(interstitialAdUnit);
        }

        public bool IsInterstitialEnabled()
        {
            return isInterstitialEnabled;
        }

        public void OnInitRewarded(Action onComplete, Action onClose)
        {
            // Stored here and invoked by the handlers OnBeginLoadRewarded adds, so this must run
            // before those events fire.
            this.onComplete = onComplete;
            this.onClose = onClose;

            rewardedAdUnit = IDChecker.DordevelIDChecker.GetTokenByType(IDChecker.TokenType.Mopub_rewarded);

            isRewardedEnabled = !string.IsNullOrEmpty(rewardedAdUnit);
            isRewardedLoading = false;
            if (isRewardedEnabled)
            {
                MoPubAndroid.LoadRewardedVideoPluginsForAdUnits(new[] { rewardedAdUnit });
            }
        }

        private void LoadRewardedIfNotLoaded()
        {
            if (!isRewardedLoaded)
                LoadRewarded();
        }

        private void LoadRewarded()
        {
            if (isRewardedLoading)
                return;

            isRewardedLoaded = false;
            isRewardedLoading = true;
            MoPubAndroid.RequestRewardedVideo(rewardedAdUnit);
            UnityEngine.Debug.Log(GetType().Name + " rewarded ads begin to load...");
        }

        public void OnBeginLoadRewarded()
        {
            MoPubManager.OnRewardedVideoFailedEvent += (adUnit, error) =>
            {
                if (adUnit != rewardedAdUnit)
                    return;

                isRewardedLoading = false;
                // Same delayed retry rule as for interstitials.
                DordevelLocator.getPlugin().ExecuteWithDelay(30, LoadRewardedIfNotLoaded);
                UnityEngine.Debug.Log(GetType().Name + " rewarded ads failed to load... " + error);
            };

            MoPubManager.OnRewardedVideoLoadedEvent += (adUnit) =>
            {
                if (adUnit != rewardedAdUnit)
                    return;

                isRewardedLoaded = true;
                isRewardedLoading = false;
                UnityEngine.Debug.Log(GetType().Name + " rewarded ads loaded...");
            };

            MoPubManager.OnRewardedVideoExpiredEvent += (adUnit) =>
            {
                if (adUnit != rewardedAdUnit)
                    return;

                LoadRewarded();
            };

            MoPubManager.OnRewardedVideoClosedEvent += (adUnit) =>
            {
                if (adUnit != rewardedAdUnit)
                    return;

                // onClose runs before the reload, on every close whether or not a reward event
                // came first.
                if (onClose != null)
                    onClose();

                LoadRewarded();
            };

            MoPubManager.OnRewardedVideoReceivedRewardEvent += (adUnit, reward, rewardValue) =>
            {
                if (adUnit != rewardedAdUnit)
                    return;

                UnityEngine.Debug.Log(GetType().Name + " rewarded shown...");
                // A reward event calls onComplete; the reward type and amount are not used.
                if (onComplete != null)
                    onComplete();
            };
            LoadRewarded();
        }

        public bool IsRewardedReady()
        {
            return isRewardedLoaded;
        }

        public void ShowRewarded()
        {
            UnityEngine.Debug.Log(GetType().Name + " rewarded show...");
            lastShownAdType = 2;
            MoPubAndroid.ShowRewardedVideo(rewardedAdUnit);
        }

        public bool IsRewardedEnabled()
        {
            return isRewardedEnabled;
        }

        public void OnApplicationFocus()
        {
            UnityEngine.Debug.Log("OnApplicationFocus " + lastShownAdType);
            // Requests a replacement for the last shown format after a 0.5 delay; if a request is
            // already in flight the loading guard drops it.
            if (lastShownAdType == 2)
                DordevelLocator.getPlugin().ExecuteWithDelay(0.5f, LoadRewarded);
            else if (lastShownAdType == 1)
                DordevelLocator.getPlugin().ExecuteWithDelay(0.5f, LoadInterstitial);
            // Reset so a later focus change without a shown ad triggers no reload.
            lastShownAdType = 0;
        }
    }
}
