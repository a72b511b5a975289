/*
 * Bit-mask helpers for ImageProcessingFlags: they test that every bit of one mask is set, clear
 * bits, and add scaling with sRGB companding only when asked to.
 */
using System.Runtime.CompilerServices;

internal static class FlagExtensions
{
    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public static bool ContainsAll(this ImageProcessingFlags flags, ImageProcessingFlags other)
    {
        // An empty other mask always yields true.
        return (flags & other) == other;
    }
    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public static ImageProcessingFlags RemoveFlags(this ImageProcessingFlags flags, ImageProcessingFlags other)
    {
        return flags & ~other;
    }
    public static ImageProcessingFlags WithScaling(this ImageProcessingFlags flags, bool scale)
    {
        if (!scale)
        {
            return flags;
        }
        return flags | ImageProcessingFlags.Scale | ImageProcessingFlags.SRgbCompand;
    }
}
