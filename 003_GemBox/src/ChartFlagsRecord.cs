/// <summary>
/// Record with id 39 whose reading constructor takes a packed flag word, an alignment byte, an
/// identifier, a title, a blob list and a description, then optionally a prefix and suffix, and
/// whose ProcessRecord writes the same fields back in the same order. The first 32 bits hold six
/// single flags, a 9-bit level, three more flags and 14 padding bits. The extended-data flag
/// decides whether the trailing string block exists. Reader calls and writer calls must stay paired
/// one for one, or every later field shifts.
/// </summary>
internal sealed class ChartFlagsRecord : RecordBase4
{
	private bool locked;

	private bool hidden;

	private bool printable;

	private bool extendedData;

	private bool selected;

	private bool visibleInGrid;

	/// <summary>
	/// Read from and written to exactly 9 bits, so only 0 to 511 survives a round trip.
	/// </summary>
	private int level;

	private bool readOnly;

	private bool autoFilter;

	private bool collapsed;

	private byte alignment;

	private uint identifier;

	private string title;

	/// <summary>
	/// Left null by the parameterless constructor, but ProcessRecord calls WriteTo on it, so it
	/// must be set before writing.
	/// </summary>
	private LengthPrefixedBlobs properties;

	private string description;

	private string prefix;

	private string suffix;

	public ChartFlagsRecord(BinaryRecordReader a)
	{
		SetLocked(a.bmzs());
		SetHidden(a.bmzs());
		SetPrintable(a.bmzs());
		SetExtendedData(a.bmzs());
		SetSelected(a.bmzs());
		SetVisibleInGrid(a.bmzs());
		SetLevel(a.bmzt(9));
		SetReadOnly(a.bmzs());
		SetAutoFilter(a.bmzs());
		SetCollapsed(a.bmzs());
		// Skips the 14 padding bits that complete the 32-bit flag word; ProcessRecord writes them
		// back as zeros.
		a.bmzt(14);
		SetAlignment(a.bmzc());
		SetIdentifier(a.bmzj());
		SetTitle(a.bmzo());
		SetProperties(new LengthPrefixedBlobs(a));
		SetDescription(a.bmzo());
		// The block is read only when the extended flag is set and the reader's bmzm check also
		// returns true; of its four strings only the middle two are kept.
		if (HasExtendedData() && a.bmzm())
		{
			a.bmzo();
			SetPrefix(a.bmzo());
			SetSuffix(a.bmzo());
			a.bmzo();
		}
	}

	/// <summary>
	/// Leaves every field at its default, to be filled through the setters.
	/// </summary>
	public ChartFlagsRecord()
	{
	}

	public override int GetRecordId()
	{
		return 39;
	}

	public bool IsLocked()
	{
		return locked;
	}

	public void SetLocked(bool a)
	{
		locked = a;
	}

	public bool IsHidden()
	{
		return hidden;
	}

	public void SetHidden(bool a)
	{
		hidden = a;
	}

	public bool IsPrintable()
	{
		return printable;
	}

	public void SetPrintable(bool a)
	{
		printable = a;
	}

	public bool HasExtendedData()
	{
		return extendedData;
	}

	public void SetExtendedData(bool a)
	{
		extendedData = a;
	}

	public bool IsSelected()
	{
		return selected;
	}

	public void SetSelected(bool a)
	{
		selected = a;
	}

	public bool IsVisibleInGrid()
	{
		return visibleInGrid;
	}

	public void SetVisibleInGrid(bool a)
	{
		visibleInGrid = a;
	}

	public int GetLevel()
	{
		return level;
	}

	public void SetLevel(int a)
	{
		level = a;
	}

	public bool IsReadOnly()
	{
		return readOnly;
	}

	public void SetReadOnly(bool a)
	{
		readOnly = a;
	}

	public bool IsAutoFilter()
	{
		return autoFilter;
	}

	public void SetAutoFilter(bool a)
	{
		autoFilter = a;
	}

	public bool IsCollapsed()
	{
		return collapsed;
	}

	public void SetCollapsed(bool a)
	{
		collapsed = a;
	}

	public byte GetAlignment()
	{
		return alignment;
	}

	public void SetAlignment(byte a)
	{
		alignment = a;
	}

	public uint GetIdentifier()
	{
		return identifier;
	}

	public void SetIdentifier(uint a)
	{
		identifier = a;
	}

	public string GetTitle()
	{
		return title;
	}

	public void SetTitle(string a)
	{
		title = a;
	}

	public LengthPrefixedBlobs GetProperties()
	{
		return properties;
	}

	public void SetProperties(LengthPrefixedBlobs a)
	{
		properties = a;
	}

	public string GetDescription()
	{
		return description;
	}

	public void SetDescription(string a)
	{
		description = a;
	}

	public string GetPrefix()
	{
		return prefix;
	}

	public void SetPrefix(string a)
	{
		prefix = a;
	}

	public string GetSuffix()
	{
		return suffix;
	}

	public void SetSuffix(string a)
	{
		suffix = a;
	}

	protected override void ProcessRecord(BinaryBitWriter a)
	{
		a.WriteBit(IsLocked());
		a.WriteBit(IsHidden());
		a.WriteBit(IsPrintable());
		a.WriteBit(HasExtendedData());
		a.WriteBit(IsSelected());
		a.WriteBit(IsVisibleInGrid());
		a.WriteBits(GetLevel(), 9);
		a.WriteBit(IsReadOnly());
		a.WriteBit(IsAutoFilter());
		a.WriteBit(IsCollapsed());
		a.WriteZeroBits(14);
		a.Write(GetAlignment());
		a.Write(GetIdentifier());
		a.WriteString(GetTitle());
		GetProperties().WriteTo(a);
		a.WriteString(GetDescription());
		// The block is written whenever the extended flag is set, with null in the first and last
		// string slots, which the reader discards.
		if (HasExtendedData())
		{
			a.WriteString(null);
			a.WriteString(GetPrefix());
			a.WriteString(GetSuffix());
			a.WriteString(null);
		}
	}

	/// <summary>
	/// Writes one labelled line per field; the blob list is not listed, and prefix and suffix
	/// appear only when the extended flag is set.
	/// </summary>
	protected override void AppendDebugText(System.Text.StringBuilder a)
	{
		a.AppendLine(StringTable.GetLabel(-535154185) + IsLocked().ToString());
		a.AppendLine(StringTable.GetLabel(-535154072) + IsHidden().ToString());
		a.AppendLine(StringTable.GetLabel(-535154073) + IsPrintable().ToString());
		a.AppendLine(StringTable.GetLabel(-535153260) + HasExtendedData().ToString());
		a.AppendLine(StringTable.GetLabel(-535153277) + IsSelected().ToString());
		a.AppendLine(StringTable.GetLabel(-535153227) + IsVisibleInGrid().ToString());
		a.AppendLine(StringTable.GetLabel(-535153241) + GetLevel().ToString());
		a.AppendLine(StringTable.GetLabel(-535153214) + IsReadOnly().ToString());
		a.AppendLine(StringTable.GetLabel(-535153162) + IsAutoFilter().ToString());
		a.AppendLine(StringTable.GetLabel(-535153378) + IsCollapsed().ToString());
		a.AppendLine(StringTable.GetLabel(-535153401) + GetAlignment().ToString());
		a.AppendLine(StringTable.GetLabel(-535153355) + GetIdentifier().ToString());
		a.AppendLine(StringTable.GetLabel(-535154573) + GetTitle());
		a.AppendLine(StringTable.GetLabel(-535153373) + GetDescription());
		if (HasExtendedData())
		{
			a.AppendLine(StringTable.GetLabel(-535153323) + GetPrefix());
			a.AppendLine(StringTable.GetLabel(-535153285) + GetSuffix());
		}
	}
}
