/*
 * Holds four unsigned values read from one record and written back in the same order, comparing
 * keys by the primary value alone. Two keys with equal primary values compare as 0 whatever their
 * other fields hold, and instances are immutable.
 */
using System;

internal readonly struct AnchorKey : IComparable<AnchorKey>, IComparable<uint>
{
	#region Setup properties

	[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
	internal readonly uint primary;

	[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
	internal readonly uint secondary;

	[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
	internal readonly uint tertiary;

	[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
	internal readonly uint quaternary;

	#endregion

	#region Ctor

	internal AnchorKey(uint primary, uint secondary, uint tertiary, uint quaternary)
	{
		this.primary = primary;
		this.secondary = secondary;
		this.tertiary = tertiary;
		this.quaternary = quaternary;
	}

	/// <summary>
	/// C# evaluates arguments left to right, so the four reads happen in field order: primary,
	/// secondary, tertiary, then quaternary.
	/// </summary>
	internal static AnchorKey FromReader(RecordReader reader)
	{
		return new AnchorKey(reader.ReadTag(), reader.ReadUInt32(), reader.ReadLength(), reader.ReadUInt32());
	}

	#endregion

	/// <summary>
	/// Writes the fields in the same order FromReader reads them, using a different writer method
	/// for primary and for tertiary.
	/// </summary>
	internal void Write(ValueWriter writer)
	{
		writer.Write3(this.primary);
		writer.Write(this.secondary);
		writer.Write2(this.tertiary);
		writer.Write(this.quaternary);
	}

	public override string ToString()
	{
		return string.Format(null, StringTable.GetLabel(-535397430), FontTableTags.ToTagString(this.primary), this.secondary, this.tertiary, this.quaternary);
	}

	#region IComparable implementation

	/// <summary>
	/// Only primary is compared. For example, keys (5, 1, ...) and (5, 9, ...) return 0, so sorting
	/// or binary search treats them as the same position.
	/// </summary>
	public int CompareTo(AnchorKey other)
	{
		if (this.primary < other.primary)
			return -1;
		if (this.primary > other.primary)
			return 1;
		return 0;
	}

	/// <summary>
	/// Lets a list sorted by key be searched with a bare uint primary value, without building a key
	/// first.
	/// </summary>
	public int CompareTo(uint other)
	{
		if (this.primary < other)
			return -1;
		if (this.primary > other)
			return 1;
		return 0;
	}

	#endregion
}
