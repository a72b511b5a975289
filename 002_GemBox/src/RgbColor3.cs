/*
 * Four-byte binary record: red, green and blue, then a reserved byte that Read discards and Write
 * always writes as 0. It converts implicitly to and from System.Drawing.Color, and Describe
 * appends one labelled line per byte to a log.
 */
using GemBox.Pdf;
using System.IO;
using System.Text;

[LayoutAttribute(Size = 4)]
internal sealed class RgbColor3 : StructureBase
{
	private byte red;

	private byte green;

	private byte blue;

	public byte GetRed()
	{
		return red;
	}

	public void SetRed(byte value)
	{
		red = value;
	}

	public byte GetGreen()
	{
		return green;
	}

	public void SetGreen(byte value)
	{
		green = value;
	}

	public byte GetBlue()
	{
		return blue;
	}

	public void SetBlue(byte value)
	{
		blue = value;
	}

	public byte GetReserved()
	{
		return 0;
	}

	public override void Read(BinaryReader reader)
	{
		SetRed(reader.ReadByte());
		SetGreen(reader.ReadByte());
		SetBlue(reader.ReadByte());
		reader.ReadByte();
	}

	public override void Write(BinaryWriter writer)
	{
		writer.Write(GetRed());
		writer.Write(GetGreen());
		writer.Write(GetBlue());
		writer.Write(GetReserved());
	}

	public override void Describe(StringBuilder logText)
	{
		base.Describe(logText);
		logText.AppendLine(ResourceStrings.ResolveString(1898318252) + GetRed());
		logText.AppendLine(ResourceStrings.ResolveString(1898318241) + GetGreen());
		logText.AppendLine(ResourceStrings.ResolveString(1898318288) + GetBlue());
		logText.AppendLine(ResourceStrings.ResolveString(1898318131) + GetReserved());
	}

	/// <summary>
	/// Color.FromArgb with three components gives an opaque colour.
	/// </summary>
	public static implicit operator System.Drawing.Color(RgbColor3 data)
	{
		return System.Drawing.Color.FromArgb(data.GetRed(), data.GetGreen(), data.GetBlue());
	}

	/// <summary>
	/// The colour's alpha is dropped because the record has no place for it.
	/// </summary>
	public static implicit operator RgbColor3(System.Drawing.Color color)
	{
		RgbColor3 result = new RgbColor3();
		result.SetRed(color.R);
		result.SetGreen(color.G);
		result.SetBlue(color.B);
		return result;
	}
}
