/*
 * Parses a directory of tagged records from a byte array: a count at TableDirectory.ndl, then that
 * many 12-byte entries of id, offset and length, each checked to lie inside the array. Each record
 * built by TaggedRecord.Create is stored under its argm value. Write lays the structure back onto
 * a stream, rewriting the count and entries and packing each record's bytes one after another
 * straight after the entry table.
 */
using System;
using System.Collections.Generic;

internal sealed class PaletteTable2 : Dictionary<int, TaggedRecord>
{
	#region Constants

	private static readonly string lineEnding = Environment.NewLine;
	private static readonly int cntOffset = TableDirectory.ndl;
	private static readonly int ofsOffset = cntOffset + 4;
	#endregion

	#region Fields

	private int cnt = 0;
	private List<EntryRecord> entryList = new(10);

	#endregion

	#region Constructors

	protected internal PaletteTable2(byte[] arr)
	{
		this.cnt = BinaryRecordBase.alaa(arr, cntOffset);
		// The arithmetic uses long so large counts cannot wrap; e.g. cnt = 200,000,000 times 12
		// exceeds int range yet still fails this check. A negative count or a table running past
		// the array end throws.
		if (cnt < 0 || (long)ofsOffset + (long)cnt * EntryRecord.RecordSize > arr.Length)
			throw new System.IO.InvalidDataException();
		var dOffset = ofsOffset;
		for (var i = 0; i < cnt; i++)
		{
			var curId = BinaryRecordBase.alaa(arr, dOffset);
			var curOffset = BinaryRecordBase.alaa(arr, dOffset + 4);
			var curLength = BinaryRecordBase.alaa(arr, dOffset + 8);
			// A negative offset or length, or a span ending past the array, throws.
			if (curOffset < 0 || curLength < 0 || (long)curOffset + curLength > arr.Length)
				throw new System.IO.InvalidDataException();

			entryList.Add(new EntryRecord(curId, curOffset, curLength));
			dOffset += 12;
		}
		// Records are built only after every entry passes validation, so a bad entry throws before
		// any record is created.
		foreach (var value in entryList)
		{
			TaggedRecord record = TaggedRecord.Create(value.Id, arr, value.Offset, value.Size);
			// Keyed by record.argm rather than the entry id; a later record with the same key
			// replaces the earlier one.
			this[record.argm] = record;
		}
	}

	#endregion
	public override string ToString()
	{
		System.Text.StringBuilder base_string = new(ResourceStrings.ResolveString(1898396939) + cnt.ToString() + ResourceStrings.ResolveString(1898396970));

		System.Text.StringBuilder cFilters = new(ResourceStrings.ResolveString(1898386660));

		foreach (var key in this.Keys)
		{
			var value = this[key];
			cFilters.Append(lineEnding).Append(value.ToString());
		}
		base_string.Append(PngReaderJp2.IndentLines(ResourceStrings.ResolveString(1898386660), cFilters));
		return base_string.Append(']').ToString();
	}

	public static PaletteTable2 Parse(byte[] arr)
	{
		return new PaletteTable2(arr);
	}

	public void Write(System.IO.Stream stream)
	{
		int numberOfLines = entryList.Count;
		int countPosition = TableDirectory.ndl;
		int offset = countPosition + 4;
		// Record data begins after the entry table; e.g. 3 entries with the count at position P
		// put entries at P+4 to P+40 and data from P+40.
		int offsetEntry = offset + 3 * numberOfLines * 4;

		stream.Seek(countPosition, System.IO.SeekOrigin.Begin);
		// BinaryWriter writes the int little-endian at the current position; none of these writers
		// is disposed, so the stream stays open.
		new System.IO.BinaryWriter(stream).Write(numberOfLines);
		int currentByteRelpace = offset;
		int currentByteToInject = offsetEntry;
		foreach (PaletteTable2.EntryRecord item in entryList)
		{
			TaggedRecord record = this[item.Id];
			stream.Seek(currentByteRelpace, System.IO.SeekOrigin.Begin);
			new System.IO.BinaryWriter(stream).Write(record.argm);
			new System.IO.BinaryWriter(stream).Write(currentByteToInject);
			new System.IO.BinaryWriter(stream).Write(record.size);
			currentByteRelpace += EntryRecord.RecordSize;
			stream.Seek(currentByteToInject, System.IO.SeekOrigin.Begin);
			// The stream must be seekable; each record's bytes go at currentByteToInject, which
			// then advances by record.size.
			stream.Write(record.argo, record.start, record.size);
			currentByteToInject += record.size;
		}
	}

	private sealed class EntryRecord
	{
		internal int Id;
		internal int Offset;
		internal int Size;
		/// <summary>
		/// Three 4-byte ints, matching the 12-byte stride used by the constructor and Write.
		/// </summary>
		public static readonly int RecordSize = 12;

		internal EntryRecord(int id, int offset, int size)
		{
			this.Id = id;
			this.Offset = offset;
			this.Size = size;
		}
	}
}
