/*
 * Metafile record carrying one 16-bit background mode, declared with size 4 and its record type.
 * Reading consumes only the mode value. Writing lets the base write first and then adds the mode,
 * and the text form appends the numeric and named mode after the base text.
 */
using System;
using System.IO;
using System.Text;

[External.Wmf.WmfRecord(Size = 4u, Type = WmfRecordType.META_SETBKMODE)]
internal sealed class SetBkModeRecord : WmfRecordBase
{
	private BackgroundMode mode;
	public BackgroundMode GetMode()
	{
		return mode;
	}
	public void SetMode(BackgroundMode value)
	{
		mode = value;
	}
	public override void __n3feeae33f01038b13b820d0b(BinaryReader reader)
	{
		SetMode((BackgroundMode)reader.ReadUInt16());
	}
	public override void __n4566adbcecd4dc6d93a4fb75(BinaryWriter writer)
	{
		base.__n4566adbcecd4dc6d93a4fb75(writer);
		writer.Write((ushort)GetMode());
	}
	protected override void AppendText(StringBuilder builder)
	{
		base.AppendText(builder);
		// An enum value with no defined name prints as its number in the name slot as well.
		builder.AppendFormat(StringTable.bvwc(-1060890284), (ushort)GetMode(), GetMode().ToString()).AppendLine();
	}
	public override void Visit(RecordVisitor visitor)
	{
	}
}
