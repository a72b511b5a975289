internal readonly partial struct GradientKernel<TPixel> : IBlockKernel<System.Numerics.Vector4> where TPixel : unmanaged, IValueKey<TPixel> {
	/// <summary>
	/// Holds everything one row pass needs: the layout bounds, the target and source grids, the
	/// kernel spec, the two axis scales that build the index map with the spec, the value passed to
	/// the pixel conversions, and the alpha mode flag.
	/// </summary>
	[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.AggressiveInlining)]
	public GradientKernel(BufferLayout layout, PixelGrid<TPixel> target, PixelGrid<TPixel> source, KernelSpec spec, AxisScale<float> horizontalScale, AxisScale<float> verticalScale, Sampler sampler, bool preserveAlpha) {
		bntq = layout;
		bntr = target;
		bnts = source;
		bntt = spec;
		bntu = horizontalScale;
		bntv = verticalScale;
		bntw = sampler;
		bntx = preserveAlpha;
	}

	/// <summary>
	/// Called once per output row; buffer must hold at least three layout widths of Vector4s. bntx
	/// chooses whether alpha comes from the source pixel or from the filter.
	/// </summary>
	[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.AggressiveInlining)]
	public void Process(int row, System.Span<System.Numerics.Vector4> buffer) {
		if (bntx) {
			ProcessPreservingAlpha(row, buffer);
			return;
		}
		ProcessPremultiplied(row, buffer);
	}

	/// <summary>
	/// Both sums use the converted values as they are; after the magnitude step, W is replaced by
	/// the source pixel's own alpha at the same column, so the filter leaves alpha as it was.
	/// </summary>
	[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.AggressiveInlining)]
	private void ProcessPreservingAlpha(int row, System.Span<System.Numerics.Vector4> buffer) {
		int width;
		int kernelRow;
		int x;
		int kernelColumn;
		int i;
		// Only the layout's column span is read and written; target pixels outside it stay
		// untouched.
		int left = bntq.bdgv();
		width = bntq.bdgz();
		// The buffer is cut into three non-overlapping slices of width length: the converted row,
		// the kernelY sum (later the result), and the kernelX sum.
		System.Span<System.Numerics.Vector4> rowBuffer = buffer.Slice(0, width);
		System.Span<System.Numerics.Vector4> gradientY = buffer.Slice(width, width);
		System.Numerics.Vector4 sample;
		System.Span<System.Numerics.Vector4> gradientX = buffer.Slice(width * 2, width);
		System.Numerics.Vector4 valueY;
		System.Numerics.Vector4 valueX;
		System.Span<TPixel> targetPixels;
		System.Span<TPixel> sourcePixels;
		System.Span<TPixel> pixelRow;
		int columnIndex;
		int sourceY;
		KernelIndexer indexer = new KernelIndexer(in bntu, in bntv, bntt);
		// The index map is indexed relative to the layout's bdgx; rowOffsets then lists one source
		// row per kernel row.
		ref int rowOffsets = ref indexer.avpq(row - bntq.bdgx());
		// The sums only add, so both must start at zero on each call.
		gradientY.Clear();
		gradientX.Clear();
		ref System.Numerics.Vector4 gradientYRef = ref System.Runtime.InteropServices.MemoryMarshal.GetReference<System.Numerics.Vector4>(gradientY);
		ref System.Numerics.Vector4 gradientXRef = ref System.Runtime.InteropServices.MemoryMarshal.GetReference<System.Numerics.Vector4>(gradientX);
		WeightMatrix kernelX = indexer.avpo();
		WeightMatrix kernelY = indexer.avpp();
		// Both matrices are indexed with kernelX's row and column counts, so kernelY must have the
		// same shape.
		for (kernelRow = 0; kernelRow < kernelX.btzh(); kernelRow++) {
			sourceY = System.Runtime.CompilerServices.Unsafe.Add<int>(ref rowOffsets, kernelRow);
			pixelRow = bnts.bncc(sourceY);
			sourcePixels = pixelRow.Slice(left, width);
			// Each source row is converted once and then read many times by the inner loops.
			PixelOps<TPixel>.cfut.qfp(bntw, sourcePixels, rowBuffer);
			ref System.Numerics.Vector4 rowRef = ref System.Runtime.InteropServices.MemoryMarshal.GetReference<System.Numerics.Vector4>(rowBuffer);
			for (x = 0; x < rowBuffer.Length; x++) {
				ref int columnOffsets = ref indexer.avpr(x);
				ref System.Numerics.Vector4 accumY = ref System.Runtime.CompilerServices.Unsafe.Add<System.Numerics.Vector4>(ref gradientYRef, x);
				ref System.Numerics.Vector4 accumX = ref System.Runtime.CompilerServices.Unsafe.Add<System.Numerics.Vector4>(ref gradientXRef, x);
				for (kernelColumn = 0; kernelColumn < kernelX.btzg(); kernelColumn++) {
					// Offsets are absolute grid columns; subtracting left maps them into
					// rowBuffer, so they must lie within the layout span, because Unsafe.Add
					// checks no bounds.
					columnIndex = System.Runtime.CompilerServices.Unsafe.Add<int>(ref columnOffsets, kernelColumn) - left;
					sample = System.Runtime.CompilerServices.Unsafe.Add<System.Numerics.Vector4>(ref rowRef, columnIndex);
					// With a 3x3 kernel, each output pixel collects 9 weighted samples per sum
					// across the three kernelRow passes.
					accumY = accumY + kernelY[kernelRow, kernelColumn] * sample;
					accumX = accumX + kernelX[kernelRow, kernelColumn] * sample;
				}
			}
		}
		// The centre row is converted again into rowBuffer only to supply alpha; the sums are
		// already complete.
		pixelRow = bnts.bncc(row);
		sourcePixels = pixelRow.Slice(left, width);
		PixelOps<TPixel>.cfut.qfp(bntw, sourcePixels, rowBuffer);
		for (i = 0; i < sourcePixels.Length; i++) {
			ref System.Numerics.Vector4 result = ref System.Runtime.CompilerServices.Unsafe.Add<System.Numerics.Vector4>(ref gradientYRef, i);
			valueY = result;
			valueX = System.Runtime.CompilerServices.Unsafe.Add<System.Numerics.Vector4>(ref gradientXRef, i);
			// Per-channel magnitude computed in place, so 3 and 4 give 5; W is then overwritten
			// with the source alpha.
			result = System.Numerics.Vector4.SquareRoot(valueX * valueX + valueY * valueY);
			result.W = System.Runtime.CompilerServices.Unsafe.Add<System.Numerics.Vector4>(ref System.Runtime.InteropServices.MemoryMarshal.GetReference<System.Numerics.Vector4>(rowBuffer), i).W;
		}
		pixelRow = bntr.bncc(row);
		targetPixels = pixelRow.Slice(left, width);
		// The result slice is converted back into the target row span.
		PixelOps<TPixel>.cfut.qfo(bntw, gradientY, targetPixels);
	}

	/// <summary>
	/// Same convolution, but rows pass through fig.azmh before weighting and the magnitudes pass
	/// through fig.azmi before writing; W is filtered like the colour channels and is not restored.
	/// </summary>
	[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.AggressiveInlining)]
	private void ProcessPremultiplied(int row, System.Span<System.Numerics.Vector4> buffer) {
		int width;
		int kernelRow;
		int x;
		int kernelColumn;
		int i;
		int left = bntq.bdgv();
		width = bntq.bdgz();
		System.Span<System.Numerics.Vector4> rowBuffer = buffer.Slice(0, width);
		System.Span<System.Numerics.Vector4> gradientY = buffer.Slice(width, width);
		System.Numerics.Vector4 sample;
		System.Numerics.Vector4 valueY;
		System.Numerics.Vector4 valueX;
		System.Span<System.Numerics.Vector4> gradientX = buffer.Slice(width * 2, width);
		System.Span<TPixel> targetPixels;
		int sourceY;
		System.Span<TPixel> sourcePixels;
		System.Span<TPixel> pixelRow;
		int columnIndex;
		KernelIndexer indexer = new KernelIndexer(in bntu, in bntv, bntt);
		ref int rowOffsets = ref indexer.avpq(row - bntq.bdgx());
		gradientY.Clear();
		gradientX.Clear();
		ref System.Numerics.Vector4 gradientYRef = ref System.Runtime.InteropServices.MemoryMarshal.GetReference<System.Numerics.Vector4>(gradientY);
		ref System.Numerics.Vector4 gradientXRef = ref System.Runtime.InteropServices.MemoryMarshal.GetReference<System.Numerics.Vector4>(gradientX);
		WeightMatrix kernelX = indexer.avpo();
		WeightMatrix kernelY = indexer.avpp();
		for (kernelRow = 0; kernelRow < kernelX.btzh(); kernelRow++) {
			sourceY = System.Runtime.CompilerServices.Unsafe.Add<int>(ref rowOffsets, kernelRow);
			pixelRow = bnts.bncc(sourceY);
			sourcePixels = pixelRow.Slice(left, width);
			PixelOps<TPixel>.cfut.qfp(bntw, sourcePixels, rowBuffer);
			// Applied before the sums read the row, so every sample has been through azmh.
			fig.azmh(rowBuffer);
			ref System.Numerics.Vector4 rowRef = ref System.Runtime.InteropServices.MemoryMarshal.GetReference<System.Numerics.Vector4>(rowBuffer);
			for (x = 0; x < rowBuffer.Length; x++) {
				ref int columnOffsets = ref indexer.avpr(x);
				ref System.Numerics.Vector4 accumY = ref System.Runtime.CompilerServices.Unsafe.Add<System.Numerics.Vector4>(ref gradientYRef, x);
				ref System.Numerics.Vector4 accumX = ref System.Runtime.CompilerServices.Unsafe.Add<System.Numerics.Vector4>(ref gradientXRef, x);
				for (kernelColumn = 0; kernelColumn < kernelX.btzg(); kernelColumn++) {
					columnIndex = System.Runtime.CompilerServices.Unsafe.Add<int>(ref columnOffsets, kernelColumn) - left;
					sample = System.Runtime.CompilerServices.Unsafe.Add<System.Numerics.Vector4>(ref rowRef, columnIndex);
					accumY = accumY + kernelY[kernelRow, kernelColumn] * sample;
					accumX = accumX + kernelX[kernelRow, kernelColumn] * sample;
				}
			}
		}
		for (i = 0; i < gradientY.Length; i++) {
			ref System.Numerics.Vector4 result = ref System.Runtime.CompilerServices.Unsafe.Add<System.Numerics.Vector4>(ref gradientYRef, i);
			valueY = result;
			valueX = System.Runtime.CompilerServices.Unsafe.Add<System.Numerics.Vector4>(ref gradientXRef, i);
			result = System.Numerics.Vector4.SquareRoot(valueX * valueX + valueY * valueY);
		}
		// Runs after the magnitude loop on the whole result slice.
		fig.azmi(gradientY);
		pixelRow = bntr.bncc(row);
		targetPixels = pixelRow.Slice(left, width);
		PixelOps<TPixel>.cfut.qfo(bntw, gradientY, targetPixels);
	}
}
