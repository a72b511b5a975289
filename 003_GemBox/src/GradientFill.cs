/*
 * Describes a gradient as a resource: its origin, style dictionary, gradient stops, dash segments
 * and bounds, all set once by the constructor. The two lists are stored as given, not copied, so
 * later changes by the caller show through the getters. The font family is always the shared
 * CompositeFamily, and serialization is handed to GradientFillWriter with this instance.
 */
using System.Collections.Generic;
using System.IO;

internal sealed class GradientFill : ResourceMetadata
{
    private readonly double originX;
    private readonly double originY;
    private readonly DictionaryWrapper style;
    private readonly IList<StyledElementBase> gradientStops;
    private readonly IList<DashSegment> dashes;
    private readonly StreamSource2 bounds;

    internal GradientFill(double originX, double originY, DictionaryWrapper style, IList<StyledElementBase> gradientStops, IList<DashSegment> dashes, StreamSource2 bounds)
    {
        this.originX = originX;
        this.originY = originY;
        this.style = style;
        this.gradientStops = gradientStops;
        this.dashes = dashes;
        this.bounds = bounds;
    }

    public double GetOriginX()
    {
        return originX;
    }

    public double GetOriginY()
    {
        return originY;
    }

    public DictionaryWrapper GetStyle()
    {
        return style;
    }

    public IList<StyledElementBase> GetGradientStops()
    {
        return gradientStops;
    }

    public IList<DashSegment> GetDashes()
    {
        return dashes;
    }

    /// <summary>
    /// Bounds are exposed only through the protected override, not through a public getter.
    /// </summary>
    protected override StreamSource2 GetBounds()
    {
        return bounds;
    }

    public override IFontFile GetFamily()
    {
        // Returns the same family whatever the gradient's content.
        return IFontFile.CompositeFamily;
    }

    public override void Write(Stream stream)
    {
        GradientFillWriter.Write(stream, this);
    }
}
