/// <summary>
/// Pixel grid and pixel operations, plus paired forward and inverse Process steps that take the
/// same parameters and both return ImageInfo.
/// </summary>
internal interface ChannelInfo
    : IPixelGrid,
      IPixelOperations
{
    ImageInfo Process(
        int x,
        int y,
        int level,
        QuadNode node,
        ImageInfo info
    );

    ImageInfo ProcessInverse(
        int x,
        int y,
        int level,
        QuadNode node,
        ImageInfo info
    );
}
