/*
 * Steps an index back or forward through an array of the given length and wraps at both ends, so
 * prevIndex(0, 5) gives 4 and nextIndex(4, 5) gives 0.
 */
using UnityEngine;

public static class ArrayHelpers
{

    public static int prevIndex(int currentIndex, int arrayLength)
    {
        return (--currentIndex < 0) ? arrayLength - 1 : currentIndex;
    }

    public static int nextIndex(int currentIndex, int arrayLength)
    {
        return (++currentIndex >= arrayLength) ? 0 : currentIndex;
    }

}
