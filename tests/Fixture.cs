using System;
using System.Globalization;
using System.IO;
using System.Reflection;
using com.dordevel.consent.gdpr;
using Dordevel;
using ExampleHost;
using GameServer;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Starts the app as a device would, on the example host's scenes and the stand-in server.
/// </summary>
public static class App
{
    private static readonly StandInServer server = new StandInServer();
    private static readonly string prefsPath = Path.Combine(Path.GetTempPath(), $"dordevel-tests-prefs-{Environment.ProcessId}.json");
    private static readonly string repliesPath = Path.Combine(Path.GetTempPath(), $"dordevel-tests-replies-{Environment.ProcessId}");
    private static readonly StandInServer replies = new StandInServer(repliesPath);

    public static StringWriter Log { get; private set; } = new StringWriter();

    /// <summary>
    /// A new install: no prefs, the stand-ins' settings at their defaults, an English US device.
    /// </summary>
    public static void Fresh()
    {
        Quit();
        File.Delete(prefsPath);
        MoPubAndroid.Fill = true;
        MoPubAndroid.ShouldShowConsentDialog = false;
        ContestDialog.UserAnswer = true;
        CultureInfo.CurrentCulture = CultureInfo.CurrentUICulture = new CultureInfo("en-US");
        Console.SetOut(Log = new StringWriter());
    }

    /// <summary>
    /// The app quits; as a new process, it starts with the SDKs' static state and the policy checker's instance cleared.
    /// </summary>
    public static void Quit()
    {
        EngineHost.Quit();
        server.UseAsProxy();
        Scenes.Configure(prefsPath);
        foreach (var type in new[] { typeof(NetworksFactory), typeof(MoPubManager), typeof(Amplitude) })
        {
            foreach (var field in type.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic))
            {
                field.SetValue(null, null);
            }
        }
        typeof(PolicyChecker).GetField("instance", BindingFlags.Static | BindingFlags.NonPublic).SetValue(null, null);
    }

    /// <summary>
    /// Opens the first scene and runs until the game scene's session has started.
    /// </summary>
    public static void Launch()
    {
        SceneManager.LoadScene(0);
        Assert.True(Scenes.RunUntil(() => UnityEngine.Object.FindObjectOfType<AcceptAnalytics>()?.SessionStartAccepted == true));
    }

    /// <summary>
    /// Until the next Quit, the game's server answers the experiments request with this text.
    /// </summary>
    public static void ReplyExperiments(string json)
    {
        Directory.CreateDirectory(Path.Combine(repliesPath, "api"));
        File.WriteAllText(Path.Combine(repliesPath, "api", "getExperiments"), json);
        replies.UseAsProxy();
    }

    public static void Run(float seconds)
    {
        for (float t = 0; t < seconds; t += 1f / 60)
        {
            EngineHost.Frame();
        }
    }

    public static int Count(string logged)
    {
        return Log.ToString().Split(logged).Length - 1;
    }
}
