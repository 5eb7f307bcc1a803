/*
 * A serializable pair of whole-number bounds; nothing enforces min <= max.
 */
using System;

namespace Dordevel
{
    [Serializable]
    public struct IntRange
    {
        public int min;
        public int max;
    }
}
