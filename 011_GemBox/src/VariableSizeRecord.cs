/*
 * Holds and serialises a variable-length record made of six scalar fields, a RecordHeader2 and an
 * optional array of VariableSizeRecord2 entries. Write emits them in that order, and AppendDetails
 * describes them in the same order. GetSize reports the byte length, so it has to follow any
 * change to Write.
 */
using System.IO;
using System.Text;

[Size(SizeIsVariable = true)]
internal sealed class VariableSizeRecord : WmfRecordBase2
{
	private short kind;
	private int offset;
	private short flags;
	private short count;
	private short tag;
	private RecordHeader2 header;
	private VariableSizeRecord2[] entries;

	public VariableSizeRecord()
	{
	}

	public short GetKind() => this.kind;

	protected void SetKind(short value) => this.kind = value;

	/// <summary>
	/// Version has no backing field and no setter, so it is always written and reported as 6.
	/// </summary>
	public short Version() => 6;

	public int GetOffset() => this.offset;

	protected void SetOffset(int value) => this.offset = value;

	public short GetFlags() => this.flags;

	public void SetFlags(short value) => this.flags = value;

	public short GetCount() => this.count;

	public void SetCount(short value) => this.count = value;

	public short GetTag() => this.tag;

	public void SetTag(short value) => this.tag = value;

	public RecordHeader2 GetHeader() => this.header;

	public void SetHeader(RecordHeader2 value) => this.header = value;

	public VariableSizeRecord2[] GetEntries() => this.entries;

	public void SetEntries(VariableSizeRecord2[] value) => this.entries = value;

	/// <summary>
	/// The size is 22 fixed bytes plus 12 per entry, and a null array counts as zero; for example,
	/// 3 entries give 22 + 36 = 58. The six scalars take 14 bytes, so the header's serialised form
	/// must fill the other 8, and each entry must serialise to exactly 12.
	/// </summary>
	public override int GetSize() => 22 + (this.GetEntries() != null ? this.GetEntries().Length * 12 : 0);

	public override void Write(BinaryWriter writer)
	{
		writer.Write(this.GetKind());
		writer.Write(this.Version());
		writer.Write(this.GetOffset());
		writer.Write(this.GetFlags());
		// A positive stored count wins; otherwise the length of the entry array is written. For
		// example, a count of 0 with 5 entries writes 5, and a count of 0 with no array writes 0.
		writer.Write((short)(this.GetCount() > 0 ? this.GetCount() : this.GetEntries() != null ? this.GetEntries().Length : 0));
		writer.Write(this.GetTag());
		BinaryWriterExtensions.WriteSerializable<RecordHeader2>(writer, this.GetHeader());
		if (this.GetEntries() != null)
		{
			foreach (VariableSizeRecord2 entry in this.GetEntries())
			{
				BinaryWriterExtensions.WriteSerializable<VariableSizeRecord2>(writer, entry);
			}
		}
	}

	public override void AppendDetails(StringBuilder builder)
	{
		base.AppendDetails(builder);
		builder.AppendLine(StringTable.GetString(-1060896569) + this.GetKind().ToString());
		builder.AppendLine(StringTable.GetString(-1060896724) + this.Version().ToString());
		builder.AppendLine(StringTable.GetString(-1060896712) + this.GetOffset().ToString());
		builder.AppendLine(StringTable.GetString(-1060896763) + this.GetFlags().ToString());
		// This shows the stored count, which can differ from the value Write emits when the count
		// is zero or negative.
		builder.AppendLine(StringTable.GetString(-1060896751) + this.GetCount().ToString());
		builder.AppendLine(StringTable.GetString(-1060896644) + this.GetTag().ToString());
		// The label goes on its own line, and the header's detail text is appended after it with
		// no newline added here.
		builder.AppendLine(StringTable.GetString(-1060896691)).Append(this.GetHeader().ToDetailString());
		int entryCount = this.GetEntries() != null ? this.GetEntries().Length : 0;
		builder.AppendLine(StringTable.GetString(-1060896688) + entryCount.ToString() + StringTable.GetString(-1060896346));
		if (this.GetEntries() != null)
		{
			foreach (VariableSizeRecord2 entry in this.GetEntries())
			{
				entry.AppendDetails(builder);
			}
		}
	}
}
