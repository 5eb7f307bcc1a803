using System.Diagnostics;
using UnityEngine;

namespace Dordevel
{
    //attach to a scene object
    public class FPSDisplay : MonoBehaviour
    {
        /// <summary>
        /// Colour used for the frame-rate text.
        /// </summary>
        [SerializeField]
        private Color textColor = Color.green;
        private string _text;
        private Stopwatch _stopwatch;
        private float _delta;
    }
}
