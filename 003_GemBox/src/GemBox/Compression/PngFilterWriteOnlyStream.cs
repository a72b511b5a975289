/*
 * Applies PNG row filters while writing. Callers fill the base class Buffer with raw row bytes.
 * When a row is complete, WriteBuffer builds a filter-type byte plus the filtered bytes, writes
 * them to the base stream, and keeps the raw row as previousLine for the next one. The filter type
 * can change between rows; any value that is not a known filter is encoded as Paeth. The static
 * helpers filter in place over one array whose rows are each preceded by the desired filter-type
 * byte.
 */
using GemBox.IO;
using JetBrains.Annotations;
using System;
using System.IO;

namespace GemBox.Compression {

internal sealed class PngFilterWriteOnlyStream : BufferedWriteOnlyStream {

	private readonly int bytesPerPixel;
	private readonly byte[] filteredLine;
	/// <summary>
	/// Not readonly because the static helpers replace it before each row. The constructor value
	/// applies until then.
	/// </summary>
	private          PngFilterType filterType;
	private          byte[] line;
	private          byte[] previousLine;

	/// <summary>
	/// Each row's filter type is taken from the byte in front of it in the array. The stream writes
	/// its 1 + bytesPerLine output over the same region.
	/// </summary>
	public static void Write(byte[] p, int offset, int width, int height, int colors, int bitsPerComponent) {
		int bytesPerLine = (colors * bitsPerComponent * width + 7) / 8;
		int lineLength = sizeof(byte) + bytesPerLine;

		using PngFilterWriteOnlyStream stream = new PngFilterWriteOnlyStream((PngFilterType)15, colors, bitsPerComponent,
			width, new MemoryStream(p, offset, lineLength * height));
		
		for (int i = 0; i < height; i++) {
			// offset++ both reads the type byte and moves offset to the first raw byte of the row.
			stream.filterType = (PngFilterType)p[offset++];
			stream.Write(p, offset, bytesPerLine);
			offset += bytesPerLine;
		}
	}

	/// <summary>
	/// Reads each row's filter type from its leading byte and writes the filtered row back over the
	/// same region of the array.
	/// </summary>
	public static void WriteWithFilterType(byte[] p, int offset, int width, int height, int colors, int bitsPerComponent) {
		int bytesPerLine = (colors * bitsPerComponent * width + 7) / 8;
		int lineLength = sizeof(byte) + bytesPerLine;

		using PngFilterWriteOnlyStream stream = new PngFilterWriteOnlyStream((PngFilterType)15, colors, bitsPerComponent,
			width, new MemoryStream(p, offset, lineLength * height));
		
		for (int i = 0; i < height; i++) {
			stream.filterType = (PngFilterType)p[offset++];
			stream.Write(p, offset, bytesPerLine);
			offset += bytesPerLine;
		}
	}

	public PngFilterWriteOnlyStream(PngFilterType filterType, int colors, int bitsPerComponent, int columns, Stream stream,
		bool leaveOpen = false)
		: base(stream, leaveOpen) {

		this.filterType = filterType;

		this.bytesPerPixel = (colors * bitsPerComponent + 7) / 8;

		int bytesPerLine = (colors * bitsPerComponent * columns + 7) / 8;

		// Unlike the reading stream, line and previousLine hold raw bytes without a type byte, so
		// filteredLine[i + 1] corresponds to line[i]. previousLine starts at zero as the row above
		// the first row.
		this.filteredLine = new byte[1 + bytesPerLine];
		this.line = new byte[bytesPerLine];
		this.previousLine = new byte[bytesPerLine];
		// Callers write raw row bytes straight into this segment.
		this.Buffer = new ArraySegment<byte>(this.line);
	}

	protected override void WriteBuffer() {
		this.filteredLine[0] = (byte)this.filterType;

		switch (this.filterType) {
			case PngFilterType.None:
				for (int i = 0; i < this.line.Length; i++)
					this.filteredLine[i + 1] = this.line[i];

				break;
			case PngFilterType.Sub:
				// The first pixel has no left neighbour, so it is copied unchanged. With one byte
				// per pixel, raw 10, 20 becomes 10, 10.
				for (int i = 0; i < this.bytesPerPixel; i++)
					this.filteredLine[i + 1] = this.line[i];

				for (int i = this.bytesPerPixel; i < this.line.Length; i++)
					this.filteredLine[i + 1] = (byte)(this.line[i] - this.line[i - this.bytesPerPixel]);

				break;
			case PngFilterType.Up:
				for (int i = 0; i < this.line.Length; i++)
					this.filteredLine[i + 1] = (byte)(this.line[i] - this.previousLine[i]);

				break;
			case PngFilterType.Average:
				// For the first pixel the left value is 0, so only half of the byte above is
				// subtracted. The sum in the next loop is taken in int before halving, matching
				// the decoder.
				for (int i = 0; i < this.bytesPerPixel; i++)
					this.filteredLine[i + 1] = unchecked((byte)(this.line[i] - (this.previousLine[i] >> 1)));

				for (int i = this.bytesPerPixel; i < this.line.Length; i++)
					this.filteredLine[i + 1] = unchecked((byte)(this.line[i] - ((this.line[i - this.bytesPerPixel] + this.previousLine[i]) >> 1)));

				break;
			case PngFilterType.Paeth:
				// For the first pixel the Paeth predictor reduces to the byte above, so it is
				// subtracted directly.
				for (int i = 0; i < this.bytesPerPixel; i++)
					this.filteredLine[i + 1] = (byte)(this.line[i] - this.previousLine[i]);

				for (int i = this.bytesPerPixel; i < this.line.Length; i++)
					this.filteredLine[i + 1] = (byte)(this.line[i] - PngFilterReadOnlyStream.PaethPredictor(
						this.line[i - this.bytesPerPixel], this.previousLine[i], this.previousLine[i - this.bytesPerPixel]));

				break;
			default:
				// Rewriting the type byte ensures that decoders undo Paeth, which is the filter
				// actually applied.
				this.filteredLine[0] = (byte)PngFilterType.Paeth;
				goto case PngFilterType.Paeth;
		}

		this.BaseStream.WriteByteArray(this.filteredLine);
		// After the swap, line points at the previous row's old buffer. Callers overwrite it
		// through the fresh Buffer.
		Util.Swap(ref this.previousLine, ref this.line);

		this.Buffer = new ArraySegment<byte>(this.line);
	}

	/// <summary>
	/// count is the number of bytes filled in the unfinished last row. The rest is zeroed so that a
	/// full-length filtered row is emitted.
	/// </summary>
	protected override void WriteBufferFinal(int count) {
		for (int i = count; i < this.line.Length; i++)
			this.line[i] = 0;

		this.WriteBuffer();
	}
}

} // GemBox.Compression
