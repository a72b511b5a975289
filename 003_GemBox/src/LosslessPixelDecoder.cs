/*
 * Produces one byte per pixel in the output buffer, from either raw bytes or a compressed
 * bitstream, and then undoes a row predictor. Decode handles the whole image at once. Uncompressed
 * data is copied or unfiltered row by row. Compressed data either goes to the bitstream decoder's
 * direct path or is decoded to 32-bit pixels, keeping only each pixel's green byte (bits 8–15)
 * before unfiltering. DecodeRows is the incremental path: it palette-maps rows from the decoded
 * image and unfilters them, with _decodedRows and _lastRow carrying progress between calls so each
 * batch can find the row above it.
 */
using System;
using System.Buffers;
using System.Collections.Generic;
using System.Diagnostics;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

internal sealed class LosslessPixelDecoder : IDisposable
{
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private readonly MemoryAllocator _allocator;

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private readonly int _width;

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private readonly int _height;

	/// <summary>
	/// Selects which unfilter runs on each row; None means the stored bytes are already final.
	/// </summary>
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private readonly FillStyle _predictorMode;

	/// <summary>
	/// Rows already produced by DecodeRows; the next call starts from this row.
	/// </summary>
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private int _decodedRows;

	/// <summary>
	/// Index of the last row unfiltered by ApplyPredictorRows; that row in the output buffer serves
	/// as the row above for the next batch, and 0 is read as "no previous row".
	/// </summary>
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private int _lastRow;

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private readonly RenderState _image;

	/// <summary>
	/// Final pixel bytes, one per pixel, with rows of width bytes laid out back to back.
	/// </summary>
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private readonly IMemoryOwner<byte> _outputBuffer;

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private readonly bool _isCompressed;

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private readonly IMemoryOwner<byte> _rawData;

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private readonly LosslessBitstreamDecoder _bitstreamDecoder;

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private readonly bool _useDirectCopy;

	public int GetWidth()
	{
		return _width;
	}

	public int GetHeight()
	{
		return _height;
	}

	public FillStyle GetPredictorMode()
	{
		return _predictorMode;
	}

	public int GetDecodedRows()
	{
		return _decodedRows;
	}

	public void SetDecodedRows(int value)
	{
		_decodedRows = value;
	}

	public int GetLastRow()
	{
		return _lastRow;
	}

	public void SetLastRow(int value)
	{
		_lastRow = value;
	}

	public RenderState GetImage()
	{
		return _image;
	}

	public IMemoryOwner<byte> GetOutputBuffer()
	{
		return _outputBuffer;
	}

	private bool IsCompressed()
	{
		return _isCompressed;
	}

	private IMemoryOwner<byte> GetRawData()
	{
		return _rawData;
	}

	private LosslessBitstreamDecoder GetBitstreamDecoder()
	{
		return _bitstreamDecoder;
	}

	public bool UseDirectCopy()
	{
		return _useDirectCopy;
	}

	/// <summary>
	/// There are three paths: direct bitstream decoding, where the decoder receives this instance
	/// and fills it itself; full compressed decoding into the image buffer followed by
	/// ExtractAndUnfilter; or the uncompressed path below.
	/// </summary>
	public void Decode()
	{
		if (IsCompressed())
		{
			if (UseDirectCopy())
			{
				GetBitstreamDecoder().DecodeDirect(this);
				return;
			}
			GetBitstreamDecoder().DecodeImage(GetImage(), GetImage().GetBuffer().Memory.Span);
			ExtractAndUnfilter(GetImage());
			return;
		}
		Span<byte> rawData = GetRawData().Memory.Span;
		int pixelCount = GetWidth() * GetHeight();
		// Raw input must hold at least one byte per pixel; any extra bytes are ignored.
		if (rawData.Length < pixelCount)
		{
			ThrowHelper.ThrowArgumentError(StringTable.GetLabel(-535582831));
		}
		Span<byte> output = GetOutputBuffer().Memory.Span;
		if (GetPredictorMode() == FillStyle.None)
		{
			rawData.Slice(0, pixelCount).CopyTo(output);
			return;
		}
		// Each row is unfiltered from input into output. previous then points at the row just
		// written, and only its first width bytes are read. Row 0 therefore sees an empty previous
		// span, and the filters fall back to their first-row rules.
		Span<byte> input = rawData;
		Span<byte> previous = default(Span<byte>);
		for (int i = 0; i < GetHeight(); i++)
		{
			switch (GetPredictorMode())
			{
			case FillStyle.Horizontal:
				UnfilterHorizontal(previous, input, output, GetWidth());
				break;
			case FillStyle.Vertical:
				UnfilterVertical(previous, input, output, GetWidth());
				break;
			case FillStyle.Gradient:
				UnfilterGradient(previous, input, output, GetWidth());
				break;
			}
			previous = output;
			input = input.Slice(GetWidth());
			output = output.Slice(GetWidth());
		}
	}

	/// <summary>
	/// Unfilters rows in place, stepping stride bytes per row, and records endRow - 1 so a later
	/// call can continue. For the first row of the batch, the row above is taken from the output
	/// buffer at _lastRow × width; for example, width 8 and _lastRow 3 give offset 24.
	/// </summary>
	public void ApplyPredictorRows(int startRow, int endRow, Span<byte> rows, int stride)
	{
		if (GetPredictorMode() == FillStyle.None)
		{
			return;
		}
		Span<byte> output = GetOutputBuffer().Memory.Span;
		Span<byte> previous = ((GetLastRow() != 0) ? output.Slice(GetWidth() * GetLastRow()) : default(Span<byte>));
		for (int i = startRow; i < endRow; i++)
		{
			switch (GetPredictorMode())
			{
			case FillStyle.Horizontal:
				UnfilterHorizontal(previous, rows, rows, GetWidth());
				break;
			case FillStyle.Vertical:
				UnfilterVertical(previous, rows, rows, GetWidth());
				break;
			case FillStyle.Gradient:
				UnfilterGradient(previous, rows, rows, GetWidth());
				break;
			}
			previous = rows;
			rows = rows.Slice(stride);
		}
		SetLastRow(endRow - 1);
	}

	/// <summary>
	/// rowCount is the exclusive end row reached after this call, not a number of rows to add. With
	/// 10 rows already decoded and rowCount 16, rows 10–15 are mapped and unfiltered and
	/// _decodedRows becomes 16. A rowCount at or below the current count only updates the counter.
	/// </summary>
	public void DecodeRows(int rowCount)
	{
		int minimumRow = ((GetPredictorMode() == FillStyle.None || GetPredictorMode() == FillStyle.Horizontal) ? 0 : GetDecodedRows());
		int firstRow = Math.Max(GetDecodedRows(), minimumRow);
		if (rowCount > firstRow)
		{
			Span<byte> output = GetOutputBuffer().Memory.Span;
			Span<byte> pixels = MemoryMarshal.Cast<uint, byte>(GetImage().GetBuffer().Memory.Span);
			Span<byte> destination = output.Slice(GetWidth() * firstRow);
			Span<byte> source = pixels.Slice(GetImage().GetWidth() * firstRow);
			// This path only handles images whose first transform is color indexing; anything else
			// raises an argument error.
			if (GetImage().GetImages().Count == 0 || GetImage().GetImages()[0].GetKind() != TransformKind2.ColorIndexingTransform)
			{
				ThrowHelper.ThrowArgumentError(StringTable.GetLabel(-535582807));
			}
			// ApplyPredictorRows unfilters destination in place, so the palette mapping has to
			// fill destination first.
			ApplyColorIndexing(GetImage().GetImages()[0], firstRow, rowCount, source, destination);
			ApplyPredictorRows(firstRow, rowCount, destination, GetWidth());
		}
		SetDecodedRows(rowCount);
	}

	/// <summary>
	/// Inverse transforms run on the 32-bit pixels first. Then only the green byte of each pixel is
	/// kept, and finally rows 0 to height are unfiltered with a stride of the image width.
	/// </summary>
	private void ExtractAndUnfilter(RenderState image)
	{
		int height = image.GetHeight();
		int width = image.GetWidth();
		Span<uint> pixels = image.GetBuffer().Memory.Span;
		Span<byte> output = GetOutputBuffer().Memory.Span;
		int pixelCount = width * height;
		LosslessBitstreamDecoder.ApplyInverseTransforms(image, pixels, _allocator);
		ExtractGreen(pixels, output, pixelCount);
		ApplyPredictorRows(0, height, output, width);
	}

	private static void ApplyColorIndexing(ColorTransform transform, int startRow, int endRow, Span<byte> source, Span<byte> destination)
	{
		// Bits per index is 8 >> shift: shifts 0, 1, 2 and 3 give 8, 4, 2 and 1 bits, that is 1,
		// 2, 4 or 8 indices per source byte.
		int bitsPerPixel = 8 >> transform.GetBitsShift();
		int width = transform.GetWidth();
		Span<uint> palette = transform.GetPalette().Memory.Span;
		if (bitsPerPixel < 8)
		{
			int sourceIndex = 0;
			int destinationIndex = 0;
			// For packed indices, a new source byte is read every 2^shift pixels and indices are
			// taken from the low bits upward. For example, with shift 2 the byte 0b11100100 yields
			// indices 0, 1, 2, 3. Because j restarts at 0, each row begins on a fresh source byte.
			int pixelsPerByteMask = (1 << transform.GetBitsShift()) - 1;
			int bitMask = (1 << bitsPerPixel) - 1;
			for (int i = startRow; i < endRow; i++)
			{
				int packed = 0;
				for (int j = 0; j < width; j++)
				{
					if ((j & pixelsPerByteMask) == 0)
					{
						packed = source[sourceIndex];
						sourceIndex++;
					}
					destination[destinationIndex] = GreenChannel((int)palette[packed & bitMask]);
					destinationIndex++;
					packed >>= bitsPerPixel;
				}
			}
		}
		else
		{
			MapIndexedPixels(source, palette, destination, startRow, endRow, width);
		}
	}

	/// <summary>
	/// Each byte adds the previous output byte, wrapping mod 256. The running value starts at
	/// previous[0] when a row above exists, and at 0 otherwise. Example with no row above: input 5,
	/// 3, 250, 10 gives 5, 8, 2, 12.
	/// </summary>
	private static void UnfilterHorizontal(Span<byte> previous, Span<byte> input, Span<byte> output, int width)
	{
		byte left = (byte)((!previous.IsEmpty) ? previous[0] : 0);
		for (int i = 0; i < width; i++)
		{
			byte value = (byte)(left + input[i]);
			left = value;
			output[i] = value;
		}
	}

	/// <summary>
	/// Adds the byte directly above, mod 256. The first row has no row above, so it is decoded
	/// horizontally starting from 0.
	/// </summary>
	private static void UnfilterVertical(Span<byte> previous, Span<byte> input, Span<byte> output, int width)
	{
		if (previous.IsEmpty)
		{
			UnfilterHorizontal(default(Span<byte>), input, output, width);
			return;
		}
		for (int i = 0; i < width; i++)
		{
			output[i] = (byte)(previous[i] + input[i]);
		}
	}

	/// <summary>
	/// Each byte adds a clamped prediction of left + top − topLeft. Seeding left and topLeft with
	/// previous[0] makes the prediction for the first pixel equal to the byte above it.
	/// </summary>
	private static void UnfilterGradient(Span<byte> previous, Span<byte> input, Span<byte> output, int width)
	{
		if (previous.IsEmpty)
		{
			UnfilterHorizontal(default(Span<byte>), input, output, width);
			return;
		}
		byte left = previous[0];
		byte topLeft = previous[0];
		for (int i = 0; i < width; i++)
		{
			byte top = previous[i];
			left = (byte)(input[i] + ClampedGradient(left, top, topLeft));
			topLeft = top;
			output[i] = left;
		}
	}

	/// <summary>
	/// Returns true only when the context index is 0 and, for each of its first GetCount() records,
	/// the first entry of groups 1, 2 and 3 has a first value of 0 or less.
	/// </summary>
	private static bool CanCopyDirectly(ReadContext context)
	{
		if (context.GetIndex() > 0)
		{
			return false;
		}
		for (int i = 0; i < context.GetCount(); i++)
		{
			List<Pixel2[]> list = context.GetCellRecords()[i].GetGroups();
			if (list[1][0].GetFirstValue() > 0)
			{
				return false;
			}
			if (list[2][0].GetFirstValue() > 0)
			{
				return false;
			}
			if (list[3][0].GetFirstValue() > 0)
			{
				return false;
			}
		}
		return true;
	}

	/// <summary>
	/// One counter indexes both spans, so input and output advance together, one byte per pixel,
	/// over (endRow − startRow) × width pixels; startRow and endRow only set that count.
	/// </summary>
	private static void MapIndexedPixels(Span<byte> indices, Span<uint> palette, Span<byte> output, int startRow, int endRow, int width)
	{
		int index = 0;
		for (int i = startRow; i < endRow; i++)
		{
			for (int j = 0; j < width; j++)
			{
				output[index] = GreenChannel((int)palette[indices[index]]);
				index++;
			}
		}
	}

	/// <summary>
	/// Returns bits 8–15 of a 32-bit colour; for example, 0xFF12AB34 gives 0xAB.
	/// </summary>
	[MethodImpl(MethodImplOptions.AggressiveInlining)]
	private static byte GreenChannel(int color)
	{
		return (byte)(color >> 8);
	}

	/// <summary>
	/// Clamps into 0..255; value &amp; -256 is non-zero exactly when value falls outside that
	/// range. Examples: 200 + 100 − 20 = 280 gives 255, and 10 + 5 − 40 = −25 gives 0.
	/// </summary>
	[MethodImpl(MethodImplOptions.AggressiveInlining)]
	private static int ClampedGradient(byte left, byte top, byte topLeft)
	{
		int value = left + top - topLeft;
		if ((value & -256) != 0)
		{
			if (value >= 0)
			{
				return 255;
			}
			return 0;
		}
		return value;
	}

	[MethodImpl(MethodImplOptions.AggressiveInlining)]
	private static void ExtractGreen(Span<uint> pixels, Span<byte> output, int count)
	{
		for (int i = 0; i < count; i++)
		{
			output[i] = (byte)(pixels[i] >> 8);
		}
	}

	/// <summary>
	/// The image and the output buffer may be null, and are skipped in that case.
	/// </summary>
	public void Dispose()
	{
		GetImage()?.Dispose();
		GetRawData().Dispose();
		GetOutputBuffer()?.Dispose();
	}
}
