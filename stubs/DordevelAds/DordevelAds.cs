// Stand-in for the house-ads SDK's component (an ad service, not rebuilt): events are recorded and
// logged, not sent. See README.md.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Dordevel
{
    public class DordevelAds : MonoBehaviour
    {
        private const string UserIdKey = "DordevelAds.UserId";

        public readonly List<string[]> SentEvents = new List<string[]>();

        public void SendEvent(params string[] parameters)
        {
            SentEvents.Add(parameters);
            Debug.Log("DordevelAds event: " + string.Join(", ", parameters));
        }

        /// <summary>
        /// This install's id, made once and kept in PlayerPrefs.
        /// </summary>
        public string GetUserIds()
        {
            string userId = PlayerPrefs.GetString(UserIdKey);
            if (string.IsNullOrEmpty(userId))
            {
                userId = Guid.NewGuid().ToString("N");
                PlayerPrefs.SetString(UserIdKey, userId);
                PlayerPrefs.Save();
            }

            return userId;
        }
    }
}
