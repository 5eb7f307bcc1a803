/*
 * Sets Unity's target frame rate once in Awake from the inspector value, 30 by default; later
 * changes to the field have no effect.
 */
using UnityEngine;

namespace Dordevel
{
    public class FpsLocker : MonoBehaviour
    {
        #region Properties
        [Header("General settings")]

        [SerializeField]
        private int targetValue = 30;
        #endregion

        #region Runtime methods

        private void Awake()
        {
            Application.targetFrameRate = targetValue;
        }
        #endregion
    }
}
