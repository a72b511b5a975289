/*
 * Fluent builder that collects an image, a mode, a color, a brush, a transform and an opacity.
 * Build picks the simplest image-source type able to express them. Each With method overwrites its
 * field and returns the same builder, so calls chain and later calls win.
 */
using System.Numerics;

internal sealed class RenderOptionsBuilder
{
    private ImageCore source;
    private FloatPoint2 mode = FloatPoint2.Default;
    private BoundsF? color;
    private FontStyle4? brush;
    private Matrix3x2 transform = Matrix3x2.Identity;
    private float? opacity;

    public RenderOptionsBuilder()
    {
    }

    public RenderOptionsBuilder WithSource(ImageCore image)
    {
        source = image;
        return this;
    }

    public RenderOptionsBuilder WithMode(FloatPoint2 interpolation)
    {
        mode = interpolation;
        return this;
    }

    public RenderOptionsBuilder WithColor(BoundsF colorSpace)
    {
        color = colorSpace;
        return this;
    }

    public RenderOptionsBuilder WithBrush(FontStyle4? softMask)
    {
        brush = softMask;
        return this;
    }

    public RenderOptionsBuilder WithTransform(Matrix3x2 transform)
    {
        this.transform = transform;
        return this;
    }

    public RenderOptionsBuilder WithOpacity(float fillOpacity)
    {
        opacity = fillOpacity;
        return this;
    }

    public Equatable Build()
    {
        // Without an image, a wrapper around the empty brush is returned and every other setting
        // is ignored.
        if (source is null)
        {
            return new BrushWrapper(Brush2.Empty);
        }

        ProcessingOptions value = TargetFactory.GetFormat(source);
        // When everything is at its default, only image and opacity are kept. That means default
        // mode, color unset or equal to the image's own format, no brush and identity transform.
        if (mode == FloatPoint2.Default && ((!color.HasValue) || color == (BoundsF)value) && brush is null && transform == Matrix3x2.Identity)
        {
            return new ResourceKey2(source, opacity);
        }

        // An unset color falls back to the image's format. Without a transform, a null brush
        // becomes its default value; the transformed source keeps it nullable.
        BoundsF resolvedColor = color ?? (BoundsF)value;
        if (transform == Matrix3x2.Identity)
        {
            return new ConvertedImageSource(source, resolvedColor, brush.GetValueOrDefault(), mode, opacity);
        }

        return new TransformedImageSource(source, resolvedColor, brush, transform, opacity);
    }
}
