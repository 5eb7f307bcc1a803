// Stand-in for the MoPub Unity SDK (an ad service, not rebuilt): the object that raises the SDK's
// events on the main loop, on a frame after the call that caused them. See README.md.
using System;
using System.Collections.Generic;
using UnityEngine;

public class MoPubManager : MonoBehaviour
{
    #region Events

    public static event Action<string> OnSdkInitializedEvent;
    public static event Action OnConsentDialogLoadedEvent;
    public static event Action<string> OnConsentDialogFailedEvent;
    public static event Action<string, string, bool> OnConsentStatusChangedEvent;

    public static event Action<string> OnInterstitialLoadedEvent;
    public static event Action<string, string> OnInterstitialFailedEvent;
    public static event Action<string> OnInterstitialDismissedEvent;
    public static event Action<string> OnInterstitialExpiredEvent;

    public static event Action<string> OnRewardedVideoLoadedEvent;
    public static event Action<string, string> OnRewardedVideoFailedEvent;
    public static event Action<string> OnRewardedVideoExpiredEvent;
    public static event Action<string> OnRewardedVideoClosedEvent;
    public static event Action<string, string, float> OnRewardedVideoReceivedRewardEvent;
    #endregion

    private static MoPubManager instance;
    private readonly List<Action> pending = new List<Action>();

    /// <summary>
    /// Queues an SDK callback for this object's next Update.
    /// </summary>
    internal static void Later(Action callback)
    {
        if (instance == null)
        {
            var managerObject = new GameObject("MoPubManager");
            DontDestroyOnLoad(managerObject);
            instance = managerObject.AddComponent<MoPubManager>();
        }

        instance.pending.Add(callback);
    }

    private void Update()
    {
        Action[] callbacks = pending.ToArray();
        pending.Clear();
        foreach (var callback in callbacks)
        {
            try
            {
                callback();
            }
            catch (Exception exc)
            {
                Debug.LogError("Exception in MoPub callback: " + exc);
            }
        }
    }

    #region Raising

    internal static void RaiseSdkInitialized(string adUnit) => OnSdkInitializedEvent?.Invoke(adUnit);
    internal static void RaiseConsentDialogLoaded() => OnConsentDialogLoadedEvent?.Invoke();
    internal static void RaiseConsentDialogFailed(string error) => OnConsentDialogFailedEvent?.Invoke(error);
    internal static void RaiseConsentStatusChanged(string status, string oldStatus, bool canCollect) => OnConsentStatusChangedEvent?.Invoke(status, oldStatus, canCollect);
    internal static void RaiseInterstitialLoaded(string adUnit) => OnInterstitialLoadedEvent?.Invoke(adUnit);
    internal static void RaiseInterstitialFailed(string adUnit, string error) => OnInterstitialFailedEvent?.Invoke(adUnit, error);
    internal static void RaiseInterstitialDismissed(string adUnit) => OnInterstitialDismissedEvent?.Invoke(adUnit);
    internal static void RaiseInterstitialExpired(string adUnit) => OnInterstitialExpiredEvent?.Invoke(adUnit);
    internal static void RaiseRewardedVideoLoaded(string adUnit) => OnRewardedVideoLoadedEvent?.Invoke(adUnit);
    internal static void RaiseRewardedVideoFailed(string adUnit, string error) => OnRewardedVideoFailedEvent?.Invoke(adUnit, error);
    internal static void RaiseRewardedVideoExpired(string adUnit) => OnRewardedVideoExpiredEvent?.Invoke(adUnit);
    internal static void RaiseRewardedVideoClosed(string adUnit) => OnRewardedVideoClosedEvent?.Invoke(adUnit);
    internal static void RaiseRewardedVideoReceivedReward(string adUnit, string label, float amount) => OnRewardedVideoReceivedRewardEvent?.Invoke(adUnit, label, amount);
    #endregion
}
