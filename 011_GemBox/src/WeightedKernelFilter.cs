/*
 * Quantizer step that convolves a buffer with a kernel built once from the settings' radius and
 * sigma.
 */
using System;

internal sealed class WeightedKernelFilter<T0> : QuantizerCore<T0> where T0 : unmanaged, IPixel<T0>
{
    private readonly Single[] weights;

    public WeightedKernelFilter(FontMetrics3 metrics, KernelSettings settings, ColorTable<T0> palette, QuantizerOptions options) : base(metrics, palette, options)
    {
        // Gives an odd width centred on the pixel: a radius of 2 gives 5.
        Int32 size = settings.GetRadius() * 2 + 1;
        weights = KernelMath.CreateKernel(size, settings.GetSigma());
    }

    public Single[] GetWeights()
    {
        return weights;
    }

    protected override void ApplyToBuffer(ImageBuffer<T0> buffer)
    {
        // The processor is disposed once the buffer has been processed.
        using (var processor = new ConvolutionProcessor<T0>(Metrics, GetWeights(), false, Bounds, GetEdgeMode())) {
            processor.Apply(buffer);
        }
    }
}
