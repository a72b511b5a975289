/*
 * Describes a processing step by two metric values, a width and a 2D transform. At render time it
 * picks a renderer: one that works from two sources when the metric values differ, or one that
 * works from a single source when they match. The shorter constructors pass the same metric value
 * twice and the identity matrix.
 */
#nullable disable
using System.Numerics;

internal sealed partial class MatrixTransformProcessor : kj
{
    private readonly Metrics firstMetrics;
    private readonly Metrics secondMetrics;
    private readonly float width;
    private readonly Matrix3x2 transform;

    public MatrixTransformProcessor(Metrics metrics, float width, SpreadMode spreadMode, params jan[] nodes)
        : this(metrics, metrics, width, spreadMode, nodes)
    {
    }

    public MatrixTransformProcessor(Metrics firstMetrics, Metrics secondMetrics, float width, SpreadMode spreadMode, params jan[] nodes)
        : this(firstMetrics, secondMetrics, width, spreadMode, Matrix3x2.Identity, nodes)
    {
    }

    public MatrixTransformProcessor(Metrics firstMetrics, Metrics secondMetrics, float width, SpreadMode spreadMode, Matrix3x2 transform, params jan[] nodes)
        : base(spreadMode, nodes)
    {
        this.firstMetrics = firstMetrics;
        this.secondMetrics = secondMetrics;
        this.width = width;
        this.transform = transform;
    }

    public override bool Equals(EquatableBase obj)
    {
        if (obj is MatrixTransformProcessor other)
            return base.Equals(obj)
                && firstMetrics.Equals(other.firstMetrics)
                && width.Equals(other.width);

        return false;
    }

    public override ProcessorBase<TPixel> CreateProcessor<TPixel>(RenderContext2 context, RenderSettings settings, ImageSource2<TPixel> source, FillStyle fillStyle)
    {
        // Building with the single-metric constructor stores the same value in both fields, so it
        // lands in SingleSourceRenderer; only TwoSourceRenderer receives the second value.
        if (firstMetrics != secondMetrics)
            return new TwoSourceRenderer<TPixel>(context, settings, source, firstMetrics, secondMetrics, width, transform, this.myw(), this.myv());
        else
            return new SingleSourceRenderer<TPixel>(context, settings, source, firstMetrics, width, transform, this.myw(), this.myv());
    }
}
