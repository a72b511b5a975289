/*
 * Models the WMF record that selects a palette, whose only payload is a 16-bit palette index. It
 * reads and writes that index and adds it to its text description. When played, it hands the index
 * to the drawing context's resource tracking.
 */
using External.Wmf;
using System.IO;
using System.Text;

[WmfRecord(Type = WmfRecordType.META_SELECTPALETTE, Size = 4)]
internal sealed class SelectPaletteRecord : WmfRecord2
{
	ushort paletteIndex;

	public SelectPaletteRecord()
	{
	}


	public ushort GetPaletteIndex()
		=> paletteIndex;

	public void SetPaletteIndex(ushort value)
		=> paletteIndex = value;


	/// <summary>
	/// Reads only the payload, and unlike Write it does not call the base method.
	/// </summary>
	public override void Read(BinaryReader reader)
	{
		SetPaletteIndex(reader.ReadUInt16());
	}

	public override void Write(BinaryWriter writer)
	{
		// The base output comes first, so the index follows it in the stream.
		base.Write(writer);
		writer.Write(GetPaletteIndex());
	}

	protected override void AppendDescription(StringBuilder builder)
	{
		base.AppendDescription(builder);
		_ = builder.AppendLine(ResourceStrings.ResolveString(1898316991) + GetPaletteIndex());
	}

	public override void Play(DrawingContext2 context)
		=> context.TrackResource(GetPaletteIndex());
}
