/*
 * Holds one row as a 16-bit index plus a list of PackageHeader cells, and supports deep copying
 * and binary reading and writing. The binary layout is the UInt16 index, a UInt32 cell count, then
 * each cell in its own format.
 */
using System;
using System.Collections.Generic;
using System.Linq;

internal sealed class RowRecord : CloneableBase<RowRecord>
{
	public ushort GetIndex()
	{
		return this.index;
	}

	public void SetIndex(ushort value)
	{
		this.index = value;
	}

	public IList<PackageHeader> GetCells()
	{
		return this.cells;
	}

	public void SetCells(IList<PackageHeader> value)
	{
		this.cells = value;
	}

	public static RowRecord Create()
	{
		return new RowRecord();
	}

	public override RowRecord Clone()
	{
		RowRecord v = new RowRecord();
		v.SetIndex(this.GetIndex());
		// Each cell is cloned, so the copy shares no cell objects with the source.
		v.SetCells(this.GetCells().Select(cell => cell.Clone()).ToList());
		return v;
	}

	public override void __n3feeae33f01038b13b820d0b(ExtendedBinaryReader reader)
	{
		this.SetIndex(reader.ReadUInt16());
		uint count = reader.ReadUInt32();
		for (int i = 0; i < count; i++)
		{
			// Cells are appended, so reading into a record that already has cells keeps them.
			this.GetCells().Add(CloneableBase<PackageHeader>.wgb(reader));
		}
	}

	public override void __n4566adbcecd4dc6d93a4fb75(RecordWriter writer)
	{
		writer.Write(this.GetIndex());
		// The count is written as a uint to match the ReadUInt32 on reading.
		writer.Write((uint)this.GetCells().Count);
		foreach (PackageHeader v in this.GetCells())
		{
			v.__n4566adbcecd4dc6d93a4fb75(writer);
		}
	}

	private ushort index;

	private IList<PackageHeader> cells = new List<PackageHeader>();
}
