/// <summary>
/// A mutable pair of ecv values, both set by the constructor.
/// </summary>
internal sealed class PointPair
{
    public ecv First;
    public ecv Second;

    public PointPair(ecv sourceImage, ecv maskMeta)
    {
        First = sourceImage;
        Second = maskMeta;
    }
}
