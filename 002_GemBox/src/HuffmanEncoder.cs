/*
 * Entropy-codes 8x8 blocks in the JPEG baseline style. Each public Encode method walks the image
 * block by block, passes each block through EncodeBlock with a separate DC predictor per
 * component, and after each block checks whether the output buffer is half full. EncodeBlock turns
 * a block into quantized coefficients and sends DC and AC Huffman codes through Emit. Emit packs
 * bits into a 64-bit accumulator and copies whole bytes to emitBuffer with 0xFF byte stuffing.
 * FlushRemainingBytes pads the last byte and writes everything, so each Encode call ends
 * byte-aligned.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Runtime.CompilerServices;
using System.Threading;

sealed class HuffmanEncoder
{
	/// <summary>
	/// This is set from HuffmanTable.Tables at the start of every Encode method. EncodeBlock reads
	/// the DC table at index 2 * channel and the AC table at 2 * channel + 1.
	/// </summary>
	private HuffmanTable[] huffmanTables;
	private ulong accumulatedBits;
	private int bitCount;

	private readonly byte[] emitBuffer;
	private int emitWriteIndex;

	private ItemKind quantizedBlock;
	private readonly Stream target;

	/// <summary>
	/// The buffer is twice the threshold checked by IsStreamFlushNeeded, so the upper half absorbs
	/// stuffed bytes written between checks. With one component the buffer is 832 bytes and is
	/// flushed once 416 are used.
	/// </summary>
	public HuffmanEncoder(int componentCount, Stream stream)
	{
		int dataSize = 416 * componentCount;
		emitBuffer = new byte[dataSize * 2];
		target = stream;
	}

	private static readonly ulong[] acValueBits = Create12BitInterleavedTable(1024);

	private static readonly ulong[] dcDifferenceBits = Create12BitInterleavedTable(2048);

	/// <summary>
	/// Each entry packs a bit count into the high 32 bits and the value bits, left-aligned, into
	/// the low 32 bits, indexed by value + tableHalfSize; the zero slot stays 0. For negative
	/// values, i - 1 gives the one's-complement form: with 2 bits, -3 becomes -4, whose low bits 00
	/// are the inverse of 11.
	/// </summary>
	private static ulong[] Create12BitInterleavedTable(int tableHalfSize)
	{
		ulong[] result = new ulong[tableHalfSize * 2];

		for (int i = -tableHalfSize; i < tableHalfSize; i++)
		{
			if (i == 0)
				continue;

			int absValue = i < 0 ? -i : i;
			int numberOfBits = GetBitLength((uint)absValue);
			int bitsValue = i > 0 ? i : i - 1;
			ulong interleaved = (ulong)numberOfBits << 32 | (uint)(bitsValue << (32 - numberOfBits));
			result[i + tableHalfSize] = interleaved;
		}

		return result;
	}

	[MethodImpl(MethodImplOptions.AggressiveInlining)]
	private bool IsStreamFlushNeeded() => emitWriteIndex >= emitBuffer.Length / 2;

	public void EncodeYCbCr444<TPixel>(ImageFrame<TPixel> image, ref FloatBlock luminanceQuantTable, ref FloatBlock chrominanceQuantTable, CancellationToken cancellationToken)
		where TPixel : unmanaged, IPixel<TPixel>
	{
		BlockUtil.balc(ref luminanceQuantTable); BlockUtil.balc(ref chrominanceQuantTable);

		huffmanTables = HuffmanTable.Tables;

		int i, j;
		int lastDcValue = 0, lastDcValue1 = 0, lastDcValue2 = 0;
		ImageSource4<TPixel> pixelBuffer = image.Pixels.bqsa;
		ImageBuffer<TPixel> pixels = pixelBuffer.bqrt;
		MacroblockCursor<TPixel> block;
		block = default(MacroblockCursor<TPixel>);
		BlockEncoder<TPixel> cmyk = new BlockEncoder<TPixel>(pixelBuffer);

		for (i = 0; i < image.__nfbd340a5b52a96b852d09a12(); i += 8) // Y
		{
			cancellationToken.ThrowIfCancellationRequested();

			block.avzc(pixels, i);
			for (j = 0; j < image.__nc4b9d14dbab6598351e501c1(); j += 8)
			{
				cmyk.Encode(j, i, ref block);

				lastDcValue = EncodeBlock(ColorChannelKind.Luminance, lastDcValue, ref cmyk.auwy, ref luminanceQuantTable);
				lastDcValue1 = EncodeBlock(ColorChannelKind.Chrominance, lastDcValue1, ref cmyk.auwz, ref chrominanceQuantTable);
				lastDcValue2 = EncodeBlock(ColorChannelKind.Chrominance, lastDcValue2, ref cmyk.auxa, ref chrominanceQuantTable);

				if (IsStreamFlushNeeded())
					FlushToStream();
			}
		}

		FlushRemainingBytes();
	}

	public void EncodeYCbCr420<TPixel>(ImageFrame<TPixel> image, ref FloatBlock luminanceQuantTable, ref FloatBlock chrominanceQuantTable, CancellationToken cancellationToken)
		where TPixel : unmanaged, IPixel<TPixel>
	{
		BlockUtil.balc(ref luminanceQuantTable); BlockUtil.balc(ref chrominanceQuantTable);

		huffmanTables = HuffmanTable.Tables;

		int i, x, y;
		int lastDcValue = 0, lastDcValue1 = 0, lastDcValue2 = 0;
		ImageSource4<TPixel> pixelBuffer = image.Pixels.bqsa;
		ImageBuffer<TPixel> pixels = pixelBuffer.bqrt;
		int blockColumnXx2;
		MacroblockCursor<TPixel> block;
		block = default(MacroblockCursor<TPixel>);
		BlockWalker16<TPixel> cmyk2 = new BlockWalker16<TPixel>(pixelBuffer);

		for (i = 0; i < image.__nfbd340a5b52a96b852d09a12(); i += 16) // Y
		{
			cancellationToken.ThrowIfCancellationRequested();

			for (x = 0; x < image.__nc4b9d14dbab6598351e501c1(); x += 16) // X
			{
				// Each 16x16 macroblock is coded as four luminance blocks, two from rows i and two
				// from rows i + 8, followed by one block for each chrominance channel. All four
				// luminance blocks share one DC predictor.
				for (y = 0; y < 2; y++)
				{
					blockColumnXx2 = y * 8;
					block.avzc(pixels, i + blockColumnXx2);

					cmyk2.nuc(x, i, ref block, y);
					lastDcValue = EncodeBlock(ColorChannelKind.Luminance, lastDcValue, ref cmyk2.nts, ref luminanceQuantTable);
					lastDcValue = EncodeBlock(ColorChannelKind.Luminance, lastDcValue, ref cmyk2.ntt, ref luminanceQuantTable);
				}

				lastDcValue1 = EncodeBlock(ColorChannelKind.Chrominance, lastDcValue1, ref cmyk2.ntu, ref chrominanceQuantTable);
				lastDcValue2 = EncodeBlock(ColorChannelKind.Chrominance, lastDcValue2, ref cmyk2.ntv, ref chrominanceQuantTable);

				if (IsStreamFlushNeeded())
					FlushToStream();
			}
		}

		FlushRemainingBytes();
	}

	public void EncodeGrayscale<TPixel>(ImageFrame<TPixel> image, ref FloatBlock luminanceQuantTable, CancellationToken cancellationToken)
		where TPixel : unmanaged, IPixel<TPixel>
	{
		BlockUtil.balc(ref luminanceQuantTable);

		huffmanTables = HuffmanTable.Tables;

		int i, j;
		int lastDcValue = 0;
		ImageSource4<TPixel> pixelBuffer = image.Pixels.bqsa;
		ImageBuffer<TPixel> pixels = pixelBuffer.bqrt;
		MacroblockCursor<TPixel> block;
		block = default(MacroblockCursor<TPixel>);
		SingleWalker<TPixel> cmyk = new SingleWalker<TPixel>(pixelBuffer);

		for (i = 0; i < image.__nfbd340a5b52a96b852d09a12(); i += 8) // Y
		{
			cancellationToken.ThrowIfCancellationRequested();

			block.avzc(pixels, i);
			for (j = 0; j < image.__nc4b9d14dbab6598351e501c1(); j += 8)
			{
				cmyk.apde(j, i, ref block);

				lastDcValue = EncodeBlock(ColorChannelKind.Luminance, lastDcValue, ref cmyk.apcy, ref luminanceQuantTable);

				if (IsStreamFlushNeeded())
					FlushToStream();
			}
		}

		FlushRemainingBytes();
	}

	public void EncodeRgbPlanes<TPixel>(ImageFrame<TPixel> image, ref FloatBlock quantizationTable, CancellationToken cancellationToken)
		where TPixel : unmanaged, IPixel<TPixel>
	{
		BlockUtil.balc(ref quantizationTable);

		huffmanTables = HuffmanTable.Tables;

		int i, j;
		int lastDcValue = 0, lastDcValue1 = 0, lastDcValue2 = 0;
		ImageSource4<TPixel> pixelBuffer = image.Pixels.bqsa;
		ImageBuffer<TPixel> pixels = pixelBuffer.bqrt;
		MacroblockCursor<TPixel> block;
		block = default(MacroblockCursor<TPixel>);
		TripleWalker<TPixel> cmyk = new TripleWalker<TPixel>(pixelBuffer);

		for (i = 0; i < image.__nfbd340a5b52a96b852d09a12(); i += 8) // Y
		{
			cancellationToken.ThrowIfCancellationRequested();

			block.avzc(pixels, i);
			for (j = 0; j < image.__nc4b9d14dbab6598351e501c1(); j += 8)
			{
				cmyk.wcn(j, i, ref block);

				lastDcValue = EncodeBlock(ColorChannelKind.Luminance, lastDcValue, ref cmyk.wcf, ref quantizationTable);
				lastDcValue1 = EncodeBlock(ColorChannelKind.Luminance, lastDcValue1, ref cmyk.wcg, ref quantizationTable);
				lastDcValue2 = EncodeBlock(ColorChannelKind.Luminance, lastDcValue2, ref cmyk.wch, ref quantizationTable);

				if (IsStreamFlushNeeded())
					FlushToStream();
			}
		}

		FlushRemainingBytes();
	}

	public void EncodeBlocks(IEnumerable<byte[][]> blocks, int componentCount, ref FloatBlock quantizationTable, CancellationToken cancellationToken)
	{
		BlockUtil.balc(ref quantizationTable);

		huffmanTables = HuffmanTable.Tables;

		int i, j, k;
		FloatBlock[] componentBlocks = new FloatBlock[componentCount];
		int[] lastDcValues = new int[componentCount];
		int adam7XStep = 8 * componentCount;

		foreach (byte[][] block in blocks)
		{
			cancellationToken.ThrowIfCancellationRequested();

			// j advances over the bytes of row 0, eight pixels of interleaved components at a
			// time, while k counts pixel columns; with 3 components, j steps by 24 and k by 8. Row
			// 0 must be non-null, because its length bounds the loop.
			for (j = 0, k = 0; j < block[0].Length; j += adam7XStep, k += 8)
			{
				LoadBlocks(block, k, componentCount, componentBlocks);

				for (i = 0; i < componentCount; i++)
					lastDcValues[i] = EncodeBlock(ColorChannelKind.Luminance, lastDcValues[i], ref componentBlocks[i], ref quantizationTable);

				if (IsStreamFlushNeeded())
					FlushToStream();
			}
		}

		FlushRemainingBytes();
	}

	/// <summary>
	/// Splits up to 8 rows of interleaved bytes into one 8x8 block per component, starting at pixel
	/// indexStart. A null row zeroes itself and all following rows, and a short row is padded with
	/// zeros to 8 columns. For example, with 3 components and indexStart 8, column 0 reads bytes
	/// 24, 25 and 26.
	/// </summary>
	private void LoadBlocks(byte[][] block, int indexStart, int componentCount, FloatBlock[] componentBlocks)
	{
		for (int x = 0; x < 8; x++)
		{
			byte[] t = block[x];

			if (t == null)
			{
				for (int ib = x; ib < 8; ib++)
				{
					for (int y = 0; y < 8; y++)
					{
						var n = ib * 8 + y;

						for (int i = 0; i < componentCount; i++)
						{
							componentBlocks[i][n] = 0f;
						}
					}
				}

				return;
			}

			int column = 0;
			for (int index = indexStart * componentCount; column < 8 && index + componentCount <= t.Length; column++, index += componentCount)
			{
				var n = x * 8 + column;

				for (int ib = 0; ib < componentCount; ib++)
				{
					componentBlocks[ib][n] = t[index + ib];
				}
			}

			for (; column < 8; column++)
			{
				var n = x * 8 + column;

				for (int ib = 0; ib < componentCount; ib++)
				{
					componentBlocks[ib][n] = 0f;
				}
			}
		}
	}

	/// <summary>
	/// Returns this block's quantized DC value so the caller can pass it back as previousDcValue
	/// for the next block of the same component, since DC is coded as the difference from that
	/// predictor.
	/// </summary>
	private int EncodeBlock(ColorChannelKind channel, int previousDcValue, ref FloatBlock block, ref FloatBlock quantizationTable)
	{
		ref ItemKind blockPtr = ref quantizedBlock;

		// Calculate DC
		block.amgr(-128f);
		BlockUtil.bale(ref block);
		// After amgr, bale and amgs, quantizedBlock holds the coefficients that are read below as
		// 16-bit values.
		FloatBlock.amgs(ref block, ref blockPtr, ref quantizationTable);

		int dcValue = blockPtr[0];
		int diff = dcValue - previousDcValue;

		// Lookup entries hold the Huffman code left-aligned in the upper 16 bits and its length in
		// the low 8 bits. Shifting the left-aligned value bits right by that length places them
		// directly after the code, so one Emit sends both. The difference must lie in -2048..2047
		// to stay inside the table.
		ulong bits = dcDifferenceBits[diff + 2048];
		int bitsToSend = (int)(bits >> 32);
		int code = huffmanTables[2 * (int)channel].GetLookupTable()[bitsToSend];
		int codeLength = code & 255;

		Emit((uint)(code & ~65535) | (uint)bits >> codeLength, codeLength + bitsToSend);

		int[] acTable = huffmanTables[2 * (int)channel + 1].GetLookupTable();
		// Symbol 0xF0 stands for a run of sixteen zeros, and symbol 0 ends the block.
		int zeroRunCode = acTable[0xF0];
		int endOfBlockCode = acTable[0];
		nint lastIndex = blockPtr.akpm();

		int zeroCount = 0;
		ref short coefficients = ref Unsafe.As<ItemKind, short>(ref blockPtr);
		for (nint n = 1; n <= lastIndex; n++)
		{
			int value = Unsafe.Add(ref coefficients, n);
			if (value == 0)
			{
				zeroCount++;
				continue;
			}

			// A run/size symbol holds at most 15 zeros in its high nibble, so longer runs are sent
			// first as 16-zero codes. For example, a run of 20 sends one such code and then the
			// symbol (4 << 4) | size.
			while (zeroCount >= 16)
			{
				Emit((uint)(zeroRunCode & ~65535), zeroRunCode & 255);

				zeroCount -= 16;
			}

			bits = acValueBits[value + 1024];
			bitsToSend = (int)(bits >> 32);
			int encoded = acTable[(zeroCount << 4) | bitsToSend];
			codeLength = encoded & 255;
			Emit((uint)(encoded & ~65535) | (uint)bits >> codeLength, codeLength + bitsToSend);

			zeroCount = 0;
		}

		// The end-of-block code is left out only when the loop reached index 63, because then no
		// trailing zeros remain to be implied.
		if (lastIndex != 63)
			Emit((uint)(endOfBlockCode & ~65535), endOfBlockCode & 255);

		return dcValue;
	}

	/// <summary>
	/// Emit the given bits to the stream.
	/// </summary>
	[MethodImpl(MethodImplOptions.AggressiveInlining)]
	private void Emit(uint bitsToEmit, int count)
	{
		// Takes the top count bits of the left-aligned input and appends them below the bits
		// already held.
		accumulatedBits = (accumulatedBits << count) | (bitsToEmit >> (32 - count));
		bitCount += count;

		// Only write if more than 4 bytes are in buffer so worst case
		// 8 padding bytes are required.
		if (bitCount >= 36)
		{
			// Up to 8 bytes can be written below (4 bytes, each possibly followed by a stuffed
			// zero), so the buffer is drained first if fewer than 8 bytes remain.
			if (emitWriteIndex > emitBuffer.Length - 8)
				WriteToStream();

			// We can never overflow here as we are flushing early.
			int shiftBy = bitCount - 32;
			uint bits = (uint)(accumulatedBits >> shiftBy);

			byte
			byte0 = (byte)(bits >> 24),
			byte1 = (byte)(bits >> 16),
			byte2 = (byte)(bits >> 8),
			byte3 = (byte)(bits);

			// A 0xFF byte in the entropy-coded data is followed by 0x00 so that a decoder doesn't
			// read it as a marker.
			emitBuffer[emitWriteIndex++] = byte0;
			if (byte0 == byte.MaxValue)
				emitBuffer[emitWriteIndex++] = default(byte);

			emitBuffer[emitWriteIndex++] = byte1;
			if (byte1 == byte.MaxValue)
				emitBuffer[emitWriteIndex++] = default(byte);

			emitBuffer[emitWriteIndex++] = byte2;
			if (byte2 == byte.MaxValue)
				emitBuffer[emitWriteIndex++] = default(byte);

			emitBuffer[emitWriteIndex++] = byte3;
			if (byte3 == byte.MaxValue)
				emitBuffer[emitWriteIndex++] = default(byte);

			// Only the bitCount - 32 bits not yet written stay in the accumulator.
			accumulatedBits &= (1UL << shiftBy) - 1;
			bitCount = shiftBy;
		}
	}

	[MethodImpl(MethodImplOptions.AggressiveInlining)]
	internal static int GetBitLength(uint value) => AbsDifferenceSums.vua(value << 1);

	private void WriteToStream()
	{
		int bytesToWrite = emitWriteIndex;
		if (bytesToWrite > 0)
		{
			target.Write(emitBuffer, 0, bytesToWrite);
			emitWriteIndex = 0;
		}
	}

	private void FlushToStream() => WriteToStream();

	private void FlushRemainingBytes()
	{
		// Padding required
		if (emitWriteIndex > emitBuffer.Length - 10)
			WriteToStream();

		int count;

		// Flush remaining bits to the stream.
		int bytePad = bitCount >> 3;
		for (int i = 0; i < bytePad; i++)
		{
			byte byteVal = (byte)(accumulatedBits >> (bitCount - (8 * (i + 1))));
			emitBuffer[emitWriteIndex++] = byteVal;

			if (byteVal == byte.MaxValue)
				emitBuffer[emitWriteIndex++] = default(byte);
		}

		count = bitCount - (bytePad * 8);
		if (count > 0)
		{
			// The partial byte is padded with 1 bits, so three leftover bits 101 become 10111111.
			byte lastByte = (byte)(((accumulatedBits & ((1UL << count) - 1)) << (8 - count)) | (uint)((1 << (8 - count)) - 1));
			emitBuffer[emitWriteIndex++] = lastByte;

			if (lastByte == byte.MaxValue)
				emitBuffer[emitWriteIndex++] = default(byte);
		}

		WriteToStream();
	}
}
