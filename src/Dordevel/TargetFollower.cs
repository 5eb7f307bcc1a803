/*
 * Moves this object after a tagged target with a fixed offset, in whichever of Update, FixedUpdate
 * or LateUpdate the inspector picks. Each step aims at target plus offset, jumps there when the
 * follower is beyond maxDistance, otherwise eases toward it, then keeps the current coordinate on
 * any axis not followed.
 */
using UnityEngine;

namespace Dordevel
{
    public class TargetFollower : MonoBehaviour
    {
        private enum EUpdateFunction { Update, FixedUpdate, LateUpdate };
        #region Variables

        [Header("General settings")]

        [SerializeField]
        [Utility.TagSelector]
        private string targetTag = "Player";

        [Header("Axis settings")]
        [SerializeField]
        private bool followByX = true;

        [SerializeField]
        private bool followByZ = true;

        [SerializeField]
        private bool followByY = false;

        [Header("Following settings")]
        [SerializeField]
        private Vector3 offsetValue = new Vector3(0, 8.0f, -10.0f);

        [Space]
        [SerializeField]
        private bool smoothFollowing = true;

        [SerializeField]
        private float speedMovement = 3.0f;

        [Space]
        [SerializeField]
        private bool fastTransformEnabled = true;

        [SerializeField]
        private float maxDistance = 20.0f;

        /// <summary>
        /// Serialized, but Awake overwrites it whenever an active object with targetTag exists.
        /// </summary>
        [SerializeField]
        private Transform targetToFollow;

        /// <summary>
        /// Only the matching one of the three callbacks runs FollowTarget, so the follower moves
        /// once per chosen step.
        /// </summary>
        [SerializeField]
        private EUpdateFunction updateFuction;

        private Vector3 newPosition;
        #endregion

        #region Runtime methods

        // Use this for initialization
        private void Awake()
        {
            // If no active object has the tag, any inspector-assigned target is kept.
            var targetAsGameObject = GameObject.FindGameObjectWithTag(targetTag);
            if (targetAsGameObject != null)
            {
                targetToFollow = targetAsGameObject.transform;
            }
        }

        private void Update()
        {
            if (updateFuction == EUpdateFunction.Update)
            {
                FollowTarget();
            }
        }


        private void FixedUpdate()
        {
            if (updateFuction == EUpdateFunction.FixedUpdate)
            {
                FollowTarget();
            }
        }

        private void LateUpdate()
        {
            if (updateFuction == EUpdateFunction.LateUpdate)
            {
                FollowTarget();
            }
        }

        #endregion

        #region Defaults methods

        private void FollowTarget()
        {
            // Without a target nothing moves.
            if (targetToFollow == null)
            {
                return;
            }

            newPosition = targetToFollow.position + offsetValue;
            // When farther than maxDistance, it jumps directly to the target plus the offset instead
            // of easing.
            if (fastTransformEnabled && IsTooFar())
            {
                newPosition = targetToFollow.position + offsetValue;
            }
            else if (smoothFollowing)
            {
                // The Lerp factor is deltaTime times speed: 0.02 s at speed 3 gives 0.06, covering
                // 6% of the gap each frame; Vector3.Lerp clamps the factor at 1.
                newPosition = Vector3.Lerp(transform.position, newPosition, Time.deltaTime * speedMovement);
            }

            // Disabled axes keep the current coordinate, overriding both the jump and the easing;
            // by default height is not followed.
            if (!followByX)
            {
                newPosition.x = transform.position.x;
            }

            if (!followByY)
            {
                newPosition.y = transform.position.y;
            }

            if (!followByZ)
            {
                newPosition.z = transform.position.z;
            }

            transform.position = newPosition;
        }

        private bool IsTooFar()
        {
            // Measures to the target itself, not to target plus offset; the default offset already
            // leaves the follower about 12.8 units away, under the 20 limit.
            return Vector3.Distance(transform.position, targetToFollow.position) > maxDistance;
        }

        #endregion
    }
}
