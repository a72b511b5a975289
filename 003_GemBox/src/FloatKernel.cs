/// <summary>
/// Kernel for float buffers; one element is sizeof(float), 4 bytes.
/// </summary>
internal abstract class FloatKernel : ConvolutionFilterBase {

    public abstract void Multiply(float[] src, int srcRow, int srcColumn, int length, float[] dst, int dstRow, int dstColumn, float[] operand, int rowB, int columnB);

    public abstract void MultiplyAdd(float[] src, int srcRow, int srcColumn, int length, float[] dst, int dstRow, int dstColumn, float[] operand, int rowB, int columnB);

    protected FloatKernel() {
    }

    public override int GetOffset() {
        return sizeof(float);
    }

    /// <summary>
    /// Casts throw if a buffer is not a float array; Apply overwrites the destination, ApplyInPlace
    /// adds into it.
    /// </summary>
    public override void Apply(object src, int srcRow, int srcColumn, int length, object dst, int dstRow, int dstColumn, object operand, int rowB, int columnB) {
        this.Multiply((float[])src, srcRow, srcColumn, length, (float[])dst, dstRow, dstColumn, (float[])operand, rowB, columnB);
    }

    public override void ApplyInPlace(object src, int row, int column, int length, object dst, int dstRow, int dstColumn, object operand, int rowB, int columnB) {
        this.MultiplyAdd((float[])src, row, column, length, (float[])dst, dstRow, dstColumn, (float[])operand, rowB, columnB);
    }
}
