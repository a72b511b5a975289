/// <summary>
/// Tests BrushBounds flags: one checks the two lowest bits (mask 3), the other the
/// HasNonDefaultBlendMode bit.
/// </summary>
internal static class BlendFlagExtensions
{
    public static bool HasBlendModeBits(this BrushBounds flags)
    {
        return (flags & (BrushBounds)3) != 0;
    }

    public static bool HasNonDefaultBlendMode(this BrushBounds flags)
    {
        return (flags & BrushBounds.HasNonDefaultBlendMode) != 0;
    }
}
