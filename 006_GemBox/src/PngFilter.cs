/// <summary>
/// Implements the PNG Paeth filter for one row. ApplyRowFilter reverses it in place on a scanline
/// whose byte 0 is the filter-type byte. MeasureRowCost filters a row that lacks that byte into
/// result, placing a filter-type byte in front, and sums the residuals read as signed bytes to give
/// a comparable cost. Indexing uses Unsafe.Add without bounds checks, so previousScanline must be
/// at least as long as scanline, and result must be one byte longer in MeasureRowCost.
/// </summary>
internal static class PngFilter {
	[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.AggressiveInlining)]
	public static void ApplyRowFilter(System.Span<byte> scanline, System.Span<byte> previousScanline, int bytesPerPixel) {
		DecodePaeth(scanline, previousScanline, bytesPerPixel);
	}

	[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.AggressiveInlining)]
	private static void DecodePaeth(System.Span<byte> scanline, System.Span<byte> previousScanline, int bytesPerPixel) {
		int x;
		ref byte scanBase = ref System.Runtime.InteropServices.MemoryMarshal.GetReference(scanline);
		ref byte previousBase = ref System.Runtime.InteropServices.MemoryMarshal.GetReference(previousScanline);
		// Bytes 1 to bytesPerPixel have no left neighbour, so with left and upper-left taken as
		// zero the predictor is just the byte above. For example, with bytesPerPixel 3, bytes 1 to
		// 3 add the byte above, and byte 4 is the first to use byte 1 as its left neighbour.
		int end = bytesPerPixel + 1;
		x = 1;
		for (; x < end; x++) {
			ref byte current = ref System.Runtime.CompilerServices.Unsafe.Add(ref scanBase, x);
			byte above = System.Runtime.CompilerServices.Unsafe.Add(ref previousBase, x);
			current = (byte)(current + above);
		}
		for (; x < scanline.Length; x++) {
			ref byte target = ref System.Runtime.CompilerServices.Unsafe.Add(ref scanBase, x);
			byte left = System.Runtime.CompilerServices.Unsafe.Add(ref scanBase, x - bytesPerPixel);
			byte up = System.Runtime.CompilerServices.Unsafe.Add(ref previousBase, x);
			byte upperLeft = System.Runtime.CompilerServices.Unsafe.Add(ref previousBase, x - bytesPerPixel);
			// Byte addition wraps modulo 256, undoing the wrapping subtraction used when
			// filtering.
			target = (byte)(target + PaethPredictor(left, up, upperLeft));
		}
	}

	[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.AggressiveInlining)]
	public static void MeasureRowCost(System.ReadOnlySpan<byte> scanline, System.ReadOnlySpan<byte> previousScanline, System.Span<byte> result, int bytesPerPixel, out int sum) {
		int x;
		int lagIndex;
		ref byte scanBase = ref System.Runtime.InteropServices.MemoryMarshal.GetReference(scanline);
		ref byte previousBase = ref System.Runtime.InteropServices.MemoryMarshal.GetReference(previousScanline);
		ref byte resultBase = ref System.Runtime.InteropServices.MemoryMarshal.GetReference(result);
		sum = 0;
		// Filter-type byte 4 is the value PNG assigns to Paeth; the residual for scanline[x] goes
		// to result[x + 1].
		resultBase = 4;
		x = 0;
		while (x < bytesPerPixel) {
			byte scan = System.Runtime.CompilerServices.Unsafe.Add(ref scanBase, x);
			byte above = System.Runtime.CompilerServices.Unsafe.Add(ref previousBase, x);
			x++;
			ref byte output = ref System.Runtime.CompilerServices.Unsafe.Add(ref resultBase, x);
			output = (byte)(scan - PaethPredictor(0, above, 0));
			// Residuals near 0 or 255 cost little: 250 reads as -6 as an sbyte and adds 6.
			sum += BitMath.Abs((sbyte)output);
		}
		lagIndex = x - bytesPerPixel;
		while (x < scanline.Length) {
			byte scan = System.Runtime.CompilerServices.Unsafe.Add(ref scanBase, x);
			byte left = System.Runtime.CompilerServices.Unsafe.Add(ref scanBase, lagIndex);
			byte up = System.Runtime.CompilerServices.Unsafe.Add(ref previousBase, x);
			byte upperLeft = System.Runtime.CompilerServices.Unsafe.Add(ref previousBase, lagIndex);
			x++;
			ref byte filtered = ref System.Runtime.CompilerServices.Unsafe.Add(ref resultBase, x);
			filtered = (byte)(scan - PaethPredictor(left, up, upperLeft));
			sum += BitMath.Abs((sbyte)filtered);
			lagIndex++;
		}
		sum -= 4;
	}

	[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.AggressiveInlining)]
	private static byte PaethPredictor(byte left, byte up, byte upperLeft) {
		// Picks whichever neighbour is closest to left + up - upperLeft, preferring left and then
		// up on ties. For example, left 10, up 20 and upperLeft 5 give estimate 25 and distances
		// 15, 5 and 20, so up wins.
		int estimate = left + up - upperLeft;
		int leftDistance = BitMath.Abs(estimate - left);
		int upDistance = BitMath.Abs(estimate - up);
		int upperLeftDistance = BitMath.Abs(estimate - upperLeft);
		if (leftDistance <= upDistance && leftDistance <= upperLeftDistance) {
			return left;
		}
		if (upDistance <= upperLeftDistance) {
			return up;
		}
		return upperLeft;
	}
}
