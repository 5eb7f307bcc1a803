using System;
using UnityEngine;

namespace Dordevel
{
    /// <summary>
    /// Game settings that an experiment from the server may set. Persisted to PlayerPrefs as JSON
    /// under the "GameSettings" key; the serialized fields are the stored data.
    /// </summary>
    [Serializable]
    public class GameSettings
    {
        private const string PrefsKey = "GameSettings";

        [SerializeField]
        private string currentVersion = String.Empty;

        [SerializeField]
        private bool soundsAreEnabled = true;

        #region Properties

        /// <summary>
        /// The app version that these settings were taken for.
        /// </summary>
        public string CurrentVersion
        {
            get => currentVersion;
            set => currentVersion = value;
        }

        /// <summary>
        /// Applied to the listener's volume and saved on every change.
        /// </summary>
        public bool SoundsAreEnabled
        {
            get => soundsAreEnabled;
            set
            {
                soundsAreEnabled = value;
                AudioListener.volume = soundsAreEnabled ? 1f : 0f;
                Save();
            }
        }
        #endregion

        #region Other methods

        /// <summary>
        /// Loads the stored settings, or takes the defaults when nothing was saved yet.
        /// </summary>
        public void Init()
        {
            string settingsFromPrefs = PlayerPrefs.GetString(PrefsKey);
            Init(String.IsNullOrEmpty(settingsFromPrefs) ? new GameSettings() : JsonUtility.FromJson<GameSettings>(settingsFromPrefs));
        }

        /// <summary>
        /// Takes the values of other settings, such as an experiment's, and saves them.
        /// </summary>
        public void Init(GameSettings settings)
        {
            currentVersion = settings.CurrentVersion;
            SoundsAreEnabled = settings.SoundsAreEnabled;
        }

        public void Save()
        {
            PlayerPrefs.SetString(PrefsKey, JsonUtility.ToJson(this));
            PlayerPrefs.Save();
        }
        #endregion
    }
}
