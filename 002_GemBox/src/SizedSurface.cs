/*
 * Image transform that remembers the width and height it was built for. The public constructors
 * derive the transform from the size and color space with MatrixChecks.axhz, default the pixel
 * operation to KernelFactory2.jlw(), and pass the result to the ImageTransform2 base.
 */
using System.Diagnostics.CodeAnalysis;
using System.Numerics;

internal sealed class SizedSurface : ImageTransform2
{
    private readonly float width;
    private readonly float height;
    public SizedSurface(float width, float height, ColorSpace3 colorSpace) : this(width, height, KernelFactory2.jlw(), colorSpace)
    {
    }
    public SizedSurface(float width, float height, IPixelOperation operation, ColorSpace3 colorSpace) : this(MatrixChecks.axhz(width, height, colorSpace), operation, colorSpace)
    {
        // Size is stored after the chained call, for GetWidth and GetHeight.
        this.width = width;
        this.height = height;
    }
    [SuppressMessage("Reliability", "CA2000:Dispose objects before losing scope", Justification = "Output page is to be disposed.")]
    private SizedSurface(Matrix3x2 transform, IPixelOperation operation, ColorSpace3 colorSpace) : base(transform, operation, MatrixChecks.axif(colorSpace, transform))
    {
    }
    public float GetWidth()
    {
        return width;
    }
    public float GetHeight()
    {
        return height;
    }
}
