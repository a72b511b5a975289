/*
 * Builds a weight array once from the image data and applies it to each chunk through a temporary
 * emr worker.
 */
using System;
using System.Diagnostics.CodeAnalysis;


internal sealed partial class GaussianBlurStage<T> : GradientSourceBase<T>
    where T : unmanaged, IPixel<T>
{

    public GaussianBlurStage(ExecutionSettings settings, had imageData, Image<T> palette, Context parser) : base(settings, palette, parser)
    {
        // The kernel size is always odd, so it has a centre tap; for example, bnmy() of 3 gives
        // 3*2+1 = 7 weights.
        int kernelSize = imageData.bnmy() * 2 + 1;
        weights = bcb.aaqq(kernelSize, imageData.bnmx());
    }


    public float[] Weights()
    {
        return weights;
    }


    protected override void Apply(Chunk<T> chunk)
    {
        emr<T> blur = new emr<T>(czbj, Weights(), false, czbi, cedz());
        // The worker is disposed in the finally block even if ceeb throws on the chunk.
        try
        {
            blur.ceeb(chunk);
        }
        finally
        {
            ((IDisposable)blur).Dispose();
        }
    }

}
