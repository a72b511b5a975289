/// <summary>
/// Holds a header made of a magic number, a format, a reserved field, a count, a list of 32-bit
/// items and, in format 2 only, three extra values. Read expects the caller to have read the first
/// four fields already; it reads the items and then the extra values from a stream accessor. Write
/// emits the fields to a slot accessor in the same order. The public constructor derives format and
/// count from its arguments, and ToString picks its text by format.
/// </summary>
internal readonly struct BlockHeader
{
	[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
	internal readonly uint Magic;

	[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
	internal readonly ushort Format;

	[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
	internal readonly ushort Reserved;

	[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
	internal readonly uint Count;

	[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
	internal readonly System.Collections.Generic.IList<uint> Items;

	[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
	internal readonly uint FirstValue;

	[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
	internal readonly uint SecondValue;

	[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
	internal readonly uint ThirdValue;

	private BlockHeader(uint magic, ushort format, ushort reserved, uint count, uint[] items, uint firstValue, uint secondValue, uint thirdValue)
	{
		Magic = magic;
		Format = format;
		Reserved = reserved;
		Count = count;
		Items = items;
		FirstValue = firstValue;
		SecondValue = secondValue;
		ThirdValue = thirdValue;
	}

	/// <summary>
	/// The first extra value alone picks the format. With firstValue 5 the format is 2 and all
	/// three values are written. With firstValue 0 the format is 1, and Write drops the second and
	/// third values even if they are non-zero. Count is items.Length, so four items give a count of
	/// 4.
	/// </summary>
	internal BlockHeader(uint[] items, uint firstValue, uint secondValue, uint thirdValue)
		: this(1953784678u, (ushort)((firstValue != 0) ? 2 : 1), (ushort)0, (uint)items.Length, items, firstValue, secondValue, thirdValue)
	{
	}

	internal static BlockHeader Read(uint magic, ushort format, ushort reserved, uint count, StreamValueAccessor reader)
	{
		int i;
		// The number of items read comes from SizeCalculator.brcz(count), not from count itself,
		// so Count and Items.Count may differ. Write emits the stored Count followed by every item
		// held.
		uint[] array = new uint[SizeCalculator.brcz(count)];
		for (i = 0; i < array.Length; i++)
		{
			array[i] = reader.ReadUInt32Alt();
		}
		uint first = 0u;
		uint second = 0u;
		uint third = 0u;
		// Only format 2 carries the three extra values on the stream. Every other format leaves
		// them at zero.
		if (format == 2)
		{
			first = reader.ReadTag();
			second = reader.ReadTag();
			third = reader.ReadTag();
		}
		return new BlockHeader(magic, format, reserved, count, array, first, second, third);
	}

	internal void Write(SlotAccessor writer)
	{
		writer.SetUIntCopy(Magic);
		writer.SetUShort(Format);
		writer.SetUShort(Reserved);
		writer.SetUIntAsInt(Count);
		for (int i = 0; i < Items.Count; i++)
		{
			writer.SetUIntAlias(Items[i]);
		}
		if (Format == 2)
		{
			writer.SetUIntAsInt(FirstValue);
			writer.SetUIntAsInt(SecondValue);
			writer.SetUIntAsInt(ThirdValue);
		}
	}

	public override string ToString()
	{
		// Every format other than 1 uses the longer text, which includes the three extra values.
		if (Format != 1)
		{
			return string.Format(null, StringTable.bvwc(-1061014254), SizeCalculator.brdb(Magic), Format, Reserved, Count, SizeCalculator.brdb(FirstValue), SecondValue, ThirdValue);
		}
		return string.Format(null, StringTable.bvwc(-1061013780), SizeCalculator.brdb(Magic), Format, Reserved, Count);
	}
}
