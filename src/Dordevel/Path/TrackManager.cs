/*
 * Builds a zigzag path of pooled segments that runs toward -z and drifts left or right within
 * xRange, then recycles passed segments to its front. Init lays out segmentsCount segments, each
 * one diagonal step from the last, and opens the wall gap between each adjacent pair.
 * ReplaceSegment listens to the static PathSegment.PassedEvent while enabled. Once
 * respawnAfterCount segments are waiting, it re-initializes the oldest one, moves it to
 * nextSpawnPosition and links it to lastSpawnedSegment. GetRandomDirection reads
 * lastSpawnedSegment, so both paths set it before asking for the next step.
 */
using System.Collections.Generic;
using UnityEngine;
using Dordevel.Utility;

namespace Dordevel.Path
{
  [System.Serializable]
  [RequireComponent(typeof(ObjectPool))]
  public class TrackManager : MonoBehaviour
  {
    #region Constants

    /// <summary>
    /// A diagonal such as back+right has length √2, so scaling it by about 1/√2 gives a unit step:
    /// from (0,0,0), back-right lands at (0.707, 0, -0.707).
    /// </summary>
    private const float SLOT_STEP = 0.70710677f;

    #endregion
    #region Properties

    [Header("General settings")]
    [SerializeField]
    private Range xRange;
    [SerializeField]
    private int respawnAfterCount = 5;
    [SerializeField]
    private int segmentsCount = 50;
    [Header("Generator settings")]
    [SerializeField]
    private Transform startTransform;

    [Header("Debug")]
    [SerializeField]
    private List<PathSegment> pathList;

    private ObjectPool objectPool;
    private Queue<PathSegment> replaceSegmentQueue;
    private PathSegment lastSpawnedSegment;
    private Vector3 nextSpawnPosition;
    #endregion
    #region Unity methods

    private void Awake() 
    {
      if (objectPool == null)
      {
        objectPool = GetComponent<ObjectPool>();
      }
    }
    private void OnEnable() => PathSegment.PassedEvent += ReplaceSegment;
    private void OnDisable() => PathSegment.PassedEvent -= ReplaceSegment;
    #endregion
    #region Class methods

    /// <summary>
    /// Class initializer.
    /// </summary>
    public void Init()
    {
      Clear();

      pathList = new List<PathSegment>();
      lastSpawnedSegment = null;
      nextSpawnPosition = startTransform.position;

      // A fixed first opening direction, since the first segment has no predecessor to measure
      // from.
      Vector3 randomDirection = Vector3.back + Vector3.right;

      for(int _ = 0; _ < segmentsCount; _++)
      {
        GameObject obj = objectPool.GetNewGameObject();
        PathSegment segment = obj.GetComponent<PathSegment>();

        segment.Init();

        obj.SetActive(true);
        obj.transform.SetParent(transform);
        obj.transform.position = nextSpawnPosition;

        pathList.Add(segment);

        // The new segment opens its wall along the step that brought it here, and the previous
        // segment opens the opposite wall, so the gap joins the pair. On the first pass
        // lastSpawnedSegment is null and the second call is skipped.
        segment.ClearInDirection(randomDirection);
        lastSpawnedSegment?.ClearInDirection(-randomDirection);

        lastSpawnedSegment = segment;
        // Chosen only after lastSpawnedSegment points at the segment just placed, because
        // GetRandomDirection reads its x.
        randomDirection = GetRandomDirection();
        nextSpawnPosition = obj.transform.position + randomDirection * SLOT_STEP;
      }
    }



    #endregion
    #region Private class methods

    /// <summary>
    /// Clears all elements in lists and makes all <see cref="GameObject"/>
    /// disabled.
    /// </summary>
    private void Clear()
    {
      if (pathList == null)
      {
        pathList = new List<PathSegment>();
      }

      // Init runs Clear first, so both collections exist from the first Init onward.
      if (replaceSegmentQueue == null)
      {
        replaceSegmentQueue = new Queue<PathSegment>();
      }

      // Clearing old path segments

      foreach(var segment in pathList)
      {
        objectPool.HideGameObject(segment.gameObject);
      }

      replaceSegmentQueue.Clear();
      pathList.Clear();
    }

    /// <summary>
    /// Replace <see cref="PathSegment"/>.
    /// <para>You should track the player and say about the transition to new segment</para>
    /// </summary>
    /// <param name="aSender">Value should be <see cref="PathSegment"/> which was left.</param>
    private void ReplaceSegment(object aSender)
    {
      PathSegment segment = (PathSegment)aSender;

      // A segment exited again while it waits in the queue is ignored.
      if (segment == null || replaceSegmentQueue.Contains(segment))
      {
        return ;
      }

      replaceSegmentQueue.Enqueue(segment);

      // With respawnAfterCount 5, the fifth passed segment moves the first. The queue then holds
      // four, so the four most recently passed segments stay behind the player.
      if (replaceSegmentQueue.Count >= respawnAfterCount)
      {
        var passedSegment = replaceSegmentQueue.Dequeue();

        //remapping
        passedSegment.Init();
        // The Init just above reactivated every wall, closing the gaps from the old position
        // before new ones are opened here.
        passedSegment.transform.position = nextSpawnPosition;

        //Hide walls with link on the pathSegment;
        var clearDir = (passedSegment.transform.position - lastSpawnedSegment.transform.position).normalized;
        // The gap direction is measured from the real positions, and the opposite wall opens on
        // the previous segment, as in Init.
        passedSegment.ClearInDirection(clearDir);
        lastSpawnedSegment?.ClearInDirection(-clearDir);

        lastSpawnedSegment = passedSegment;
        // Needs lastSpawnedSegment to be set, as in Init.
        Vector3 newDirection = GetRandomDirection();
        nextSpawnPosition = passedSegment.transform.position + newDirection * SLOT_STEP;
      }
    }

    /// <summary>
    /// Gets direction from the left or right.
    /// </summary>
    /// <returns>Back-left or back-right direction that keeps the next segment within the x range.</returns>
    private Vector3 GetRandomDirection()
    {
      Vector3 randomDirection = Vector3.back;

      // The bound checks use the x of the segment placed last.
      Vector3 lastSpawnedPosition = lastSpawnedSegment.transform.position;

      if (Random.Range(0,2) == 0)
      {
        // A coin flip picks left, but it turns to right if one step would cross xRange.min: at x
        // -2.5 with min -3, -2.5 - 0.707 = -3.207, so the path goes right.
        if (lastSpawnedPosition.x - SLOT_STEP < xRange.min)
        {
          randomDirection += Vector3.right;
        }
        else
        {
          randomDirection += Vector3.left;
        }
      }
      else
      {
        // The same rule mirrored at xRange.max.
        if (lastSpawnedPosition.x + SLOT_STEP > xRange.max)
        {
          randomDirection += Vector3.left;
        }
        else
        {
          randomDirection += Vector3.right;
        }
      }

      // Not normalized (length √2); callers scale it by SLOT_STEP to get a unit step.
      return randomDirection;
    }
    #endregion
  }
}
