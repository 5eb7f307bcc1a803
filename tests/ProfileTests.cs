/*
 * Checks the player profile the launched app builds: which experiment it takes from the game's
 * server, the settings and session counts it keeps in prefs, the sound and language buttons, and
 * what reaches Amplitude. Each test starts with App.Fresh and a launch, then reads the profile
 * through U and S and the recorded events through Ev and Last. Store writes prefs that the next
 * launch reads, so it goes between App.Quit and App.Launch. LaunchAt swaps the experiments URL
 * before the session starts, so the request fails or comes back empty.
 */
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using com.dordevel.consent.gdpr;
using Dordevel;
using Dordevel.UserInterface;
using Dordevel.Utility;
using ExampleHost;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;
using Object = UnityEngine.Object;

public class ProfileTests
{
    /// <summary>
    /// The tests count this text in the log; its count tells how many launches set out to pick an
    /// experiment from the server.
    /// </summary>
    const string Ask = "The Player without experiment";
    static UserProperties U => PlayerProfile.Instance.UserProperties;
    static GameSettings S => PlayerProfile.Instance.CurrentSettings;
    /// <summary>
    /// Tests compare whole arrays, so a single extra event fails them.
    /// </summary>
    static string[] Ev => Amplitude.Instance.Events.Select(e => e.name).ToArray();
    /// <summary>
    /// Last throws on an empty list, so it is read only after a game has ended.
    /// </summary>
    static (string name, IDictionary<string, object> p) Last => Amplitude.Instance.Events.Last();

    /// <summary>
    /// Quit keeps the prefs file, which only Fresh deletes, so the next launch reads what this run
    /// saved.
    /// </summary>
    static void Relaunch()
    {
        App.Quit();
        App.Launch();
    }

    /// <summary>
    /// exp is pasted into the JSON as it is, so it must hold no quote.
    /// </summary>
    static void Store(string settings, string exp)
    {
        PlayerPrefs.SetString("GameSettings", settings);
        PlayerPrefs.SetString("UserProperty", "{\"sessionNumber\":4,\"currentExperiment\":\"" + exp + "\"}");
    }

    static void LaunchAt(string url)
    {
        SceneManager.LoadScene(0);
        // The manager must exist before its URL can be set, and the change must land before it
        // sends its request.
        Scenes.RunUntil(() => Object.FindObjectOfType<ExperimentNetworkManager>() != null);
        EngineHost.SetField(Object.FindObjectOfType<ExperimentNetworkManager>(), "experimentsUrl", url);
        Assert.True(Scenes.RunUntil(() => Object.FindObjectOfType<AcceptAnalytics>()?.SessionStartAccepted == true));
    }

    /// <summary>
    /// Each LeaveSegment passes one segment, and GameOver records level_finished, so Play(2) scores
    /// 2 with no stars.
    /// </summary>
    static GameState Play(int segments)
    {
        var g = Object.FindObjectOfType<GameState>();
        g.BeginGameplay();
        for (int i = 0; i < segments; i++)
        {
            Deliver.LeaveSegment();
        }
        g.GameOver();
        return g;
    }

    static void Click(string name) => GameObject.Find(name).GetComponent<Button>().onClick.Invoke();

    /// <summary>
    /// A bump sounds at volume 0 with sounds off and at 1 with them on.
    /// </summary>
    static float Bump()
    {
        Deliver.BumpBarrier();
        return GameObject.Find("One shot audio").GetComponent<AudioSource>().volume;
    }

    [Fact]
    public void FirstLaunchTakesServerExperiment()
    {
        App.Fresh();
        App.Launch();
        // A fresh install asks once and takes one of two experiments; sounds_on turns sounds on.
        Assert.Equal(1, App.Count(Ask));
        string exp = U.ActiveExperiment;
        Assert.Contains(exp, new[] { "sounds_on", "sounds_off" });
        Assert.Equal("1.0", S.CurrentVersion);
        Assert.Equal(exp == "sounds_on", S.SoundsAreEnabled);
        Assert.Equal(new[] { "session_start" }, Ev);
        Assert.Equal(exp, Amplitude.Instance.UserProperties["active_exp"]);
    }

    [Fact]
    public void FailedRequestGivesDefaultExperiment()
    {
        App.Fresh();
        // Nothing is served at this path, so the profile falls back to DefaultSettings with sounds
        // on.
        LaunchAt("http://db.placements.example/api/missing");
        Assert.Equal("DefaultSettings", U.ActiveExperiment);
        Assert.True(S.SoundsAreEnabled);
        Assert.Equal(new[] { "session_start" }, Ev);
    }

    [Fact]
    public void SessionGamesAndProfileReachAnalyticsAndPersist()
    {
        App.Fresh();
        App.Launch();
        Assert.Equal("amplitude-api-key-placeholder", Amplitude.Instance.ApiKey);
        Assert.Equal(1, U.SessionNumber);
        int raised = 0;
        // The event is static, so the handler comes off before the relaunch.
        UserProperties.UserPropertyEventHeader h = _ => raised++;
        UserProperties.HighscoreUpdatedEvent += h;
        var g = Play(2);
        UserProperties.HighscoreUpdatedEvent -= h;
        // Finishing the game moves the session from 1 to 2, while level_started still carries 1.
        // Score is segments plus stars: 2 + 0 = 2.
        Assert.Equal(new[] { "session_start", "level_started", "level_finished" }, Ev);
        Assert.Equal(1, Amplitude.Instance.Events[1].properties["sessionNumber"]);
        Assert.Equal(new object[] { 2, 0, 2 }, new[] { "score", "stars", "segments" }.Select(k => Last.p[k]));
        Assert.Equal(2, g.TotalGameScore);
        Assert.Equal(2, U.SessionNumber);
        Assert.Equal(2, PlayerProfile.Instance.BestScore);
        Assert.True(U.NewHighScoreReached);
        Assert.Equal(1, raised);
        string exp = U.ActiveExperiment;
        // The relaunch moves the session to 3; stars_count carries the best score, 2.
        Relaunch();
        Assert.Equal(3, U.SessionNumber);
        Assert.Equal(2, U.BestScore);
        var up = Amplitude.Instance.UserProperties;
        Assert.Equal(new object[] { 3, 2, exp }, new[] { "session_number", "stars_count", "active_exp" }.Select(k => up[k]));
    }

    [Fact]
    public void SoundButtonShowsFlipsKeepsAndMutes()
    {
        App.Fresh();
        Store("{\"currentVersion\":\"1.0\",\"soundsAreEnabled\":false}", "sounds_off");
        App.Launch();
        var b = GameObject.Find("SoundButton");
        // The stored sounds_off setting must show the private off sprite as soon as the app
        // launches.
        var off = typeof(SoundUiButton).GetField("isOffSpite", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(b.GetComponent<SoundUiButton>());
        Assert.Same(off, b.GetComponent<Button>().image.sprite);
        Assert.Equal(0f, Bump());
        Click("SoundButton");
        Assert.True(S.SoundsAreEnabled);
        Assert.NotSame(off, b.GetComponent<Button>().image.sprite);
        Assert.Equal(1f, AudioListener.volume);
        Relaunch();
        Assert.True(S.SoundsAreEnabled);
        Assert.Equal(1f, Bump());
    }

    [Fact]
    public void LanguageTogglesPersistsAndFallsBack()
    {
        App.Fresh();
        System.Globalization.CultureInfo.CurrentUICulture = new System.Globalization.CultureInfo("de-DE");
        App.Launch();
        Assert.Equal(SystemLanguage.German, Localizator.GetLanguage());
        Click("LanguageButton");
        Assert.Equal(SystemLanguage.Russian, Localizator.GetLanguage());
        Click("LanguageButton");
        App.Quit();
        Assert.Equal(SystemLanguage.English, Localizator.GetLanguage());
    }

    [Fact]
    public void VersionCheckMakesOrSkipsRequest()
    {
        App.Fresh();
        App.Launch();
        // With version 1.0 and an experiment stored, the relaunch asks nothing.
        Relaunch();
        Assert.Equal(1, App.Count(Ask));
        Assert.Equal(new[] { "session_start" }, Ev);
        App.Quit();
        // An older stored version makes the launch ask again, store 1.0 and replace the
        // experiment.
        Store("{\"currentVersion\":\"0.9\"}", "x");
        App.Launch();
        Assert.Equal(2, App.Count(Ask));
        Assert.Equal("1.0", S.CurrentVersion);
        Assert.NotEqual("x", U.ActiveExperiment);
        App.Quit();
        // An empty stored experiment also makes the launch ask, for a third time.
        Store("{\"currentVersion\":\"1.0\"}", "");
        App.Launch();
        Assert.Equal(3, App.Count(Ask));
    }

    [Fact]
    public void DefaultAfterNoExperimentsThenRetried()
    {
        App.Fresh();
        // This path returns no experiments, so DefaultSettings is taken; the relaunch asks again
        // and gets a sounds_ experiment.
        LaunchAt("http://db.placements.example/api/getPlacementsPrice/com.dordevel.game/google_play");
        Assert.Equal("DefaultSettings", U.ActiveExperiment);
        Relaunch();
        Assert.Equal(2, App.Count(Ask));
        Assert.StartsWith("sounds_", U.ActiveExperiment);
    }

    [Fact]
    public void SessionStartCountsOnce()
    {
        App.Fresh();
        App.Launch();
        // A second SessionStart changes neither the session number nor the events.
        AcceptAnalytics.Instance.SessionStart();
        Assert.Equal(1, U.SessionNumber);
        Assert.Single(Ev);
    }

    [Fact]
    public void BestScoreKeptAfterLowerScore()
    {
        App.Fresh();
        App.Launch();
        // After scores of 3 and then 1, the best score and stars_count both stay at 3.
        Play(3);
        Play(1);
        Assert.Equal(1, Last.p["score"]);
        Assert.False(U.NewHighScoreReached);
        Assert.Equal(3, PlayerProfile.Instance.BestScore);
        Assert.Equal(3, Amplitude.Instance.UserProperties["stars_count"]);
    }

    [Fact]
    public void OptOutDropsEvents()
    {
        App.Fresh();
        // Refusing consent opts Amplitude out, so no event or user property is recorded.
        ContestDialog.UserAnswer = false;
        App.Launch();
        Play(1);
        Assert.True(Amplitude.Instance.OptOut);
        Assert.Empty(Ev);
        Assert.Empty(Amplitude.Instance.UserProperties);
    }

    [Fact]
    public void SoundButtonShowsFirstLaunchExperiment()
    {
        App.Fresh();
        // The click turns sounds on, so the button started from the experiment's off setting.
        App.ReplyExperiments("{\"Items\":[{\"ExperimentName\":\"sounds_off\",\"CustomGameSettings\":{\"soundsAreEnabled\":false}}]}");
        App.Launch();
        Click("SoundButton");
        Assert.True(S.SoundsAreEnabled);
        Assert.Equal(1f, AudioListener.volume);
    }

    [Fact]
    public void ExperimentWithoutSettingsGivesDefaults()
    {
        App.Fresh();
        // An experiment without CustomGameSettings keeps its name but gets the default settings.
        App.ReplyExperiments("{\"Items\":[{\"ExperimentName\":\"bare\"}]}");
        App.Launch();
        Assert.Equal("bare", U.ActiveExperiment);
        Assert.True(S.SoundsAreEnabled);
        Assert.Equal("1.0", S.CurrentVersion);
    }
}
