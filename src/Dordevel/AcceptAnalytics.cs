/*
 * Sends Amplitude analytics for the game: a single session_start once settings are ready, plus
 * level_started and level_finished events driven by GameState's static gameplay events.
 * PlayerProfile's Start calls SessionStart, either at once or after experiment settings download,
 * and the flag set there blocks repeats. Both SessionStart and the gameplay-begin handler pass the
 * Amplitude token to the shared AnalyticsLoader, which re-initialises the SDK only when the token
 * changes, so either may run first.
 */
using System.Collections.Generic;
using UnityEngine;
using Dordevel.IDChecker;
using static Dordevel.IDChecker.DordevelIDChecker;

namespace Dordevel
{
    [RequireComponent(typeof(GameInstance))]
    public class AcceptAnalytics : Singleton<AcceptAnalytics>
    {
        /// <summary>
        /// One loader per component, remembering the last token so repeated InitAmplitude calls
        /// with the same token do nothing.
        /// </summary>
        readonly AnalyticsLoader analytics = new AnalyticsLoader();

        #region Fields

        [Header("Debug Info:")]
        [SerializeField]
        private bool sessionStartAccepted = false;
        #endregion

        #region Properties

        public bool SessionStartAccepted => sessionStartAccepted;
        #endregion

        #region Runtime methods

        // Use this for initialization
        protected override void Awake()
        {
            // Cleared before base.Awake so an inspector-set debug value cannot suppress the first
            // session_start.
            sessionStartAccepted = false;
            base.Awake();
        }

        private void OnEnable()
        {
            GameState.BeginGameplayEvent += GameState_BeginGameplayEvent;
            GameState.GameOverEvent += GameState_GameOverEvent;
        }


        private void OnDisable()
        {
            GameState.BeginGameplayEvent -= GameState_BeginGameplayEvent;
            GameState.GameOverEvent -= GameState_GameOverEvent;
        }
        #endregion

        #region Other methods

        public void SessionStart()
        {
            // Checks the singleton instance's flag; after the first completed call it is true and
            // later calls return here.
            if (Instance.SessionStartAccepted)
            {
                return;
            }
            // The SDK is initialised first because IncrementSessionNumber pushes user properties
            // to Amplitude.
            analytics.InitAmplitude(GetTokenByType(TokenType.Amplitude));

            // External data (such as server values) are already initited and can use in analytic
            PlayerProfile.Instance.UserProperties.IncrementSessionNumber();
            Amplitude.Instance.logEvent("session_start");
            sessionStartAccepted = true;
        }
        #endregion

        #region Callbacks

        private void GameState_GameOverEvent(object aSender)
        {
            // The cast throws for a sender of another type; only a null sender is skipped.
            GameState gameState = (GameState)aSender;
            if (gameState == null)
                return;

            var eventParams = new Dictionary<string, object>();
            eventParams.Add("score", gameState.TotalGameScore);
            eventParams.Add("stars", gameState.StarsCollected);
            eventParams.Add("segments", gameState.SegmentsPassed);
            Amplitude.Instance.logEvent("level_finished", eventParams);
            Debug.LogFormat("Gameover: Score = {0}, Stars = {1}, Segments = {2}", gameState.TotalGameScore, gameState.StarsCollected, gameState.SegmentsPassed);
        }
        private void GameState_BeginGameplayEvent(object aSender)
        {
            GameState gameState = (GameState)aSender;
            if (gameState == null)
                return;

            analytics.InitAmplitude(GetTokenByType(TokenType.Amplitude));

            var eventParams = new Dictionary<string, object>();
            // Handlers run in subscription order, so this value may or may not already include
            // PlayerProfile's increment for this gameplay start.
            eventParams.Add("sessionNumber", PlayerProfile.Instance.UserProperties.SessionNumber);
            Amplitude.Instance.logEvent("level_started", eventParams);
            Debug.LogFormat("level_started: sessionNumber = {0}", PlayerProfile.Instance.UserProperties.SessionNumber);
        }
        #endregion
    }
}
