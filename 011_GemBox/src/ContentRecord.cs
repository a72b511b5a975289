/*
 * Record holding a name, an optional label or numeric locale, an owner, and a trailing group of
 * category, comment and tag, all read from and written to a binary stream after its header
 * metadata. ProcessItem reads in the order ProcessGroup writes: metadata, name, label, owner, a
 * fixed marker, then category, comment and tag. The label and comment slots each hold either a
 * length-prefixed string or a marker followed by a locale value.
 */
using System.Text;

internal sealed class ContentRecord : IPendingOperation
{
	private string name;
	private string label;
	private ClipboardFormat? locale;
	private string owner;
	private string category;
	private string comment;
	private string tag;
	private readonly SerializedHeader metadata = new SerializedHeader();
	public SerializedHeader Metadata => metadata;
	public string GetName()
	{
		return name;
	}
	public void SetName(string value)
	{
		name = value;
	}
	public string GetLabel()
	{
		return label;
	}
	public void SetLabel(string value)
	{
		label = value;
	}
	public ClipboardFormat? GetLocale()
	{
		return locale;
	}
	public void SetLocale(ClipboardFormat? value)
	{
		locale = value;
	}
	public string GetOwner()
	{
		return owner;
	}
	public void SetOwner(string value)
	{
		owner = value;
	}
	public string GetCategory()
	{
		return category;
	}
	public void SetCategory(string value)
	{
		category = value;
	}
	public string GetComment()
	{
		return comment;
	}
	public void SetComment(string value)
	{
		comment = value;
	}
	public string GetTag()
	{
		return tag;
	}
	public void SetTag(string value)
	{
		tag = value;
	}
	private void ReadLabel(ExtendedBinaryReader reader)
	{
		uint length = reader.ReadUInt32();
		// A zero length leaves both Label and Locale unset.
		if (length != 0)
		{
			// Unsigned wrap-around makes this true only for the two highest uint values: length
			// 4294967295 gives 1, while length 5 wraps to 7 and is read as a 5-byte string.
			if (length - 4294967294u <= 1)
			{
				SetLocale((ClipboardFormat)reader.ReadUInt32());
			}
			else
			{
				SetLabel(reader.ReadFixedString(length, Encoding.UTF8, 1));
			}
		}
	}
	private void ReadOwner(ExtendedBinaryReader reader)
	{
		uint length = reader.ReadUInt32();
		// Owner text is always read past, so the fields after it stay aligned; text longer than 40
		// leaves Owner unset.
		string owner = reader.ReadFixedString(length, Encoding.UTF8, 1);
		if (length <= 40)
		{
			SetOwner(owner);
		}
	}
	private void ReadComment(ExtendedBinaryReader reader)
	{
		uint length = reader.ReadUInt32();
		if (length != 0)
		{
			if (length - 4294967294u <= 1)
			{
				SetLocale((ClipboardFormat)reader.ReadUInt32());
			}
			else
			{
				SetComment(reader.ReadFixedString(length, Encoding.Unicode, 2));
			}
		}
	}
	private void WriteLabel(RecordWriter writer)
	{
		// A locale takes precedence over a label and is written as uint.MaxValue followed by its
		// value, which ReadLabel recognises.
		if (GetLocale().HasValue)
		{
			writer.Write(uint.MaxValue);
			writer.Write((uint)GetLocale().Value);
		}
		else if (GetLabel() != null)
		{
			writer.cakg(GetLabel(), Encoding.UTF8, true, true, 1);
		}
		else
		{
			// Zero stands for no label and no locale.
			writer.Write(0);
		}
	}
	private void WriteComment(RecordWriter writer)
	{
		if (GetComment() != null)
		{
			writer.cakg(GetComment(), Encoding.Unicode, true, true, 2);
		}
		else
		{
			writer.Write(0);
		}
	}
	public void ProcessItem(ExtendedBinaryReader reader)
	{
		Metadata.ProcessItem(reader);
		SetName(reader.ReadPrefixedString(Encoding.UTF8, 1));
		ReadLabel(reader);
		ReadOwner(reader);
		// Without the marker, the remaining fields are not read and stay null.
		if (reader.ReadUInt32() != 1907505652)
		{
			return;
		}
		SetCategory(reader.ReadPrefixedString(Encoding.Unicode, 2));
		ReadComment(reader);
		SetTag(reader.ReadPrefixedString(Encoding.Unicode, 2));
	}
	public void ProcessGroup(RecordWriter writer)
	{
		Metadata.ProcessGroup(writer);
		// Null strings are written as empty ones, so every slot is present in the output.
		writer.cakg(GetName() ?? string.Empty, Encoding.UTF8, true, true, 1);
		WriteLabel(writer);
		writer.cakg(GetOwner() ?? string.Empty, Encoding.UTF8, true, true, 1);
		writer.Write(1907505652);
		writer.cakg(GetCategory() ?? string.Empty, Encoding.Unicode, true, true, 2);
		WriteComment(writer);
		writer.cakg(GetTag() ?? string.Empty, Encoding.Unicode, true, true, 2);
	}
}
