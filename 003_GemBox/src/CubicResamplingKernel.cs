/*
 * Holds one piecewise-cubic resampling kernel defined by a radius and two shape parameters, and
 * ready-made presets that differ only in those parameters. SetOpacity gives the kernel weight for
 * a distance, and ApplyTo hands the kernel to a processor.
 */
using System.Runtime.CompilerServices;
using System.Diagnostics;

readonly struct CubicResamplingKernel : Brush2
{
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private readonly float bValue;

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private readonly float cValue;

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private readonly float radius;

    public CubicResamplingKernel(float radius, float b, float c)
    {
        this.radius = radius;
        bValue = b;
        cValue = c;
    }

    /// <summary>
    /// Every preset passes radius 2 followed by its two shape parameters, the first stored as
    /// bValue and the second as cValue.
    /// </summary>
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    public static CubicResamplingKernel CatmullRom = new CubicResamplingKernel(2f, 0f, 0.5f);

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    public static CubicResamplingKernel Hermite = new CubicResamplingKernel(2f, 0f, 0f);

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    public static CubicResamplingKernel Mitchell = new CubicResamplingKernel(2f, 0.3333333f, 0.3333333f);

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    public static CubicResamplingKernel Robidoux = new CubicResamplingKernel(2f, 0.37821576f, 0.31089213f);

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    public static CubicResamplingKernel RobidouxSharp = new CubicResamplingKernel(2f, 0.2620145f, 0.36899275f);

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    public static CubicResamplingKernel BSpline = new CubicResamplingKernel(2f, 1f, 0f);

    /// <summary>
    /// Returns the stored radius.
    /// </summary>
    [SpecialName]
    public float GetOpacity()
    {
        return radius;
    }

    /// <summary>
    /// Weights depend on |x|: one cubic for |x| &lt; 1, another for 1 &lt;= |x| &lt; 2, and 0
    /// beyond; the bound 2 is fixed and does not read the radius field. Here c holds bValue and c2
    /// holds cValue. With CatmullRom (0, 0.5), x = 0 gives 6/6 = 1, and x = 1 gives (-3 + 15 - 24 +
    /// 12)/6 = 0.
    /// </summary>
    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public float SetOpacity(float x)
    {
        float c = bValue;
        float c2 = cValue;
        if (x < 0f)
        {
            x = -x;
        }

        float xx = x * x;
        if (x < 1.0f)
        {
            x = (12.0f - 9.0f * c - 6.0f * c2) * (x * xx) +
                (-18.0f + 12.0f * c + 6.0f * c2) * xx + (6.0f - 2.0f * c);
            return x / 6.0f;
        }

        if (x < 2.0f)
        {
            x = (-c - 6.0f * c2) * (x * xx) + (6.0f * c + 30.0f * c2) * xx + (-12.0f * c - 48.0f * c2) * x +
                (8.0f * c + 24.0f * c2);
            return x / 6.0f;
        }

        return 0f;
    }

    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public void ApplyTo<TPixel>(KernelProcessor<TPixel> processor)
        where TPixel : unmanaged, IPixel<TPixel>
    {
        // Passes this kernel to the processor, which carries out the actual transform.
        processor.ApplyTransform(this);
    }
}
