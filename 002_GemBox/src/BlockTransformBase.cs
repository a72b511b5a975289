/// <summary>
/// Adapts the object-typed region operations of SurfaceBase to int arrays. CopyRegion routes to
/// ProcessBlocksForward and FillRegion routes to ProcessBlocksInverse, casting every buffer
/// argument to int[] so that subclasses implement only the typed pair.
/// </summary>
internal abstract class BlockTransformBase : SurfaceBase
{
    public abstract void ProcessBlocksForward(int[] left, int leftOffset, int leftStride, int leftCount, int[] right, int rightOffset, int rightStride, int rightCount, int[] result, int resultOffset, int resultStride);

    public abstract void ProcessBlocksInverse(int[] left, int leftOffset, int leftStride, int leftCount, int[] right, int rightOffset, int rightStride, int rightCount, int[] result, int resultOffset, int resultStride);

    protected BlockTransformBase()
    {
    }

    /// <summary>
    /// Reports a fixed position of 3 for every subclass unless a subclass overrides it again.
    /// </summary>
    public override int GetPosition()
    {
        return 3;
    }

    public override void CopyRegion(object left, int leftOffset, int leftStride, int leftCount, object right, int rightOffset, int rightStride, int rightCount, object result, int resultOffset, int resultStride)
    {
        // The casts throw InvalidCastException when a buffer is not an int[]; a null buffer passes
        // the cast and arrives as null.
        ProcessBlocksForward((int[])left, leftOffset, leftStride, leftCount, (int[])right, rightOffset, rightStride, rightCount, (int[])result, resultOffset, resultStride);
    }

    public override void FillRegion(object left, int leftOffset, int leftStride, int leftCount, object right, int rightOffset, int rightStride, int rightCount, object result, int resultOffset, int resultStride)
    {
        // Uses the same casts as CopyRegion, but dispatches to the inverse method.
        ProcessBlocksInverse((int[])left, leftOffset, leftStride, leftCount, (int[])right, rightOffset, rightStride, rightCount, (int[])result, resultOffset, resultStride);
    }
}
