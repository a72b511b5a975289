/*
 * Reads and writes the native data of an embedded OLE package. ProcessItem and ProcessGroup choose
 * a layout by the record's program id. One id uses a size-prefixed structure with file name,
 * paths, kind and optional payload, handled by ReadData and WriteData. Three other ids hold only a
 * length-prefixed byte blob. WriteSize back-patches the leading size once WriteData has finished.
 */
using System;
using System.IO;
using System.Text;

/// <summary>
/// Represents Object Linking and Embedding (OLE) package.
/// </summary>
internal sealed class FileLinkEntry : IPendingOperation
{
	private readonly ContentRecord record;

	private EntryKind2 kind;
	private string displayName;
	private string description;
	private ClipboardFormat details;
	private string fileName;
	private string parentPath;
	private string targetPath;
	private byte[] data;

	public FileLinkEntry(ContentRecord record)
	{
		this.record = record;
	}

	public EntryKind2 GetKind()
	{
		return kind;
	}

	public void SetKind(EntryKind2 value)
	{
		kind = value;
	}

	public string GetDisplayName()
	{
		return displayName;
	}

	public void SetDisplayName(string value)
	{
		displayName = value;
	}

	public string GetDescription()
	{
		return description;
	}

	public void SetDescription(string value)
	{
		description = value;
	}

	public ClipboardFormat GetDetails()
	{
		return details;
	}

	public void SetDetails(ClipboardFormat value)
	{
		details = value;
	}

	public string GetFileName()
	{
		return fileName;
	}

	public void SetFileName(string value)
	{
		fileName = value;
	}

	public string GetParentPath()
	{
		return parentPath;
	}

	public void SetParentPath(string value)
	{
		parentPath = value;
	}

	public string TargetPath
	{
		get { return targetPath; }
		set { targetPath = value; }
	}

	public byte[] GetData()
	{
		return data;
	}

	public void SetData(byte[] value)
	{
		data = value;
	}

	private void ReadData(ExtendedBinaryReader reader)
	{
		// Only version 2 is accepted; any other value raises InvalidDataException before any field
		// is set.
		if (reader.ReadUInt16() != 2)
			throw new InvalidDataException(StringTable.bvwc(-1060949903));

		// Any directory part is stripped, so only the bare file name is kept.
		SetFileName(Path.GetFileName(reader.ReadNullTerminatedString(null)));

		SetParentPath(reader.ReadNullTerminatedString(null));

		// Unknown bytes;
		reader.ReadBytes(2);

		var type = reader.ReadUInt16();

		TargetPath = reader.ReadPrefixedString(null, 1);

		switch (type)
		{
			case 0x01:
				SetKind(EntryKind2.Link);
				break;

			case 0x03:
				SetKind(EntryKind2.File);

				var nativeDataSize = reader.ReadUInt32();
				// The declared length is checked against the bytes left in the stream before
				// reading, so an oversized value is rejected rather than read short.
				if (nativeDataSize > reader.BaseStream.Length - reader.BaseStream.Position)
					throw new InvalidDataException();
				SetData(reader.ReadBytes((int) nativeDataSize));
				break;

			default:
				// Any type other than 1 (link) or 3 (file) is rejected.
				throw new NotSupportedException(StringTable.bvwc(-1060949569));
		}

		// To secure stream valid position.
		if (reader.BaseStream.Position >= reader.BaseStream.Length)
			return;

		var targetPathW = reader.ReadPrefixedString(Encoding.Unicode, 2);
		// The Unicode strings replace the target path and file name only when the ANSI file name
		// came out empty, but the parent path is always replaced.
		if (string.IsNullOrEmpty(GetFileName()))
			TargetPath = targetPathW;

		var displayNameW = reader.ReadPrefixedString(Encoding.Unicode, 2);
		if (string.IsNullOrEmpty(GetFileName()))
			SetFileName(displayNameW);

		SetParentPath(reader.ReadPrefixedString(Encoding.Unicode, 2));
	}

	private void WriteData(RecordWriter writer)
	{
		writer.Write((ushort) 2);

		writer.cakg(GetFileName() ?? string.Empty, Encoding.UTF8, false, true, 1);
		writer.cakg(GetParentPath() ?? string.Empty, Encoding.UTF8, false, true, 1);

		// Unknown bytes
		writer.Write((ushort) 0);

		// Any kind other than Link is written as type 3, while the payload is written only for
		// File.
		writer.Write((ushort) (GetKind() == EntryKind2.Link ? 0x01 : 0x03));

		writer.cakg(TargetPath ?? string.Empty, Encoding.UTF8, true, false, 1);
		if (GetKind() == EntryKind2.File)
		{
			// A null payload is written as a zero length, which reads back as an empty array.
			if (GetData() == null)
				writer.Write(0);
			else
			{
				writer.Write(GetData().Length);
				writer.Write(GetData());
			}
		}

		writer.cakg(TargetPath ?? string.Empty, Encoding.Unicode, true, false, 2);

		writer.cakg(GetFileName() ?? string.Empty, Encoding.Unicode, true, false, 2);

		writer.cakg(GetParentPath() ?? string.Empty, Encoding.Unicode, true, false, 2);
	}

	/// <summary>
	/// Writes at pos the number of bytes that follow the 4-byte slot; with pos 0 and the stream at
	/// 104, it writes 100 and restores the position to 104.
	/// </summary>
	private void WriteSize(RecordWriter writer, int pos)
	{
		var currPos = writer.BaseStream.Position;

		writer.BaseStream.Position = pos;
		writer.Write((int) (currPos - 4 - pos));

		writer.BaseStream.Position = currPos;
	}

	public void ProcessItem(ExtendedBinaryReader reader)
	{
		// Streams of 4 bytes or fewer carry nothing past the size field, so the entry is left
		// unchanged.
		if (reader.BaseStream.Length - 4 <= 0)
			return;

		string programId = record.GetName();
		if (programId == StringTable.bvwc(-1060936569))
		{
			// The leading size is read and discarded; ReadData relies on its own fields and the
			// stream end.
			reader.ReadUInt32();
			ReadData(reader);
		}
		else if (programId == StringTable.bvwc(-1060936473) ||
			programId == StringTable.bvwc(-1060949512) ||
			programId == StringTable.bvwc(-1060949562))
		{
			var nativeDataSize = reader.ReadInt32();
			// A negative or too-large length throws before allocation, so a corrupt header cannot
			// force a huge buffer.
			if (nativeDataSize < 0 || nativeDataSize > reader.BaseStream.Length - reader.BaseStream.Position)
				throw new InvalidDataException();
			var buffer = new byte[nativeDataSize];
			reader.Read(buffer, 0, nativeDataSize);
			SetData(buffer);
		}
	}

	public void ProcessGroup(RecordWriter writer)
	{
		string programId = record.GetName();
		if (programId == StringTable.bvwc(-1060936569))
		{
			// Writes a zero placeholder that WriteSize overwrites at position 0, so this expects
			// the writer to start at the beginning of its stream.
			writer.Write(0);
			WriteData(writer);
			WriteSize(writer, 0);
		}
		else if (programId == StringTable.bvwc(-1060936473) ||
			programId == StringTable.bvwc(-1060949512) ||
			programId == StringTable.bvwc(-1060949562))
		{
			if (GetData() == null)
				writer.Write(0);
			else
			{
				writer.Write(GetData().Length);
				writer.Write(GetData());
			}
		}
	}
}
