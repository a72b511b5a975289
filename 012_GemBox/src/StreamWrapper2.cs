/// <summary>
/// Adds no members of its own, and passes both constructor arguments unchanged to WrapperStream.
/// </summary>
internal sealed class StreamWrapper2 : WrapperStream
{
    public StreamWrapper2(System.IO.Stream stream, bool is_image_embedded)
        : base(stream, is_image_embedded)
    {
    }
}
