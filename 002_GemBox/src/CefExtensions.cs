using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using GemBox.Pdf.Objects;

internal static class CefExtensions
{
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.AggressiveInlining)]
    public static bool Contains(this FilterOptions options, FilterOptions flags)
    {
        // True only when every bit of flags is set; an empty flags value always gives true.
        return (options & flags) == flags;
    }

    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.AggressiveInlining)]
    public static FilterOptions Without(this FilterOptions options, FilterOptions flags)
    {
        return (FilterOptions)((int)options & ~(int)flags);
    }

    public static FilterOptions WithOptionalScale(this FilterOptions options, bool scale)
    {
        if (!scale)
            return options;

        // Scaling also turns on sRGB companding; the two are always added together.
        return options | FilterOptions.Scale | FilterOptions.SRgbCompand;
    }
}
