/*
 * Turns an object into a pickup. When a collider tagged with playerTag enters its trigger, it
 * plays the collecting sound there and raises the static PickedUpEvent with itself as the sender.
 */
using UnityEngine;
using Dordevel.Utility;

namespace Dordevel.Environments
{
  [RequireComponent(typeof(Collider))]
  public class StarCollectible : MonoBehaviour
  {
    #region Properties

    [Header("General settings")]
    [SerializeField]
    [TagSelector]
    private string playerTag = "Player";

    [SerializeField]
    private AudioClip collectingAudioClip;
    #endregion
    #region Events

    /// <summary>
    /// Static, so a listener subscribes once and hears every star.
    /// </summary>
    public static event CollectibleEventHandler PickedUpEvent;

    #endregion
    #region Unity methods

    private void Awake()
    {
      var collider = GetComponent<Collider>();
      if (collider != null)
      {
        // Trigger mode makes OnTriggerEnter fire instead of a physical collision.
        collider.isTrigger = true;
      }
    }

    private void OnTriggerEnter(Collider other)
    {
      if (!other.CompareTag(playerTag))
      {
        return;
      }

      AudioSource.PlayClipAtPoint(collectingAudioClip, other.transform.position);
      PickedUpEvent?.Invoke(this);
    }
    #endregion
  }
}
