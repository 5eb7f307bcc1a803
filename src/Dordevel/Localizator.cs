/*
 * Keeps the chosen language in PlayerPrefs as its enum name under the Language key. GetLanguage
 * parses the name back and falls back to the system language when nothing is stored or the text
 * does not parse.
 */
using System;
using UnityEngine;

namespace Dordevel
{
    /// <summary>
    /// The game's language: the one chosen and kept in PlayerPrefs, else the system's.
    /// </summary>
    public static class Localizator
    {
        private const string PrefsKey = "Language";

        public static SystemLanguage GetLanguage()
        {
            return Enum.TryParse(PlayerPrefs.GetString(PrefsKey), out SystemLanguage language) ? language : Application.systemLanguage;
        }

        public static void LocalizatorSetEnglish() => SetLanguage(SystemLanguage.English);

        public static void LocalizatorSetRussian() => SetLanguage(SystemLanguage.Russian);

        private static void SetLanguage(SystemLanguage language)
        {
            // Saved at once, so the choice survives the app quitting.
            PlayerPrefs.SetString(PrefsKey, language.ToString());
            PlayerPrefs.Save();
        }
    }
}
