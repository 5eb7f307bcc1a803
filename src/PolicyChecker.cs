using UnityEngine;
using UnityEngine.SceneManagement;
using Dordevel;
using IDChecker = Dordevel.IDChecker;

public class PolicyChecker : MonoBehaviour
{
    public static bool CanShowPersonalizedAds = true;

    [SerializeField] private bool testMode;

    private static PolicyChecker instance;

    private System.Action<bool> onClose;

    private AndroidJavaClass contestDialogClass;

    private string GetPolicyUrl()
    {
        string myPackageName = Application.identifier.ToLower();
        if (myPackageName.StartsWith("com.selrarel") || myPackageName.StartsWith("com.dordevel"))
        {
            return "https://docs.example/privacy-policy-1";
        }

        if (myPackageName.StartsWith("com.cytetix"))
        {
            return "https://docs.example/privacy-policy-2";
        }

        if (myPackageName.StartsWith("com.welvenex"))
        {
            return "https://docs.example/privacy-policy-3";
        }

        if (myPackageName.StartsWith("com.evretor"))
        {
            return "https://docs.example/privacy-policy-4";
        }

        return "https://docs.example/privacy-policy-3";
    }

    private void Start()
    {
        if (instance != this && instance != null)
        {
            Destroy(this);
            return;
        }

        CanShowPersonalizedAds = true;
        instance = this;
        DontDestroyOnLoad(gameObject);

        contestDialogClass = new AndroidJavaClass("com.dordevel.consent.gdpr.ContestDialog");
        ShowDialog(false, res =>
        {
            Debug.Log("On policy close: " + res);

#if UNITY_ANDROID || UNITY_IPHONE
            var mopubId = IDChecker.DordevelIDChecker.GetTokenByType(IDChecker.TokenType.Mopub_interstitial);
            var configuration = new MoPubBase.SdkConfiguration()
            {
                AdUnitId = mopubId,
                MediatedNetworks = new MoPubBase.MediatedNetwork[]
                {
                    new MoPubBase.SupportedNetwork.AdMob(),
                    new MoPubBase.SupportedNetwork.Unity(),
                    new MoPubBase.SupportedNetwork.AppLovin(),
                    new MoPubBase.SupportedNetwork.Facebook(),
                    new MoPubBase.SupportedNetwork.IronSource()
                }
            };
            MoPubAndroid.InitializeSdk(configuration);

            MoPubManager.OnSdkInitializedEvent += (s) =>
            {
                Debug.Log("Mopub inited, MoPub.ShouldShowConsentDialog = " + MoPubAndroid.ShouldShowConsentDialog);

                if (MoPubAndroid.ShouldShowConsentDialog)
                {
                    MoPubManager.OnConsentDialogLoadedEvent += () =>
                    {
                        MoPubAndroid.ShowConsentDialog();
                        Debug.Log("ShowConsentDialog");
                    };

                    MoPubManager.OnConsentDialogFailedEvent += error =>
                    {
                        Debug.Log("OnConsentDialogFailedEvent");
                        LoadNextScene();
                    };

                    MoPubManager.OnConsentStatusChangedEvent += (status, oldStatus, canCollect) =>
                    {
                        Debug.Log("OnConsentStatusChangedEvent");
                        LoadNextScene();
                    };

                    MoPubAndroid.LoadConsentDialog();
                }
                else
                {
                    LoadNextScene();
                }
            };
#else
    LoadNextScene();
#endif
        });
    }

    public static bool IsEuUser()
    {
        AndroidJavaClass playerClass = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
        AndroidJavaObject activity = playerClass.GetStatic<AndroidJavaObject>("currentActivity");
        return new AndroidJavaClass("com.dordevel.consent.gdpr.ContestDialog").CallStatic<bool>("isEuUser", activity);
    }

    public static void ShowDialog(bool forceAsk, System.Action<bool> onClose)
    {
        instance.onClose = onClose;
        AndroidJavaClass playerClass = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
        AndroidJavaObject activity = playerClass.GetStatic<AndroidJavaObject>("currentActivity");
        instance.contestDialogClass.CallStatic("showDialog", activity, forceAsk, instance.testMode,
            instance.GetPolicyUrl(), instance.gameObject.name, "OnPolicyCheckerClosed");
    }

    public void OnPolicyCheckerClosed(string message)
    {
        Debug.Log("OnClosed: " + message);

        if (onClose != null)
        {
            CanShowPersonalizedAds = message == "1";
            PlayerPrefs.SetInt("CanShowPersonalizedAds", CanShowPersonalizedAds ? 1 : 0);
            onClose(CanShowPersonalizedAds);
        }
    }

    private void LoadNextScene()
    {
        var nextSceneIndex = SceneManager.GetActiveScene().buildIndex + 1;
        if (nextSceneIndex < SceneManager.sceneCountInBuildSettings)
        {
            SceneManager.LoadScene(nextSceneIndex);
        }
    }
}
