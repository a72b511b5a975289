/*
 * Holds the source-to-target plane mapping and per-channel factors for scaling, and expands two
 * subsampled byte planes to full padded size inside their own buffers.
 */
using System;

internal sealed partial class ImageScaler<TPixel> : ChannelScalerBase<TPixel>
    where TPixel : unmanaged, IPixel<TPixel>
{
    public ImageScaler(Plane[] sourcePlanes, Plane[] targetPlanes, ushort[] channelFactors)
    {
        this.planeMap = new PlaneMap(sourcePlanes, targetPlanes);
        this.channelFactors = channelFactors;
    }

    /// <summary>
    /// Dimensions are first padded per factor; the loop runs from the last index down because each
    /// target reads a source at a lower or equal index. For example, with width 4 and factors 2,
    /// (x=3,y=3) copies index 3 into 15.
    /// </summary>
    private static void ExpandInPlace(int width, int height, int factorX, int factorY, Span<byte> first, Span<byte> second)
    {
        width += ColorFactory.GetPadding(width, factorX);
        height += ColorFactory.GetPadding(height, factorY);
        for (int y = height - 1; y >= 0; y--)
        {
            for (int x = width - 1; x >= 0; x--)
            {
                int target = y * width + x;
                int source = y / factorY * (width / factorX) + x / factorX;
                first[target] = first[source];
                second[target] = second[source];
            }
        }
    }
}
