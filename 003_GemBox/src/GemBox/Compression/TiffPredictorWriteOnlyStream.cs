/*
 * Applies the TIFF horizontal-differencing predictor while writing. Callers fill the row through
 * Buffer. When the row is full, WriteBuffer replaces each sample after the first pixel with its
 * difference from the same channel of the previous pixel, modulo 2^bits. The row is then written
 * to the base stream. Encoding happens in place in the row buffer, and previousPixel is reloaded
 * at the start of every row.
 */
using GemBox.Drawing.Imaging.Pixels;
using GemBox.IO;
using JetBrains.Annotations;
using System;
using System.IO;

namespace GemBox.Compression {

internal sealed class TiffPredictorWriteOnlyStream : BufferedWriteOnlyStream {

	private readonly int colors;
	private readonly int bitsPerComponent;
	private readonly int columns;
	private readonly byte[] line;
	private readonly int[] previousPixel;

	public TiffPredictorWriteOnlyStream(int colors, int bitsPerComponent, int columns, Stream stream, bool leaveOpen = false)
		: base(stream, leaveOpen) {

		this.colors = colors;
		this.bitsPerComponent = bitsPerComponent;
		this.columns = columns;
		this.line = new byte[(colors * bitsPerComponent * columns + 7) / 8];
		this.previousPixel = new int[colors];
		this.Buffer = new ArraySegment<byte>(this.line);
	}

	protected override void WriteBuffer() {
		switch (this.bitsPerComponent) {
			case 1:
				Pixel1 pixel1 = new Pixel1(this.line, 0, 7);

				for (int i = 0; i < this.colors; i++) {
					this.previousPixel[i] = pixel1.Channel;
					pixel1.MoveNext();
				}

				for (int i = 1; i < this.columns; i++)
					for (int j = 0; j < this.colors; j++) {
						// previousPixel holds the original sample of the previous pixel, not its
						// encoded difference. It is updated to the current original before the
						// sample is overwritten, so the next difference also uses originals.
						int previousReversed = this.previousPixel[j];
						// C# % keeps the sign of a negative difference; masking with 1 brings it
						// back into range before it is stored.
						pixel1.Channel = unchecked(((this.previousPixel[j] = pixel1.Channel) - previousReversed) % 2 & 1);
						pixel1.MoveNext();
					}

				break;
			case 2:
				Pixel2 pixel2 = new Pixel2(this.line, 0, 6);

				for (int i = 0; i < this.colors; i++) {
					this.previousPixel[i] = pixel2.Channel;
					pixel2.MoveNext();
				}

				for (int i = 1; i < this.columns; i++) {
					for (int j = 0; j < this.colors; j++) {
						int previousReversed = this.previousPixel[j];
						// For 2 bits, previous 3 and current 1 give (1 − 3) % 4 = −2, and −2 & 3 =
						// 2. The decoder then gets (2 + 3) % 4 = 1 back.
						pixel2.Channel = unchecked(((this.previousPixel[j] = pixel2.Channel) - previousReversed) % 4 & 3);
						pixel2.MoveNext();
					}
				}

				break;
			case 4:
				Pixel4 pixel4 = new Pixel4(this.line, 0, 4);

				for (int i = 0; i < this.colors; i++) {
					this.previousPixel[i] = pixel4.Channel;
					pixel4.MoveNext();
				}

				for (int i = 1; i < this.columns; i++) {
					for (int j = 0; j < this.colors; j++) {
						int previousReversed = this.previousPixel[j];
						pixel4.Channel = unchecked(((this.previousPixel[j] = pixel4.Channel) - previousReversed) % 16 & 15);
						pixel4.MoveNext();
					}
				}

				break;
			case 8:
				Pixel8 pixel8 = new Pixel8(this.line, 0);

				for (int i = 0; i < this.colors; i++) {
					this.previousPixel[i] = pixel8.Channel;
					pixel8.MoveNext();
				}

				for (int i = 1; i < this.columns; i++) {
					for (int j = 0; j < this.colors; j++) {
						int previousReversed = this.previousPixel[j];
						this.previousPixel[j] = pixel8.Channel;
						// With previous 250 and current 4: (4 − 250) % 256 = −246, and −246 & 255
						// = 10. The reading stream turns this back into 4.
						pixel8.Channel = unchecked((byte)(((pixel8.Channel - previousReversed) % 256) & 255));
						pixel8.MoveNext();
					}
				}

				break;
			case 16:
				Pixel16BE pixel16 = new Pixel16BE(this.line, 0);

				for (int i = 0; i < this.colors; i++) {
					this.previousPixel[i] = pixel16.Channel;
					pixel16.MoveNext();
				}

				for (int i = 1; i < this.columns; i++) {
					for (int j = 0; j < this.colors; j++) {
						int previousReversed = this.previousPixel[j];
						pixel16.Channel = unchecked(((this.previousPixel[j] = pixel16.Channel) - previousReversed) % 65536 & 65535);
						pixel16.MoveNext();
					}
				}

				break;
		}

		// The encoded row, including any trailing padding, is written as it stands. Buffer still
		// points at the same array, which callers refill for the next row.
		this.BaseStream.WriteByteArray(this.line);
	}

	/// <summary>
	/// Bytes past count in the last row are zeroed so that a full-length row can be encoded and
	/// written.
	/// </summary>
	protected override void WriteBufferFinal(int count) {
		for (int i = count; i < this.line.Length; i++)
			this.line[i] = 0;

		this.WriteBuffer();
	}
}

} // GemBox.Compression
