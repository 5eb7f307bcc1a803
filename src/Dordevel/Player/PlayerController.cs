using UnityEngine;

namespace Dordevel.Player
{
    /// <summary>
    /// The player's component, on the object tagged "Player"; GameInstance finds it.
    /// </summary>
    public class PlayerController : MonoBehaviour
    {
    }
}
