/// <summary>
/// Declares index mapping and per-index image info transforms, plus Reset and HasIndex queries.
/// </summary>
internal interface ChannelLayout : IRasterSource
{
    int MapIndex(int index);
    ImageInfo Transform2(ImageInfo info, int index);
    ImageInfo Transform(ImageInfo info, int index);
    void Reset();
    bool HasIndex(int index);
}
