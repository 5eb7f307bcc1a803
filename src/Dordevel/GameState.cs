using UnityEngine;
using Dordevel.Environments;
using Dordevel.Path;

namespace Dordevel
{
    /// <summary>
    /// Sits on the GameInstance object: begins and ends a game and counts its stars and segments.
    /// </summary>
    public class GameState : MonoBehaviour
    {
        #region Fields

        [Header("Debug info:")]
        [SerializeField]
        private int starsCollected;

        [SerializeField]
        private int segmentsPassed;

        [SerializeField]
        private bool isPlaying;
        #endregion

        #region Properties

        public int StarsCollected => starsCollected;

        public int SegmentsPassed => segmentsPassed;

        public int TotalGameScore => segmentsPassed + starsCollected;
        #endregion

        #region Events

        /// <summary>
        /// Raised with this GameState as the sender.
        /// </summary>
        public static event GameStateEventHandler BeginGameplayEvent;
        public static event GameStateEventHandler GameOverEvent;
        #endregion

        #region Runtime methods

        private void OnEnable()
        {
            StarCollectible.PickedUpEvent += StarCollectible_PickedUpEvent;
            PathSegment.PassedEvent += PathSegment_PassedEvent;
        }

        private void OnDisable()
        {
            StarCollectible.PickedUpEvent -= StarCollectible_PickedUpEvent;
            PathSegment.PassedEvent -= PathSegment_PassedEvent;
        }
        #endregion

        #region Other methods

        /// <summary>
        /// Called by the play button. The collectibles init first, since a segment's Init spawns
        /// stars into them.
        /// </summary>
        public void BeginGameplay()
        {
            starsCollected = 0;
            segmentsPassed = 0;

            GameInstance game = GameInstance.Instance;
            game.CollectiblesManager.Init();
            game.TrackManager.Init();
            game.ForestManager.Init();
            FindObjectOfType<BlowingParticlesManager>()?.Init();

            isPlaying = true;
            BeginGameplayEvent?.Invoke(this);
        }

        /// <summary>
        /// Called when the player fails; a game ends once.
        /// </summary>
        public void GameOver()
        {
            if (!isPlaying)
            {
                return;
            }

            isPlaying = false;
            GameOverEvent?.Invoke(this);
        }
        #endregion

        #region Callbacks

        private void StarCollectible_PickedUpEvent(object aSender)
        {
            if (isPlaying)
            {
                ++starsCollected;
            }
        }

        private void PathSegment_PassedEvent(object aSender)
        {
            if (isPlaying)
            {
                ++segmentsPassed;
            }
        }
        #endregion
    }
}
