/*
 * Holds one fixed-size metafile record made of a pen style, an eva header and a color, with a
 * getter and setter for each. Serialization writes the style as an unsigned 16-bit value, followed
 * by the header and then the color. AppendDetails adds them as labeled text after the base
 * record's details.
 */
using System.IO;
using System.Text;

[SizeAttribute(Size = 10)]
internal sealed class ExtendedRecord2 : WmfRecordBase2
{
	private PenStyle2 kind;
	private eva header;
	private RgbColor2 body;
	
	public PenStyle2 Kind() => kind;
	public void SetKind(PenStyle2 value) => kind = value;
	public eva Header() => header;
	public void SetHeader(eva value) => header = value;
	public RgbColor2 Body() => body;
	public void SetBody(RgbColor2 value) => body = value;
	
	public override void __n4566adbcecd4dc6d93a4fb75(BinaryWriter writer)
	{
		writer.Write((ushort)Kind());
		BinaryWriterExtensions.WriteSerializable(writer, Header());
		BinaryWriterExtensions.WriteSerializable(writer, Body());
	}
	
	public override void AppendDetails(StringBuilder builder)
	{
		base.AppendDetails(builder);
		builder.AppendLine(StringTable.bvwc(-1060892803) + Kind().ToString());
		builder.AppendLine(StringTable.bvwc(-1060893529));
		Header().AppendDetails(builder);
		builder.AppendLine(StringTable.bvwc(-1060892705));
		Body().AppendDetails(builder);
	}
}
