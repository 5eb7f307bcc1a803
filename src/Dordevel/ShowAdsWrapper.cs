/*
 * Shows an interstitial after a random number of game overs, drawing a new number after each
 * showing; with the default range that is every 2 to 5 finished games.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Dordevel
{
    public class ShowAdsWrapper : MonoBehaviour
    {
        [Header("General settings")]
        [SerializeField]
        private IntRange showingAdsInRange = new IntRange() { min = 2, max = 5 };

        [Header("Debug info:")]
        [SerializeField]
        private int targetValue;

        [SerializeField]
        private int currentValue = 0;
        #region Runtime methods

        private void Awake()
        {
            Init();
        }

        private void OnEnable()
        {
            GameState.GameOverEvent += GameState_GameOverEvent;
        }

        private void OnDisable()
        {
            GameState.GameOverEvent -= GameState_GameOverEvent;
        }
        #endregion

        #region Other methods

        private void Init()
        {
            currentValue = 0;
            // The int overload of Random.Range excludes max, hence the +1: min 2 and max 5 give 2,
            // 3, 4 or 5.
            targetValue = Random.Range(showingAdsInRange.min, showingAdsInRange.max + 1);
        }
        #endregion

        #region Callbacks
        private void GameState_GameOverEvent(object aSender)
        {
            ++currentValue;
            // With target 3, the third game over reaches 3 >= 3, the ad is requested, and the
            // counter and target are reset.
            if (IsTimeToShowAds())
            {
                Debug.Log("SHOWING ADS RIGHT HERE!");
                DordevelLocator.getPlugin().ShowInterstitial();
                Init();
            }
        }
        #endregion

        #region Predicates
        private bool IsTimeToShowAds()
        {
            return currentValue >= targetValue;
        }
        #endregion
    }
}
