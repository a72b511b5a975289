/// <summary>
/// Adapts an untyped region interface to float arrays. CopyRegion and MoveRegion cast their source,
/// backdrop and result objects to float[] and forward every offset, stride, length and count
/// unchanged to the abstract Compose and Blend. A cast fails with InvalidCastException when any
/// argument is not a float[].
/// </summary>
internal abstract class ChannelBlender : PropertyBagBase
{
    public abstract void Compose(float[] source, int sourceOffset, int sourceStride, int sourceLength, float[] backdrop, int backdropOffset, int backdropStride, int backdropLength, float[] result, int resultOffset, int count);

    public abstract void Blend(float[] source, int sourceOffset, int sourceStride, int sourceLength, float[] backdrop, int backdropOffset, int backdropStride, int backdropLength, float[] result, int resultOffset, int count);

    protected ChannelBlender()
    {
    }

    public override int __n5c823e16faed35d9e056b4b6()
    {
        return 4;
    }

    public override void CopyRegion(object source, int sourceOffset, int sourceStride, int sourceLength, object backdrop, int backdropOffset, int backdropStride, int backdropLength, object result, int resultOffset, int count)
    {
        // CopyRegion reaches Compose, not Blend; only MoveRegion below reaches Blend.
        Compose((float[])source, sourceOffset, sourceStride, sourceLength, (float[])backdrop, backdropOffset, backdropStride, backdropLength, (float[])result, resultOffset, count);
    }

    public override void MoveRegion(object source, int sourceOffset, int sourceStride, int sourceLength, object backdrop, int backdropOffset, int backdropStride, int backdropLength, object result, int resultOffset, int count)
    {
        Blend((float[])source, sourceOffset, sourceStride, sourceLength, (float[])backdrop, backdropOffset, backdropStride, backdropLength, (float[])result, resultOffset, count);
    }
}
