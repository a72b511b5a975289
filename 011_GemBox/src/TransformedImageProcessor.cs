/*
 * Immutable description of drawing a frame sequence through a 2D matrix with a brush, sampler,
 * composite operator, opacity and optional path shape. Render wraps these settings, the target
 * canvas and the bounds in a RenderContext, hands the source and that context to the scheduler,
 * and returns the processor the context holds afterwards.
 */
#nullable disable
using System;
using System.Numerics;

internal sealed partial class TransformedImageProcessor : ExpressionArg
{
    private readonly FrameSequence source;
    private readonly Matrix3x2 matrix;
    private readonly Brush2 brush;
    private readonly IPathShape effect;
    private readonly Sampler sampler;
    private readonly CompositeOperator opacityMask;
    private readonly float opacity;

    public TransformedImageProcessor(FrameSequence source, Matrix3x2 matrix, Brush2 brush, Sampler sampler, CompositeOperator opacityMask, float opacity, IPathShape effect = null)
    {
        // Rejected matrices throw at construction, so every instance holds a matrix that passed
        // this check.
        if (MatrixMath.IsInvalidTransform(matrix))
            throw new InvalidMatrixException("Unsupported matrix: matrix is not invertible!");

        this.source = source;
        this.matrix = matrix;
        this.brush = brush;
        this.sampler = sampler;
        this.opacityMask = opacityMask;
        this.opacity = opacity;
        this.effect = effect;
    }

    public FrameSequence Source
    {
        get { return source; }
    }

    public Matrix3x2 GetMatrix()
    {
        return matrix;
    }

    public Brush2 Brush
    {
        get { return brush; }
    }

    public IPathShape Effect
    {
        get { return effect; }
    }

    public Sampler GetSampler()
    {
        return sampler;
    }

    public CompositeOperator GetOpacityMask()
    {
        return opacityMask;
    }

    public float GetOpacity()
    {
        return opacity;
    }

    public ImageProcessor<TPixelBg> Render<TPixelBg>(RenderContext2 context, Canvas3<TPixelBg> canvas, BoxRect bounds) where TPixelBg : unmanaged, IPixel<TPixelBg>
    {
        RenderContext<TPixelBg> renderContext = new RenderContext<TPixelBg>(context, this, canvas, bounds);
        RenderScheduler.avsk(Source, renderContext);
        // The result is read from the context only after the scheduler call has run over the
        // source.
        return renderContext.cfie;
    }

    private interface ISpanFiller<T> where T : struct
    {
        void FillSpan(int row, int rowSpan, Span<T> bgColorRowBuf);
    }
}
