/*
 * Keeps an ordered list of RangeAddress values and reads or writes them in a record layout: a
 * 16-bit count followed by each range. The stream constructor reads that layout, Write emits it,
 * and GetSize returns its length: 2 bytes for the count plus RangeAddress.qxj for the ranges.
 */
using System;
using System.Collections;
using External.NPOI.HSSF.Record;
internal sealed class RuleRecordList
{
	public RuleRecordList()
	{
		this.ranges = new ArrayList();
	}

	/// <summary>
	/// This constructor takes rows then columns, while Add takes firstRow, firstColumn, lastRow,
	/// lastColumn, so the arguments are reordered here.
	/// </summary>
	public RuleRecordList(int firstRow, int lastRow, int firstColumn, int lastColumn) : this()
	{
		this.Add(firstRow, firstColumn, lastRow, lastColumn);
	}

	public RuleRecordList(RecordInputStream stream)
	{
		int num = (int)stream.ReadUShort();
		this.ranges = new ArrayList(num);
		for (int i = 0; i < num; i++)
		{
			this.ranges.Add(new RangeAddress(stream));
		}
	}

	public int GetCount()
	{
		return this.ranges.Count;
	}

	public void Add(int firstRow, int firstColumn, int lastRow, int lastColumn)
	{
		this.Add(new RangeAddress(firstRow, lastRow, firstColumn, lastColumn));
	}

	public void Add(RangeAddress range)
	{
		this.ranges.Add(range);
	}

	/// <summary>
	/// Removes and returns the range. An empty list and an out-of-range index throw different
	/// messages, and the second names the index and the highest valid index, Count - 1.
	/// </summary>
	public RangeAddress TakeAt(int index)
	{
		if (this.ranges.Count < 1)
		{
			throw new Exception(StringTable.GetLabel(-535814754));
		}
		if (index < 0 || index >= this.ranges.Count)
		{
			throw new Exception(StringTable.GetLabel(-535814782) + index.ToString() + StringTable.GetLabel(-535814730) + (this.ranges.Count - 1).ToString() + StringTable.GetLabel(-535621368));
		}
		RangeAddress result = (RangeAddress)this.ranges[index];
		this.ranges.RemoveAt(index);
		return result;
	}

	public RangeAddress GetAt(int index)
	{
		// There is no bounds check here; ArrayList throws ArgumentOutOfRangeException for a bad
		// index.
		return (RangeAddress)this.ranges[index];
	}

	public int Write(int offset, byte[] data)
	{
		// Returns the byte count written, so a caller can advance its offset by it.
		int size = this.GetSize();
		this.Write(new BinaryWriter2(data, offset, size));
		return size;
	}

	public void Write(BiffWriter writer)
	{
		int size = this.ranges.Count;
		writer.WriteShort(size);
		for (int k = 0; k < size; k++)
		{
			((RangeAddress)this.ranges[k]).qxg(writer);
		}
	}

	public int GetSize()
	{
		return RuleRecordList.ComputeSize(this.ranges.Count);
	}

	public static int ComputeSize(int rangeCount)
	{
		return 2 + RangeAddress.qxj(rangeCount);
	}

	public RuleRecordList Clone()
	{
		RuleRecordList result = new RuleRecordList();
		int length = this.ranges.Count;
		for (int i = 0; i < length; i++)
		{
			RangeAddress range = (RangeAddress)this.ranges[i];
			result.Add(range.qxi());
		}
		return result;
	}

	public RangeAddress[] ToArray()
	{
		return (RangeAddress[])this.ranges.ToArray(typeof(RangeAddress));
	}

	private ArrayList ranges;
}
