/*
 * Decompresses zlib data by consuming and validating the zlib header, then letting a DeflateStream
 * inflate the remainder. Headers that need a preset dictionary are rejected. CreateZLibOrDeflate
 * instead sniffs the input: if no usable zlib header is found, it replays the consumed bytes in
 * front of the stream and decodes it as raw deflate.
 */
using GemBox.IO;
using JetBrains.Annotations;
using System.IO;
using System.IO.Compression;

namespace GemBox.Compression {
internal sealed class ZLibReadOnlyStream : ReadOnlyTransformStream {

	private const bool verifyAdler32 = false;

	public static Stream CreateZLibOrDeflate(Stream stream, bool leaveOpen = false) {
		// If the stream leads with DeflateStream data, the check must be performed before any
		// reads can be performed since DeflateStream requires the first bytes to be header bytes.

		byte[] buffer = new byte[6];

		if (TryReadZLibHeader(stream, buffer, out int bytesRead))
			return new ZLibReadOnlyStream(CreateDeflate(stream, leaveOpen));
		
		// The bytes already consumed while probing are put back in front of the stream, so raw
		// deflate data starts intact.
		return new DeflateStream(
			new BytesPrependedReadOnlyStream(buffer, bytesRead, stream),
			System.IO.Compression.CompressionMode.Decompress, leaveOpen);
	}

	/// <summary>
	/// Throws InvalidDataException unless a valid zlib header without a preset dictionary is read
	/// first.
	/// </summary>
	public ZLibReadOnlyStream(Stream stream, bool leaveOpen = false)
		: this(ReadZLibHeaderAndCreateDeflate(stream, leaveOpen)) {
	}

	private ZLibReadOnlyStream(DeflateStream deflateStream) : base(deflateStream, false) {
	}

	public override int Read(byte[] buffer, int offset, int count) {
		return this.BaseStream.Read(buffer, offset, count);
	}

	public override int ReadByte() {
		return this.BaseStream.ReadByte();
	}

	protected override void Dispose(bool disposing) {
		if (this.IsDisposed)
			return;

		base.Dispose(disposing);
	}
	
	private static DeflateStream ReadZLibHeaderAndCreateDeflate(Stream stream, bool leaveOpen)
		=> TryReadZLibHeader(stream, null, out _)
			? CreateDeflate(stream, leaveOpen)
			: throw new InvalidDataException("Invalid zlib stream header.");

	private static DeflateStream CreateDeflate(Stream stream, bool leaveOpen)
		=> new DeflateStream(stream, System.IO.Compression.CompressionMode.Decompress, leaveOpen);

	/// <summary>
	/// Preset dictionaries are refused because the DeflateStream is created without any dictionary.
	/// </summary>
	private static bool TryReadZLibHeader(Stream stream, byte[] buffer, out int bytesRead)
		=> ZLibHeader.TryRead(stream, buffer, out ZLibHeader value, out bytesRead) && value.IsValid && !value.PresetDictionary;
}

} // GemBox.Compression
