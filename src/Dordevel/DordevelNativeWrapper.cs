/*
 * Rotates native (icon) ads between networks in round-robin order with a minimum interval between
 * shows. The constructor initialises a wrapper per network but keeps in the dictionary only those
 * reporting support, then starts loading them; the queue still lists every network, and
 * unsupported ones are simply never matched in Show. Show returns the action from the network that
 * filled the icon and label, and hands back that same action while the interval has not elapsed.
 * OnUpdate must be called each frame to forward updates to the wrappers.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace Dordevel
{
    
    public class DordevelNativeWrapper
    {
        
        /// <summary>
        /// Seconds between shows; the initializer value is replaced by the constructor argument.
        /// </summary>
        private readonly int NativeMinimalShowRate = 15;
        /// <summary>
        /// Counter into the queue, taken modulo its length; it only grows, so rotation continues
        /// where the previous call stopped.
        /// </summary>
        private int _currentNetwork = 0;
        private readonly Dictionary<AdNetwork, NetworkSingleton> _networkWrappers = new Dictionary<AdNetwork, NetworkSingleton>();
        private readonly AdNetwork[] _networksQueue;
        /// <summary>
        /// Starting at Single.MinValue keeps MinValue plus the rate hugely negative, so the first
        /// Show is never throttled.
        /// </summary>
        private float _lastTimeShown = Single.MinValue;
        private Action _lastReturnedAction;

        public DordevelNativeWrapper(int nativeMinimalRefreshRate)
        {
            NativeMinimalShowRate = nativeMinimalRefreshRate;
            var networksToInit = new AdNetwork[] { AdNetwork.DordevelAds, AdNetwork.Admob};
            for (int i = 0; i < networksToInit.Length; ++i)
            {
                if (!_networkWrappers.ContainsKey(networksToInit[i]))
                {
                    var netWrapper = NetworksFactory.GetWrapperFor(networksToInit[i]);
                    netWrapper.GetNative().OnInitNative();
                    if (netWrapper.GetNative().IsSupported())
                    {
                        _networkWrappers.Add(networksToInit[i], netWrapper);
                    }
                    
                }
            }
            this._networksQueue = networksToInit;
            _currentNetwork = 0;    
            Load();
        }

        private void Load()
        {
            foreach (var wrapperPair in _networkWrappers)
            {
                if (wrapperPair.Value.GetNative().IsSupported())
                {
                    Debug.Log("Begin load native: " + wrapperPair.Key);
                    wrapperPair.Value.GetNative().LoadNative();
                }
            }
        }


        /// <summary>
        /// Show next native ad (icon)
        /// </summary>
        /// <param name="icon">Ad will be placed in Image onClick</param>
        /// <param name="label">Ad text will be set there. You can move it away with rect transform, it will be registered of clicks</param>
        public Action Show(Image icon, Text label)
        {
            // Example: rate 20, last show at 100 s; a call at 110 s returns the previous action,
            // and a call at 120 s looks for a new ad.
            if (Time.time < _lastTimeShown + NativeMinimalShowRate)
            {
                return _lastReturnedAction;
            }
            
            // At most one pass over the queue, starting after the last network tried. With
            // [DordevelAds, Admob] and counter 1, Admob is checked first; if it has nothing loaded
            // the counter becomes 2 and DordevelAds is checked next.
            for (int i = 0; i < _networksQueue.Length; ++i)
            {
                var network = _networksQueue[_currentNetwork % _networksQueue.Length];
                foreach (var wrapperPair in _networkWrappers)
                {
                    if (network == wrapperPair.Key && wrapperPair.Value.GetNative().IsSupported() && wrapperPair.Value.GetNative().IsNativeLoaded())
                    {
                        Debug.Log("Show native: " + network);
                        _currentNetwork++;
                        _lastTimeShown = Time.time;
                        _lastReturnedAction = wrapperPair.Value.GetNative().ShowNative(icon, label);
                        return _lastReturnedAction;
                    }
                }
                _currentNetwork++;
            }

            // No network had an ad loaded; neither the show time nor the last action changes, so
            // the next call tries again without waiting.
            return null;
        }

        public void OnUpdate()
        {
            foreach (var wrapperPair in _networkWrappers)
            {
                wrapperPair.Value.GetNative().OnUpdateNative();
            }
        }
    }
}
