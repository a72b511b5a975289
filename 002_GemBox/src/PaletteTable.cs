/// <summary>
/// On construction, splits the range from the base's beyn up to beym into four-byte entries and
/// positions beyk at beyn. It allocates one new array per entry and passes each to beyk.Write. An
/// entry yields a 16-bit key from its first bytes, a flags byte at index 2 and a level byte at
/// index 3. ToString lists the count and then every entry.
/// </summary>
internal sealed class PaletteTable : ObjectHeader
{
	private int entryCount;

	private System.Collections.Generic.List<byte[]> entries = new System.Collections.Generic.List<byte[]>(10);

	public PaletteTable(IByteStream A_0, int A_1)
		: base(A_0, A_1)
	{
		ReadEntries();
	}

	static PaletteTable()
	{
		// Runs once before the first use of PaletteTable and sets DefaultMessageCode, a static
		// that ObjectHeader holds for the whole class rather than per instance.
		ObjectHeader.DefaultMessageCode = 1668112752;
	}

	public int GetEntryCount()
	{
		return entryCount;
	}

	internal void ReadEntries()
	{
		// Integer division by the entry size; e.g. beyn 100 and beym 112 give 3 entries, and the
		// loop below makes the same three passes.
		entryCount = (base.beym - base.beyn) / 4;
		base.beyk.SetPosition(base.beyn);
		for (int i = base.beyn; i < base.beym; i += 4)
		{
			byte[] array = new byte[4];
			base.beyk.Write(array, 0, 4);
			entries.Add(array);
		}
	}

	public int GetKey(int A_0)
	{
		// The mask keeps only the low 16 bits of akzx's result, so keys range from 0 to 65535; an
		// index outside the list throws ArgumentOutOfRangeException.
		return BinaryRecordBase.akzx(entries[A_0], 0) & 0xFFFF;
	}

	public short GetFlags(int A_0)
	{
		return (short)(entries[A_0][2] & 0xFF);
	}

	public short GetLevel(int A_0)
	{
		return (short)(entries[A_0][3] & 0xFF);
	}

	public override string ToString()
	{
		System.Text.StringBuilder stringBuilder = new System.Text.StringBuilder(ResourceStrings.ResolveString(1898383837)).Append(ResourceStrings.ResolveString(1898386660));
		stringBuilder.Append(ResourceStrings.ResolveString(1898383809)).Append(System.Convert.ToString(entryCount));
		foreach (byte[] array in entries)
		{
			stringBuilder.Append(ObjectHeader.NewLine).Append(ResourceStrings.ResolveString(1898386660)).Append(ResourceStrings.ResolveString(1898383859))
				.Append(System.Convert.ToString(GetKey(array)))
				.Append(ResourceStrings.ResolveString(1898437567));
			stringBuilder.Append(ResourceStrings.ResolveString(1898383847)).Append(System.Convert.ToString(GetFlags(array))).Append(ResourceStrings.ResolveString(1898437567));
			stringBuilder.Append(ResourceStrings.ResolveString(1898384916)).Append(System.Convert.ToString(GetLevel(array)));
		}
		stringBuilder.Append(']');
		return stringBuilder.ToString();
	}

	/// <summary>
	/// These array overloads do the same as the public ones, so ToString can walk the entries
	/// directly without indexes.
	/// </summary>
	private int GetKey(byte[] A_0)
	{
		return BinaryRecordBase.akzx(A_0, 0) & 0xFFFF;
	}

	private short GetFlags(byte[] A_0)
	{
		return (short)(A_0[2] & 0xFF);
	}

	private short GetLevel(byte[] A_0)
	{
		return (short)(A_0[3] & 0xFF);
	}
}
