using System.Globalization;
using com.dordevel.consent.gdpr;
using Dordevel;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

public class ConsentTests
{
    static int Scene => SceneManager.GetActiveScene().buildIndex;

    static string Start(bool answer)
    {
        App.Fresh();
        ContestDialog.UserAnswer = answer;
        string id = null;
        MoPubManager.OnSdkInitializedEvent += s => id = s;
        App.Launch();
        return id;
    }

    [Fact] // The answer is kept, MoPub starts with the interstitial id, scene 1 loads.
    public void AnswerStartsMoPubAndLoadsNextScene()
    {
        Assert.Equal("mopub-interstitial-unit-placeholder", Start(false));
        Assert.False(PolicyChecker.CanShowPersonalizedAds);
        Assert.Equal(0, PlayerPrefs.GetInt("CanShowPersonalizedAds", 1));
        Assert.Equal(1, Scene);
    }

    [Fact] // The first checker persists; a second one from a reload removes itself.
    public void SecondCheckerRemovesItself()
    {
        Start(true);
        var first = Object.FindObjectOfType<PolicyChecker>();
        Assert.True(first);
        SceneManager.LoadScene(0);
        App.Run(1);
        Assert.Equal(0, Scene);
        Assert.Equal(1, App.Count("OnClosed: "));
        Assert.Same(first, Object.FindObjectOfType<PolicyChecker>());
        first.gameObject.SetActive(false);
        Assert.NotNull(GameObject.Find("PolicyChecker"));
        Assert.Null(Object.FindObjectOfType<PolicyChecker>());
    }

    [Fact] // The button shows only in the EU, in the consent scene too, and asks again despite a stored answer.
    public void ConsentButtonAsksEuUsersAgain()
    {
        App.Fresh();
        bool shownInConsentScene = true;
        EngineHost.Scenes[0] += () => shownInConsentScene = new GameObject("ConsentButton").AddComponent<ConsentButton>().gameObject.activeSelf;
        App.Launch();
        Assert.False(shownInConsentScene);
        Assert.Null(GameObject.Find("ConsentButton"));
        App.Fresh();
        CultureInfo.CurrentCulture = new CultureInfo("de-DE");
        App.Launch();
        ContestDialog.UserAnswer = false;
        GameObject.Find("ConsentButton").GetComponent<Button>().onClick.Invoke();
        Assert.False(PolicyChecker.CanShowPersonalizedAds);
    }

    [Fact] // A "no" reaches the ads plugin and opts Amplitude out.
    public void NoReachesAdsAndAnalytics()
    {
        Start(false);
        Assert.False(DordevelLocator.getPlugin().CanShowPersonalizedAds);
        Assert.True(Amplitude.Instance.OptOut);
    }

    [Fact] // A stored answer is replied on the next launch without asking.
    public void StoredAnswerIsNotAskedAgain()
    {
        Start(false);
        App.Quit();
        ContestDialog.UserAnswer = true;
        App.Launch();
        Assert.False(PolicyChecker.CanShowPersonalizedAds);
    }

    [Fact] // With no scene past the first, the consent scene stays.
    public void NoNextSceneStays()
    {
        App.Fresh();
        EngineHost.Scenes.RemoveAt(1);
        SceneManager.LoadScene(0);
        App.Run(1);
        Assert.Equal(1, App.Count("On policy close"));
        Assert.Equal(0, Scene);
    }

    [Fact] // MoPub's consent dialog: scene 1 loads only after the consent status changes.
    public void MoPubConsentLoadsSceneAfterStatusChange()
    {
        App.Fresh();
        MoPubAndroid.ShouldShowConsentDialog = true;
        int at = -1;
        MoPubManager.OnConsentStatusChangedEvent += (s, o, c) => at = Scene;
        App.Launch();
        Assert.Equal(0, at);
        App.Fresh();
        MoPubAndroid.ShouldShowConsentDialog = true;
        MoPubAndroid.Fill = false;
        App.Launch();
        Assert.Equal(1, App.Count("OnConsentDialogFailedEvent"));
    }
}
