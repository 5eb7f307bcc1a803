/*
 * Configures the engine host and builds the build's two scenes in code. Configure sets the app
 * identity and the prefs path, and registers the scene builders so that list position is the scene
 * index. BuildGameScene creates each root inactive, wires private serialized fields by name
 * through EngineHost.SetField, and activates the roots together at the end in a fixed order.
 * RunUntil is the frame pump the host uses both to wait for a condition and to let a set number of
 * frames pass.
 */
using System;
using System.Threading;
using Dordevel;
using Dordevel.Environments;
using Dordevel.Path;
using Dordevel.Player;
using Dordevel.UserInterface;
using Dordevel.UserInterface.Helpers;
using Dordevel.Utility;
using UnityEngine;
using UnityEngine.UI;

namespace ExampleHost
{
    /// <summary>
    /// The host's part of Unity: the player settings and the build's two scenes, built in code as
    /// their scene files would hold them. No game logic lives here.
    /// </summary>
    public static class Scenes
    {
        public static void Configure(string prefsPath)
        {
            Application.identifier = "com.dordevel.game";
            Application.version = "1.0";
            EngineHost.PrefsPath = prefsPath;
            // Cleared first so a second Configure leaves no duplicate scenes; the list index is
            // what SceneManager.LoadScene takes.
            EngineHost.Scenes.Clear();
            EngineHost.Scenes.Add(BuildConsentScene);
            EngineHost.Scenes.Add(BuildGameScene);
        }

        /// <summary>
        /// Runs frames until done() holds, letting real requests finish; false when they run out.
        /// </summary>
        public static bool RunUntil(Func<bool> done, int maxFrames = 1000)
        {
            // done is checked before each frame, so a condition that already holds returns true
            // without running any frame.
            for (int i = 0; i < maxFrames; i++)
            {
                if (done())
                {
                    return true;
                }

                EngineHost.Frame();
                // The 2 ms sleep per frame gives real requests time to finish; 1000 frames wait at
                // least about two seconds.
                Thread.Sleep(2);
            }

            // One last check after the final frame, so a condition met on that frame still returns
            // true; a maxFrames of 0 runs no frame and only reports done().
            return done();
        }

        /// <summary>
        /// Scene 0: the consent step, which loads scene 1.
        /// </summary>
        public static void BuildConsentScene()
        {
            // These objects are created active, unlike the game scene's roots, so they wake as
            // soon as their components are added.
            new GameObject("PolicyChecker").AddComponent<PolicyChecker>();
            new GameObject("MopubReceiver").AddComponent<MopubReceiver>();
        }

        /// <summary>
        /// Scene 1: the game. Each root is built inactive and woken once all exist, as a loaded
        /// scene wakes its objects together.
        /// </summary>
        public static void BuildGameScene()
        {
            // Root returns an inactive object, so components added here do not wake before every
            // reference is wired.
            var player = Root("Player");
            player.tag = "Player";
            player.AddComponent<PlayerController>();
            player.AddComponent<BoxCollider>();

            // The segment is a root left out of the activation list, so it stays an inactive
            // template; ObjectPool activates each copy it hands out.
            var segmentPrefab = Root("PathSegment");
            var walls = Child(segmentPrefab, "Walls", Vector3.zero);
            // With the 0.35 scale the four walls sit at (±0.35, 0, ±0.35) around the segment's
            // centre.
            foreach (var corner in new[] { new Vector3(-1, 0, 1), new Vector3(1, 0, 1), new Vector3(-1, 0, -1), new Vector3(1, 0, -1) })
            {
                Child(walls, "Wall", corner * 0.35f);
            }
            segmentPrefab.AddComponent<PathSegment>();
            // SetField writes a private serialized field as the inspector would; the name must
            // match the component's field exactly.
            EngineHost.SetField(segmentPrefab.GetComponent<PathSegment>(), "wallsContainer", walls.transform);
            EngineHost.SetField(segmentPrefab.AddComponent<StarSpawner>(), "collectibleTransform", Child(segmentPrefab, "StarAnchor", Vector3.up * 0.5f).transform);

            var track = Root("Track");
            var trackManager = track.AddComponent<TrackManager>();
            // Segments are placed within x from -3 to 3, with 20 segments kept on the track.
            EngineHost.SetField(trackManager, "xRange", new Dordevel.Utility.Range { min = -3f, max = 3f });
            EngineHost.SetField(trackManager, "segmentsCount", 20);
            EngineHost.SetField(trackManager, "startTransform", Child(track, "Start", Vector3.zero).transform);
            EngineHost.SetField(track.GetComponent<ObjectPool>(), "prefab", segmentPrefab);

            var treePrefab = Root("Trees");
            treePrefab.AddComponent<Trees>();
            treePrefab.GetComponent<BoxCollider>().size = new Vector3(1, 3, 4);
            var forest = Root("Forest");
            EngineHost.SetField(forest.AddComponent<ObjectPool>(), "prefab", treePrefab);
            // The forest starts five units to the left of the track's origin.
            EngineHost.SetField(forest.AddComponent<ForestManager>(), "startTransform", Child(forest, "Start", new Vector3(-5, 0, 0)).transform);

            var particlesPrefab = Root("StarParticles");
            particlesPrefab.AddComponent<ParticleSystem>();
            var particles = Root("Particles");
            particles.AddComponent<BlowingParticlesManager>();
            EngineHost.SetField(particles.GetComponent<ObjectPool>(), "prefab", particlesPrefab);

            var camera = Root("Main Camera");
            // The camera starts 8 units up and 10 back from the origin.
            camera.transform.position = new Vector3(0, 8, -10);
            camera.AddComponent<TargetFollower>();

            var barrier = Root("Barrier");
            barrier.AddComponent<BoxCollider>();
            EngineHost.SetField(barrier.AddComponent<BarrierCollisionDetector>(), "thumbingAudioClip", new AudioClip { name = "thump" });

            var starPrefab = Root("Star");
            starPrefab.AddComponent<BoxCollider>();
            EngineHost.SetField(starPrefab.AddComponent<StarCollectible>(), "collectingAudioClip", new AudioClip { name = "ding" });

            var game = Root("GameInstance");
            var collectibles = Child(game, "Collectibles", Vector3.zero);
            collectibles.AddComponent<CollectiblesManager>();
            // Star copies come from a pool under GameInstance/Collectibles, which GameState
            // initialises before the track.
            EngineHost.SetField(collectibles.GetComponent<ObjectPool>(), "prefab", starPrefab);
            var gameState = game.AddComponent<GameState>();
            game.AddComponent<AcceptAnalytics>();
            game.AddComponent<PlayerProfile>();
            game.AddComponent<ShowAdsWrapper>();

            var playButton = Button("PlayButton");
            // Program's Click("PlayButton") fires this listener to start each game.
            playButton.onClick.AddListener(gameState.BeginGameplay);

            var soundButton = Button("SoundButton");
            var soundUiButton = soundButton.gameObject.AddComponent<SoundUiButton>();
            EngineHost.SetField(soundUiButton, "isOnSprite", Blank());
            // Both sprite fields receive a blank sprite, each under its field name as the
            // component spells it.
            EngineHost.SetField(soundUiButton, "isOffSpite", Blank());

            var toggle = Root("Toggle").AddComponent<Toggle>();
            // A Background child with a Checkmark grandchild, each carrying an Image.
            Child(Child(toggle.gameObject, "Background", Vector3.zero), "Checkmark", Vector3.zero).AddComponent<Image>();
            toggle.transform.Find("Background").gameObject.AddComponent<Image>();
            var toggleActivity = toggle.gameObject.AddComponent<ToggleObjectActivity>();
            toggle.gameObject.SendMessage("Reset");
            // The listener ignores the new bool value; the handler reads the toggle's state
            // itself.
            toggle.onValueChanged.AddListener(_ => toggleActivity.OnValueChangedEventHandler());

            var consentButton = Button("ConsentButton");
            consentButton.onClick.AddListener(consentButton.gameObject.AddComponent<ConsentButton>().ShowConsentDialog);

            var languageButton = Button("LanguageButton");
            // The language button calls ToggleLanguage on an Example component added to the same
            // object.
            languageButton.onClick.AddListener(languageButton.gameObject.AddComponent<Example>().ToggleLanguage);

            var nativeAd = Root("NativeAd");
            nativeAd.AddComponent<Image>();
            // The label is a child, which Program reaches through GetComponentInChildren.
            Child(nativeAd, "Label", Vector3.zero).AddComponent<Text>();

            var fps = Root("Fps");
            fps.AddComponent<FpsLocker>();
            fps.AddComponent<FPSDisplay>();

            // Woken in this order: the player and the world first, then GameInstance, which
            // finds them, then the UI, which reads the profile.
            foreach (var root in new[] { player, track, forest, particles, camera, barrier, game, playButton.gameObject,
                         soundButton.gameObject, toggle.gameObject, consentButton.gameObject, languageButton.gameObject, nativeAd, fps })
            {
                // Activating a root also wakes its children. The segment, tree, particle and star
                // templates are absent from the list, so they stay inactive.
                root.SetActive(true);
            }
        }

        /// <summary>
        /// Every root starts inactive; BuildGameScene's final loop is what wakes them.
        /// </summary>
        private static GameObject Root(string name)
        {
            var root = new GameObject(name);
            root.SetActive(false);
            return root;
        }

        /// <summary>
        /// The child is active itself but stays inactive in the hierarchy while its parent root is
        /// inactive. localPosition is set after SetParent, so the given value is the one that
        /// holds.
        /// </summary>
        private static GameObject Child(GameObject parent, string name, Vector3 localPosition)
        {
            var child = new GameObject(name);
            child.transform.SetParent(parent.transform);
            child.transform.localPosition = localPosition;
            return child;
        }

        /// <summary>
        /// The button is built on an inactive root, with its Image set as the button's graphic.
        /// </summary>
        private static Button Button(string name)
        {
            var button = Root(name).AddComponent<Button>();
            button.image = button.gameObject.AddComponent<Image>();
            return button;
        }

        /// <summary>
        /// Blank placeholder art.
        /// </summary>
        private static Sprite Blank()
        {
            // An 8x8 texture, the rect covering all of it, and the pivot at its centre.
            return Sprite.Create(new Texture2D(8, 8), new Rect(0, 0, 8, 8), Vector2.one / 2);
        }
    }
}
