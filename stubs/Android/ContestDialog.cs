// Stand-in for the Android consent dialog, Java class com.dordevel.consent.gdpr.ContestDialog (not
// rebuilt): no dialog shows; the user's answer is a setting. See README.md.
using System;
using System.Collections.Generic;
using System.Globalization;
using com.unity3d.player;
using UnityEngine;

namespace com.dordevel.consent.gdpr
{
    public static class ContestDialog
    {
        private const string AnswerKey = "ContestDialog.Answer";

        private static readonly HashSet<string> euAndEeaRegions = new HashSet<string>
        {
            "AT", "BE", "BG", "HR", "CY", "CZ", "DK", "EE", "FI", "FR", "DE", "GR", "HU", "IE", "IT",
            "LV", "LT", "LU", "MT", "NL", "PL", "PT", "RO", "SK", "SI", "ES", "SE", "IS", "LI", "NO"
        };

        /// <summary>
        /// The user's answer when the dialog asks; the host or a test sets it.
        /// </summary>
        public static bool UserAnswer = true;

        /// <summary>
        /// The device's region is the process's culture.
        /// </summary>
        public static bool isEuUser(object activity)
        {
            try
            {
                return euAndEeaRegions.Contains(new RegionInfo(CultureInfo.CurrentCulture.Name).TwoLetterISORegionName);
            }
            catch (ArgumentException)
            {
                return false;
            }
        }

        /// <summary>
        /// Replies "1" (yes) or "0" (no) through UnitySendMessage: the stored answer unless
        /// forceAsk, else the user's, which is stored.
        /// </summary>
        public static void showDialog(object activity, bool forceAsk, bool testMode, string policyUrl, string objectName, string methodName)
        {
            string answer = PlayerPrefs.GetString(AnswerKey);
            if (forceAsk || string.IsNullOrEmpty(answer))
            {
                answer = UserAnswer ? "1" : "0";
                PlayerPrefs.SetString(AnswerKey, answer);
                PlayerPrefs.Save();
            }

            UnityPlayer.UnitySendMessage(objectName, methodName, answer);
        }
    }
}
