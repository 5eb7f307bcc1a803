/*
 * Caches the player, forest, track and collectibles managers once in Awake so other code reaches
 * them through the singleton instead of searching the scene.
 */
using UnityEngine;
using Dordevel.Player;
using Dordevel.Environments;
using Dordevel.Path;

namespace Dordevel
{
    /// <summary>
    /// All important game components in one place
    /// </summary>
    public class GameInstance : Singleton<GameInstance>
    {
        public PlayerController Player { get; private set; }
        public ForestManager ForestManager { get; private set; }
        public TrackManager TrackManager { get; private set; }
        public CollectiblesManager CollectiblesManager { get; private set; }

        #region Runtime methods

        // Use this for initialization
        void Awake()
        {
            Player = FindObjectOfType<PlayerController>();
            ForestManager = FindObjectOfType<ForestManager>();
            TrackManager = FindObjectOfType<TrackManager>();
            // Unlike the others, found anywhere in the loaded scenes, this one must sit on this
            // object or a child; any reference not found stays null.
            CollectiblesManager = GetComponentInChildren<CollectiblesManager>();
        }
        #endregion
    }
}
