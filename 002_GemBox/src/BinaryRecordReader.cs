/*
 * Reads a WMF-style stream as a sequence of records. The first ReadRecord call returns the page
 * metrics, the second returns the header record, and every later call returns one sized record.
 * Two flags keep this order, so calls must start at the stream's beginning.
 */
using System;
using System.IO;
using System.Text;

internal sealed class BinaryRecordReader : IDisposable
{
	private Stream stream;
	private BinaryReader reader;
	private bool headerRead;
	private bool bodyRead;

	public BinaryRecordReader(Stream stream)
	{
		this.stream = stream;
		// The reader is opened with leaveOpen true, so Dispose closes only the reader and the
		// caller still owns the stream.
		reader = new BinaryReader(stream, Encoding.UTF8, true);
	}

	public bool IsHeaderRead() => headerRead;

	protected void SetHeaderRead(bool value) => headerRead = value;

	public bool IsBodyRead() => bodyRead;

	protected void SetBodyRead(bool value) => bodyRead = value;

	public bool IsEndOfStream() => stream.Length == stream.Position;

	internal IBinarySerializable ReadRecord()
	{
		if (!IsHeaderRead())
		{
			SetHeaderRead(true);
			return ReadHeader();
		}

		if (!IsBodyRead())
		{
			SetBodyRead(true);
			return ReadBody();
		}

		long start = reader.BaseStream.Position;
		uint size = reader.ReadUInt32();
		var type = (WmfRecordType)reader.ReadUInt16();

		var record = TextEncodings.CreateRecord(type) as WmfRecord2;
		if (record == null)
		{
			record = new GenericWmfRecord();
			record.SetRecordType(type);
		}

		record.SetRecordSize(size);
		record.Read(reader);

		long consumed = reader.BaseStream.Position - start;
		// Size counts 16-bit words and includes the six bytes read above. For example, size 5 with
		// 8 bytes consumed skips 2 bytes, while a negative remainder skips nothing.
		long remaining = 2u * size - consumed;
		if (remaining > 0)
			BinaryReaderHelper.SkipBytes(reader, (int)remaining);

		return record;
	}

	internal PageMetrics ReadHeader()
	{
		byte[] signature = reader.ReadBytes(4);
		// The four signature bytes are only peeked: rewinding lets PageMetrics.Read see them
		// again. A short or unmatched signature raises InvalidFormatException.
		reader.BaseStream.Position -= 4;

		if (signature != null && signature.Length == 4)
		{
			if ((signature[0] == 1 || signature[0] == 2) && signature[1] == 0 && signature[2] == 9 && signature[3] == 0)
				return new PageMetrics();

			if (signature[0] == 0xD7 && signature[1] == 0xCD && signature[2] == 0xC6 && signature[3] == 0x9A)
			{
				var metrics = new PageMetrics();
				metrics.Read(reader);
				return metrics;
			}
		}

		throw new InvalidFormatException(ResourceStrings.ResolveString(1898316271));
	}

	internal HeaderRecord2 ReadBody()
	{
		var header = new HeaderRecord2();
		header.Read(reader);
		return header;
	}

	public void Dispose()
	{
		if (reader != null)
		{
			reader.Close();
			reader = null;
		}
	}
}
