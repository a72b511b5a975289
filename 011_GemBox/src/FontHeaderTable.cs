/*
 * Holds one fixed-layout font table record. Read pulls its fields from a StreamValueAccessor in a
 * set order, and Write emits the same fields in the same order through a SlotAccessor, so the two
 * sequences must stay aligned field for field. The record identifies itself by the constant from
 * Tag and is built through the static Create factory. Subset ignores the saved record ids and
 * returns a shallow copy, and Remap leaves the clone unchanged.
 */
using System.Collections.Generic;
using System.Diagnostics;

internal class FontHeaderTable : BinaryRecord
{
[DebuggerBrowsable(DebuggerBrowsableState.Never)]
private ushort majorVersion;

[DebuggerBrowsable(DebuggerBrowsableState.Never)]
private ushort minorVersion;

[DebuggerBrowsable(DebuggerBrowsableState.Never)]
private int fontRevision;

/// <summary>
/// The internal fields can be read and changed by other code. The private ones are only read in and
/// written back out unchanged.
/// </summary>
[DebuggerBrowsable(DebuggerBrowsableState.Never)]
internal uint CheckSumAdjustment;

[DebuggerBrowsable(DebuggerBrowsableState.Never)]
private uint magicNumber;

[DebuggerBrowsable(DebuggerBrowsableState.Never)]
private ushort flags;

[DebuggerBrowsable(DebuggerBrowsableState.Never)]
internal ushort UnitsPerEm;

[DebuggerBrowsable(DebuggerBrowsableState.Never)]
private long created;

[DebuggerBrowsable(DebuggerBrowsableState.Never)]
private long modified;

[DebuggerBrowsable(DebuggerBrowsableState.Never)]
internal short XMin;

[DebuggerBrowsable(DebuggerBrowsableState.Never)]
internal short YMin;

[DebuggerBrowsable(DebuggerBrowsableState.Never)]
internal short XMax;

[DebuggerBrowsable(DebuggerBrowsableState.Never)]
internal short YMax;

[DebuggerBrowsable(DebuggerBrowsableState.Never)]
internal ushort MacStyle;

[DebuggerBrowsable(DebuggerBrowsableState.Never)]
private ushort lowestRecPpem;

[DebuggerBrowsable(DebuggerBrowsableState.Never)]
private short fontDirectionHint;

[DebuggerBrowsable(DebuggerBrowsableState.Never)]
internal short IndexToLocFormat;

[DebuggerBrowsable(DebuggerBrowsableState.Never)]
private short glyphDataFormat;

public FontHeaderTable()
	{
	}

	internal static BinaryRecord Create()
	{
		return new FontHeaderTable();
	}

	public override uint Tag()
	{
		return 1751474532u;
	}

	/// <summary>
	/// The size argument is not used. Exactly the fields below are consumed, in this order.
	/// </summary>
	internal override void Read(StreamValueAccessor reader, uint size)
	{
		majorVersion = reader.ReadUInt16();
		minorVersion = reader.ReadUInt16();
		fontRevision = reader.ReadSignedInt();
		// CheckSumAdjustment and magicNumber come in through ReadTag and go back out through
		// SetUIntAsInt as unsigned 32-bit values.
		CheckSumAdjustment = reader.ReadTag();
		magicNumber = reader.ReadTag();
		flags = reader.ReadUInt16();
		UnitsPerEm = reader.ReadUInt16();
		created = reader.ReadInt64();
		modified = reader.ReadInt64();
		XMin = reader.ReadInt16();
		YMin = reader.ReadInt16();
		XMax = reader.ReadInt16();
		YMax = reader.ReadInt16();
		MacStyle = reader.ReadUInt16();
		lowestRecPpem = reader.ReadUInt16();
		fontDirectionHint = reader.ReadInt16();
		IndexToLocFormat = reader.ReadInt16();
		glyphDataFormat = reader.ReadInt16();
	}

	internal override uint Write(SlotAccessor writer, out uint? dataSize)
	{
		// 54 is the byte total of what follows. The fields up to UnitsPerEm take 2+2+4+4+4+2+2 =
		// 20, the two longs take 16, and nine 2-byte shorts take 18.
		writer.SetUpper(54u);
		writer.SetUShort(majorVersion);
		writer.SetUShort(minorVersion);
		writer.SetIntCopy(fontRevision);
		writer.SetUIntAsInt(CheckSumAdjustment);
		writer.SetUIntAsInt(magicNumber);
		writer.SetUShort(flags);
		writer.SetUShort(UnitsPerEm);
		writer.SetLong(created);
		writer.SetLong(modified);
		writer.SetShort(XMin);
		writer.SetShort(YMin);
		writer.SetShort(XMax);
		writer.SetShort(YMax);
		writer.SetUShort(MacStyle);
		writer.SetUShort(lowestRecPpem);
		writer.SetShort(fontDirectionHint);
		writer.SetShort(IndexToLocFormat);
		writer.SetShort(glyphDataFormat);
		// No separate data size is reported. The result comes from GetUpper after every field has
		// been written.
		dataSize = default(uint?);
		return writer.GetUpper();
	}

	internal override BinaryRecord Subset(ICollection<ushort> savedRecordIds)
	{
		return ShallowCopy();
	}

	internal override void Remap(BinaryRecord cloned, ICollection<ushort> savedRecordIds)
	{
	}
}
