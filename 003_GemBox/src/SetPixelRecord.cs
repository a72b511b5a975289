/// <summary>
/// WMF set-pixel record holding a color and two 16-bit coordinates. Reading takes four color bytes
/// and then x and y, and writing emits the base data followed by the same layout.
/// </summary>
[External.Wmf.WmfRecord(Type = WmfRecordType.META_SETPIXEL, Size = 7u)]
internal sealed class SetPixelRecord : WmfRecord2
{
	private System.Drawing.Color color;

	private short x;

	private short y;

	public SetPixelRecord()
	{
	}

	public System.Drawing.Color GetColor()
	{
		return color;
	}

	public void SetColor(System.Drawing.Color a)
	{
		color = a;
	}

	public short GetX()
	{
		return x;
	}

	public void SetX(short a)
	{
		x = a;
	}

	public short GetY()
	{
		return y;
	}

	public void SetY(short a)
	{
		y = a;
	}

	public override void __n0901b397232aadef4b66a7a3(System.IO.BinaryReader a)
	{
		byte[] array = a.ReadBytes(4);
		// The first three bytes become red, green and blue with full alpha; the fourth byte is
		// ignored.
		SetColor(System.Drawing.Color.FromArgb(array[0], array[1], array[2]));
		SetX(a.ReadInt16());
		SetY(a.ReadInt16());
	}

	public override void Write(System.IO.BinaryWriter a)
	{
		base.Write(a);
		a.Write(GetColor().R);
		a.Write(GetColor().G);
		a.Write(GetColor().B);
		// Writes a zero padding byte, so the color still takes four bytes.
		a.Write((byte)0);
		a.Write(GetX());
		a.Write(GetY());
	}

	protected override void Describe(System.Text.StringBuilder a)
	{
		base.Describe(a);
		a.AppendLine(StringTable.GetLabel(-535788573) + GetColor().ToString());
		a.AppendLine(StringTable.GetLabel(-535788365) + GetX().ToString());
		a.AppendLine(StringTable.GetLabel(-535788371) + GetY().ToString());
	}
}
