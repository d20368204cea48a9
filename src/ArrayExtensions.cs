/*
 * Adds a ForEach extension to arrays that hands each element to Array.ForEach.
 */
using System;

public static class ArrayExtensions
{
    public static void ForEach<T>(this T[] pArray, Action<T> pAction)
    {
        Array.ForEach(pArray, pAction);
    }
}
