using System;
using System.Runtime.CompilerServices;

internal static class NumberExtensions
{
    public static int ToRoundedInt(this double value)
    {
        // Rounds half away from zero: 2.5 becomes 3, -2.5 becomes -3 and 2.4 becomes 2. Zero
        // becomes -0.5, which the cast truncates to 0.
        return (int)(value > 0d ? value + 0.5 : value - 0.5);
    }
}
