/*
 * Implements one separable convolution pass over an image frame, with workers called once per
 * output row y. Each worker gets a scratch buffer: the first region-width vectors hold converted
 * source pixels, and the rest collects the weighted sum. Workers read source indices from a pooled
 * index map and write the finished row back as TPixel. ColumnConvolver gathers from several input
 * rows, while RowConvolver gathers neighbouring columns in the same row. Most paths premultiply
 * colour by alpha before summing and undo it afterwards, so transparent pixels add no colour.
 */
using System;
using System.Diagnostics;
using System.Numerics;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

internal sealed partial class ConvolutionFilter<TPixel> : ProcessorBase2<TPixel> where TPixel : unmanaged, IPixel<TPixel> {
	private readonly float[] kernel;
	private readonly bool horizontal;

	public ConvolutionFilter(ImageCache cache, float[] kernel, bool horizontal, ImageFrame<TPixel> frame, ProcessingOptions options)
		: base(cache, frame, options) {
		this.kernel = kernel;
		this.horizontal = horizontal;
	}

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	public float[] Kernel => kernel;

	public bool IsHorizontalPass() {
		return horizontal;
	}

	internal readonly partial struct ColumnConvolver : ISpanCopier<Vector4> {
		private readonly ProcessingOptions region;
		private readonly ImageBuffer<TPixel> outputSource;
		private readonly ImageBuffer<TPixel> inputSource;
		private readonly PooledBuffers indexMap;
		private readonly float[] weights;
		private readonly ImageCache sampler;
		private readonly bool isHorizontal;

		[MethodImpl(MethodImplOptions.AggressiveInlining)]
		public ColumnConvolver(ProcessingOptions region, ImageBuffer<TPixel> outputSource, ImageBuffer<TPixel> inputSource,
			PooledBuffers indexMap, float[] weights, ImageCache sampler, bool isHorizontal) {
			this.region = region;
			this.outputSource = outputSource;
			this.inputSource = inputSource;
			this.indexMap = indexMap;
			this.weights = weights;
			this.sampler = sampler;
			this.isHorizontal = isHorizontal;
		}

		[MethodImpl(MethodImplOptions.AggressiveInlining)]
		public void Invoke(int y, Span<Vector4> buffer) {
			if (isHorizontal) {
				ConvolveHorizontal(y, buffer);
				return;
			}
			ConvolveVertical(y, buffer);
		}

		[MethodImpl(MethodImplOptions.AggressiveInlining)]
		private void ConvolveVertical(int y, Span<Vector4> buffer) {
			int left = region.GetLeft();
			int width = region.GetWidth();
			int kernelLength = weights.Length;
			Span<Vector4> sourceRow = buffer.Slice(0, region.GetWidth());
			// The buffer must hold at least twice the region width. The target is everything after
			// the first width vectors.
			Span<Vector4> targetRow = buffer.Slice(region.GetWidth());

			ref int index = ref Unsafe.Add(ref MemoryMarshal.GetReference(indexMap.GetVerticalIndices()), (y - region.GetTop()) * kernelLength);
			// Must start at zero because every tap adds into it.
			targetRow.Clear();

			ref Vector4 targetStart = ref MemoryMarshal.GetReference(targetRow);
			ref float weight = ref weights[0];
			ref float weightEnd = ref Unsafe.Add(ref weight, kernelLength);

			while (Unsafe.IsAddressLessThan(ref weight, ref weightEnd)) {
				Span<TPixel> row = inputSource.GetRow(index).Slice(left, width);
				IValueInfo<TPixel>.Operations.ToVector4(sampler, row, sourceRow);
				AbsDifferenceSums.Premultiply(sourceRow);

				ref Vector4 source = ref MemoryMarshal.GetReference(sourceRow);
				ref Vector4 sourceEnd = ref Unsafe.Add(ref source, sourceRow.Length);
				ref Vector4 target = ref targetStart;
				float factor = weight;

				while (Unsafe.IsAddressLessThan(ref source, ref sourceEnd)) {
					target += factor * source;
					source = ref Unsafe.Add(ref source, 1);
					target = ref Unsafe.Add(ref target, 1);
				}

				weight = ref Unsafe.Add(ref weight, 1);
				index = ref Unsafe.Add(ref index, 1);
			}

			// Restores straight colour from the summed premultiplied values in one pass after all
			// taps.
			AbsDifferenceSums.Unpremultiply(targetRow);
			Span<TPixel> output = outputSource.GetRow(y).Slice(left, width);
			IValueInfo<TPixel>.Operations.FromVector4(sampler, targetRow, output);
		}
	}

	/// <summary>
	/// Both branches gather along the row using the horizontal index map. The flag only chooses
	/// whether alpha is blurred with premultiplied colour or kept from the source.
	/// </summary>
	internal readonly struct RowConvolver : ISpanCopier<Vector4> {
		private readonly ProcessingOptions region;
		private readonly ImageBuffer<TPixel> outputTarget;
		private readonly ImageBuffer<TPixel> inputSource;
		private readonly PooledBuffers indexMap;
		private readonly float[] weights;
		private readonly ImageCache sampler;
		private readonly bool isHorizontal;

		[MethodImpl(MethodImplOptions.AggressiveInlining)]
		public RowConvolver(ProcessingOptions region, ImageBuffer<TPixel> outputTarget, ImageBuffer<TPixel> inputSource,
			PooledBuffers indexMap, float[] weights, ImageCache sampler, bool isHorizontal) {
			this.region = region;
			this.outputTarget = outputTarget;
			this.inputSource = inputSource;
			this.indexMap = indexMap;
			this.weights = weights;
			this.sampler = sampler;
			this.isHorizontal = isHorizontal;
		}

		[MethodImpl(MethodImplOptions.AggressiveInlining)]
		public void Invoke(int y, Span<Vector4> buffer) {
			if (isHorizontal) {
				ConvolveKeepingAlpha(y, buffer);
				return;
			}
			ConvolvePremultiplied(y, buffer);
		}

		[MethodImpl(MethodImplOptions.AggressiveInlining)]
		private void ConvolveKeepingAlpha(int y, Span<Vector4> buffer) {
			int left = region.GetLeft();
			int width = region.GetWidth();
			int kernelLength = weights.Length;
			Span<Vector4> sourceRow = buffer.Slice(0, region.GetWidth());
			Span<Vector4> targetRow = buffer.Slice(region.GetWidth());
			targetRow.Clear();

			Span<TPixel> row = inputSource.GetRow(y).Slice(left, width);
			IValueInfo<TPixel>.Operations.ToVector4(sampler, row, sourceRow);

			ref Vector4 sourceStart = ref MemoryMarshal.GetReference(sourceRow);
			ref Vector4 target = ref MemoryMarshal.GetReference(targetRow);
			ref Vector4 targetEnd = ref Unsafe.Add(ref target, sourceRow.Length);
			ref float weightStart = ref weights[0];
			ref float weightEnd = ref Unsafe.Add(ref weightStart, kernelLength);
			// Holds kernelLength absolute column numbers per output column, shared by every row.
			// Subtracting left gives sourceRow offsets: left 4 and index 7 read sourceRow[3].
			ref int indexRow = ref MemoryMarshal.GetReference(indexMap.GetHorizontalIndices());

			while (Unsafe.IsAddressLessThan(ref target, ref targetEnd)) {
				ref float weight = ref weightStart;
				// Each output column restarts at the first weight and at its own slice of indices.
				ref int index = ref indexRow;

				while (Unsafe.IsAddressLessThan(ref weight, ref weightEnd)) {
					Vector4 pixel = Unsafe.Add(ref sourceStart, index - left);
					target += weight * pixel;
					weight = ref Unsafe.Add(ref weight, 1);
					index = ref Unsafe.Add(ref index, 1);
				}

				target = ref Unsafe.Add(ref target, 1);
				indexRow = ref Unsafe.Add(ref indexRow, kernelLength);
			}

			// The alpha copy advances sourceStart, so sourceStart is not used for sampling after
			// this loop.
			row = inputSource.GetRow(y).Slice(left, width);
			IValueInfo<TPixel>.Operations.ToVector4(sampler, row, sourceRow);

			ref Vector4 alphaTarget = ref MemoryMarshal.GetReference(targetRow);
			while (Unsafe.IsAddressLessThan(ref alphaTarget, ref targetEnd)) {
				alphaTarget.W = sourceStart.W;
				alphaTarget = ref Unsafe.Add(ref alphaTarget, 1);
				sourceStart = ref Unsafe.Add(ref sourceStart, 1);
			}

			Span<TPixel> output = outputTarget.GetRow(y).Slice(left, width);
			IValueInfo<TPixel>.Operations.FromVector4(sampler, targetRow, output);
		}

		[MethodImpl(MethodImplOptions.AggressiveInlining)]
		private void ConvolvePremultiplied(int y, Span<Vector4> buffer) {
			int left = region.GetLeft();
			int width = region.GetWidth();
			int kernelLength = weights.Length;
			Span<Vector4> sourceRow = buffer.Slice(0, region.GetWidth());
			Span<Vector4> targetRow = buffer.Slice(region.GetWidth());
			targetRow.Clear();

			Span<TPixel> row = inputSource.GetRow(y).Slice(left, width);
			IValueInfo<TPixel>.Operations.ToVector4(sampler, row, sourceRow);
			AbsDifferenceSums.Premultiply(sourceRow);

			ref Vector4 sourceStart = ref MemoryMarshal.GetReference(sourceRow);
			ref Vector4 target = ref MemoryMarshal.GetReference(targetRow);
			ref Vector4 targetEnd = ref Unsafe.Add(ref target, sourceRow.Length);
			ref float weightStart = ref weights[0];
			ref float weightEnd = ref Unsafe.Add(ref weightStart, kernelLength);
			ref int indexRow = ref MemoryMarshal.GetReference(indexMap.GetHorizontalIndices());

			while (Unsafe.IsAddressLessThan(ref target, ref targetEnd)) {
				ref float weight = ref weightStart;
				ref int index = ref indexRow;

				while (Unsafe.IsAddressLessThan(ref weight, ref weightEnd)) {
					Vector4 pixel = Unsafe.Add(ref sourceStart, index - left);
					target += weight * pixel;
					weight = ref Unsafe.Add(ref weight, 1);
					index = ref Unsafe.Add(ref index, 1);
				}

				target = ref Unsafe.Add(ref target, 1);
				indexRow = ref Unsafe.Add(ref indexRow, kernelLength);
			}

			AbsDifferenceSums.Unpremultiply(targetRow);
			Span<TPixel> output = outputTarget.GetRow(y).Slice(left, width);
			IValueInfo<TPixel>.Operations.FromVector4(sampler, targetRow, output);
		}
	}
}
