/*
 * Holds one 16-bit object index for a select-object metafile record. ReadFrom reads only that
 * index, WriteTo emits it after the base data, AppendDetails adds it to a text dump, and drawing
 * hands it to the context.
 */
using System.IO;
using System.Text;
using External.Wmf;

[WmfRecord(Type = MetafileRecordType.META_SELECTOBJECT, Size = 4u)]
internal sealed class BlendModeElement : WmfRecord2
{
	private ushort objectIndex;

	public ushort ObjectIndex()
	{
		return objectIndex;
	}

	public void SetObjectIndex(ushort value)
	{
		objectIndex = value;
	}

	public override void ReadFrom(BinaryReader reader)
	{
		SetObjectIndex(reader.ReadUInt16());
	}

	public override void WriteTo(BinaryWriter writer)
	{
		base.WriteTo(writer);
		writer.Write(ObjectIndex());
	}

	protected override void AppendDetails(StringBuilder builder)
	{
		base.AppendDetails(builder);
		builder.AppendLine(ResourceStrings.GetString(-1865301201) + ObjectIndex());
	}

	public override void __nff746b11ce04fafd0e72961b(DrawContext context)
	{
		context.cwwr(ObjectIndex());
	}
}
