/// <summary>
/// Holds one OLE item and reads it from or writes it to a binary record, with ProcessItem and
/// ProcessGroup following the same field order. Both start with flags and a link type; a nonzero
/// type is followed by a file name, and the type then selects the link, file or presentation
/// layout. Link and file items end in a nested item, which ReadNativeStream reads into a fresh
/// instance and copies back, and WriteNativeStream writes again. Presentation items use a raw
/// native-data layout for three specific file names and a clipboard-format layout for all others,
/// so the file name must be set before writing.
/// </summary>
internal sealed class OleObjectData : IPendingOperation
{
	/// <summary>
	/// First value of an item; it is read and written back without interpretation.
	/// </summary>
	private uint flags;

	/// <summary>
	/// Selects which layout follows the header; zero means no file name is present.
	/// </summary>
	private EntryKind2 linkType;

	/// <summary>
	/// Decides between the native and clipboard layouts for presentation items, and must match one
	/// of three known names for native data to be written.
	/// </summary>
	private string fileName;

	/// <summary>
	/// Read and written as 32-bit unsigned values even though stored as a long.
	/// </summary>
	private long extentX;

	private long extentY;

	private string formatName;

	private ClipboardFormat format;

	private string sourceName;

	private string sourceItem;

	private string className;

	private uint miscStatus;

	/// <summary>
	/// Set to an empty array before native data is parsed, so it is never null after
	/// ReadNativeData; writing requires it to be non-null.
	/// </summary>
	private byte[] nativeData;

	/// <summary>
	/// Writing dereferences it, so it must be set before writing a file item or a clipboard-format
	/// presentation item.
	/// </summary>
	private byte[] presentationData;

	/// <summary>
	/// File name of the nested item, kept only so WriteNativeStream can restore it; nothing else
	/// reads it.
	/// </summary>
	private string nestedFileName;

	public uint GetFlags()
	{
		return flags;
	}

	public void SetFlags(uint value)
	{
		flags = value;
	}

	public EntryKind2 GetLinkType()
	{
		return linkType;
	}

	public void SetLinkType(EntryKind2 value)
	{
		linkType = value;
	}

	public string GetFileName()
	{
		return fileName;
	}

	public void SetFileName(string value)
	{
		fileName = value;
	}

	public long GetExtentX()
	{
		return extentX;
	}

	public void SetExtentX(long value)
	{
		extentX = value;
	}

	public long GetExtentY()
	{
		return extentY;
	}

	public void SetExtentY(long value)
	{
		extentY = value;
	}

	public string GetFormatName()
	{
		return formatName;
	}

	public void SetFormatName(string value)
	{
		formatName = value;
	}

	public ClipboardFormat GetFormat()
	{
		return format;
	}

	public void SetFormat(ClipboardFormat value)
	{
		format = value;
	}

	public string GetSourceName()
	{
		return sourceName;
	}

	public void SetSourceName(string value)
	{
		sourceName = value;
	}

	public string GetSourceItem()
	{
		return sourceItem;
	}

	public void SetSourceItem(string value)
	{
		sourceItem = value;
	}

	public string GetClassName()
	{
		return className;
	}

	public void SetClassName(string value)
	{
		className = value;
	}

	public uint GetMiscStatus()
	{
		return miscStatus;
	}

	public void SetMiscStatus(uint value)
	{
		miscStatus = value;
	}

	public byte[] GetNativeData()
	{
		return nativeData;
	}

	public void SetNativeData(byte[] value)
	{
		nativeData = value;
	}

	public byte[] GetPresentationData()
	{
		return presentationData;
	}

	public void SetPresentationData(byte[] value)
	{
		presentationData = value;
	}

	private void ReadNativeData(ExtendedBinaryReader reader)
	{
		// Two 32-bit extents come first in every native layout.
		SetExtentX(reader.ReadUInt32());
		SetExtentY(reader.ReadUInt32());
		SetNativeData(new byte[0]);
		string name = GetFileName();
		// For this name the length counts an 8-byte header of four 16-bit values, which are
		// skipped. A length of exactly 8 means no payload, a length below 8 is invalid, and a
		// length of 20 leaves 12 bytes of data.
		if (name == StringTable.GetString(-1060949718))
		{
			uint length = reader.ReadUInt32();
			if (length == 8)
			{
				return;
			}
			if (length < 8)
			{
				throw new System.IO.InvalidDataException();
			}
			reader.ReadUInt16();
			reader.ReadUInt16();
			reader.ReadUInt16();
			reader.ReadUInt16();
			if (length - 8u > 0u)
			{
				SetNativeData(ReadSizedBytes(reader, length - 8u));
			}
		}
		else if (name == StringTable.GetString(-1060949707) || name == StringTable.GetString(-1060949750))
		{
			// The other two names carry a plain length prefix with no header; a zero length keeps
			// the empty array.
			uint length = reader.ReadUInt32();
			if (length != 0)
			{
				SetNativeData(ReadSizedBytes(reader, length));
			}
		}
		else
		{
			// Any other name is rejected, which ProcessItem avoids by checking the same three
			// names first.
			throw new System.NotSupportedException(StringTable.GetString(-1060949732) + GetFileName() + StringTable.GetString(-1060949661));
		}
	}

	private static byte[] ReadSizedBytes(ExtendedBinaryReader reader, uint length)
	{
		// Lengths above int.MaxValue are rejected because ReadBytes takes an int; anything smaller
		// is read as is.
		if (length > int.MaxValue)
		{
			throw new System.IO.InvalidDataException();
		}
		return reader.ReadBytes((int)length);
	}

	private void WriteNativeData(RecordWriter writer)
	{
		// Extents are truncated to 32 bits to mirror the read side.
		writer.Write((uint)GetExtentX());
		writer.Write((uint)GetExtentY());
		string name = GetFileName();
		if (name == StringTable.GetString(-1060949718))
		{
			// The written length adds back the 8 header bytes. The four header values are written
			// as zeros because the read side discards them.
			writer.Write(GetNativeData().Length + 8);
			writer.Write((ushort)0);
			writer.Write((ushort)0);
			writer.Write((ushort)0);
			writer.Write((ushort)0);
			if (GetNativeData().Length != 0)
			{
				writer.Write(GetNativeData());
			}
		}
		else if (name == StringTable.GetString(-1060949707) || name == StringTable.GetString(-1060949750))
		{
			writer.Write(GetNativeData().Length);
			if (GetNativeData().Length != 0)
			{
				writer.Write(GetNativeData());
			}
		}
		else
		{
			throw new System.NotSupportedException(StringTable.GetString(-1060949732) + GetFileName() + StringTable.GetString(-1060949661));
		}
	}

	private void ReadPresentationData(ExtendedBinaryReader reader)
	{
		// Any 32-bit value is cast to the format enum; the switch then accepts only the registered
		// format and four standard ones.
		SetFormat((ClipboardFormat)(int)reader.ReadUInt32());
		switch (GetFormat())
		{
		case ClipboardFormat.Registered:
		{
			// A registered format skips one 32-bit value and then carries its format name before
			// the length-prefixed data.
			reader.ReadUInt32();
			SetFormatName(reader.ReadPrefixedString(null, 1));
			uint registeredLength = reader.ReadUInt32();
			SetPresentationData(ReadSizedBytes(reader, registeredLength));
			break;
		}
		case ClipboardFormat.CF_BITMAP:
		case ClipboardFormat.CF_METAFILEPICT:
		case ClipboardFormat.CF_DIB:
		case ClipboardFormat.CF_ENHMETAFILE:
		{
			uint length = reader.ReadUInt32();
			SetPresentationData(ReadSizedBytes(reader, length));
			break;
		}
		default:
			throw new System.NotSupportedException(StringTable.GetString(-1060949329));
		}
	}

	private void WritePresentationData(RecordWriter writer)
	{
		writer.Write((uint)GetFormat());
		switch (GetFormat())
		{
		case ClipboardFormat.Registered:
			// Zero fills the 32-bit slot the reader skips, keeping the layout in step with
			// ReadPresentationData.
			writer.Write(0);
			writer.WritePrefixedString(GetFormatName(), null, true, false, 1);
			writer.Write(GetPresentationData().Length);
			if (GetPresentationData().Length != 0)
			{
				writer.Write(GetPresentationData());
			}
			break;
		case ClipboardFormat.CF_BITMAP:
		case ClipboardFormat.CF_METAFILEPICT:
		case ClipboardFormat.CF_DIB:
		case ClipboardFormat.CF_ENHMETAFILE:
			writer.Write(GetPresentationData().Length);
			if (GetPresentationData().Length != 0)
			{
				writer.Write(GetPresentationData());
			}
			break;
		default:
			throw new System.NotSupportedException(StringTable.GetString(-1060949329));
		}
	}

	private void ReadSource(ExtendedBinaryReader reader)
	{
		// Source name and source item are two prefixed strings, in that order.
		SetSourceName(reader.ReadPrefixedString(null, 1));
		SetSourceItem(reader.ReadPrefixedString(null, 1));
	}

	private void WriteSource(RecordWriter writer)
	{
		writer.WritePrefixedString(GetSourceName(), null, true, false, 1);
		writer.WritePrefixedString(GetSourceItem(), null, true, false, 1);
	}

	/// <summary>
	/// A full nested item is parsed, but only extents, format, file name and native data are copied
	/// back. Its other fields are dropped.
	/// </summary>
	public void ReadNativeStream(ExtendedBinaryReader reader)
	{
		OleObjectData nested = new OleObjectData();
		nested.ProcessItem(reader);
		SetExtentX(nested.GetExtentX());
		SetExtentY(nested.GetExtentY());
		SetFormatName(nested.GetFormatName());
		SetFormat(nested.GetFormat());
		SetNativeData(nested.GetNativeData());
		nestedFileName = nested.GetFileName();
	}

	public void WriteNativeStream(RecordWriter writer)
	{
		OleObjectData nested = new OleObjectData();
		nested.SetExtentX(GetExtentX());
		nested.SetExtentY(GetExtentY());
		nested.SetFormatName(GetFormatName());
		nested.SetFormat(GetFormat());
		nested.SetNativeData(GetNativeData());
		nested.SetFileName(nestedFileName);
		// The nested item is always written as a presentation item, so its file name chooses
		// between the native and clipboard layouts exactly as on read; its flags stay zero.
		nested.SetLinkType(EntryKind2.Presentation);
		nested.ProcessGroup(writer);
	}

	private void ReadFileData(ExtendedBinaryReader reader)
	{
		// File items store length-prefixed presentation bytes before the nested item.
		uint count = reader.ReadUInt32();
		SetPresentationData(ReadSizedBytes(reader, count));
		ReadNativeStream(reader);
	}

	private void WriteFileData(RecordWriter writer)
	{
		// Writes the length even when it is zero; an empty array then adds no bytes.
		writer.Write((uint)GetPresentationData().Length);
		writer.Write(GetPresentationData());
		WriteNativeStream(writer);
	}

	private void ReadLinkData(ExtendedBinaryReader reader)
	{
		SetClassName(reader.ReadPrefixedString(null, 1));
		// This overwrites the source name already read by ReadSource, so on write the same value
		// goes out in both positions.
		SetSourceName(reader.ReadPrefixedString(null, 1));
		// One 32-bit value is skipped here, and WriteLinkData writes it as zero.
		reader.ReadUInt32();
		SetMiscStatus(reader.ReadUInt32());
		ReadNativeStream(reader);
	}

	private void WriteLinkData(RecordWriter writer)
	{
		writer.WritePrefixedString(GetClassName(), null, true, false, 1);
		writer.WritePrefixedString(GetSourceName(), null, true, false, 1);
		writer.Write(0);
		writer.Write(GetMiscStatus());
		WriteNativeStream(writer);
	}

	public void ProcessItem(ExtendedBinaryReader reader)
	{
		// Flags and link type are two 32-bit values read in this order.
		SetFlags(reader.ReadUInt32());
		uint kind = reader.ReadUInt32();
		try
		{
			SetLinkType((EntryKind2)(int)kind);
		}
		catch (System.Exception)
		{
			throw new System.NotSupportedException(StringTable.GetString(-1060949458));
		}
		// A file name follows only for a nonzero link type.
		if (GetLinkType() != 0)
		{
			SetFileName(reader.ReadPrefixedString(null, 1));
		}
		// Types other than link, file and presentation read nothing further.
		switch (GetLinkType())
		{
		case EntryKind2.Link:
		{
			ReadSource(reader);
			ReadLinkData(reader);
			break;
		}
		case EntryKind2.File:
		{
			ReadSource(reader);
			ReadFileData(reader);
			break;
		}
		case EntryKind2.Presentation:
		{
			string name = GetFileName();
			// These three names mean native data. Any other name, including null, is read as
			// clipboard-format presentation data.
			if (name == StringTable.GetString(-1060949718) || name == StringTable.GetString(-1060949707) || name == StringTable.GetString(-1060949750))
			{
				ReadNativeData(reader);
			}
			else
			{
				ReadPresentationData(reader);
			}
			break;
		}
		}
	}

	public void ProcessGroup(RecordWriter writer)
	{
		// Mirrors ProcessItem field by field, so a change to one needs the same change in the
		// other.
		writer.Write(GetFlags());
		writer.Write((uint)GetLinkType());
		if (GetLinkType() != 0)
		{
			writer.WritePrefixedString(GetFileName(), null, true, false, 1);
		}
		switch (GetLinkType())
		{
		case EntryKind2.Link:
		{
			WriteSource(writer);
			WriteLinkData(writer);
			break;
		}
		case EntryKind2.File:
		{
			WriteSource(writer);
			WriteFileData(writer);
			break;
		}
		case EntryKind2.Presentation:
		{
			string name = GetFileName();
			if (name == StringTable.GetString(-1060949718) || name == StringTable.GetString(-1060949707) || name == StringTable.GetString(-1060949750))
			{
				WriteNativeData(writer);
			}
			else
			{
				WritePresentationData(writer);
			}
			break;
		}
		}
	}
}
