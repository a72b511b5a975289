/*
 * Appends binary entries to a stream and later patches an 18-byte header at offset 22. WriteEntry
 * serializes each entry through one shared BinaryWriter. RewriteHeader needs a seekable stream: it
 * walks the records from offset 40 with ScanRecords, updates the header's offset, count and
 * largest start number, writes it back in place and returns to the end so appending can go on.
 */
using System;
using System.IO;

#region EntryWriter

internal sealed class EntryWriter : IDisposable {
	#region Fields

	[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
	private Stream _stream;
	[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
	private BinaryWriter _writer;

	#endregion

	#region Constructors

	/// <summary>
	/// Initializes a new instance of the <see cref="EntryWriter"/> class.
	/// </summary>
	/// <param name="stream">The stream to which entries are written.</param>
	public EntryWriter(Stream stream) {
		this._stream = stream;
		this._writer = new BinaryWriter(stream);
	}

	#endregion

	#region Methods

	public void WriteEntry(IBinarySerializable entry) {
		entry.Write(this._writer);
	}

	public void RewriteHeader() {
		if (!this._stream.CanSeek) throw new InvalidFormatException(ResourceStrings.ResolveString(1898330781));

		this._stream.Seek(22, SeekOrigin.Begin);
		byte[] readIds = new byte[18];
		this._stream.Read(readIds, 0, 18);

		HeaderRecord2 header = new HeaderRecord2();
		using (MemoryStream memoryStream = new MemoryStream(readIds))
		using (BinaryReader memoryStreamReader = new BinaryReader(memoryStream)) {
			uint maximalObjectNumber;
			uint overflow;
			this.ScanRecords(out maximalObjectNumber, out overflow);
			// The new offset is half the length past the first 22 bytes, rounded up: a 1001-byte
			// stream gives 979, raised to 980, so 490.
			long modifiedXRefOffset = this._stream.Length - 22;
			if (modifiedXRefOffset % 2 == 1)
				modifiedXRefOffset++;

			long newXRefOffset = modifiedXRefOffset / 2;
			header.Read(memoryStreamReader);
			header.SetNewXRefOffset((uint)newXRefOffset);
			header.SetNewXRefCount((ushort)overflow);
			header.SetNewXRefMaximalObjectNumber(maximalObjectNumber);
		}

		byte[] unpacked = new byte[18];
		using (MemoryStream unpackedStream = new MemoryStream()) {
			using (BinaryWriter unpackedWriter = new BinaryWriter(unpackedStream)) {
				header.Write(unpackedWriter);
				unpacked = unpackedStream.ToArray();
			}
		}
		this._stream.Seek(22, SeekOrigin.Begin);
		this._writer.Write(unpacked);
		this._stream.Seek(0, SeekOrigin.End);
	}

	protected void ScanRecords(out uint maximalObjectNumber, out uint overflow) {
		maximalObjectNumber = 0;
		overflow = 0;
		this._stream.Seek(40, SeekOrigin.Begin);
		BinaryReader reader = new BinaryReader(this._stream);
		while (true) {
			try {
				if (this._stream.Position == this._stream.Length) {
					break;
				}

				uint startObjectNumber = reader.ReadUInt32();
				ushort count = reader.ReadUInt16();
				int toCut = 6;
				maximalObjectNumber = Math.Max(startObjectNumber, maximalObjectNumber);

				// Only records whose count is 301 or 496 carry an extra ushort; overflow ends as
				// one more than the largest such value, or 0 when none occur.
				if (count == 301 || count == 496) {
					ushort overflowCheck = reader.ReadUInt16();
					overflow = Math.Max((uint)overflowCheck + 1, overflow);

					toCut += 2;
				}

				// Skips the rest of the record so the next one starts 2 * startObjectNumber bytes
				// after this one's start: with start 10, it reads 6 bytes and skips 14, or reads 8
				// and skips 12.
				this._stream.Seek(2 * startObjectNumber - toCut, SeekOrigin.Current);
			} catch (EndOfStreamException) {
				break;
			}
		}

		this._stream.Seek(0, SeekOrigin.End);
	}

	public void PadToEven() {
		if (this._stream.Length % 2 == 1)
			this._writer.Write((byte)0);
	}

	public void Dispose() {
		if (this._writer != null) {
			// Closing the BinaryWriter also closes its stream; clearing the field makes a second
			// Dispose do nothing.
			this._writer.Close();
			this._writer = null;
		}
	}
	#endregion
}
#endregion
