/*
 * Abstract read-only view of a byte range, obtained from GetSegment, with factories that wrap a
 * stream, an array or a slice. WriteTo and OpenStream both read only the segment's start and
 * length, so the bytes outside a partial slice are never exposed.
 */
using System;
using System.Diagnostics;
using System.IO;

internal abstract partial class BinaryBuffer : StreamOpener {
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	public static readonly BinaryBuffer Empty = new icl(Array.Empty<byte>());

	internal abstract ByteSlice GetSegment();

	protected BinaryBuffer() {
	}

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private string DebuggerDisplayValue {
		get {
			return StringFormatter.amed(ResourceStrings.GetString(-1864736437), new object[] { GetSegment().GetLength() });
		}
	}

	private GemBox.Binary.DebuggerByteArray GetDebuggerBytes() {
		return new GemBox.Binary.DebuggerByteArray(GetSegment());
	}

	public static BinaryBuffer FromStream(Stream stream) {
		// ToArray copies the stream's contents into a new array, so the buffer does not depend on
		// the stream afterwards.
		return new icl(StreamExtensions3.AsMemoryStream(stream, true).ToArray());
	}

	public static BinaryBuffer FromBytes(byte[] bytes) {
		return new icl(bytes);
	}

	public static BinaryBuffer FromSegment(ByteSlice segment) {
		// A slice covering the whole array, for example start 0 and end equal to its length, is
		// wrapped as a plain array. Any narrower range keeps its offsets.
		if (segment.start != 0 || segment.end != segment.data.Length)
			return new icm(segment);

		return new icl(segment.data);
	}

	public void WriteTo(Stream stream) {
		ByteSlice segment = GetSegment();
		stream.Write(segment.data, segment.start, segment.GetLength());
	}

	public Stream OpenStream() {
		ByteSlice segment = GetSegment();
		// The MemoryStream uses the segment's array in place and is opened with writable set to
		// false, so callers can read the bytes but cannot change them through it.
		return new MemoryStream(segment.data, segment.start, segment.GetLength(), false);
	}

	public sealed override Stream OpenStream2(DecodeContext2 context) {
		return OpenStream();
	}
}
