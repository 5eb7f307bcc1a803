/*
 * Runs one scripted session through the engine host. It loads the consent scene, waits until
 * analytics accepts the session start, and plays five games. In each game it moves the player down
 * the track, leaves trees behind, touches a star, bumps the barrier and ends the game. It then
 * shows a rewarded video and a native ad, clicks the sound and language buttons, and sends a focus
 * loss and return. Last, it prints a summary read from GameState, PlayerProfile, MopubReceiver and
 * Amplitude's recorded events and user properties.
 */
using System;
using System.IO;
using System.Linq;
using Dordevel;
using GameServer;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Object = UnityEngine.Object;

namespace ExampleHost
{
    /// <summary>
    /// Starts the game as Unity would on a device and plays one session, delivering what the user
    /// and physics do. Prints the game's own log, then a summary.
    /// </summary>
    public static class Program
    {
        public static void Main()
        {
            // Disposed only when Main returns, so it stays in place for the whole session,
            // including the final Quit.
            using var server = new StandInServer();
            server.UseAsProxy();
            // Must come before LoadScene(0): it registers the scene builders that the scene index
            // refers to, and the prefs file path.
            Scenes.Configure(Path.Combine(AppContext.BaseDirectory, "PlayerPrefs.json"));

            SceneManager.LoadScene(0);
            // The ?. makes a missing AcceptAnalytics read as null, which is not == true, so the
            // wait keeps running frames until the game scene exists and accepts. The result is
            // ignored, so a timeout after the default 1000 frames still carries on.
            Scenes.RunUntil(() => Object.FindObjectOfType<AcceptAnalytics>()?.SessionStartAccepted == true);
            // A condition that never holds simply runs 30 frames to let startup work finish.
            Scenes.RunUntil(() => false, 30);

            // Fetched once and reused for every game and for the summary.
            var gameState = Object.FindObjectOfType<GameState>();
            for (int game = 1; game <= 5; game++)
            {
                Console.WriteLine($"--- game {game}: play");
                // Each game starts from the origin, so LeaveSegment's nearest-segment search
                // begins at the track start.
                GameObject.FindGameObjectWithTag("Player").transform.position = Vector3.zero;
                Click("PlayButton");
                // The number of steps grows with the game: game 1 takes 9 steps, game 5 takes 13.
                for (int step = 0; step < 8 + game; step++)
                {
                    Deliver.LeaveSegment();
                    Deliver.LeaveTrees();
                    // One frame per step, after both exits, so the game reacts to the messages
                    // just sent.
                    EngineHost.Frame();
                }
                // Prints false when no StarCollectible exists in the scene.
                Console.WriteLine("--- touch a star: " + Deliver.TouchStar());
                Deliver.BumpBarrier();
                Scenes.RunUntil(() => false, 90);
                Console.WriteLine("--- game over");
                // GameOver returns early when no game is playing, so it raises GameOverEvent only
                // if the game is still running here.
                gameState.GameOver();
                Scenes.RunUntil(() => false, 360);
            }

            Console.WriteLine("--- rewarded video");
            // Only the two printed callbacks show when the reward is granted and when the video
            // closes.
            DordevelLocator.getPlugin().ShowRewardedVideoAd(() => Console.WriteLine("--- reward granted"), () => Console.WriteLine("--- rewarded video closed"));
            Scenes.RunUntil(() => false, 10);

            Console.WriteLine("--- native ad");
            var nativeAd = GameObject.Find("NativeAd");
            Action click = DordevelLocator.getPlugin().ShowNativeOn(nativeAd.GetComponent<Image>(), nativeAd.GetComponentInChildren<Text>());
            Console.WriteLine($"--- native ad shows \"{nativeAd.GetComponentInChildren<Text>().text}\", picture {nativeAd.GetComponent<Image>().sprite != null}");
            // ShowNativeOn may return no action, so the click is invoked only when one came back.
            click?.Invoke();

            Click("SoundButton");
            Console.WriteLine($"--- sound button: sounds {PlayerProfile.Instance.CurrentSettings.SoundsAreEnabled}, volume {AudioListener.volume}");
            Click("LanguageButton");
            Console.WriteLine("--- language button: " + Localizator.GetLanguage());

            Console.WriteLine("--- leave the app and come back");
            EngineHost.SendFocus(false);
            EngineHost.SendFocus(true);
            Scenes.RunUntil(() => false, 60);

            var receiver = Object.FindObjectOfType<MopubReceiver>();
            var amplitude = Amplitude.Instance;
            Console.WriteLine("=== Summary");
            // BeginGameplay resets both counters, so this is only the fifth game's score: segments
            // passed plus stars collected.
            Console.WriteLine($"last score: {gameState.TotalGameScore} (stars {gameState.StarsCollected}, segments {gameState.SegmentsPassed})");
            Console.WriteLine($"best score: {PlayerProfile.Instance.BestScore}");
            Console.WriteLine($"session number: {PlayerProfile.Instance.UserProperties.SessionNumber}");
            Console.WriteLine($"experiment: {PlayerProfile.Instance.UserProperties.ActiveExperiment}");
            Console.WriteLine($"prices: interstitial {receiver.InterstitialPrice}, rewarded {receiver.RewardedPrice}");
            Console.WriteLine("analytics events: " + string.Join(", ", amplitude.Events.Select(e => e.name)));
            Console.WriteLine("analytics user properties: " + string.Join(", ", amplitude.UserProperties.Select(p => p.Key + "=" + p.Value)));
            EngineHost.Quit();
        }

        /// <summary>
        /// GameObject.Find returns only active objects, so a missing or inactive button gives null
        /// and the GetComponent call throws.
        /// </summary>
        private static void Click(string buttonName)
        {
            GameObject.Find(buttonName).GetComponent<Button>().onClick.Invoke();
        }
    }
}
