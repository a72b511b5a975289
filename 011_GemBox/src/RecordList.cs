/*
 * Holds an ordered list of Record items and moves it to and from a binary stream. Reading appends
 * records until the next unsigned 16-bit value matches the static terminator checksum. Writing
 * emits each stored record in list order.
 */
using System.Collections.Generic;
using System.IO;

internal sealed partial class RecordList : SerializableBase<RecordList>
{
	public RecordList()
	{
		records = new List<Record>();
	}
	static RecordList()
	{
		terminator = new Checksums<ushort>.Checksum(string.Empty, 15);
	}
	public IList<Record> Items()
	{
		return records;
	}
	public void Items(IList<Record> value)
	{
		// Replaces the stored list reference itself, and Deserialize later appends into whatever
		// list is stored here.
		records = value;
	}
	public static RecordList CreateDefault()
	{
		var result = new RecordList();
		var items = new List<Record>();
		// The default list holds two records, each with a name and a sized-text behavior built
		// from looked-up strings.
		var first = new Record { Name = ValueConverter.Convert(StringLookup.Get(-693464623)) };
		first.SetBehavior(SizedTextRecord.CreateWithText(StringLookup.Get(-693464610)));
		items.Add(first);
		var second = new Record { Name = ValueConverter.Convert(StringLookup.Get(-693464733)) };
		second.SetBehavior(SizedTextRecord.CreateWithText(StringLookup.Get(-693464752)));
		items.Add(second);
		result.Items(items);
		return result;
	}
	/// <summary>Read the type from the stream.</summary>
	/// <param name="reader">Reader from a stream.</param>
	public override void Deserialize(BinaryReader reader)
	{
		// The value is only peeked, so a record that does not start with the terminator is still
		// read from its first byte by Read.
		while (!StopCheck.IsMatch<ushort>(ReaderHelper.PeekUInt16(reader), terminator))
		{
		    this.Items().Add(SerializableBase<Record>.Read(reader));
		}
	}
	/// <summary>Write the type to a stream.</summary>
	/// <param name="writer">Writer to a stream.</param>
	public override void Serialize(BinaryWriter writer)
	{
		foreach(var item in this.Items())
		{
		     item.Serialize(writer);
		}
	}
}
