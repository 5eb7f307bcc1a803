/*
 * Fans interstitial calls out to a fixed set of ad networks obtained from NetworksFactory. The
 * constructor creates and initialises one wrapper per network, Load asks each of them to start
 * loading, and Show walks the priority queue and displays the first network that reports a ready
 * ad. IsLoaded is true as soon as any one network is ready, which Show uses as an early exit.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Dordevel
{
    
    public class DordevelInterstitialWrapper
    {

        /// <summary>
        /// One wrapper per network; the ContainsKey check in the constructor keeps a repeated
        /// network from being added twice, which Add would reject with an exception.
        /// </summary>
        private readonly Dictionary<AdNetwork, NetworkSingleton> networkWrappers = new Dictionary<AdNetwork, NetworkSingleton>();
        /// <summary>
        /// Show order, kept separately because Dictionary enumeration order is not a priority
        /// guarantee.
        /// </summary>
        private readonly AdNetwork[] networksQueue;

        public bool IsLoaded
        {
            get
            {
                bool result = false;
                foreach (var wrapperPair in networkWrappers)
                {
                    result |= wrapperPair.Value.GetInterstitial().IsInterstitialReady();
                    if (result) return true;
                }
                return result;
            }
        }

        public DordevelInterstitialWrapper()
        {
            // This order sets show priority: Mopub is tried before DordevelAds.
            var networksToInit = new AdNetwork[] { AdNetwork.Mopub, AdNetwork.DordevelAds };
            for (int i = 0; i < networksToInit.Length; ++i)
            {
                if (!networkWrappers.ContainsKey(networksToInit[i]))
                {
                    var netWrapper = NetworksFactory.GetWrapperFor(networksToInit[i]);
                    netWrapper.GetInterstitial().OnInitInterstitial();
                    networkWrappers.Add(networksToInit[i], netWrapper);
                }
            }
            this.networksQueue = networksToInit;
        }
        
        public void Load()
        {
            foreach (var wrapperPair in networkWrappers)
            {
                wrapperPair.Value.GetInterstitial().OnBeginLoadInterstitial();
            }
        }
        
        public void Show()
        {
            // Skips the queue walk entirely when no network has an ad ready.
            if (!IsLoaded)
            {
                return;
            }
            
            for (int i = 0; i < networksQueue.Length; ++i)
            {
                var network = networksQueue[i];
                if (TryShowNetwork(network))
                {
                    break;
                }
            }
        }

        /// <summary>
        /// Returns false both when the network is absent from the dictionary and when it has no
        /// ready ad, so Show moves on to the next network in either case.
        /// </summary>
        private bool TryShowNetwork(AdNetwork network)
        {
            foreach (var wrapperPair in networkWrappers)
            {
                if (wrapperPair.Key == network)
                {
                    if (wrapperPair.Value.GetInterstitial().IsInterstitialReady())
                    {
                        Debug.Log("Show " + network + " interstitial");
                        wrapperPair.Value.GetInterstitial().ShowInterstitial();
                        return true;
                    }
                    return false;
                }
            }

            return false;
        }
    }
}
