/*
 * Plays a sound at the position of any object tagged with targetTag when it physically collides
 * with this object.
 */
using UnityEngine;
using Dordevel.Utility;

namespace Dordevel.Environments
{
  [RequireComponent(typeof(Collider))]
  public class BarrierCollisionDetector : MonoBehaviour
  {
    #region Properties

    [Header("General settings")]
    [SerializeField]
    [TagSelector]
    private string targetTag = "Player";

    [SerializeField]
    private AudioClip thumbingAudioClip;

    private Collider collider;

    #endregion
    #region Unity methods

    private void Awake()
    {
      collider = GetComponent<Collider>();
      if (collider != null)
      {
        // OnCollisionEnter fires only for solid contacts, so Awake forces the collider out of
        // trigger mode.
        collider.isTrigger = false;
      }
    }
    private void OnCollisionEnter(Collision collision)
    {
      if (!collision.transform.CompareTag(targetTag))
      {
        return;
      }
      AudioSource.PlayClipAtPoint(thumbingAudioClip, collision.transform.position);
    }
    #endregion
  }
}
