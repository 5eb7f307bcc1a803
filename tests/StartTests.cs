/*
 * Runs the example host's Main twice, with App.Quit between to clear static state as a new process
 * would, and checks each run's log.
 */
using System;
using System.IO;
using ExampleHost;
using Xunit;

public class StartTests
{
    /// <summary>
    /// The example host plays a whole session; a second run finds the profile kept.
    /// </summary>
    [Fact]
    public void ExampleRunPlaysASessionAndKeepsTheProfile()
    {
        App.Fresh();
        File.Delete(Path.Combine(AppContext.BaseDirectory, "PlayerPrefs.json"));
        Program.Main();
        string first = App.Log.ToString();
        App.Quit();
        Program.Main();
        // Log keeps growing until Fresh, so the second run's output is whatever follows the
        // first's.
        string second = App.Log.ToString().Substring(first.Length);
        App.Quit();

        foreach (var shown in new[] { "SHOWING ADS RIGHT HERE!", "--- reward granted", "--- native ad shows \"More games\"", "session number: 6", "prices: interstitial 1.25, rewarded 2.5" })
        {
            Assert.Contains(shown, first);
        }
        // Only the first run lacks an experiment, and the kept session count carries on into the
        // second run.
        Assert.Contains("The Player without experiment was detected", first);
        Assert.DoesNotContain("The Player without experiment was detected", second);
        Assert.Contains("session number: 12", second);
    }
}
