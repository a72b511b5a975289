/*
 * Undoes PNG row filtering while reading. The base stream holds rows made of one filter-type byte
 * followed by the filtered sample bytes. ReadBuffer reads one such row, reverses its Sub, Up,
 * Average or Paeth filter against the previously decoded row, and exposes the decoded bytes
 * (without the type byte) as the base class Buffer. The static helpers run this in place over a
 * single array: a MemoryStream reads the filtered rows, and the decoded rows are written back into
 * the same array.
 */
using GemBox.IO;
using JetBrains.Annotations;
using System;
using System.IO;

namespace GemBox.Compression {

internal sealed class PngFilterReadOnlyStream : BufferedReadOnlyStream {

	/// <summary>
	/// Distance back to the matching byte of the left pixel, rounded up to a whole byte: 3 colors ×
	/// 8 bits gives 3, while 1 color × 4 bits gives (4 + 7) / 8 = 1.
	/// </summary>
	private readonly int bytesPerPixel;
	private readonly int bytesPerLine;
	/// <summary>
	/// Both row buffers keep the filter-type byte at index 0. previousLine starts all zero, which
	/// serves as the row above the first row.
	/// </summary>
	private          byte[] line;
	private          byte[] previousLine;

	/// <summary>
	/// Decodes height rows in place and packs the output rows back to back from offset, dropping
	/// each filter byte. Each row is taken from the stream before its decoded bytes are written
	/// over the array.
	/// </summary>
	public static void Read(byte[] p, int offset, int width, int height, int colors, int bitsPerComponent) {
		int bytesPerLine = colors * (bitsPerComponent / 8) * width;
		int lineLength = sizeof(byte) + bytesPerLine;

		using PngFilterReadOnlyStream stream = new PngFilterReadOnlyStream(colors, bitsPerComponent, width,
			new MemoryStream(p, offset, lineLength * height));
		
		for (int i = 0; i < height; i++) {
			stream.Read(p, offset, bytesPerLine);
			offset += bytesPerLine;
		}
	}

	/// <summary>
	/// Same as Read, but each decoded row lands one byte past its own filter byte, so the row
	/// layout and the type bytes stay where they were.
	/// </summary>
	public static void ReadWithFilterType(byte[] p, int offset, int width, int height, int colors, int bitsPerComponent) {
		int bytesPerLine = colors * (bitsPerComponent / 8) * width;
		int lineLength = sizeof(byte) + bytesPerLine;

		using PngFilterReadOnlyStream stream = new PngFilterReadOnlyStream(colors, bitsPerComponent, width,
			new MemoryStream(p, offset, lineLength * height));
		
		for (int i = 0; i < height; i++) {
			stream.Read(p, offset + 1, bytesPerLine);
			offset += lineLength;
		}
	}

	public PngFilterReadOnlyStream(int colors, int bitsPerComponent, int columns, Stream stream, bool leaveOpen = false)
		: base(stream, leaveOpen) {

		this.bytesPerPixel = (colors * bitsPerComponent + 7) / 8;
		this.bytesPerLine = (colors * bitsPerComponent * columns + 7) / 8;

		this.line = new byte[1 + this.bytesPerLine];
		this.previousLine = new byte[1 + this.bytesPerLine];
	}

	protected override bool ReadBuffer() {
		// Swapping first turns the row decoded last time into previousLine. The old previous
		// buffer is then reused for the incoming row.
		Util.Swap(ref this.previousLine, ref this.line);

		int bytesRead = 0;
		int count;

		// A single Read may return fewer bytes than asked for, so the loop keeps reading until the
		// row is full or the stream ends.
		do {
			count = this.BaseStream.Read(this.line, bytesRead, this.line.Length - bytesRead);
			bytesRead += count;
		} while (count > 0 && bytesRead < this.line.Length);

		// No bytes at all means end of data. An empty Buffer with false signals this to the base
		// class.
		if (bytesRead == 0) {
			this.Buffer = default;
			return false;
		}

		// A truncated last row is zero-padded so that the filter loops below never use stale bytes
		// from an earlier row.
		if (bytesRead < this.line.Length)
			Array.Clear(this.line, bytesRead, this.line.Length - bytesRead);

		PngFilterType type = (PngFilterType)this.line[0];

		switch (type) {
			case PngFilterType.Sub:
				// Indices are shifted by one because of the type byte. The first pixel has no left
				// neighbour (taken as 0), so it is left as stored. Additions wrap modulo 256 as
				// byte arithmetic.
				for (int i = this.bytesPerPixel + 1; i < this.line.Length; i++)
					this.line[i] += this.line[i - this.bytesPerPixel];

				break;
			case PngFilterType.Up:
				for (int i = 1; i < this.line.Length; i++)
					this.line[i] += this.previousLine[i];

				break;
			case PngFilterType.Average:
				// For the first pixel the left value is 0, so the prediction is just half the byte
				// above. Further on, with left 200 and up 100, the prediction is (200 + 100) >> 1
				// = 150, and the sum is computed in int before the shift.
				for (int i = 1; i < this.bytesPerPixel + 1; i++)
					this.line[i] += unchecked((byte)(this.previousLine[i] >> 1));

				for (int i = this.bytesPerPixel + 1; i < this.line.Length; i++)
					this.line[i] += unchecked((byte)((this.line[i - this.bytesPerPixel] + this.previousLine[i]) >> 1));

				break;
			case PngFilterType.Paeth:
				// With left and upper-left both 0, PaethPredictor(0, b, 0) returns b, so the first
				// pixel simply adds the byte above.
				for (int i = 1; i < this.bytesPerPixel + 1; i++)
					this.line[i] += this.previousLine[i];

				for (int i = this.bytesPerPixel + 1; i < this.line.Length; i++)
					this.line[i] += PaethPredictor(
						this.line[i - this.bytesPerPixel], this.previousLine[i], this.previousLine[i - this.bytesPerPixel]);

				break;
			case PngFilterType.None:
			default:
				// No changes required.

				break;
		}

		// Only the decoded sample bytes after the type byte are exposed to readers.
		this.Buffer = new ArraySegment<byte>(this.line, 1, this.bytesPerLine);
		return true;
	}

	/// <summary>
	/// Picks whichever of left (a), up (b) or upper-left (c) is closest to a + b − c, preferring a,
	/// then b, on ties. For a=10, b=20, c=15: p=15, pa=5, pb=5, pc=0, so the result is c=15.
	/// </summary>
	internal static byte PaethPredictor(byte a, byte b, byte c) {
		// https://www.w3.org/TR/PNG/#fig-paeth

		int p = unchecked(a + b - c);
		int pa = Math.Abs(p - a);
		int pb = Math.Abs(p - b);
		int pc = Math.Abs(p - c);

		return pa <= pb && pa <= pc
			? a
			: pb <= pc
				? b
				: c;
	}
}

} // GemBox.Compression
