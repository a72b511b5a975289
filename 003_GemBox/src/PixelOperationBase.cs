/// <summary>
/// Adapts the object-typed IBlockKernel methods to int[] overloads that a subclass implements. Each
/// override casts its three data arguments to int[] and passes the offsets, strides and counts
/// through unchanged. An argument that is not an int[] throws InvalidCastException before any
/// subclass code runs. Every subclass reports operation code 3.
/// </summary>
internal abstract class PixelOperationBase : IBlockKernel
{
    protected PixelOperationBase()
    {
    }

    /// <summary>
    /// Fixed for all subclasses unless one overrides it again.
    /// </summary>
    public override int GetOperationCode()
    {
        return 0x3;
    }

    public override void ProcessPrimary(object firstData, int firstOffset, int firstStride, int firstCount,
        object secondData, int secondOffset, int secondStride, int secondCount,
        object resultData, int resultOffset, int resultCount)
    {
        // Only the arrays are cast; the subclass gets the same positions and counts it would have
        // seen in object form.
        ProcessPrimary((int[])firstData, firstOffset, firstStride, firstCount, (int[])secondData, secondOffset,
            secondStride, secondCount, (int[])resultData, resultOffset, resultCount);
    }

    public override void ProcessSecondary(object firstData, int firstOffset, int firstStride, int firstCount,
        object secondData, int secondOffset, int secondStride, int secondCount,
        object resultData, int resultOffset, int resultCount)
    {
        ProcessSecondary((int[])firstData, firstOffset, firstStride, firstCount, (int[])secondData, secondOffset,
            secondStride, secondCount, (int[])resultData, resultOffset, resultCount);
    }

    /// <summary>
    /// Subclasses do the real per-element work here and in ProcessSecondary.
    /// </summary>
    public abstract void ProcessPrimary(int[] firstData, int firstOffset, int firstStride, int firstCount,
        int[] secondData, int secondOffset, int secondStride, int secondCount,
        int[] resultData, int resultOffset, int resultCount);

    public abstract void ProcessSecondary(int[] firstData, int firstOffset, int firstStride, int firstCount,
        int[] secondData, int secondOffset, int secondStride, int secondCount,
        int[] resultData, int resultOffset, int resultCount);
}
