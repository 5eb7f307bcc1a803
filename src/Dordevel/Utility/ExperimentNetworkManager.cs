using System;
using System.Collections;
using UnityEngine;

namespace Dordevel.Utility
{
    /// <summary>
    /// Fetches the experiments list, {"Items":[...]}, from the game's server.
    /// </summary>
    public class ExperimentNetworkManager : MonoBehaviour
    {
        [Header("General settings")]
        [SerializeField]
        private string experimentsUrl = "http://db.placements.example/api/getExperiments";

        /// <summary>
        /// The server's answer; empty when the request failed.
        /// </summary>
        public string RequestResult { get; private set; } = String.Empty;

        public void BeginLoading(Action onLoaded)
        {
            StartCoroutine(Load(onLoaded));
        }

        private IEnumerator Load(Action onLoaded)
        {
            WWW request = new WWW(experimentsUrl);
            yield return request;

            RequestResult = String.IsNullOrEmpty(request.error) ? request.text : String.Empty;
            request.Dispose();
            onLoaded?.Invoke();
        }
    }
}
