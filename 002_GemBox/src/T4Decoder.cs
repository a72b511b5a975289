/*
 * Decodes one-dimensional fax-coded rows into a packed bit buffer. Each decoded run of adzm bits
 * is written at a running bit position, using one of two bit values chosen from the photometric
 * interpretation. Each end-of-line pads the output to a byte boundary. Two-dimensional coding is
 * rejected before any decoding.
 */
using System;

internal sealed class T4Decoder : SeekableBlockReader {
	private readonly T4Options flags;
	private readonly FaxParameters source;
	private readonly int size;
	private readonly byte normalZeroBit;
	private readonly byte normalOneBit;

	public T4Decoder(MemoryPoolBase memoryPool, FaxParameters source, int bandLength, int rows, T4Options flags, PhotometricInterpretation colorSpaceType)
		: base(memoryPool, bandLength, rows, DecodeBuffer.None) {
		this.flags = flags;
		this.source = source;
		this.size = bandLength;
		// WhiteIsZero swaps the bits, so normalZeroBit becomes 0 and normalOneBit becomes 1. Any
		// other interpretation gives 1 and 0.
		bool isInverted = colorSpaceType == PhotometricInterpretation.WhiteIsZero;
		normalZeroBit = (byte)(!isInverted ? 1 : 0);
		normalOneBit = (byte)(isInverted != false ? 1 : 0);
	}

	private FaxParameters GetSource() {
		return source;
	}

	protected override void Decode(PooledReadStream row, int offsetByte, int rowByteSize, Span<byte> buffer) {
		if ((flags & T4Options.TwoDimensionalCoding) == T4Options.TwoDimensionalCoding) {
			DecoderErrors.ThrowNotSupported(ResourceStrings.ResolveString(1898403693));
		}
		bool hasEolPadding = (flags & T4Options.EolPadding) == T4Options.EolPadding;

		using var decoder = new ReaderBase(row, GetSource(), offsetByte, bbsj(), hasEolPadding);

		// Cleared first so that bits no run touches read as zero.
		buffer.Clear();

		uint bitCount = 0;
		uint bitCountAfterEndOfLine = 0;

		while (decoder.__nb1bde160bf9f7cf889b67148()) {
			decoder.adzo();
			if (decoder.adzm() > 0) {
				DecodeCode(buffer, decoder, bitCount);
				bitCount += decoder.adzm();
				bitCountAfterEndOfLine += decoder.adzm();
			}

			if (decoder.__n21f140252414337c7f82dc00()) {
				// Pad buffer up to a byte boundary.
				uint remainder = 8 - (bitCount & (8 - 1));
				if (remainder != 8) {
					BitWriter.SetBits(buffer, (int)bitCount, remainder, 0);
					bitCount += remainder;
				}

				// The count restarts after each end of line, which feeds the trailing-code check
				// below.
				bitCountAfterEndOfLine = 0;
			}
		}

		// Process a partial code in the end that's not followed by the end of line.
		if (bitCountAfterEndOfLine > 0 && bitCountAfterEndOfLine < size) {
			decoder.adzo();
			DecodeCode(buffer, decoder, bitCount);
		}
	}

	private void DecodeCode(Span<byte> buffer, ReaderBase decoder, uint bitCount) {
		// adzk chooses which of the two bit values fills the run.
		if (decoder.adzk()) {
			BitWriter.SetBits(buffer, (int)bitCount, decoder.adzm(), normalZeroBit);
		} else {
			BitWriter.SetBits(buffer, (int)bitCount, decoder.adzm(), normalOneBit);
		}
	}

	protected override void DisposeCore(bool disposing) { }
}
