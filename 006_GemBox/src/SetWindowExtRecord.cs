/*
 * Stores the two 16-bit window extents of a WMF SETWINDOWEXT record. ReadFrom reads X then Y;
 * WriteTo writes the base record data first, then X and Y. Play passes them to the draw context
 * with Y as the first argument and X as the second.
 */
using System;
using System.IO;
using System.Text;

[External.Wmf.WmfRecord(Type = MetafileRecordType.META_SETWINDOWEXT, Size = 5U)]
internal sealed class SetWindowExtRecord : WmfRecord2
{
	private short windowExtX;
	private short windowExtY;

	#region Instance constructors

	public SetWindowExtRecord()
	{
	}

    #endregion


    #region Instance methods

	public short GetWindowExtX()
	{
		return windowExtX;
	}


	public void SetWindowExtX(short value)
	{
		windowExtX = value;
	}


	public short GetWindowExtY()
	{
		return windowExtY;
	}


	public void SetWindowExtY(short value)
	{
		windowExtY = value;
	}


	public override void ReadFrom(BinaryReader reader)
	{
		SetWindowExtX(reader.ReadInt16());
		SetWindowExtY(reader.ReadInt16());
	}


	public override void WriteTo(BinaryWriter writer)
	{
		base.WriteTo(writer);

		writer.Write(GetWindowExtX());
		writer.Write(GetWindowExtY());
	}


	protected override void AppendDetails(StringBuilder builder)
	{
		base.AppendDetails(builder);

		builder.AppendLine(ResourceStrings.GetString(-1865301234) + GetWindowExtX());
		builder.AppendLine(ResourceStrings.GetString(-1865301132) + GetWindowExtY());
	}


	public override void Play(DrawContext context)
	{
		context.SetWindowExtent(GetWindowExtY(), GetWindowExtX());
	}

	#endregion
}
