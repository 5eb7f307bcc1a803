/*
 * Lays out a line of pooled tree groups running toward -z and moves passed groups to the far end,
 * so the line never runs out. Init hides any earlier groups, places treesCount new ones from
 * startTransform, and subscribes ReplaceTrees to each group's PassedEvent. ReplaceTrees queues
 * passed groups; once respawnAfterCount are waiting, it moves the oldest to nextSpawnPosition.
 * Awake must run before Init because Clear uses the queue that Awake creates.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Dordevel.Utility;

namespace Dordevel.Environments
{
  [RequireComponent(typeof(ObjectPool))]
  public class ForestManager : MonoBehaviour
  {
    #region Properties

    [Header("General settings")]
    [SerializeField]
    private int respawnAfterCount = 5;
    [SerializeField]
    private int treesCount = 10;

    [Header("Generator settings")]
    [SerializeField]
    private Transform startTransform;

    [Header("Debug")]
    [SerializeField]
    private List<Trees> treesList;

    private Vector3 spawnStep;
    private Vector3 nextSpawnPosition;
    private Queue<Trees> replaceTreesQueue;
    private ObjectPool objectPool;
    
    #endregion
    #region Unity methods

    private void Awake()
    {
      objectPool = GetComponent<ObjectPool>();
      replaceTreesQueue = new Queue<Trees>();
    }

    public void Init()
    {
      Clear();
      nextSpawnPosition = startTransform.position;

      for (int _ = 0; _ < treesCount; _++ )
      {
        GameObject newGameObject = objectPool.GetNewGameObject();
        Trees trees = newGameObject.GetComponent<Trees>();
        // A tree reused from the pool may already hold this handler; it is removed first, so it
        // fires once.
        trees.PassedEvent -= ReplaceTrees;
        trees.PassedEvent += ReplaceTrees;

        newGameObject.SetActive(true);
        newGameObject.transform.SetParent(transform);
        newGameObject.transform.position = nextSpawnPosition;
        newGameObject.transform.rotation = Quaternion.identity;
        // Spacing is half the group's world bounds depth: a group 8 deep placed at z 0 puts the
        // next at z -4.
        spawnStep = trees.BoundsSize / 2;
        nextSpawnPosition = newGameObject.transform.position + Vector3.back * spawnStep.z;
        treesList.Add(trees);
      }
    }

    #endregion
    #region Class methods

    public void ReplaceTrees(object aSender)
    {
      Trees trees = (Trees)aSender;

      // Repeated exits from a group that is already waiting in the queue are ignored, so each
      // group is queued once.
      if (trees == null || replaceTreesQueue.Contains(trees))
      {
        return;
      }

      replaceTreesQueue.Enqueue(trees);

      // With respawnAfterCount 5, the fifth passed group moves the first. After that, every new
      // pass moves one group, so the four most recently passed groups stay in place.
      if(replaceTreesQueue.Count >= respawnAfterCount)
      {
        var toEndTrees = replaceTreesQueue.Dequeue();

        spawnStep = toEndTrees.BoundsSize / 2;
        // Only the position changes; parent, rotation and the event subscription carry over from
        // Init.
        toEndTrees.transform.position = nextSpawnPosition;
        nextSpawnPosition += Vector3.back * spawnStep.z;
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
      if (treesList == null)
      {
        treesList = new List<Trees>();
      }

      foreach (var trees in treesList)
      {
        objectPool.HideGameObject(trees.gameObject);
      }

      // Emptying the queue stops a group hidden here from being moved later.
      replaceTreesQueue.Clear();
      treesList.Clear();
    }

    #endregion
  }
}
