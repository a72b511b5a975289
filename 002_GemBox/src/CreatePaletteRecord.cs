/*
 * Wraps a WmfCreatePaletteRecord as a variable-size WMF record: Read builds and fills it, Write
 * emits the base data and then the record, and the drawing method registers it as a resource.
 */
using System.IO;
using System.Text;

[External.Wmf.WmfRecord(Type = WmfRecordType.META_CREATEPALETTE, SizeIsVariable = true)]
internal sealed class CreatePaletteRecord : WmfRecord2
{
	private short entryCount;
	private WmfCreatePaletteRecord record;

	public CreatePaletteRecord()
	{
	}

	public short GetEntryCount()
	{
		return entryCount;
	}

	public void SetEntryCount(short value)
	{
		entryCount = value;
	}

	public WmfCreatePaletteRecord GetRecord()
	{
		return record;
	}

	public void SetRecord(WmfCreatePaletteRecord value)
	{
		record = value;
	}

	/// <summary>
	/// A new record is built on every read and its computed size becomes this record's byte length;
	/// Write, AppendDescription and the drawing method all need a record set by Read or SetRecord
	/// first.
	/// </summary>
	public override void Read(BinaryReader reader)
	{
		SetRecord(new WmfCreatePaletteRecord(WmfRecordType.META_CREATEPALETTE));
		GetRecord().Read(reader);
		SetByteLength(GetRecord().ComputeSize());
	}

	public override void Write(BinaryWriter a)
	{
		base.Write(a);
		GetRecord().Write(a);
	}

	protected override void AppendDescription(StringBuilder a)
	{
		base.AppendDescription(a);
		GetRecord().Describe(a);
	}

	public override void __nea8dcac322bcebc51ac1b747(DrawingContext2 a)
	{
		a.AddResource(GetRecord());
	}
}
