/// <summary>
/// Builds an image from a width, a height and raw bytes, and maps any object to a ChannelLayout.
/// </summary>
internal interface IImageFactory : IHasFlag
{
    ResolverBase CreateImage(int width, int height, byte[] data);
    ChannelLayout Convert(object value);
}
