/*
 * Stores a kernel beside the base filter's configuration, source and options. The nested
 * FilterParameters struct holds the bounds, a source and a target pixel buffer, the configuration
 * and a row range. When called through the btm interface, it hands the rows it receives to ahqn.
 */
using System.Runtime.CompilerServices;

namespace GemBox.Spreadsheet.Pdf;

internal sealed partial class BufferedFilter<TPixel> : frn<TPixel> where TPixel : unmanaged, IPixel<TPixel>
{
	private readonly partial struct FilterParameters : btm
	{
		private readonly RenderOptions bounds;

		private readonly PixelBuffer2<TPixel> sourceBuffer;

		private readonly PixelBuffer2<TPixel> targetBuffer;

		private readonly Configuration context;

		private readonly int rowStart;

		private readonly int rowCount;

		[MethodImpl(MethodImplOptions.AggressiveInlining)]
		public FilterParameters(RenderOptions bounds, PixelBuffer2<TPixel> sourceBuffer, PixelBuffer2<TPixel> targetBuffer, Configuration context, int rowStart, int rowCount)
		{
			this.bounds = bounds;
			this.sourceBuffer = sourceBuffer;
			this.targetBuffer = targetBuffer;
			this.context = context;
			this.rowStart = rowStart;
			this.rowCount = rowCount;
		}

		/// <summary>
		/// This explicit btm implementation only forwards the row span to ahqn.
		/// </summary>
		void btm.__n549cb6c0fc57fa8d5dc3e0db(in bg rows)
		{
			ahqn(in rows);
		}
	}

	/// <summary>
	/// Assigned once in the constructor and readonly afterwards.
	/// </summary>
	private readonly ImageDimensions2 filterKernel;

	public BufferedFilter(Configuration configuration, ImageDimensions2 kernel, ImageFrame<TPixel> source, RenderOptions options)
		: base(configuration, source, options)
	{
		filterKernel = kernel;
	}
}
