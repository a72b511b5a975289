/*
 * Applies a one-dimensional weighted filter to image rows. It holds the weight array and a flag
 * that callers read through UsesColumnPath. Each nested kernel is called once per row with a
 * scratch span: the first width vectors hold the converted source row, and the rest receive the
 * sums. ForwardFilterKernel adds weighted pixels taken from the same row at column offsets held in
 * the grid buffers. BackwardFilterKernel adds whole source rows chosen by row indices. The results
 * are converted back into the destination row over the context's column range.
 */
using System;
using System.Diagnostics;
using System.Numerics;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

internal sealed partial class WeightedRowFilter<TPixel> : GradientSourceBase<TPixel>
	where TPixel : unmanaged, IPixel<TPixel>
{
	/// <summary>
	/// The kernels read weights[0] by reference, so the array needs at least one element.
	/// </summary>
	private readonly float[] weights;
	private readonly bool usesColumnPath;

	public WeightedRowFilter(ExecutionSettings settings, float[] weights, bool usesColumnPath, Image<TPixel> image, Context context) : base(settings, image, context)
	{
		this.weights = weights;
		this.usesColumnPath = usesColumnPath;
	}

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	public float[] Weights => weights;

	public bool UsesColumnPath() => usesColumnPath;

	internal readonly struct ForwardFilterKernel : ISpanWriter<Vector4>
	{
		private readonly Context context;
		private readonly ImageBuffer<TPixel> destination;
		private readonly ImageBuffer<TPixel> source;
		private readonly GridBuffers buffers;
		private readonly float[] weights;
		private readonly ExecutionSettings settings;
		private readonly bool preserveAlpha;

		[MethodImpl(MethodImplOptions.AggressiveInlining)]
		public ForwardFilterKernel(Context context, ImageBuffer<TPixel> destination, ImageBuffer<TPixel> source, GridBuffers buffers, float[] weights, ExecutionSettings settings, bool preserveAlpha)
		{
			this.context = context;
			this.destination = destination;
			this.source = source;
			this.buffers = buffers;
			this.weights = weights;
			this.settings = settings;
			this.preserveAlpha = preserveAlpha;
		}

		[MethodImpl(MethodImplOptions.AggressiveInlining)]
		public void WriteSpan(int row, Span<Vector4> span)
		{
			// preserveAlpha chooses the path. Both compute the same weighted sums; they differ
			// only in how the sums and alpha are handled before the write-back.
			if (preserveAlpha)
			{
				WriteKeepingAlpha(row, span);
				return;
			}

			WritePremultiplied(row, span);
		}

		[MethodImpl(MethodImplOptions.AggressiveInlining)]
		private void WriteKeepingAlpha(int row, Span<Vector4> span)
		{
			// left and width give the column range being processed. The span needs at least twice
			// width vectors: the first width hold the source row, and the rest hold the sums.
			int left = context.bwbf();
			int width = context.bwbj();
			int weightCount = weights.Length;
			Span<Vector4> sourceRow = span.Slice(0, context.bwbj());
			Span<Vector4> targetRow = span.Slice(context.bwbj());
			// The targets are cleared because each sum is built with +=.
			targetRow.Clear();
			Span<TPixel> sourcePixels = source.bsjx(row).Slice(left, width);
			Encoder2<TPixel>.cyuq.__n05b69e59de8bc63af5484aa7(settings, sourcePixels, sourceRow);
			ref Vector4 sourceBase = ref MemoryMarshal.GetReference(sourceRow);
			ref Vector4 target = ref MemoryMarshal.GetReference(targetRow);
			ref Vector4 targetEnd = ref Unsafe.Add(ref target, sourceRow.Length);
			ref float weightStart = ref weights[0];
			ref float weightEnd = ref Unsafe.Add(ref weightStart, weightCount);
			// The offset buffer holds weightCount absolute column indices per output pixel, stored
			// one pixel after another, and subtracting left maps them into sourceRow. For example,
			// with left 10 and three weights, output pixel 0 reads offsets 0 to 2, say 10, 11 and
			// 12, that is sourceRow 0, 1 and 2, and pixel 1 reads offsets 3 to 5.
			ref int offset = ref MemoryMarshal.GetReference(buffers.ubp());
			while (Unsafe.IsAddressLessThan(ref target, ref targetEnd))
			{
				ref float weight = ref weightStart;
				ref int column = ref offset;
				while (Unsafe.IsAddressLessThan(ref weight, ref weightEnd))
				{
					Vector4 value = Unsafe.Add(ref sourceBase, column - left);
					target += weight * value;
					weight = ref Unsafe.Add(ref weight, 1);
					column = ref Unsafe.Add(ref column, 1);
				}

				target = ref Unsafe.Add(ref target, 1);
				offset = ref Unsafe.Add(ref offset, weightCount);
			}

			// The source row is converted again, and each result's W is overwritten with the
			// source alpha at the same position, so the filtered alpha is discarded.
			sourcePixels = source.bsjx(row).Slice(left, width);
			Encoder2<TPixel>.cyuq.__n05b69e59de8bc63af5484aa7(settings, sourcePixels, sourceRow);
			ref Vector4 alphaTarget = ref MemoryMarshal.GetReference(targetRow);
			while (Unsafe.IsAddressLessThan(ref alphaTarget, ref targetEnd))
			{
				alphaTarget.W = sourceBase.W;
				alphaTarget = ref Unsafe.Add(ref alphaTarget, 1);
				sourceBase = ref Unsafe.Add(ref sourceBase, 1);
			}

			Span<TPixel> targetPixels = destination.bsjx(row).Slice(left, width);
			// The sums are converted back to pixels and written over the same column range of the
			// destination row.
			Encoder2<TPixel>.cyuq.__na84f91031f00d42aa595c7c3(settings, targetRow, targetPixels);
		}

		[MethodImpl(MethodImplOptions.AggressiveInlining)]
		private void WritePremultiplied(int row, Span<Vector4> span)
		{
			int left = context.bwbf();
			int width = context.bwbj();
			int weightCount = weights.Length;
			Span<Vector4> sourceRow = span.Slice(0, context.bwbj());
			Span<Vector4> targetRow = span.Slice(context.bwbj());
			targetRow.Clear();
			Span<TPixel> sourcePixels = source.bsjx(row).Slice(left, width);
			Encoder2<TPixel>.cyuq.__n05b69e59de8bc63af5484aa7(settings, sourcePixels, sourceRow);
			// ous is applied to the source vectors before the sums and ouu to the sums afterwards,
			// so the weighting happens between those two steps.
			BitMath.ous(sourceRow);
			ref Vector4 sourceBase = ref MemoryMarshal.GetReference(sourceRow);
			ref Vector4 target = ref MemoryMarshal.GetReference(targetRow);
			ref Vector4 targetEnd = ref Unsafe.Add(ref target, sourceRow.Length);
			ref float weightStart = ref weights[0];
			ref float weightEnd = ref Unsafe.Add(ref weightStart, weightCount);
			ref int offset = ref MemoryMarshal.GetReference(buffers.ubp());
			while (Unsafe.IsAddressLessThan(ref target, ref targetEnd))
			{
				ref float weight = ref weightStart;
				ref int column = ref offset;
				while (Unsafe.IsAddressLessThan(ref weight, ref weightEnd))
				{
					Vector4 value = Unsafe.Add(ref sourceBase, column - left);
					target += weight * value;
					weight = ref Unsafe.Add(ref weight, 1);
					column = ref Unsafe.Add(ref column, 1);
				}

				target = ref Unsafe.Add(ref target, 1);
				offset = ref Unsafe.Add(ref offset, weightCount);
			}

			BitMath.ouu(targetRow);
			Span<TPixel> targetPixels = destination.bsjx(row).Slice(left, width);
			Encoder2<TPixel>.cyuq.__na84f91031f00d42aa595c7c3(settings, targetRow, targetPixels);
		}
	}

	internal readonly partial struct BackwardFilterKernel : ISpanWriter<Vector4>
	{
		private readonly Context context;
		private readonly ImageBuffer<TPixel> destination;
		private readonly ImageBuffer<TPixel> source;
		private readonly GridBuffers buffers;
		private readonly float[] weights;
		private readonly ExecutionSettings settings;
		private readonly bool preserveAlpha;

		[MethodImpl(MethodImplOptions.AggressiveInlining)]
		public BackwardFilterKernel(Context context, ImageBuffer<TPixel> destination, ImageBuffer<TPixel> source, GridBuffers buffers, float[] weights, ExecutionSettings settings, bool preserveAlpha)
		{
			this.context = context;
			this.destination = destination;
			this.source = source;
			this.buffers = buffers;
			this.weights = weights;
			this.settings = settings;
			this.preserveAlpha = preserveAlpha;
		}

		[MethodImpl(MethodImplOptions.AggressiveInlining)]
		public void WriteSpan(int row, Span<Vector4> span)
		{
			if (preserveAlpha)
			{
				WriteKeepingAlpha(row, span);
				return;
			}

			WritePremultiplied(row, span);
		}

		[MethodImpl(MethodImplOptions.AggressiveInlining)]
		private void WritePremultiplied(int row, Span<Vector4> span)
		{
			int left = context.bwbf();
			int width = context.bwbj();
			int weightCount = weights.Length;
			Span<Vector4> sourceRow = span.Slice(0, context.bwbj());
			Span<Vector4> targetRow = span.Slice(context.bwbj());
			// The source row indices for this output row start at (row minus bwbh()) times
			// weightCount in ubo(). For example, with bwbh() 4, three weights and row 6, entries 6
			// to 8 name the rows to read.
			ref int sourceRowIndex = ref Unsafe.Add(ref MemoryMarshal.GetReference(buffers.ubo()), (row - context.bwbh()) * weightCount);
			targetRow.Clear();
			ref Vector4 targetStart = ref MemoryMarshal.GetReference(targetRow);
			ref float weight = ref weights[0];
			ref float weightEnd = ref Unsafe.Add(ref weight, weightCount);
			// The outer loop runs once per weight. Each chosen source row is converted into the
			// single shared sourceRow buffer, passed through ous, scaled by its weight and added
			// into every target element.
			while (Unsafe.IsAddressLessThan(ref weight, ref weightEnd))
			{
				Span<TPixel> sourcePixels = source.bsjx(sourceRowIndex).Slice(left, width);
				Encoder2<TPixel>.cyuq.__n05b69e59de8bc63af5484aa7(settings, sourcePixels, sourceRow);
				BitMath.ous(sourceRow);
				ref Vector4 value = ref MemoryMarshal.GetReference(sourceRow);
				ref Vector4 valueEnd = ref Unsafe.Add(ref value, sourceRow.Length);
				ref Vector4 target = ref targetStart;
				float factor = weight;
				while (Unsafe.IsAddressLessThan(ref value, ref valueEnd))
				{
					target += factor * value;
					value = ref Unsafe.Add(ref value, 1);
					target = ref Unsafe.Add(ref target, 1);
				}

				weight = ref Unsafe.Add(ref weight, 1);
				sourceRowIndex = ref Unsafe.Add(ref sourceRowIndex, 1);
			}

			// Once every weighted row has been added, ouu is applied to the sums and they are
			// written back into the destination row.
			BitMath.ouu(targetRow);
			Span<TPixel> targetPixels = destination.bsjx(row).Slice(left, width);
			Encoder2<TPixel>.cyuq.__na84f91031f00d42aa595c7c3(settings, targetRow, targetPixels);
		}
	}
}
