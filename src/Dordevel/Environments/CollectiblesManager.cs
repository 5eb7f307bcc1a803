/*
 * Hands out pooled collectible objects, remembers which ones it has handed out, and hides a
 * collectible when it is marked as collected. Spawners call GetCollectibleObject. MarkAsCollected
 * runs from the static StarCollectible.PickedUpEvent while this component is enabled, or when
 * called directly. Init hides every remembered object but keeps the list.
 */
using System.Collections.Generic;
using UnityEngine;
using Dordevel.Utility;

namespace Dordevel.Environments
{
  [RequireComponent(typeof(ObjectPool))]
  public class CollectiblesManager : MonoBehaviour
  {
    #region Properties

    [Header("Debug info")]
    [SerializeField]
    private List<GameObject> spawnedCollectiblesList;

    private ObjectPool objectPool;

    #endregion
    #region Unity methods

    private void Awake()
    {
      objectPool = GetComponent<ObjectPool>();
      spawnedCollectiblesList = new List<GameObject>();

      Init();
    }
    
    #endregion
    #region Class methods

    public void Init()
    {
      Clear();
    }

    private void OnEnable() => StarCollectible.PickedUpEvent += MarkAsCollected;
    private void OnDisable() => StarCollectible.PickedUpEvent -= MarkAsCollected;

    public GameObject GetCollectibleObject()
    {
      GameObject collectibleGameObject = objectPool.GetNewGameObject();
      // The pool can return an object that was handed out before, so this check keeps each object
      // in the list only once.
      if (!spawnedCollectiblesList.Contains(collectibleGameObject))
      {
        spawnedCollectiblesList.Add(collectibleGameObject);
      }

      return collectibleGameObject;
    }

    public void MarkAsCollected(object anObject)
    {
      StarCollectible collectible = (StarCollectible)anObject;
      // A null sender casts to null without error and is ignored here.
      if (anObject == null)
      {
        return;
      }

      if (spawnedCollectiblesList.Contains(collectible.gameObject))
      {
        spawnedCollectiblesList.Remove(collectible.gameObject);
      }

      // Hidden even if it was not in the list.
      objectPool.HideGameObject(collectible.gameObject);
    }
    #endregion
    #region Private class methods

    private void Clear()
    {
      // Objects stay in the list after hiding, so one handed out again later is not added a second
      // time.
      foreach(var item in spawnedCollectiblesList)
      {
        objectPool.HideGameObject(item);
      }
    }


    #endregion
  }
}
