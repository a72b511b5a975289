/*
 * Reverses byte-wise predictor filtering on images stored one byte per pixel, with each row Width
 * bytes long. Horizontal adds the decoded left neighbour, Vertical adds the byte above, and
 * Gradient adds a left-plus-above-minus-upper-left prediction clamped to 0..255, all modulo 256.
 * Without transforms, ProcessRows decodes the whole source buffer into PixelBuffer. With
 * transforms, the jgp decoder fills Frame, and DecodeFrame or ProcessUpTo narrows its 32-bit
 * values to bytes before ApplyRows reverses the prediction. ProcessUpTo works incrementally, with
 * CurrentRow and LastRow recording where earlier calls stopped.
 */
using System;
using System.Buffers;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using System.Runtime.Intrinsics;
using System.Runtime.Intrinsics.X86;

internal sealed class PredictorStage : IDisposable
{
	private readonly MemoryPool memoryPool;
	private readonly int width;
	private readonly int height;
	private readonly PredictorMode mode;
	/// <summary>
	/// CurrentRow is where the next ProcessUpTo starts; LastRow is the last row ApplyRows decoded,
	/// which it later reads as the row above a new range.
	/// </summary>
	private int currentRow;
	private int lastRow;
	private readonly ResourceHolder frame;
	private readonly IMemoryOwner<byte> pixelBuffer;
	private readonly bool hasTransforms;
	private readonly IMemoryOwner<byte> sourceBuffer;
	private readonly jgp decoder;
	private readonly bool isDone;
	public int Width() => width;
	public int Height() => height;
	public PredictorMode Mode() => mode;
	public int CurrentRow() => currentRow;
	public void SetCurrentRow(int value) => currentRow = value;
	public int LastRow() => lastRow;
	public void SetLastRow(int value) => lastRow = value;
	public ResourceHolder Frame() => frame;
	public IMemoryOwner<byte> PixelBuffer() => pixelBuffer;
	private bool HasTransforms => hasTransforms;
	private IMemoryOwner<byte> SourceBuffer => sourceBuffer;
	private jgp Decoder => decoder;
	public bool IsDone() => isDone;
	public void ProcessRows()
	{
		if (!HasTransforms)
		{
			Span<byte> scanlinesSpan = SourceBuffer.Memory.Span;
			// The source must hold at least Width * Height bytes; any extra bytes are ignored.
			int newSpanLength = Width() * Height();
			if (scanlinesSpan.Length < newSpanLength)
				ThrowHelper2.ThrowDataError(StringTable.bvwc(-1060745971));
			
			Span<byte> scanlinesSpan2 = PixelBuffer().Memory.Span;
			if (Mode() == PredictorMode.None)
			{
				scanlinesSpan.Slice(0, newSpanLength).CopyTo(scanlinesSpan2);
				return;
			}
			
			// Filtered rows are read from lastScanline and decoded rows written to curRow.
			// prevScanline is empty for row 0 and afterwards points at the decoded output row,
			// because predictions use reconstructed values, not filtered ones.
			Span<byte> lastScanline = scanlinesSpan;
			Span<byte> curRow = scanlinesSpan2;
			Span<byte> prevScanline = default;
			for (int i = 0; i < Height(); i++)
			{
				switch (Mode())
				{
					case PredictorMode.Horizontal:
						DecodeSub(prevScanline, lastScanline, curRow, Width());
						break;
					
					case PredictorMode.Vertical:
						DecodeUp(prevScanline, lastScanline, curRow, Width());
						break;
					
					case PredictorMode.Gradient:
						DecodeGradient(prevScanline, lastScanline, curRow, Width());
						break;
				}
				
				prevScanline = curRow;
				lastScanline = lastScanline.Slice(Width());
				curRow = curRow.Slice(Width());
			}
		}
		else if (IsDone())
			Decoder.bznk(this);
		else
		{
			// The decoder fills the frame's 32-bit buffer before DecodeFrame narrows it to bytes.
			Decoder.bznd(Frame(), Frame().GetBuffer().Memory.Span);
			DecodeFrame(Frame());
		}
	}
	/// <summary>
	/// Decodes rows in place in curLine, advancing byteWidth bytes per row while each predictor
	/// pass covers Width bytes.
	/// </summary>
	public void ApplyRows(int startRow, int endRow, Span<byte> curLine, int byteWidth)
	{
		if (Mode() == PredictorMode.None)
			return;
		
		Span<byte> prevScanline;
		Span<byte> scanlinesSpan = PixelBuffer().Memory.Span;
		
		// A start row of zero has no row above. The first row of the range is then
		// decoded from its left neighbours only.
		prevScanline = startRow == 0 ? default : scanlinesSpan.Slice(Width() * LastRow());
		
		for (int i = startRow; i < endRow; i++)
		{
			switch (Mode())
			{
				case PredictorMode.Horizontal:
					DecodeSub(prevScanline, curLine, curLine, Width());
					break;
				
				case PredictorMode.Vertical:
					DecodeUp(prevScanline, curLine, curLine, Width());
					break;
				
				case PredictorMode.Gradient:
					DecodeGradient(prevScanline, curLine, curLine, Width());
					break;
			}
			
			prevScanline = curLine;
			curLine = curLine.Slice(byteWidth);
		}
		
		SetLastRow(endRow - 1);
	}
	
	/// <summary>
	/// Decodes palette rows from the larger of CurrentRow and minStart up to, but excluding,
	/// endRow. For example, CurrentRow 4 and endRow 10 decode rows 4 to 9. When endRow is at or
	/// below the start nothing is decoded, but CurrentRow is still set to endRow.
	/// </summary>
	public void ProcessUpTo(int endRow)
	{
		PredictorMode currentMode = Mode();
		bool startAtZero = currentMode == PredictorMode.None || currentMode == PredictorMode.Horizontal;
		int minStart = startAtZero ? 0 : CurrentRow();
		int actualMinStart = CurrentRow() < minStart ? minStart : CurrentRow();
		
		if (endRow > actualMinStart)
		{
			Span<byte> scanlinesSpan = PixelBuffer().Memory.Span;
			Span<byte> scanlinesSpan2 = MemoryMarshal.Cast<uint, byte>(Frame().GetBuffer().Memory.Span);
			Span<byte> output = scanlinesSpan.Slice(Width() * actualMinStart);

			// Indices start GetRowCount * start bytes into the frame buffer viewed as bytes;
			// output starts Width * start bytes into PixelBuffer.
			Span<byte> indices = scanlinesSpan2.Slice(Frame().GetRowCount() * actualMinStart);

			// The first frame transform must be color indexing; an empty transform list or another
			// type raises a data error.
			if (Frame().GetEntries().Count == 0 || Frame().GetEntries()[0].Source() != WebPTransformType.ColorIndexingTransform)
				ThrowHelper2.ThrowDataError(StringTable.bvwc(-1060745883));

			DecodeColorIndexedImage(Frame().GetEntries()[0], actualMinStart, endRow, indices, output);
			ApplyRows(actualMinStart, endRow, output, Width());
		}
		
		SetCurrentRow(endRow);
	}
	
	/// <summary>
	/// The product of GetColumnCount and GetRowCount sets how many values are narrowed. Rows are
	/// then decoded with GetRowCount as the stride and GetColumnCount as the number of rows.
	/// </summary>
	private void DecodeFrame(ResourceHolder frame)
	{
		int height = frame.GetColumnCount();
		int width = frame.GetRowCount();
		Span<uint> decodedImageSpan = frame.GetBuffer().Memory.Span;
		Span<byte> scanlinesSpan = PixelBuffer().Memory.Span;

		int byteWidth = height * width;
		jgp.bznj(frame, decodedImageSpan, memoryPool);
		ProcessByteTranspose(decodedImageSpan, scanlinesSpan, byteWidth);

		ApplyRows(0, height, scanlinesSpan, width);
	}
	/// <summary>
	/// bytesWide = 8 &gt;&gt; Index is the bits per pixel. Index 1 gives 4-bit indices, two per
	/// byte, mask 15. Index 2 gives 2-bit indices, four per byte, mask 3. Index 3 gives 1-bit
	/// indices, eight per byte, mask 1. Index 0 gives whole bytes and goes to
	/// DecodeColorIndexedImage8.
	/// </summary>
	private static void DecodeColorIndexedImage(ScanlineBuffer transform, int start, int end, Span<byte> indices, Span<byte> output)
	{
		int bytesWide = 8 >> transform.Index();
		int width1 = transform.Length();
		Span<uint> plte = transform.Buffer().Memory.Span;

		if (bytesWide < 8)
		{
			int m = 0, n = 0, xbitDepth = (1 << transform.Index()) - 1, xbytes_wide = (1 << bytesWide) - 1;
			for (int yy = start; yy < end; ++yy)
			{
				// index is reset each row, so every row begins on a fresh packed byte, with the
				// lowest bits holding the leftmost pixel.
				byte index = 0;
				for (int xx = 0; xx < width1; ++xx)
				{
					if ((xx & xbitDepth) == 0)
					{
						index = indices[m];
						++m;
					}
					
					// Bits 8 to 15 of the palette entry become the output byte.
					output[n] = ToPaletteIndex((int)plte[index & xbytes_wide]);
					++n;
					index >>= bytesWide;
				}
			}
		}
		else
		{
			DecodeColorIndexedImage8(indices, plte, output, start, end, width1);
		}
	}

	/// <summary>
	/// Produces a running sum modulo 256 of curLine, seeded with prevScanline[0] when a row above
	/// is given; bytes 1,1,1 with no seed give 1,2,3.
	/// </summary>
	private static unsafe void DecodeSub(Span<byte> prevScanline, Span<byte> curLine,
		Span<byte> resultLine, int byteWidth)
	{
		if (Sse2.IsSupported)
		{
			resultLine[0] = (byte)(curLine[0] + (prevScanline.IsEmpty ? 0 : prevScanline[0]));

			if (byteWidth <= 1)
				return;

			var lastSum = Vector128<int>.Zero.WithElement(0, (int)resultLine[0]);

			ref byte firstRef = ref MemoryMarshal.GetReference(curLine);

			nint i;
			
			// Each block loads 8 bytes, adds the carried sum to lane 0, and forms a prefix sum
			// with shift-and-add steps of 1, 2 and 4 bytes; only the low 8 bytes are stored.
			for (i = 1; i + 8 <= byteWidth; i += 8)
			{
				Vector128<byte> a = Vector128.Create(Unsafe.As<byte, long>(ref Unsafe.Add(ref firstRef, i)), 0L).AsByte();
				Vector128<byte> cum1 = Sse2.Add(a, lastSum.AsByte());
				
				Vector128<byte> shifted1 = Sse2.ShiftLeftLogical128BitLane(cum1, 1);
				Vector128<byte> cum2 = Sse2.Add(cum1, shifted1);
				
				Vector128<byte> shifted2 = Sse2.ShiftLeftLogical128BitLane(cum2, 2);
				Vector128<byte> cum3 = Sse2.Add(cum2, shifted2);
				
				Vector128<byte> shifted3 = Sse2.ShiftLeftLogical128BitLane(cum3, 4);
				Vector128<byte> result = Sse2.Add(cum3, shifted3);

				Unsafe.As<byte, Vector64<byte>>(ref Unsafe.Add(ref MemoryMarshal.GetReference(resultLine), i)) = result.GetLower();
				// Moves byte 7 of the block's result into lane 0 as the carry for the next block.
				lastSum = Sse2.ShiftRightLogical(result.AsInt64(), 56).AsInt32();
			}
			
			// finish up cumsum
			for (; i < byteWidth; ++i)
				resultLine[(int)i] = (byte)(curLine[(int)i] + resultLine[(int)i - 1]);

			return;
		}
		
		byte sum = (byte)(prevScanline.IsEmpty ? 0 : prevScanline[0]);

		for (int i = 0; i < byteWidth; i++)
		{
			byte byte1 = (byte)(sum + curLine[i]);
			sum = byte1;
			resultLine[i] = byte1;
		}
	}
	
	private static unsafe void DecodeUp(Span<byte> prevScanline, Span<byte> curLine,
		Span<byte> resultLine, int byteWidth)
	{
		// With no row above, the row is decoded from its left neighbours instead.
		if (prevScanline.IsEmpty)
		{
			DecodeSub(null, curLine, resultLine, byteWidth);
		}
		else if (Avx2.IsSupported)
		{
			// Rounds down to a multiple of 32, so 100 becomes 96 and the remaining 4 bytes use the
			// scalar loop.
			int alignBytes = byteWidth & ~(32 - 1);

			nint x;
			
			for (x = 0; x < alignBytes; x += 32)
			{
				Vector256<int> a0 = Unsafe.As<byte, Vector256<int>>(ref Unsafe.Add(ref MemoryMarshal.GetReference(curLine), x));
				Vector256<int> b0 = Unsafe.As<byte, Vector256<int>>(ref Unsafe.Add(ref MemoryMarshal.GetReference(prevScanline), x));
				Vector256<byte> sum = Avx2.Add(a0.AsByte(), b0.AsByte());
				Unsafe.As<byte, Vector256<byte>>(ref Unsafe.Add(ref MemoryMarshal.GetReference(resultLine), x)) = sum;
			}

			for (; x < byteWidth; ++x)
				resultLine[(int) x] = (byte)(prevScanline[(int) x] + curLine[(int) x]);
		}
		else
		{
			for (int x = 0; x < byteWidth; ++x)
				resultLine[x] = (byte)(prevScanline[x] + curLine[x]);
		}
	}
	
	private static void DecodeGradient(Span<byte> prevScanline, Span<byte> curLine,
		Span<byte> resultLine, int byteWidth)
	{
		if (prevScanline.IsEmpty)
		{
			DecodeSub(null, curLine, resultLine, byteWidth);
			return;
		}

		// For byte 0, both left and upper-left start as the byte above, so its prediction equals
		// that byte.
		byte leftmostByte = prevScanline[0];
		byte cumSum = leftmostByte;

		for (int i = 0; i < byteWidth; i++)
		{
			byte curPrevScanline = prevScanline[i];
			byte curVal = (byte) (curLine[i] + ClampAddSubtract(cumSum, curPrevScanline, leftmostByte));

			// The current above byte becomes the next upper-left, and the decoded byte becomes the
			// next left.
			leftmostByte = curPrevScanline;
			
			cumSum = curVal;
			resultLine[i] = curVal;
		}
	}
	
	/// <summary>
	/// Reads one index byte per pixel, and the same counter walks both indices and output.
	/// </summary>
	private static void DecodeColorIndexedImage8(ReadOnlySpan<byte> indices, ReadOnlySpan<uint> plte, Span<byte> output, int start, int end, int rowCount)
	{
		int n = 0;
		for (var yy = start; yy < end; ++yy)
		{
			for (var xx = 0; xx < rowCount; ++xx)
			{
				output[n] = ToPaletteIndex((int)plte[indices[n]]);
				++n;
			}
		}
	}
	
	[MethodImpl(MethodImplOptions.AggressiveInlining)]
	private static byte ToPaletteIndex(int val) => (byte)(val >> 8);
	
	[MethodImpl(MethodImplOptions.AggressiveInlining)]
	private static int ClampAddSubtract(int left, int above, int upperLeft)
	{
		// Examples: 200+100-50 gives 250; 200+100-10 gives 290, clamped to 255; 10+5-40 gives -25,
		// clamped to 0.
		int p = left + above - upperLeft;
		
		if ((p & ~0xFF) == 0)
			return p;
		
		return p < 0 ? 0 : 0xFF;
	}
	[MethodImpl(MethodImplOptions.AggressiveInlining)]
	private static void ProcessByteTranspose(ReadOnlySpan<uint> uintSpan, Span<byte> byteSpan, int byteWidth)
	{
		// Keeps bits 8 to 15 of each 32-bit value.
		for (int i = 0; i < byteWidth; i++)
			byteSpan[i] = (byte)(uintSpan[i] >> 8);
	}
	public void Dispose()
	{
		Frame()?.Dispose();
		SourceBuffer?.Dispose();
		PixelBuffer()?.Dispose();
	}
}
