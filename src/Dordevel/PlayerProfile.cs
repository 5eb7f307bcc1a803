/*
 * Holds the player's saved progress and the game settings, and decides at startup whether to fetch
 * experiment settings from the server. Awake builds both objects from stored data; Start then
 * either fetches the experiment list through ExperimentNetworkManager, applies one at random and
 * starts the analytics session, or starts the session at once. GameState events update the session
 * count and best score during play, and UserProperties writes itself to PlayerPrefs and pushes its
 * values to Amplitude on every change.
 */
using System;
using UnityEngine;

namespace Dordevel
{
    [RequireComponent(typeof(Utility.ExperimentNetworkManager))]
    public class PlayerProfile : Singleton<PlayerProfile>
    {
        [Header("General Settings")]
        [SerializeField]
        private UserProperties userProperties;

        [SerializeField]
        private GameSettings gameSettings;

        [SerializeField, Tooltip("In case, we can't load settings")]
        private string defaultSettingsName = "DefaultSettings";

        /// <summary>
        /// Taken from the same object, which RequireComponent guarantees.
        /// </summary>
        private Utility.ExperimentNetworkManager experimentNetworkManager;        

        /// <summary>
        /// Properties of current player.
        /// </summary>
        public UserProperties UserProperties => userProperties;

        /// <summary>
        /// Some settings of the game, that should be set from the server.
        /// </summary>
        public GameSettings CurrentSettings => gameSettings;

        /// <summary>
        /// Returns 0 while the properties object does not exist yet, e.g. before Awake.
        /// </summary>
        public int BestScore => userProperties == null ? 0 : userProperties.BestScore;

        #region Runtime methods

        protected override void Awake()
        {
            // base.Awake destroys this object if another PlayerProfile is already the instance;
            // Destroy is deferred, so the rest of Awake still runs.
            base.Awake();

            experimentNetworkManager = GetComponent<Utility.ExperimentNetworkManager>();
            gameSettings = new GameSettings();
            gameSettings.Init();
            userProperties = new UserProperties();
            // Init reads the "UserProperty" PlayerPrefs entry or falls back to defaults.
            userProperties.Init();
        }

        private void Start()
        {
            // Settings are fetched when the stored version differs from the app version or no
            // experiment is assigned; after an app update the version mismatch forces a fetch even
            // for a player who already has an experiment.
            bool needToLoadSettings = gameSettings.CurrentVersion != Application.version || String.IsNullOrEmpty(userProperties.ActiveExperiment);
            if (needToLoadSettings)
            {
                Debug.Log("The Player without experiment was detected. Time to load Experiment settings!");
                experimentNetworkManager.BeginLoading(() =>
                {
                    ExperimentParametersContainer[] experimentParameters = JsonArrayUtility.FromJson<ExperimentParametersContainer>(experimentNetworkManager.RequestResult);
                    // A null or empty result names the default settings as the experiment but
                    // leaves gameSettings and its version unchanged, so the next launch may fetch
                    // again.
                    if (experimentParameters == null || experimentParameters.Length == 0)
                    {
                        userProperties.UpdateActiveExperiment(defaultSettingsName);
                    }
                    else
                    {
                        // Random.Range with int bounds excludes the maximum, so every index from 0
                        // to Length-1 can be picked with equal chance.
                        ExperimentParametersContainer randomSetting = experimentParameters[UnityEngine.Random.Range(0, experimentParameters.Length)];
                        // Stamping the app version here, together with a non-empty experiment
                        // name, makes the next launch skip the fetch.
                        randomSetting.CustomGameSettings.CurrentVersion = Application.version;
                        gameSettings.Init(randomSetting.CustomGameSettings);
                        // The sound button read the settings at its Start, before these arrived.
                        FindObjectOfType<UserInterface.SoundUiButton>()?.Init();
                        userProperties.UpdateActiveExperiment(randomSetting.ExperimentName);
                    }
                    // Runs inside the completion callback so session_start is logged only after
                    // the experiment name is set and pushed to Amplitude.
                    AcceptAnalytics.Instance.SessionStart();
                });
            }
            else
            {
                AcceptAnalytics.Instance.SessionStart();
            }
        }


        private void OnEnable()
        {
            GameState.BeginGameplayEvent += UpdateSessionCounter;
            GameState.GameOverEvent += UpdateUserProperties;
        }

        private void OnDisable()
        {
            GameState.BeginGameplayEvent -= UpdateSessionCounter;
            GameState.GameOverEvent -= UpdateUserProperties;
        }

        private void OnDestroy()
        {
            // Persists both objects when the profile is destroyed.
            Save();
        }

        #endregion

        #region Other methods

        public void Save()
        {
            userProperties?.Save();
            gameSettings?.Save();
        }
        #endregion

        #region Callbacks

        private void UpdateUserProperties(object aSender)
        {
            var state = (GameState)aSender;
            if (state != null)
                userProperties.UpdateScore(state.TotalGameScore);
        }

        private void UpdateSessionCounter(object aSender)
        {
            GameState state = (GameState)aSender;
            if (state != null)
            {
                userProperties.IncrementSessionNumber();
            }
        }
        #endregion
    }

    /// <summary>
    /// Player data serialized with JsonUtility to the "UserProperty" PlayerPrefs key; only the
    /// three private serialized fields are stored, not the NewHighScoreReached property.
    /// </summary>
    [Serializable]
    public class UserProperties
    {
        [SerializeField]
        private int sessionNumber;

        [SerializeField]
        private int bestScore;

        [SerializeField]
        private string currentExperiment = String.Empty;        
        #region Properties        
        /// <summary>
        /// Set by each UpdateScore; true only when the last score beat the previous best.
        /// </summary>
        public bool NewHighScoreReached { get; private set; }

        public int SessionNumber => sessionNumber;

        public int BestScore => bestScore;

        public string ActiveExperiment => currentExperiment;
        #endregion

        #region Other methods

        public void Init()
        {
            // Load falls back to an object with default values when nothing is stored, so the copy
            // branch normally runs.
            UserProperties properties = Load();
            if (properties == null)
            {
                SetDefaultValues();
            }
            else
            {
                sessionNumber = properties.SessionNumber;
                bestScore = properties.BestScore;
                currentExperiment = properties.ActiveExperiment;
            }
        }

        public void IncrementSessionNumber()
        {
            ++sessionNumber;
            AcceptValuesForAmplitudeSDK();
            Save();
        }

        public void UpdateMaxLevel(int aNewValue)
        {
            aNewValue = Mathf.Clamp(aNewValue, 0, Int32.MaxValue);
            AcceptValuesForAmplitudeSDK();
        }

        public void UpdateScore(int aNewValue)
        {
            // Strictly greater, so matching the best does not count.
            NewHighScoreReached = aNewValue > bestScore;
            // Clamp with the old best as minimum keeps the larger value: best 120 with score 90
            // stays 120 and the flag is false; score 150 sets 150 and the flag true.
            bestScore = Mathf.Clamp(aNewValue, bestScore, Int32.MaxValue);
            // Raised on every score update, new best or not; listeners check NewHighScoreReached.
            HighscoreUpdatedEvent?.Invoke(this);
            AcceptValuesForAmplitudeSDK();
        }

        public void UpdateActiveExperiment(string aNewExperiment)
        {
            // Null or empty names are ignored and the current experiment stays.
            if (String.IsNullOrEmpty(aNewExperiment))
            {
                return;
            }

            currentExperiment = aNewExperiment;
            AcceptValuesForAmplitudeSDK();
        }

        private UserProperties Load()
        {
            UserProperties result = new UserProperties();
            // GetString returns an empty string when the key is missing, which selects the
            // defaults branch.
            string propertiesFromPrefs = PlayerPrefs.GetString("UserProperty");
            if (!String.IsNullOrEmpty(propertiesFromPrefs))
            {
                result = JsonUtility.FromJson<UserProperties>(propertiesFromPrefs);
            }
            else
            {
                // SetDefaultValues also pushes to Amplitude and saves, so on a first run zeroed
                // properties are written to PlayerPrefs here.
                result.SetDefaultValues();
            }
            return result;
        }

        public void Save()
        {
            var saveProperties = JsonUtility.ToJson(this);
            PlayerPrefs.SetString("UserProperty", saveProperties);
            PlayerPrefs.Save();
        }

        public void SetDefaultValues()
        {
            sessionNumber = 0;
            bestScore = 0;
            currentExperiment = string.Empty;

            AcceptValuesForAmplitudeSDK();
        }

        #endregion

        #region Callbacks

        public delegate void UserPropertyEventHeader(UserProperties userProperty);
        /// <summary>
        /// Static, so subscribers hear updates from any UserProperties instance and stay subscribed
        /// until they remove themselves.
        /// </summary>
        public static event UserPropertyEventHeader HighscoreUpdatedEvent;
        #endregion

        #region Analytics logging
        public void AcceptValuesForAmplitudeSDK()
        {
            // session_number gets the session count, stars_count the best score, active_exp the
            // experiment name.
            Amplitude.Instance.setUserProperty("session_number", SessionNumber);
            Amplitude.Instance.setUserProperty("stars_count", BestScore);
            Amplitude.Instance.setUserProperty("active_exp", ActiveExperiment);
            // Every change passes through here, so each one is written to PlayerPrefs.
            Save();
        }
        #endregion
    }
}
