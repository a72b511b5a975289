/*
 * Undoes the TIFF horizontal-differencing predictor while reading. Each row is colors ×
 * bitsPerComponent × columns bits, rounded up to whole bytes. After the first pixel, every sample
 * is replaced by its stored difference plus the same channel of the previous pixel, modulo 2^bits.
 * Pixel1, Pixel2, Pixel4, Pixel8 and Pixel16BE cursors walk the samples channel by channel. For
 * bit depths other than these five the row is passed through unchanged.
 */
using GemBox.Drawing.Imaging.Pixels;
using GemBox.IO;
using JetBrains.Annotations;
using System;
using System.IO;

namespace GemBox.Compression {

internal sealed class TiffPredictorReadOnlyStream : BufferedReadOnlyStream {

	private readonly int colors;
	private readonly int bitsPerComponent;
	private readonly int columns;
	private readonly byte[] line;
	/// <summary>
	/// Running reconstructed value of each channel. It is reloaded from the first pixel of every
	/// row, so no state carries across rows.
	/// </summary>
	private readonly int[] previousPixel;

	public TiffPredictorReadOnlyStream(int colors, int bitsPerComponent, int columns, Stream stream, bool leaveOpen = false)
		: base(stream, leaveOpen) {
		
		this.colors = colors;
		this.bitsPerComponent = bitsPerComponent;
		this.columns = columns;
		this.line = new byte[(colors * bitsPerComponent * columns + 7) / 8];
		this.previousPixel = new int[colors];
	}

	protected override bool ReadBuffer() {
		int bytesRead = 0;
		int count;

		// The loop repeats because a single Read may return a partial row.
		do {
			count = this.BaseStream.Read(this.line, bytesRead, this.line.Length - bytesRead);
			bytesRead += count;
		} while (count > 0 && bytesRead < this.line.Length);

		// A read of zero bytes marks the end of data, signalled by an empty Buffer and false.
		if (bytesRead == 0) {
			this.Buffer = default;
			return false;
		}

		// A short last row is zero-padded so that no bytes from the previous row are decoded
		// again.
		if (bytesRead < this.line.Length)
			Array.Clear(this.line, bytesRead, this.line.Length - bytesRead);

		switch (this.bitsPerComponent) {
			case 1:
				Pixel1 pixel1 = new Pixel1(this.line, 0, 7);

				// The first pixel of a row is stored as a real value, not a difference, so it only
				// seeds previousPixel.
				for (int i = 0; i < this.colors; i++) {
					this.previousPixel[i] = pixel1.Channel;
					pixel1.MoveNext();
				}

				for (int i = 1; i < this.columns; i++)
					for (int j = 0; j < this.colors; j++) {
						// The running sum is kept modulo 4 for 2 bits: with a previous value of 3
						// and a stored difference of 2, the result is (2 + 3) % 4 = 1.
						pixel1.Channel =
							this.previousPixel[j] = (byte)((pixel1.Channel + this.previousPixel[j]) % 2);

						pixel1.MoveNext();
					}

				break;
			case 2:
				Pixel2 pixel2 = new Pixel2(this.line, 0, 6);

				for (int i = 0; i < this.colors; i++) {
					this.previousPixel[i] = pixel2.Channel;
					pixel2.MoveNext();
				}

				for (int i = 1; i < this.columns; i++)
					for (int j = 0; j < this.colors; j++) {
						pixel2.Channel =
							this.previousPixel[j] = (byte)((pixel2.Channel + this.previousPixel[j]) % 4);

						pixel2.MoveNext();
					}

				break;
			case 4:
				Pixel4 pixel4 = new Pixel4(this.line, 0, 4);

				for (int i = 0; i < this.colors; i++) {
					this.previousPixel[i] = pixel4.Channel;
					pixel4.MoveNext();
				}

				for (int i = 1; i < this.columns; i++)
					for (int j = 0; j < this.colors; j++) {
						pixel4.Channel =
							this.previousPixel[j] = (byte)((pixel4.Channel + this.previousPixel[j]) % 16);

						pixel4.MoveNext();
					}

				break;
			case 8:
				Pixel8 pixel8 = new Pixel8(this.line, 0);

				for (int i = 0; i < this.colors; i++) {
					this.previousPixel[i] = pixel8.Channel;
					pixel8.MoveNext();
				}

				for (int i = 1; i < this.columns; i++)
					for (int j = 0; j < this.colors; j++) {
						// With a previous value of 250 and a stored difference of 10, the result
						// is 260 % 256 = 4, which is written back to the row and kept as the new
						// running value.
						pixel8.Channel =
							(byte)(this.previousPixel[j] = (pixel8.Channel + this.previousPixel[j]) % 256);

						pixel8.MoveNext();
					}

				break;
			case 16:
				Pixel16BE pixel16 = new Pixel16BE(this.line, 0);

				for (int i = 0; i < this.colors; i++) {
					this.previousPixel[i] = pixel16.Channel;
					pixel16.MoveNext();
				}

				for (int i = 1; i < this.columns; i++)
					for (int j = 0; j < this.colors; j++) {
						// Sixteen-bit samples are read and written big-endian through Pixel16BE
						// and wrap modulo 65536.
						pixel16.Channel =
							this.previousPixel[j] = (pixel16.Channel + this.previousPixel[j]) % 65536;

						pixel16.MoveNext();
					}

				break;
		}

		// The whole row is exposed, including any padding bits at its end.
		this.Buffer = new ArraySegment<byte>(this.line);
		return true;
	}
}

} // GemBox.Compression
