/*
 * Reports whether any slot in the span holds a Value other than byte.MaxValue; an empty span gives
 * false.
 */
using System;

internal static class SlotHelper
{
    public static bool HasAnySet(Span<Slot2> a)
    {
        for (int i = 0; i < a.Length; i++)
        {
            if (a[i].Value != byte.MaxValue)
            {
                return true;
            }
        }

        return false;
    }
}
