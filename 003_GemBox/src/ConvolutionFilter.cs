/*
 * Convolves pixel rows with a one-dimensional float kernel through two worker structs, each
 * handling one output row y per Execute call. The filter keeps the kernel and a separable flag.
 * Each worker is built with the target and source buffers, the column range, a table of
 * precomputed source indices and the kernel. The row worker adds together whole source rows chosen
 * by that table, one per tap, while the column worker sums neighbouring samples inside row y. Both
 * convert pixels to Vector4 in a caller-supplied scratch span, accumulate there and convert the
 * sums back into the same column range of the target.
 */
using System;
using System.Numerics;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

sealed partial class ConvolutionFilter<TPixel> : gcp<TPixel>
	where TPixel : unmanaged, IPixel<TPixel>
{
	public ConvolutionFilter(RenderContext context, float[] kernel, bool separable, TileSource<TPixel> source, RangeHelper range)
		: base(context, source, range)
	{
		// The array is stored by reference, not copied, so changing it later changes what the
		// workers compute.
		this.kernel = kernel;
		this.separable = separable;
	}

	/// <summary>
	/// Hidden from debugger variable views; the getter hands out the stored array itself, not a
	/// copy.
	/// </summary>
	[global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
	public float[] Kernel {

		get {
			return kernel;
		}

	}

	public bool IsSeparable()
	{
		return separable;
	}

	internal readonly partial struct RowConvolutionWorker : bey<Vector4>
	{
		[global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.AggressiveInlining)]
		public RowConvolutionWorker(RangeHelper range, PixelBuffer<TPixel> target, PixelBuffer<TPixel> source, hpn offsets, float[] kernel, RenderContext context, bool preserveAlpha)
		{
			this.range = range;
			this.target = target;
			this.source = source;
			this.offsets = offsets;
			this.kernel = kernel;
			this.context = context;
			this.preserveAlpha = preserveAlpha;
		}

		[global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.AggressiveInlining)]
		public void Execute(int y, Span<Vector4> buffer)
		{
			// The flag fixed at construction picks, once per row, between keeping source alpha and
			// convolving all four channels.
			if (preserveAlpha)
			{
				ConvolvePreserveAlpha(y, buffer);
				return;
			}

			Convolve(y, buffer);
		}

		[global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.AggressiveInlining)]
		private void Convolve(int y, Span<Vector4> buffer)
		{
			// cdql() is used as the first column and cdqp() as the count, both for reading source
			// rows and for writing the target row.
			int left = range.cdql();
			int width = range.cdqp();
			int kernelLength = kernel.Length;

			// The scratch span is split in two: the first cdqp() vectors hold the current
			// converted source row and the rest collect sums, so it needs at least twice the
			// width.
			Span<Vector4> sourceRow = buffer.Slice(0, range.cdqp());
			Span<Vector4> targetRow = buffer.Slice(range.cdqp());

			// The index table holds kernelLength source-row numbers per output row, counted from
			// row cdqn(); with kernelLength 3, y 5 and cdqn() 2 the walk starts at entry (5-2)*3 =
			// 9 and reads entries 9, 10 and 11.
			ref int offsetRef = ref Unsafe.Add(ref MemoryMarshal.GetReference(offsets.brsw()), (y - range.cdqn()) * kernelLength);

			targetRow.Clear();

			ref Vector4 targetStart = ref MemoryMarshal.GetReference(targetRow);
			// ref kernel[0] throws on an empty kernel, so at least one tap is required.
			ref float factorRef = ref kernel[0];
			ref float factorEnd = ref Unsafe.Add(ref factorRef, kernelLength);

			while (Unsafe.IsAddressLessThan(ref factorRef, ref factorEnd))
			{
				Span<TPixel> row = source.awhr(offsetRef).Slice(left, width);
				SingletonBase<TPixel>.dgih.caic(context, row, sourceRow);
				// aet.uik runs on every tap's row before weighting, and aet.uil runs once on the
				// finished sums below.
				aet.uik(sourceRow);

				ref Vector4 sourceRef = ref MemoryMarshal.GetReference(sourceRow);
				ref Vector4 sourceEnd = ref Unsafe.Add(ref sourceRef, sourceRow.Length);
				ref Vector4 targetRef = ref targetStart;
				float factor = factorRef;

				while (Unsafe.IsAddressLessThan(ref sourceRef, ref sourceEnd))
				{
					targetRef += factor * sourceRef;
					sourceRef = ref Unsafe.Add(ref sourceRef, 1);
					targetRef = ref Unsafe.Add(ref targetRef, 1);
				}

				// Factor and offset advance together, so tap i always weights the source row named
				// by entry i.
				factorRef = ref Unsafe.Add(ref factorRef, 1);
				offsetRef = ref Unsafe.Add(ref offsetRef, 1);
			}

			aet.uil(targetRow);

			Span<TPixel> destination = target.awhr(y).Slice(left, width);
			SingletonBase<TPixel>.dgih.caib(context, targetRow, destination);
		}
	}

	internal readonly partial struct ColumnConvolutionWorker : bey<Vector4>
	{
		[global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.AggressiveInlining)]
		public ColumnConvolutionWorker(RangeHelper range, PixelBuffer<TPixel> target, PixelBuffer<TPixel> source, hpn offsets, float[] kernel, RenderContext context, bool preserveAlpha)
		{
			this.range = range;
			this.target = target;
			this.source = source;
			this.offsets = offsets;
			this.kernel = kernel;
			this.context = context;
			this.preserveAlpha = preserveAlpha;
		}

		[global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.AggressiveInlining)]
		public void Execute(int y, Span<Vector4> buffer)
		{
			if (preserveAlpha)
			{
				ConvolvePreserveAlpha(y, buffer);
				return;
			}

			Convolve(y, buffer);
		}

		[global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.AggressiveInlining)]
		private void ConvolvePreserveAlpha(int y, Span<Vector4> buffer)
		{
			int left = range.cdql();
			int width = range.cdqp();
			int kernelLength = kernel.Length;

			Span<Vector4> sourceRow = buffer.Slice(0, range.cdqp());
			Span<Vector4> targetRow = buffer.Slice(range.cdqp());

			targetRow.Clear();

			Span<TPixel> row = source.awhr(y).Slice(left, width);
			SingletonBase<TPixel>.dgih.caic(context, row, sourceRow);

			ref Vector4 sourceBase = ref MemoryMarshal.GetReference(sourceRow);
			ref Vector4 targetRef = ref MemoryMarshal.GetReference(targetRow);
			ref Vector4 targetEnd = ref Unsafe.Add(ref targetRef, sourceRow.Length);
			ref float factorStart = ref kernel[0];
			ref float factorEnd = ref Unsafe.Add(ref factorStart, kernelLength);
			// brsx() stores kernelLength absolute column numbers for each output column, back to
			// back; offsetStart moves kernelLength entries per output pixel.
			ref int offsetStart = ref MemoryMarshal.GetReference(offsets.brsx());

			while (Unsafe.IsAddressLessThan(ref targetRef, ref targetEnd))
			{
				ref float factorRef = ref factorStart;
				ref int offsetRef = ref offsetStart;

				while (Unsafe.IsAddressLessThan(ref factorRef, ref factorEnd))
				{
					// Subtracting left turns an absolute column into a sourceRow index, so every
					// offset must lie in left to left+width-1; with left 10, kernel {0.25, 0.5,
					// 0.25} and offsets 10, 10, 11 the output is 0.75 × sourceRow[0] + 0.25 ×
					// sourceRow[1].
					Vector4 sample = Unsafe.Add(ref sourceBase, offsetRef - left);
					targetRef += factorRef * sample;

					factorRef = ref Unsafe.Add(ref factorRef, 1);
					offsetRef = ref Unsafe.Add(ref offsetRef, 1);
				}

				targetRef = ref Unsafe.Add(ref targetRef, 1);
				offsetStart = ref Unsafe.Add(ref offsetStart, kernelLength);
			}

			// Row y is converted again and its W values are copied over the sums, so alpha passes
			// through unchanged while the other channels stay convolved; this path calls neither
			// aet.uik nor aet.uil.
			row = source.awhr(y).Slice(left, width);
			SingletonBase<TPixel>.dgih.caic(context, row, sourceRow);

			ref Vector4 alphaRef = ref MemoryMarshal.GetReference(targetRow);

			while (Unsafe.IsAddressLessThan(ref alphaRef, ref targetEnd))
			{
				alphaRef.W = sourceBase.W;
				alphaRef = ref Unsafe.Add(ref alphaRef, 1);
				sourceBase = ref Unsafe.Add(ref sourceBase, 1);
			}

			Span<TPixel> destination = target.awhr(y).Slice(left, width);
			SingletonBase<TPixel>.dgih.caib(context, targetRow, destination);
		}

		[global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.AggressiveInlining)]
		private void Convolve(int y, Span<Vector4> buffer)
		{
			int left = range.cdql();
			int width = range.cdqp();
			int kernelLength = kernel.Length;

			Span<Vector4> sourceRow = buffer.Slice(0, range.cdqp());
			Span<Vector4> targetRow = buffer.Slice(range.cdqp());

			targetRow.Clear();

			Span<TPixel> row = source.awhr(y).Slice(left, width);
			SingletonBase<TPixel>.dgih.caic(context, row, sourceRow);
			aet.uik(sourceRow);

			ref Vector4 sourceBase = ref MemoryMarshal.GetReference(sourceRow);
			ref Vector4 targetRef = ref MemoryMarshal.GetReference(targetRow);
			ref Vector4 targetEnd = ref Unsafe.Add(ref targetRef, sourceRow.Length);
			ref float factorStart = ref kernel[0];
			ref float factorEnd = ref Unsafe.Add(ref factorStart, kernelLength);
			ref int offsetStart = ref MemoryMarshal.GetReference(offsets.brsx());

			while (Unsafe.IsAddressLessThan(ref targetRef, ref targetEnd))
			{
				ref float factorRef = ref factorStart;
				ref int offsetRef = ref offsetStart;

				while (Unsafe.IsAddressLessThan(ref factorRef, ref factorEnd))
				{
					Vector4 sample = Unsafe.Add(ref sourceBase, offsetRef - left);
					targetRef += factorRef * sample;

					factorRef = ref Unsafe.Add(ref factorRef, 1);
					offsetRef = ref Unsafe.Add(ref offsetRef, 1);
				}

				targetRef = ref Unsafe.Add(ref targetRef, 1);
				offsetStart = ref Unsafe.Add(ref offsetStart, kernelLength);
			}

			aet.uil(targetRow);

			Span<TPixel> destination = target.awhr(y).Slice(left, width);
			SingletonBase<TPixel>.dgih.caib(context, targetRow, destination);
		}
	}
}
