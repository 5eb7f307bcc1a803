/*
 * Raises PassedEvent, with itself as the sender, when a collider tagged with playerTag leaves its
 * box trigger.
 */
using UnityEngine;
using Dordevel.Utility;

namespace Dordevel.Environments
{
  [RequireComponent(typeof(BoxCollider))]
  public class Trees : MonoBehaviour
  {
    #region Properties

    /// <summary>
    /// World-space size of the box, so it includes scale and rotation; ForestManager spaces groups
    /// by half of it.
    /// </summary>
    public Vector3 BoundsSize => collider.bounds.size;

    [Header("General settings")]
    [SerializeField]
    [TagSelector]
    private string playerTag = "Player";

    private BoxCollider collider;

    #endregion
    #region Events

    public event ObjectPassedEventHandler PassedEvent;

    #endregion
    #region Unity methods

    private void Awake()
    {
      collider = GetComponent<BoxCollider>();
      if (collider != null)
      {
        // As a trigger, the box reports exits without blocking movement.
        collider.isTrigger = true;
      }
    }
    private void OnTriggerExit(Collider other)
    {
      if (!other.CompareTag(playerTag))
      {
        return;
      }
      PassedEvent?.Invoke(this);
    }
    #endregion
  }
}
