/*
 * Supplies the raw bytes of a PDF stream object from one of two places: a byte range inside the
 * source file, or a buffer in memory. Callers get a readable Stream through Open(parentStream).
 * The file-based source finds its file through the parent stream's indirect object, so that object
 * must still be attached to a file. ToMemory turns a file-based source into an in-memory one by
 * reading the range through the file's reader.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Reflection;
using GemBox.Binary;
using GemBox.IO;

#nullable enable

namespace GemBox.Pdf.Objects {
internal abstract class PdfStreamDataSource {

	protected PdfStreamDataSource() {
	}

	public abstract Stream Open(PdfStream parentStream);
}

internal sealed class PdfStreamPdfFileDataSource : PdfStreamDataSource {

	/// <summary>
	/// Byte offset of the stream data within the file, paired with Length.
	/// </summary>
	private readonly long position;

	public long Length { get; }

	public PdfStreamPdfFileDataSource(long position, long length) {
		this.position = position;
		Length = length;
	}

	public PdfStreamDataSource ToMemory(PdfStream parentStream, bool skipDisposed) {

		// A parent stream with no indirect object, file id or file raises ObjectDisposedException.
		var file = parentStream.Indirect?.FileObjectId?.EntrySection.File ??
			throw new ObjectDisposedException("file");

		// When skipDisposed is set and the file is already disposed, the file-based source is
		// returned unchanged instead of reading from a closed file.
		return skipDisposed && file.IsDisposed ?
			this :
			((PdfStreamMemoryDataSource)file.Reader.ReadStreamData(this.position, Length, parentStream, file));
	}

	public override Stream Open(PdfStream parentStream) {

		var file = parentStream.Indirect?.FileObjectId?.EntrySection.File ??
			throw new ObjectDisposedException("file");

		// Data that the reader reports as encrypted is read through the reader into memory;
		// otherwise a read-only view of just this range of the file stream is returned.
		return file.Reader.IsEncrypted(parentStream, file) ?
			file.Reader.ReadStreamData(this.position, Length, parentStream, file).Open() :
			new ParallelViewSeekableReadOnlyStream(this.position, Length, file.Stream, true);
	}
}

[DebuggerDisplay("{" + nameof(DebuggerDisplayValue) + ",nq}")]
internal abstract class PdfStreamMemoryDataSource : PdfStreamDataSource {

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	internal abstract ByteArraySegment Value { get; }

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	[Obfuscation(Exclude = true, ApplyToMembers = false)]
	private string DebuggerDisplayValue => Messages.Format("Length = {0}", Value.Count);

	private DebuggerByteArray DebuggerItems => new DebuggerByteArray(Value);

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	public static readonly PdfStreamMemoryDataSource Empty = new PdfStreamByteArrayDataSource(Array.Empty<byte>());

	public static PdfStreamMemoryDataSource FromStream(Stream stream) {

		var array = stream.AsMemory(true).ToArray();
		return new PdfStreamByteArrayDataSource(array);
	}

	public static PdfStreamMemoryDataSource FromArray(byte[] array) => new PdfStreamByteArrayDataSource(array);

	/// <summary>
	/// A segment that covers its whole array uses the plain array form, for example offset 0 ending
	/// at 10 in a 10-byte array; offset 2 with count 5 keeps the segment form.
	/// </summary>
	public static PdfStreamMemoryDataSource FromArraySegment(ByteArraySegment arraySegment) =>
		arraySegment.Offset != 0 || arraySegment.NextOffset != arraySegment.Array.Length ?
		new PdfStreamByteArraySegmentDataSource(arraySegment) :
		new PdfStreamByteArrayDataSource(arraySegment.Array);

	public void WriteTo(Stream stream) {
		var segment = this.Value;
		stream.Write(segment.Array, segment.Offset, segment.Count);
	}

	/// <summary>
	/// The MemoryStream wraps the existing buffer with writing disabled, so callers read the shared
	/// bytes but cannot change them.
	/// </summary>
	public Stream Open() {
		var segment = this.Value;
		return new MemoryStream(segment.Array, segment.Offset, segment.Count, false);
	}

	public sealed override Stream Open(PdfStream parentStream) => Open();

	private sealed class PdfStreamByteArrayDataSource : PdfStreamMemoryDataSource {

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private readonly byte[] value;

		internal override ByteArraySegment Value => new ByteArraySegment(0, this.value.Length, this.value);

		public PdfStreamByteArrayDataSource(byte[] value) {
			this.value = value;
		}
	}

	private sealed class PdfStreamByteArraySegmentDataSource : PdfStreamMemoryDataSource {

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private readonly ByteArraySegment value;

		internal override ByteArraySegment Value => this.value;

		public PdfStreamByteArraySegmentDataSource(ByteArraySegment value) {
			this.value = value;
		}
	}
}}
