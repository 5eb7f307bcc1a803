/*
 * The float counterpart of IntRange; the game scene gives TrackManager's xRange -3 to 3.
 */
using System;

namespace Dordevel.Utility
{
    [Serializable]
    public struct Range
    {
        public float min;
        public float max;
    }
}
