/*
 * Holds a bytes-per-pixel count, an alpha flag and a row byte count, all fixed at construction.
 * CreateFilter picks a concrete subclass from the settings' target mode. Global and any unlisted
 * mode give an ImageCodecFactory built from width, snap-to-grid and height. The two adaptive modes
 * give ckj or fav, which also take the margin.
 */
using System.Numerics;

#nullable enable

#region Disable warnings

#pragma warning disable 1591 // Comment for missing XML comment.
#pragma warning disable 8618 // Comment for uninitialized property
#pragma warning disable 8632 // Comment for possible extra annotation

#endregion

internal abstract class PredictorBase : Operation
{
    private readonly int bytesPerPixel;

    private readonly bool useAlpha;

    private readonly int rowBytes;

    protected PredictorBase(int bytesPerPixel, bool useAlpha, int rowBytes)
    {
        this.bytesPerPixel = bytesPerPixel;
        this.useAlpha = useAlpha;
        this.rowBytes = rowBytes;
    }

    public int GetBytesPerPixel() => bytesPerPixel;

    public bool GetUseAlpha() => useAlpha;

    public int GetRowBytes() => rowBytes;

    public static PredictorBase CreateFilter(ViewOptions settings)
    {
        switch (settings.GetTarget())
        {
            case ResamplingMode.Global: return new ImageCodecFactory(settings.GetWidth(), settings.GetSnapToGrid(), settings.GetHeight());
            case ResamplingMode.AdaptiveTileInterpolation: return new ckj(settings.GetWidth(), settings.GetSnapToGrid(), settings.GetHeight(), settings.GetMargin());
            case ResamplingMode.AdaptiveSlidingWindow: return new fav(settings.GetWidth(), settings.GetSnapToGrid(), settings.GetHeight(), settings.GetMargin());
            default: return new ImageCodecFactory(settings.GetWidth(), settings.GetSnapToGrid(), settings.GetHeight());
        }
    }
}
