/*
 * Returns true as soon as any item's bjkz differs from 255; an empty span gives false.
 */
using System;

/// <exclude/>
internal static class SlotChecks
{
    public static bool AnyAssigned(Span<NormalizedVector4SourceC> items)
    {
        for (int i = 0; i < items.Length; i++)
        {
            if (items[i].bjkz != 255)
                return true;
        }

        return false;
    }
}
