/// <summary>
/// Adapts the untyped region operations of KernelBase to single-precision sample arrays. CopyRegion
/// casts its arrays to float[] and runs ApplyForward, and WriteRegion does the same for
/// ApplyInverse, so a subclass only implements the two typed transforms. Any other array type makes
/// the cast throw InvalidCastException.
/// </summary>
internal abstract class FloatKernelBase : KernelBase
{
    protected FloatKernelBase()
    {
    }

    [System.Runtime.CompilerServices.SpecialName]
    public override int GetBitsPerSample()
    {
        // Four bytes per sample, the size of one float.
        return 4;
    }

    public override void CopyRegion(object source, int sourceOffset, int width, int height, object target, int targetOffset, int targetStride, object buffer, int bufferOffset, int bufferStride)
    {
        ApplyForward((float[])source, sourceOffset, width, height, (float[])target, targetOffset, targetStride, (float[])buffer, bufferOffset, bufferStride);
    }

    public override void WriteRegion(object source, int sourceOffset, int width, int height, object target, int targetOffset, int targetStride, object buffer, int bufferOffset, int bufferStride)
    {
        ApplyInverse((float[])source, sourceOffset, width, height, (float[])target, targetOffset, targetStride, (float[])buffer, bufferOffset, bufferStride);
    }
    /// <summary>
    /// Receives the offsets and strides from CopyRegion unchanged.
    /// </summary>
    public abstract void ApplyForward(float[] source, int sourceOffset, int width, int height, float[] target, int targetOffset, int targetStride, float[] buffer, int bufferOffset, int bufferStride);

    public abstract void ApplyInverse(float[] source, int sourceOffset, int width, int height, float[] target, int targetOffset, int targetStride, float[] buffer, int bufferOffset, int bufferStride);
}
