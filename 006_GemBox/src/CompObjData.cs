/*
 * Holds the fields of a compound-object stream: a common header, then an ANSI user type, a
 * clipboard format or OLE type id, and a prog id, then an optional Unicode block with the same
 * three items. Accept reads them in that fixed order from a BinaryDataReader, and Visit writes the
 * same order to a PaddedStringWriter, so the two must change together. Null strings are written as
 * empty ones.
 */
using System;
using System.Text;
using GemBox.Document;

internal sealed class CompObjData : IStyleVisitor
{
	private readonly CompObjHeader header = new CompObjHeader();

	private string ansiUserType;

	private string ansiClipboardFormat;

	/// <summary>
	/// Both clipboard readers store a numeric id here, and the writer emits it in the ANSI slot in
	/// place of the format string.
	/// </summary>
	private System.Nullable<ClipboardFormat> oleTypeId;

	private string ansiProgId;

	private string unicodeUserType;

	private string unicodeClipboardFormat;

	private string unicodeProgId;

	public CompObjData()
	{
	}

	public CompObjHeader CommonHeader => header;

	public string GetAnsiUserType()
	{
		return ansiUserType;
	}

	public void SetAnsiUserType(string value)
	{
		ansiUserType = value;
	}

	public string GetAnsiClipboardFormat()
	{
		return ansiClipboardFormat;
	}

	public void SetAnsiClipboardFormat(string value)
	{
		ansiClipboardFormat = value;
	}

	public ClipboardFormat? GetOleTypeId()
	{
		return oleTypeId;
	}

	public void SetOleTypeId(ClipboardFormat? value)
	{
		oleTypeId = value;
	}

	public string GetAnsiProgId()
	{
		return ansiProgId;
	}

	public void SetAnsiProgId(string value)
	{
		ansiProgId = value;
	}

	public string GetUnicodeUserType()
	{
		return unicodeUserType;
	}

	public void SetUnicodeUserType(string value)
	{
		unicodeUserType = value;
	}

	public string GetUnicodeClipboardFormat()
	{
		return unicodeClipboardFormat;
	}

	public void SetUnicodeClipboardFormat(string value)
	{
		unicodeClipboardFormat = value;
	}

	public string GetUnicodeProgId()
	{
		return unicodeProgId;
	}

	public void SetUnicodeProgId(string value)
	{
		unicodeProgId = value;
	}

	private void ReadAnsiClipboardFormat(BinaryDataReader reader)
	{
		uint marker = reader.ReadUInt32();
		if (marker != 0)
		{
			// The subtraction wraps, so only uint.MaxValue - 1 and uint.MaxValue give at most 1
			// and mean a 4-byte id follows. For example, marker 5 gives 7 and is passed on as the
			// string length, while marker 0 means nothing is stored.
			if (marker - 4294967294u <= 1u)
			{
				SetOleTypeId((ClipboardFormat)reader.ReadUInt32());
			}
			else
			{
				SetAnsiClipboardFormat(reader.ReadFixedString(marker, Encoding.UTF8, 1));
			}
		}
	}

	private void ReadAnsiProgId(BinaryDataReader reader)
	{
		uint length = reader.ReadUInt32();
		// The prog id is always read past, so the fields after it stay aligned; lengths over 40
		// leave it unset.
		string progId = reader.ReadFixedString(length, Encoding.UTF8, 1);
		if (length <= 40)
		{
			SetAnsiProgId(progId);
		}
	}

	private void ReadUnicodeClipboardFormat(BinaryDataReader reader)
	{
		uint marker = reader.ReadUInt32();
		if (marker != 0)
		{
			if (marker - 4294967294u <= 1u)
			{
				SetOleTypeId((ClipboardFormat)reader.ReadUInt32());
			}
			else
			{
				SetUnicodeClipboardFormat(reader.ReadFixedString(marker, Encoding.Unicode, 2));
			}
		}
	}

	private void WriteAnsiClipboardFormat(PaddedStringWriter writer)
	{
		if (GetOleTypeId().HasValue)
		{
			// An id read under either marker value is written back with uint.MaxValue.
			writer.Write(uint.MaxValue);
			writer.Write((uint)GetOleTypeId().Value);
		}
		else if (GetAnsiClipboardFormat() != null)
		{
			writer.WritePaddedString(GetAnsiClipboardFormat(), Encoding.UTF8, true, true, 1);
		}
		else
		{
			writer.Write(0);
		}
	}

	/// <summary>
	/// This slot has no id branch, so an id is only ever written in the ANSI slot.
	/// </summary>
	private void WriteUnicodeClipboardFormat(PaddedStringWriter writer)
	{
		if (GetUnicodeClipboardFormat() != null)
		{
			writer.WritePaddedString(GetUnicodeClipboardFormat(), Encoding.Unicode, true, true, 2);
		}
		else
		{
			writer.Write(0);
		}
	}

	public void Accept(BinaryDataReader reader)
	{
		CommonHeader.Accept(reader);
		SetAnsiUserType(reader.ReadLengthPrefixedString(Encoding.UTF8, 1));
		ReadAnsiClipboardFormat(reader);
		ReadAnsiProgId(reader);
		// The marker uint is consumed either way, and any other value leaves the Unicode fields
		// null.
		if (reader.ReadUInt32() == 1907505652)
		{
			SetUnicodeUserType(reader.ReadLengthPrefixedString(Encoding.Unicode, 2));
			ReadUnicodeClipboardFormat(reader);
			SetUnicodeProgId(reader.ReadLengthPrefixedString(Encoding.Unicode, 2));
		}
	}

	public void Visit(PaddedStringWriter writer)
	{
		CommonHeader.Visit(writer);
		writer.WritePaddedString(GetAnsiUserType() ?? string.Empty, Encoding.UTF8, true, true, 1);
		WriteAnsiClipboardFormat(writer);
		writer.WritePaddedString(GetAnsiProgId() ?? string.Empty, Encoding.UTF8, true, true, 1);
		// The marker and the Unicode block are always written, so a stream read without them gains
		// them, holding empty strings.
		writer.Write(1907505652);
		writer.WritePaddedString(GetUnicodeUserType() ?? string.Empty, Encoding.Unicode, true, true, 2);
		WriteUnicodeClipboardFormat(writer);
		writer.WritePaddedString(GetUnicodeProgId() ?? string.Empty, Encoding.Unicode, true, true, 2);
	}
}
