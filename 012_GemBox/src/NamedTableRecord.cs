/*
 * A record that parses two 32-bit integers and a zero-terminated name from its data at
 * construction, and shows the name as UTF-8 in ToString.
 */
using System;
using System.Text;

internal sealed class NamedTableRecord : BaseRecord
{
	public int FirstValue;

	public int SecondValue;

	public byte[] NameBytes;

	protected internal NamedTableRecord(int type, byte[] data, int offset, int length)
		: base(type, data, offset, length)
	{
		FirstValue = BoxBase.ReadInt32(data, offset);
		offset += 4;
		SecondValue = BoxBase.ReadInt32(data, offset);
		offset += 4;
		int num = 0;
		// The name ends at the first zero byte after the two integers, and that zero is not copied
		// into NameBytes.
		while (data[offset + num] != 0)
		{
			num++;
		}
		NameBytes = new byte[num];
		Array.Copy(data, offset, NameBytes, 0, num);
	}

	public override string ToString()
	{
		return StringResources.GetString(1104310667) + base.ToString() + StringResources.GetString(1104285430) + Encoding.UTF8.GetString(NameBytes, 0, NameBytes.Length) + StringResources.GetString(1104285433);
	}
}
