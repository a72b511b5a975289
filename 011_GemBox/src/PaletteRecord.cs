using System.IO;
using System.Text;

#pragma warning disable MA0048

/// <summary>
/// Palette record: a 16-bit version and a 16-bit count, followed by four bytes per entry.
/// </summary>
[SizeAttribute(SizeIsVariable = true)]
internal sealed class PaletteRecord : WmfRecordBase2
{
	private short _Version;
	private short _EntryCount;
	private PaletteEntry[] _Entries;

	public PaletteRecord(WmfRecordType recordType)
	{
		if (recordType == WmfRecordType.META_CREATEPALETTE)
		{
			// Palette creation records begin with version 0x0300.
			this.SetVersion(0x0300);
		}
	}

	#region Properties

	public short GetVersion()
	{
		return this._Version;
	}

	public void SetVersion(short value)
	{
		this._Version = value;
	}

	public short GetEntryCount()
	{
		return this._EntryCount;
	}

	public void SetEntryCount(short value)
	{
		this._EntryCount = value;
	}

	public PaletteEntry[] GetEntries()
	{
		return this._Entries;
	}

	public void SetEntries(PaletteEntry[] value)
	{
		this._Entries = value;
	}

	/// <summary>
	/// Determines the size of this <see cref="PaletteRecord"/> in bytes.
	/// </summary>
	/// <returns>The size of this <see cref="PaletteRecord"/> in bytes.</returns>
	public uint ComputeSize()
	{
		// Without entries only the two 16-bit header fields remain, giving 4 bytes; 3 entries give
		// 4 + 3*4 = 16.
		if (this.GetEntries() == null)
		{
			return 4;
		}

		// Two two-byte fields (4 bytes) and 4 bytes for each Palette Entrie.
		return (uint)(4 + this.GetEntries().Length * 4);
	}

	#endregion

	#region Overrides

	/// <summary>
	/// Gets the record size.
	/// </summary>
	/// <returns>Size, in bytes, of the marshalled <see cref="PaletteRecord"/>.</returns>
	public override int GetSize() => (int)this.ComputeSize();

	/// <summary>
	/// Reads the record from the given source.
	/// </summary>
	/// <param name="source">A binary reader of the source containing the record to be read.</param>
	public override void Read(BinaryReader source)
	{
		this.SetVersion(source.ReadInt16());
		this.SetEntryCount(source.ReadInt16());
		// A negative count read from the file makes the array allocation throw.
		this.SetEntries(new PaletteEntry[this.GetEntryCount()]);
		for (int i = 0; i < this.GetEntryCount(); i++)
		{
			this.GetEntries()[i] = new PaletteEntry();
			this.GetEntries()[i].Read(source);
		}
	}

	/// <summary>
	/// Writes the record to the given destination.
	/// </summary>
	/// <param name="destination">A binary writer of the destination to which the record to be written.</param>
	public override void Write(BinaryWriter destination)
	{
		destination.Write(this.GetVersion());

		// Write uses the array length rather than the stored count, so the two can differ after
		// SetEntries.
		if (this.GetEntries() == null)
		{
			// Zero Palette Entries.
			destination.Write((short)0);
		}
		else
		{
			// Non-Zero Palette Entries.
			destination.Write((short)this.GetEntries().Length);
			foreach (var item in this.GetEntries())
			{
				item.Write(destination);
			}
		}
	}

	public override void AppendDetails(StringBuilder destination)
	{
		base.AppendDetails(destination);
		// The labels do not match the fields: the first line prints the version and the second
		// prints the count.
		destination.AppendLine("PaletteEntriesCount : " + this.GetVersion().ToString());
		destination.AppendLine("DoesNotUseCount : " + this.GetEntryCount().ToString());
		if (this.GetEntries() != null)
		{
			foreach (var item in this.GetEntries())
			{
				item.AppendDetails(destination);
			}
		}
	}

	#endregion
}
