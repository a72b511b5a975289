/*
 * Holds a width and a height as two 32-bit integers, written width first, which gives the eight
 * bytes the Size attribute declares. Reading uses the same order.
 */
using System.IO;
using System.Text;
[Size(Size = 8)]
internal sealed class SizeRecord : SerializableRecord
{
	private int width;

	private int height;

	public SizeRecord()
	{
	}

	public int GetWidth()
	{
		return width;
	}

	public void SetWidth(int a)
	{
		width = a;
	}

	public int GetHeight()
	{
		return height;
	}

	public void SetHeight(int a)
	{
		height = a;
	}

	public override void ReadFrom(BinaryReader a)
	{
		SetWidth(a.ReadInt32());
		SetHeight(a.ReadInt32());
	}

	public override void WriteTo(BinaryWriter a)
	{
		a.Write(GetWidth());
		a.Write(GetHeight());
	}

	public override void AppendDebugString(StringBuilder a)
	{
		base.AppendDebugString(a);
		// The debug text appends one labelled line for each value after the base text.
		a.AppendLine(StringTable.GetLabel(-535789618) + GetWidth());
		a.AppendLine(StringTable.GetLabel(-535789575) + GetHeight());
	}
}
