/*
 * Holds a pixel bit depth and an optional palette descriptor. The Create helpers derive the depth
 * from the unmanaged pixel type's size, so a 4-byte pixel gives 32.
 */
using System.Runtime.CompilerServices;

#pragma warning disable 1591

internal sealed class PixelDepthInfo
{
    private readonly int depth;
    /// <summary>
    /// Stays null unless the two-argument constructor was used.
    /// </summary>
    private readonly DescriptorOptions? palette;

    public PixelDepthInfo(int depth)
    {
        this.depth = depth;
    }

    public PixelDepthInfo(int depth, DescriptorOptions palette)
    {
        this.depth = depth;
        this.palette = palette;
    }

    public int GetDepth() => depth;

    public DescriptorOptions? GetPalette() => palette;

    internal static PixelDepthInfo Create<TPixel>() where TPixel : unmanaged, IPixel<TPixel> =>
        new PixelDepthInfo(Unsafe.SizeOf<TPixel>() * 8);

    internal static PixelDepthInfo Create<TPixel>(DescriptorOptions options) where TPixel : unmanaged, IPixel<TPixel> =>
        new PixelDepthInfo(Unsafe.SizeOf<TPixel>() * 8, options);
}

#pragma warning restore 1591
