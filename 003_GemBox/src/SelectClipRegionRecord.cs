/*
 * Metafile record holding a single 16-bit object index. It reads the index, writes it after the
 * base record's data, adds it to the debug description and passes it to the target's cxjz.
 */
using System.IO;
using System.Text;

[External.Wmf.WmfRecord(Type = WmfRecordType.META_SELECTCLIPREGION, Size = 4u)]
internal sealed class SelectClipRegionRecord : WmfRecord2
{
	private ushort objectIndex;

	public SelectClipRegionRecord()
	{
	}

	public ushort GetObjectIndex()
	{
		return objectIndex;
	}

	public void SetObjectIndex(ushort value)
	{
		objectIndex = value;
	}

	public override void __n0901b397232aadef4b66a7a3(BinaryReader reader)
	{
		SetObjectIndex(reader.ReadUInt16());
	}

	public override void Write(BinaryWriter writer)
	{
		base.Write(writer);
		writer.Write(GetObjectIndex());
	}

	protected override void Describe(StringBuilder builder)
	{
		base.Describe(builder);
		builder.AppendLine(StringTable.GetLabel(-535788278) + GetObjectIndex());
	}

	public override void WriteTo(dje_zBFEPU29ZTCEPRGSQ4HSRE7B3DUJQ_ejd target)
	{
		target.cxjz(GetObjectIndex());
	}
}
