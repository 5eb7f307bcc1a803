/*
 * Appends y after x in a new array, e.g. [1,2] and [3] give [1,2,3]; a null input throws.
 */
using System;

public static class ArrayExtension
{
    public static T[] Concat<T>(this T[] x, T[] y)
    {
        if (x == null) throw new System.ArgumentNullException("x");
        if (y == null) throw new System.ArgumentNullException("y");
        int oldLen = x.Length;
        Array.Resize<T>(ref x, x.Length + y.Length);
        Array.Copy(y, 0, x, oldLen, y.Length);
        return x;
    }
}
