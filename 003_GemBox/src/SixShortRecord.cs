/*
 * Stores six shorts that BinaryWriter writes as a 12-byte little-endian record and ToString
 * renders as text.
 */
using System;
using System.IO;

#pragma warning disable 612, 618
internal sealed class SixShortRecord
{
	public static readonly int RecordSize = 12;
	public short First;
	public short Second;
	public short Third;
	public short Fourth;
	public short Fifth;
	public short Sixth;
	public SixShortRecord(short first, short second, short third, short fourth, short fifth, short sixth)
	{
		First = first;
		Second = second;
		Third = third;
		Fourth = fourth;
		Fifth = fifth;
		Sixth = sixth;
	}
	/// <summary>
	/// The BinaryWriter is never disposed, so the caller's stream stays open after the write.
	/// </summary>
	public void WriteTo(Stream stream)
	{
		var writer = new BinaryWriter(stream);
		writer.Write(First);
		writer.Write(Second);
		writer.Write(Third);
		writer.Write(Fourth);
		writer.Write(Fifth);
		writer.Write(Sixth);
	}
	public override string ToString()
	{
		return Convert.ToString(First) + StringTable.GetLabel(-535622774)
			+ Convert.ToString(Second) + StringTable.GetLabel(-535622774)
			+ Convert.ToString(Third) + StringTable.GetLabel(-535622646)
			+ Convert.ToString(Fourth) + StringTable.GetLabel(-535622782)
			+ Convert.ToString(Fifth) + StringTable.GetLabel(-535622782)
			+ Convert.ToString(Sixth);
	}
}
#pragma warning restore 612, 618
