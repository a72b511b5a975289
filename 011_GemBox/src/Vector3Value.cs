/*
 * A 12-byte record holding three floats. It reads and writes X, Y and Z in that order, and adds
 * one labelled line per value to a details dump after the base class's details.
 */
using System.IO;
using System.Text;

/// <summary>
/// 12 bytes is three 4-byte floats.
/// </summary>
[SizeAttribute(Size = 12)]
internal sealed class Vector3Value : WmfRecordBase2
{
	private float valueX;

	private float valueY;

	private float valueZ;

	public Vector3Value()
	{
	}

	public float GetValueX()
	{
		return valueX;
	}

	public void SetValueX(float value)
	{
		valueX = value;
	}

	public float GetValueY()
	{
		return valueY;
	}

	public void SetValueY(float value)
	{
		valueY = value;
	}

	public float GetValueZ()
	{
		return valueZ;
	}

	public void SetValueZ(float value)
	{
		valueZ = value;
	}

	public override void __n3feeae33f01038b13b820d0b(BinaryReader reader)
	{
		// The read order X, Y, Z must match the write order below, or the values would land in the
		// wrong fields.
		SetValueX(reader.ReadSingle());
		SetValueY(reader.ReadSingle());
		SetValueZ(reader.ReadSingle());
	}

	public override void __n4566adbcecd4dc6d93a4fb75(BinaryWriter writer)
	{
		writer.Write(GetValueX());
		writer.Write(GetValueY());
		writer.Write(GetValueZ());
	}

	public override void AppendDetails(StringBuilder builder)
	{
		base.AppendDetails(builder);
		// float.ToString() without a provider uses the current culture, so the decimal separator
		// can vary between machines.
		builder.AppendLine(StringTable.bvwc(-1060893124) + GetValueX().ToString());
		builder.AppendLine(StringTable.bvwc(-1060893171) + GetValueY().ToString());
		builder.AppendLine(StringTable.bvwc(-1060893154) + GetValueZ().ToString());
	}
}
