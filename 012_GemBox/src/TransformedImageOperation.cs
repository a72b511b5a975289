/*
 * Holds the settings for drawing an element through a transform: the target, matrix, sampler,
 * offset, blend mode, opacity and optional fallback options, all fixed at construction.
 * CreateRenderer builds a bbc renderer over the given buffer and placement, passes it with Target
 * to ImageExtensions2.Apply and returns its aozm.
 */
using System;
using System.Numerics;

internal sealed partial class TransformedImageOperation : IEffect
{
    private readonly Element2 target;
    private readonly Matrix3x2 transform;
    private readonly IScalarSource sampler;
    private readonly IArgumentSet fallbackOptions;
    private readonly Point offset;
    private readonly BlendMode2 blendMode;
    private readonly float opacity;

    public TransformedImageOperation(Element2 target, Matrix3x2 transform, IScalarSource sampler, Point offset, BlendMode2 blendMode, float opacity, IArgumentSet fallbackOptions = null)
    {
        // The matrix is checked before any field is set, so a matrix for which MatrixMath.anet
        // returns true throws InvalidMatrixException and no instance is made.
        if (MatrixMath.anet(transform))
            throw new InvalidMatrixException(StringResources.GetString(1104309837));

        this.target = target;
        this.transform = transform;
        this.sampler = sampler;
        this.offset = offset;
        this.blendMode = blendMode;
        this.opacity = opacity;
        this.fallbackOptions = fallbackOptions;
    }

    public Element2 Target => target;

    public Matrix3x2 GetTransform() => transform;

    public IScalarSource Sampler => sampler;

    public IArgumentSet FallbackOptions => fallbackOptions;

    public Point GetOffset() => offset;

    public BlendMode2 GetBlendMode() => blendMode;

    public float GetOpacity() => opacity;

    public IRenderScope<TPixelBg> CreateRenderer<TPixelBg>(RenderContext context, BufferDescriptor<TPixelBg> buffer, Placement placement)
        where TPixelBg : unmanaged, IElement<TPixelBg>
    {
        var renderer = new bbc<TPixelBg>(context, this, buffer, placement);
        ImageExtensions2.Apply(Target, renderer);
        return renderer.aozm;
    }

    private interface IRowWriter<T> where T : struct
    {
        void WriteRow(int y, int x, Span<T> values);
    }
}
