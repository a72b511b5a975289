/// <summary>
/// Two-parameter cubic filter kernel with a stored support radius that acts as a pixel operation.
/// Apply passes this value by reference to the frame's ApplyTransform, and ApplyScale gives the
/// weight for a sample at distance x. The static presets all use radius 2 and differ only in their
/// B and C values.
/// </summary>
internal readonly struct CubicResampler : IPixelOperation {
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    private readonly float bValue;
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    private readonly float cValue;
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    private readonly float radius;
    public CubicResampler(float radiusValue, float b, float c) {
        radius = radiusValue;
        bValue = b;
        cValue = c;
    }
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    public static CubicResampler CatmullRom = new CubicResampler(2f, 0f, 0.5f);
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    public static CubicResampler Hermite = new CubicResampler(2f, 0f, 0f);
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    public static CubicResampler MitchellNetravali = new CubicResampler(2f, 0.3333333f, 0.3333333f);
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    public static CubicResampler Robidoux = new CubicResampler(2f, 0.37821576f, 0.31089213f);
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    public static CubicResampler RobidouxSharp = new CubicResampler(2f, 0.2620145f, 0.36899275f);
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    public static CubicResampler Spline = new CubicResampler(2f, 1f, 0f);
    [System.Runtime.CompilerServices.SpecialName]
    public float GetRadius() {
        return radius;
    }
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.AggressiveInlining)]
    public float ApplyScale(float x) {
        float b = bValue;
        float c = cValue;
        // Mirroring negative distances makes the kernel symmetric, so -1.5 and 1.5 get the same
        // weight.
        if (x < 0f) {
            x = -x;
        }
        float squared = x * x;
        if (x < 1f) {
            x = (12f - 9f * b - 6f * c) * (x * squared) + (-18f + 12f * b + 6f * c) * squared + (6f - 2f * b);
            return x / 6f;
        }
        if (x < 2f) {
            x = (-b - 6f * c) * (x * squared) + (6f * b + 30f * c) * squared + (-12f * b - 48f * c) * x + (8f * b + 24f * c);
            return x / 6f;
        }
        // The cutoff at 2 is fixed in the formula and does not read radius. Weights are therefore
        // 0 from |x| = 2 on, for every preset.
        return 0f;
    }
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.AggressiveInlining)]
    public void Apply<TPixel>(ImageFrame3<TPixel> frame) where TPixel : unmanaged, IPixel<TPixel> {
        frame.ApplyTransform<CubicResampler>(in this);
    }
}
