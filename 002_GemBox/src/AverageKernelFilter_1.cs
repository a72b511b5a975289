/*
 * Averages pixels with a uniform kernel. The constructor builds the weights from the quality
 * factory, and ApplyFilter hands them to a convolution filter whose akkh call processes the
 * source, then disposes that filter.
 */
using System;
#pragma warning disable 1591
internal sealed partial class AverageKernelFilter<T0> : ProcessorBase2<T0> where T0 : unmanaged, IPixel<T0> {
	public float[] GetKernel() { return aiqi; }
	protected override void ApplyFilter(ImageSource4<T0> source) { using var kernel = new ConvolutionFilter<T0>(bqsf, GetKernel(), false, bqse, akkf()); kernel.akkh(source); }
	public AverageKernelFilter(ImageCache reference, QualityProcessorFactory size, ImageFrame<T0> graphics, ProcessingOptions parent) : base(reference, graphics, parent) { var length = size.GetQuality() * 2 + 1; aiqi = AverageKernelFilter<T0>.CreateKernel(length); }
	/// <summary>
	/// Quality 2 gives length 5, so each of the five weights is 0.2.
	/// </summary>
	private static float[] CreateKernel(int length) { var kernel = new float[length]; System.MemoryExtensions.AsSpan(kernel).Fill(1f / length); return kernel; }
#pragma warning restore 1591
}
