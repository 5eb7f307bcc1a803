using System.Collections.Generic;
using UnityEngine;

namespace Dordevel.Utility
{
    /// <summary>
    /// Reuses hidden copies of a prefab before it makes new ones.
    /// </summary>
    public class ObjectPool : MonoBehaviour
    {
        [Header("General settings")]
        [SerializeField]
        private GameObject prefab;

        private readonly List<GameObject> hiddenObjects = new List<GameObject>();

        /// <summary>
        /// Returns an active object: a hidden one, else a new copy of the prefab under the pool.
        /// </summary>
        public GameObject GetNewGameObject()
        {
            GameObject result;
            if (hiddenObjects.Count > 0)
            {
                result = hiddenObjects[hiddenObjects.Count - 1];
                hiddenObjects.RemoveAt(hiddenObjects.Count - 1);
            }
            else
            {
                result = Instantiate(prefab, transform);
            }

            result.SetActive(true);
            return result;
        }

        public void HideGameObject(GameObject target)
        {
            target.SetActive(false);
            if (!hiddenObjects.Contains(target))
            {
                hiddenObjects.Add(target);
            }
        }
    }
}
