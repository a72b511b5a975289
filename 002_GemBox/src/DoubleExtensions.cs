/*
 * Rounds half away from zero: 2.5 gives 3, and -2.5 gives -3.
 */
using System.Runtime.CompilerServices;
internal static class DoubleExtensions {
    public static int RoundToInt(this double value) {
        return (int)(value > 0 ? value + 0.5 : value - 0.5);
    }
}
