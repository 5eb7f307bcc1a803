using System.Collections.Generic;
using System.Linq;
using Dordevel.Environments;
using Dordevel.Path;
using UnityEngine;

namespace ExampleHost
{
    /// <summary>
    /// What physics would deliver as the player runs: trigger and collision messages.
    /// </summary>
    public static class Deliver
    {
        private static GameObject Player => GameObject.FindGameObjectWithTag("Player");

        /// <summary>
        /// The player moves from the segment it stands on to the next one down the track.
        /// </summary>
        public static void LeaveSegment()
        {
            var segments = Active<PathSegment>(GameObject.Find("Track")).ToList();
            var current = segments.OrderBy(s => Vector3.Distance(s.transform.position, Player.transform.position)).First();
            var next = segments.Where(s => s.transform.position.z < current.transform.position.z - 0.1f).OrderByDescending(s => s.transform.position.z).First();
            Player.transform.position = next.transform.position;
            current.gameObject.SendMessage("OnTriggerExit", Player.GetComponent<Collider>());
        }

        /// <summary>
        /// The player leaves every tree that is now behind it.
        /// </summary>
        public static void LeaveTrees()
        {
            foreach (var trees in Active<Trees>(GameObject.Find("Forest")).Where(t => t.transform.position.z > Player.transform.position.z + t.BoundsSize.z / 2).ToList())
            {
                trees.gameObject.SendMessage("OnTriggerExit", Player.GetComponent<Collider>());
            }
        }

        /// <summary>
        /// The player touches a star on the track; false when there is none.
        /// </summary>
        public static bool TouchStar()
        {
            var star = Object.FindObjectOfType<StarCollectible>();
            star?.gameObject.SendMessage("OnTriggerEnter", Player.GetComponent<Collider>());
            return star != null;
        }

        public static void BumpBarrier()
        {
            GameObject.Find("Barrier").SendMessage("OnCollisionEnter", new Collision(Player.GetComponent<Collider>()));
        }

        private static IEnumerable<T> Active<T>(GameObject root) where T : Component
        {
            return root.transform.Cast<Transform>().Where(t => t.gameObject.activeSelf).Select(t => t.GetComponent<T>()).Where(c => c != null);
        }
    }
}
