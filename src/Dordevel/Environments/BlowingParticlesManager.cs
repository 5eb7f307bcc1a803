/*
 * Spawns a pooled particle effect where each star collectible is picked up and returns the effect
 * to the pool once it stops playing. The handler listens to the static
 * StarCollectible.PickedUpEvent only while this component is enabled. Each played effect is
 * tracked in activeParticlesList, which LateUpdate scans every frame. Clear, also run by Init,
 * stops and hides every tracked effect at once.
 */
using System.Collections.Generic;
using UnityEngine;
using Dordevel.Utility;

namespace Dordevel.Environments
{
  [RequireComponent(typeof(ObjectPool))]
  public class BlowingParticlesManager : MonoBehaviour
  {
    #region Properties

    [Header("Debug info:  ")]
    [SerializeField]
    private List<ParticleSystem> activeParticlesList;

    private ObjectPool objectPool;
    
    #endregion
    #region Unity methods

    private void Awake()
    {
      objectPool = GetComponent<ObjectPool>();
    }

    public void Init()
    {
      Clear();
    }

    private void OnEnable()
    {
      StarCollectible.PickedUpEvent += StarCollectible_PickedUpEvent;
    }
    private void OnDisable()
    {
      StarCollectible.PickedUpEvent -= StarCollectible_PickedUpEvent;
    }
    private void LateUpdate() => ClearExpired();

    #endregion
    #region Class methods

    private void StarCollectible_PickedUpEvent(object sender)
    {
      StarCollectible collectible = (StarCollectible)sender;
      // A null sender is ignored, and so is a collectible whose object was destroyed, since
      // Unity's == reports it as null.
      if (collectible == null)
      {
        return;
      }

      //Take effect from the pool
      GameObject particleGameObject = objectPool.GetNewGameObject();
      ParticleSystem particle = particleGameObject.GetComponent<ParticleSystem>();

      //Remapping to base
      particleGameObject.transform.SetParent(null);
      particleGameObject.transform.position = collectible.transform.position;
      particleGameObject.transform.rotation = Quaternion.identity;

      // Tracking the effect lets ClearExpired hide it after it finishes and lets Clear stop it
      // early.
      activeParticlesList.Add(particle);

      particle.Play();
    }

    /// <summary>
    /// Stops and hides every tracked effect and empties the list.
    /// </summary>
    public void Clear()
    {
      if (activeParticlesList == null)
      {
        activeParticlesList = new List<ParticleSystem>();
      }

      foreach (var item in activeParticlesList)
      {
        item.Stop();
        objectPool.HideGameObject(item.gameObject);
      }
      activeParticlesList.Clear();
    }

    /// <summary>
    /// Finished effects are hidden and leave the list.
    /// </summary>
    private void ClearExpired()
    {
      // Walks backwards so RemoveAt never shifts an entry still to be checked: with three effects
      // where index 1 has finished, index 1 is removed and index 0 is still visited.
      for (int i = activeParticlesList.Count - 1; i >= 0; i--)
      {
        // A looping effect keeps isPlaying true, so it stays in the list until Clear.
        if (!activeParticlesList[i].isPlaying)
        {
          objectPool.HideGameObject(activeParticlesList[i].gameObject);
          activeParticlesList.RemoveAt(i);
        }
      }
    }
    #endregion
  }
}
