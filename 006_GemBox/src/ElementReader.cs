/// <exception cref="global::System.IO.EndOfStreamException"></exception>
/// <exception cref="global::System.NotSupportedException"></exception>
/// <exception cref="global::System.ObjectDisposedException"></exception>
/// <exception cref="global::System.IO.IOException"></exception>
internal sealed class ElementReader
	: global::System.IDisposable
{
	/// <summary>
	/// This stream reference is used only by IsAtEnd; reads go through the BinaryReader.
	/// </summary>
	[global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
	private global::System.IO.Stream stream;
	[global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
	private global::System.IO.BinaryReader reader;
	/// <summary>
	/// These two flags make ReadNext return the file header on its first call and the info block on
	/// its second, before any ordinary record.
	/// </summary>
	[global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
	private bool headerRead;
	[global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
	private bool bodyRead;

	public ElementReader(global::System.IO.Stream input)
	{
		stream = input;
		// With leaveOpen set, disposing the reader leaves the stream open for the caller.
		reader = new global::System.IO.BinaryReader(input, global::System.Text.Encoding.UTF8, true);
	}

	public bool IsHeaderRead() => headerRead;

	protected void SetHeaderRead(bool value) => headerRead = value;

	public bool IsBodyRead() => bodyRead;

	protected void SetBodyRead(bool value) => bodyRead = value;

	/// <summary>
	/// Length needs a seekable stream, so this throws NotSupportedException on one that is not.
	/// </summary>
	public bool IsAtEnd() => stream.Length == stream.Position;

	internal global::IBinarySerializable ReadNext()
	{
		if (!IsHeaderRead())
		{
			SetHeaderRead(true);
			return ReadFileHeader();
		}

		if (!IsBodyRead())
		{
			SetBodyRead(true);
			return ReadInfoBlock();
		}

		global::WmfRecord2 record;
		uint length;
		global::MetafileRecordType recordType;
		long remaining;

		var startPosition = reader.BaseStream.Position;

		length = reader.ReadUInt32();
		recordType = (global::MetafileRecordType)reader.ReadUInt16();

		// Record types the registry cannot map to a WmfRecord2 are kept as raw byte records tagged
		// with the type read.
		record = global::WmfRecordRegistry.CreateRecord(recordType) as global::WmfRecord2;
		if (record is null)
		{
			record = new global::RawBytesRecord();
			record.SetRecordType(recordType);
		}

		record.SetSize(length);
		record.ReadFrom(reader);

		var bytesRead = reader.BaseStream.Position - startPosition;

		// The declared length counts 16-bit words; with a length of 5 (10 bytes) and 8 bytes
		// consumed by the prefix and ReadFrom, 2 bytes are skipped, while a record that read past
		// its length is left as it is.
		remaining = 2u * length - bytesRead;
		if (remaining > 0)
			ReportExtensions.SkipBytes(reader, (int)remaining);

		return record;
	}

	internal global::RegionHeader ReadFileHeader()
	{
		var data = reader.ReadBytes(4);
		// The four signature bytes are peeked and the position rewound, so a header parsed
		// afterwards starts at its own first byte.
		reader.BaseStream.Position -= 4;

		if ((data != null) && (data.Length == 4))
		{
			// Three signatures are accepted; only the last has its header parsed, while the other
			// two return a default header and leave the position at the signature.
			switch (data[0])
			{
				case 0x01:
					if ((data[1] == 0x00) && (data[2] == 0x09) && (data[3] == 0x00))
						return new global::RegionHeader();
					break;
				case 0x02:
					if ((data[1] == 0x00) && (data[2] == 0x09) && (data[3] == 0x00))
						return new global::RegionHeader();
					break;
				case 0xD7:
					if ((data[1] == 0xCD) && (data[2] == 0xC6) && (data[3] == 0x9A))
					{
						var header = new global::RegionHeader();
						header.ReadFrom(reader);
						return header;
					}
					break;
			}
		}

		// Anything else, including a stream shorter than four bytes, is reported as corrupt.
		throw new global::FontFormatException($"Document is corrupted.");
	}

	internal global::InfoElement ReadInfoBlock()
	{
		var info = new global::InfoElement();
		info.ReadFrom(reader);
		return info;
	}
		
	public void Dispose()
	{
		// Clearing the reader makes a second Dispose do nothing.
		if (reader != null)
		{
			reader.Close();
			reader = null;
		}
	}
}
