/*
 * Decides at random, each time its path segment is set up, whether to place a pooled star at
 * collectibleTransform. Stars come from the CollectiblesManager held by GameInstance. A star still
 * attached from the previous roll is handed back through MarkAsCollected first. The first roll
 * happens in Awake, and later rolls follow PathSegment.InitEvent, which the segment raises each
 * time its Init runs.
 */
using UnityEngine;
using Dordevel.Environments;

namespace Dordevel.Path
{
  [RequireComponent(typeof(PathSegment))]
  public class StarSpawner : MonoBehaviour
  {
    #region Properties

    [Header("General settings")]
    [SerializeField]
    [Range(0.01f,1f)]
    private float probabilitySpawn = 0.2f;
    [SerializeField]
    private Transform collectibleTransform;

    [Header("Debug info: ")]
    [SerializeField]
    private GameObject collectibleGameObject;

    private CollectiblesManager collectiblesManager;
    private PathSegment pathSegment;

    #endregion
    #region Unity methods

    private void Awake()
    {
      collectiblesManager = GameInstance.Instance.CollectiblesManager;
      pathSegment = GetComponent<PathSegment>();
      TryToSpawn();
      pathSegment.InitEvent += PathSegment_InitEvent;
    }

    private void PathSegment_InitEvent(object aSender) => TryToSpawn();

    #endregion
    #region Class methods

    public void TryToSpawn()
    {
      // A star still held from the last roll goes back to the pool first, so the anchor holds one
      // at most.
      if (collectibleGameObject != null && collectibleGameObject.activeSelf && collectibleGameObject.transform.parent == collectibleTransform)
      {
        // The active and parent checks leave alone a star that was hidden or now hangs under
        // another anchor, so another spawner's star is never taken.
        collectiblesManager.MarkAsCollected(collectibleGameObject.GetComponent<StarCollectible>());
      }

      if (TimeToSpawn())
      {
        collectibleGameObject = collectiblesManager.GetCollectibleObject();
        collectibleGameObject.transform.SetParent(collectibleTransform);
        // Resetting local values puts the star exactly on the anchor at unit scale, whatever
        // transform it had in the pool.
        collectibleGameObject.transform.localPosition = Vector3.zero;
        collectibleGameObject.transform.localRotation = Quaternion.identity;
        collectibleGameObject.transform.localScale = Vector3.one;
      }
    }

    #endregion
    #region Private class methods

    private bool TimeToSpawn()
    {
      // Random.Range with floats includes both ends. With probabilitySpawn 0.2, a roll of 0.15
      // spawns and 0.35 does not, so about one roll in five places a star.
      return Random.Range(0f, 1f) <= probabilitySpawn;
    }

    #endregion
  }
}
