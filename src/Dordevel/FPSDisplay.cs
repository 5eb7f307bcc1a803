/*
 * Shows an on-screen frame rate worked out from the wall-clock time between consecutive Update
 * calls, drawn in the top-left corner with IMGUI.
 */
using System.Diagnostics;
using UnityEngine;

namespace Dordevel
{
    //attach to a scene object
    public class FPSDisplay : MonoBehaviour
    {
        [SerializeField]
        private Color textColor = Color.green;
        private string _text;
        private Stopwatch _stopwatch;
        private float _delta;

        private void Awake()
        {
            _stopwatch = Stopwatch.StartNew();
        }

        private void Update()
        {
            // Stopwatch measures real time, so Time.timeScale does not affect the reading; a 0.02
            // s frame gives 1/0.02, shown as "50 fps", rounded to a whole number.
            _delta = (float)_stopwatch.Elapsed.TotalSeconds;
            _stopwatch.Restart();
            _text = string.Format("{0:0.} fps", 1f / _delta);
        }

        private void OnGUI()
        {
            GUI.color = textColor;
            GUI.Label(new Rect(10, 10, 200, 20), _text);
        }
    }
}
