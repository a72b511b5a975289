/*
 * Maps two enum types to System.IO.Compression levels by casting each one to int and applying a
 * single shared integer rule.
 */
using System.IO.Compression;

internal static class CompressionLevelExtensions
{
    public static CompressionLevel ToCompressionLevel(this BrushSpec level)
    {
        return ToCompressionLevel((int)level);
    }

    public static CompressionLevel ToCompressionLevel(this OptionTypeThree level)
    {
        return ToCompressionLevel((int)level);
    }

    private static CompressionLevel ToCompressionLevel(this int level)
    {
        // 0 gives NoCompression, any other value up to 4 (negatives included) gives Fastest, and 5
        // or more gives Optimal. For example, 3 yields Fastest and 7 yields Optimal.
        if (level <= 4)
            return level == 0 ? CompressionLevel.NoCompression : CompressionLevel.Fastest;

        return CompressionLevel.Optimal;
    }
}
