/*
 * Evaluates a symmetric piecewise-cubic filter kernel shaped by two parameters, b and c, and
 * offers several preset parameter pairs as shared instances. ComputeWeight turns a sample distance
 * into a weight. Apply passes the kernel by reference to the frame's ApplyTransform, which
 * receives Radius and ComputeWeight through the kernel.
 */
using System.Diagnostics;
using System.Runtime.CompilerServices;
internal readonly struct BicubicKernel : Brush2
{
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private readonly float b;

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private readonly float c;

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private readonly float radius;

    public BicubicKernel(float radius, float b, float c)
    {
        this.radius = radius;
        this.b = b;
        this.c = c;
    }

    /// <summary>
    /// With b = 0 and c = 0.5, ComputeWeight gives 6/6 = 1 at distance 0 and (-3 + 15 - 24 + 12)/6
    /// = 0 at distance 1, so samples that fall exactly on the grid pass through unchanged.
    /// </summary>
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    public static BicubicKernel CatmullRom = new BicubicKernel(2f, 0f, 0.5f);

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    public static BicubicKernel Hermite = new BicubicKernel(2f, 0f, 0f);

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    public static BicubicKernel Mitchell = new BicubicKernel(2f, 0.3333333f, 0.3333333f);

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    public static BicubicKernel Robidoux = new BicubicKernel(2f, 0.37821576f, 0.31089213f);

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    public static BicubicKernel RobidouxSharp = new BicubicKernel(2f, 0.2620145f, 0.36899275f);

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    public static BicubicKernel BSpline = new BicubicKernel(2f, 1f, 0f);

    public float Radius()
    {
        return radius;
    }

    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public float ComputeWeight(float x)
    {
        float num = b;
        float num2 = c;
        // Negative distances are mirrored, so the weight is symmetric about zero.
        if (x < 0f)
        {
            x = 0f - x;
        }
        float num3 = x * x;
        // This is the inner segment for |x| < 1. The outer segment covers 1 ≤ |x| < 2, and any
        // distance of 2 or more weighs 0 whatever the radius field holds.
        if (x < 1f)
        {
            x = (12f - 9f * num - 6f * num2) * (x * num3) + (-18f + 12f * num + 6f * num2) * num3 + (6f - 2f * num);
            return x / 6f;
        }
        if (x < 2f)
        {
            x = (0f - num - 6f * num2) * (x * num3) + (6f * num + 30f * num2) * num3 + (-12f * num - 48f * num2) * x + (8f * num + 24f * num2);
            return x / 6f;
        }
        return 0f;
    }

    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public void Apply<TPixel>(ImageFrame<TPixel> frame) where TPixel : unmanaged, IPixel<TPixel>
    {
        frame.ApplyTransform(in this);
    }
}
