/*
 * Holds a width parameter and a weight function that it hands to a pixel buffer's transform, with
 * preset widths of 2, 3, 5 and 8.
 */
using System.Diagnostics;
using System.Runtime.CompilerServices;

internal readonly struct GaussianBlur : IScalarSource
{
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private readonly float sigma;

    public GaussianBlur(float sigma)
    {
        this.sigma = sigma;
    }

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    public static GaussianBlur Sigma2 = new GaussianBlur(2F);

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    public static GaussianBlur Sigma3 = new GaussianBlur(3F);

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    public static GaussianBlur Sigma5 = new GaussianBlur(5F);

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    public static GaussianBlur Sigma8 = new GaussianBlur(8F);

    public float GetScalar()
    {
        return sigma;
    }

    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public float ApplyScale(float x)
    {
        if (x < 0F)
            x = -x;
        float a = GetScalar();
        // The weight is even in x and zero from the parameter outward. With parameter 2, x = -3
        // gives 0, and x = 1 gives Gaussian(1) times Gaussian(0.5). A parameter of zero or less
        // makes every weight zero.
        if (x < a)
            return MathUtils.Gaussian(x) * MathUtils.Gaussian(x / a);
        return 0F;
    }

    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public void ApplyTo<TPixel>(PixelBuffer<TPixel> bitmap)
        where TPixel : unmanaged, IElement<TPixel>
    {
        bitmap.ApplyTransform<GaussianBlur>(this);
    }
}
