/*
 * Validates and holds the inputs of a matrix transform: a source brush, the matrix and sizing
 * options. It creates a per-pixel-type processor that receives this factory so it can read them. A
 * null source, or a matrix that MatrixMath reports invalid, is rejected in the constructor, so
 * every created processor sees a matrix that passed that check.
 */
using System.Numerics;
internal class TransformProcessorFactory : ProcessorFactoryBase
{
    private readonly Brush2 sourceImage;

    private readonly Matrix3x2 transformMatrix;

    private readonly BoxSize options;

    public TransformProcessorFactory(Matrix3x2 transform, Brush2 source, BoxSize options)
    {
        Guard.NotNull(source, StringTable.bvwc(-1060755791));
        Guard.NotNull(source, StringTable.bvwc(-1060755791));
        if (MatrixMath.IsInvalidTransform(transform))
        {
            throw new InvalidMatrixException(StringTable.bvwc(-1060756499));
        }
        sourceImage = source;
        transformMatrix = transform;
        this.options = options;
    }

    public Brush2 GetSourceImage()
    {
        return sourceImage;
    }

    public Matrix3x2 GetTransformMatrix()
    {
        return transformMatrix;
    }

    public BoxSize GetOptions()
    {
        return options;
    }

    public override bwv<TPixel> CreateProcessor<TPixel>(RenderContext2 context, Canvas3<TPixel> canvas, BoxRect bounds)
    {
        return new awu<TPixel>(context, this, canvas, bounds);
    }
}
