/*
 * Fluent builder that collects a source, sampling, pixel type, alpha mode, transform and radius;
 * Build then picks the simplest key type that can describe those settings.
 */
#nullable disable
using System.Numerics;

internal sealed class ProcessorBuilder
{
    private FrameSequence source;
    private FillStyle? fillStyle;
    private AxisDirection? alphaMode;
    private float? radius;
    private Metrics sampling = Metrics.acsd;
    private Matrix3x2 transform = Matrix3x2.Identity;

    public ProcessorBuilder()
    {
    }

    public ProcessorBuilder WithSource(FrameSequence value)
    {
        this.source = value;
        return this;
    }

    public ProcessorBuilder WithSampling(Metrics value)
    {
        this.sampling = value;
        return this;
    }

    public ProcessorBuilder WithPixelType(FillStyle value)
    {
        this.fillStyle = value;
        return this;
    }

    public ProcessorBuilder WithAlphaMode(AxisDirection? value)
    {
        this.alphaMode = value;
        return this;
    }

    public ProcessorBuilder WithTransform(Matrix3x2 value)
    {
        this.transform = value;
        return this;
    }

    public ProcessorBuilder WithRadius(float value)
    {
        this.radius = value;
        return this;
    }

    public EquatableBase Build()
    {
        if (this.source is null)
        {
            // With no source, Build ignores every other setting and returns an adapter over a
            // fixed value.
            return new ValueSourceAdapter(IValue.bmrn);
        }
        else
        {
            BoxRect bounds = GeometryExtensions.ToBoxRect(this.source);
            // StyleKey needs defaults everywhere: default sampling, no pixel type or one equal to
            // the source's own, no alpha mode and the identity transform; if only the transform
            // differs, control falls through to the last return.
            if (this.sampling == Metrics.acsd && (!this.fillStyle.HasValue || this.fillStyle.Value == (FillStyle)bounds) && this.alphaMode is null)
            {
                if (this.transform == Matrix3x2.Identity)
                    return new StyleKey(this.source, this.radius);
            }

            // A missing pixel type defaults to the one derived from the source bounds.
            var fill = this.fillStyle ?? (FillStyle)bounds;
            if (this.transform == Matrix3x2.Identity)
                return new ResourceKey2(this.source, fill, this.alphaMode ?? default, this.sampling, this.radius);
            return new aqu(this.source, fill, this.alphaMode, this.transform, this.radius);
        }
    }
}
