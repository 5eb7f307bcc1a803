using System.Collections.Generic;
using UnityEngine;
using System.Linq;
using Dordevel.Utility;

namespace Dordevel.Path
{
  /// <summary>
  /// The collider becomes a trigger so the player passes through it and OnTriggerExit marks the
  /// segment as passed.
  /// </summary>
  [RequireComponent(typeof(BoxCollider))]
  public class PathSegment : MonoBehaviour
  {
    #region Properties

    [Header("View settings")]
    [SerializeField]
    private Transform wallsContainer;

    [Header("General settings")]
    [SerializeField]
    [TagSelector]
    private string playerTag = "Player";

    private Dictionary<Vector3, GameObject> directionWallDictionary;

    private BoxCollider collider;
    #endregion
    #region Events

    /// <summary>
    /// Static, so one TrackManager subscription hears every segment.
    /// </summary>
    public static event SegmentEventHandler PassedEvent;
    /// <summary>
    /// Raised on each Init, including re-Init when the segment is recycled, so StarSpawner can
    /// spawn again.
    /// </summary>
    public event SegmentEventHandler InitEvent;

    #endregion
    #region Unity methods

    private void Awake() => Init();
    private void OnTriggerExit(Collider other)
    {
      if (!other.CompareTag(playerTag))
      {
        return;
      }
      PassedEvent?.Invoke(this);
    }
    #endregion
    #region Class methods

    public void Init()
    {
      collider = GetComponent<BoxCollider>();
      if (collider != null)
      {
        collider.isTrigger = true;
      }

      InitWalls();

      InitEvent?.Invoke(this);
    }

    /// <summary>
    /// Makes <see cref="GameObject"/> with wall in passed
    /// relative direction inactive.
    /// <para>Just makes a gap in the Path wall</para>
    /// </summary>
    /// <param name="relativeDirection">Relative direction to
    /// find needed wall. Shoud be normalized.</param>
    public void ClearInDirection(Vector3 relativeDirection)
    {
      // Keys are already normalized, so the match is by direction only. FirstOrDefault yields
      // Vector3.zero when nothing matches, which the check below treats as no wall.
      Vector3 neededDirection = directionWallDictionary.Keys.FirstOrDefault(x => x.normalized == relativeDirection.normalized);
      if (neededDirection != Vector3.zero)
      {
        directionWallDictionary[neededDirection].SetActive(false);
      }
    }

    #endregion
    
    #region Private class methods

    /// <summary>
    /// Initiates walls. Makes them active.
    /// </summary>
    private void InitWalls()
    {
      // Rebuilt on every Init from current positions. Two walls at the same direction from the
      // centre would make Add throw.
      directionWallDictionary = new Dictionary<Vector3, GameObject>();
      foreach(Transform wallTransform in wallsContainer.transform)
      {
        // The key points from the wall toward the segment centre, not outward.
        directionWallDictionary.Add((transform.position - wallTransform.position).normalized, wallTransform.gameObject);
      }
      // Re-enables every wall, undoing gaps cleared the last time this pooled segment was used.
      SetWallsActive(true);
    }

    /// <summary>
    /// Setting all walls activity with needed state.
    /// </summary>
    /// <param name="isActive">New value "IsActive". True - active, false - inactive.</param>
    private void SetWallsActive(bool isActive)
    {
      foreach(GameObject wall in directionWallDictionary.Values)
      {
        wall.SetActive(isActive);
      }
    }
    #endregion
  }
}
