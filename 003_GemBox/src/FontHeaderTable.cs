internal sealed partial class FontHeaderTable : TableBase {
	/// <summary>
	/// Every member but None is a distinct power of two (bits 0 to 4 and 11 to 14), so values
	/// combine as bit flags.
	/// </summary>
	internal enum FontHeaderFlags : ushort {
		None = 0,
		BaselineY0 = 1,
		LeftSidebearingPointAtX0 = 2,
		InstructionDependOnPointSize = 4,
		ForcePPEMToInt = 8,
		InstructionAlterAdvancedWidth = 16,
		FontDataLossLess = 2048,
		FontConverted = 4096,
		OptimizedForClearType = 8192,
		LastResortFont = 16384,
	}

	/// <summary>
	/// Style bits 0 to 6, one per member, so several styles can be combined in one value.
	/// </summary>
	internal enum MacStyle : ushort {
		None = 0,
		Bold = 1,
		Italic = 2,
		Underline = 4,
		Outline = 8,
		Shadow = 16,
		Condensed = 32,
		Extended = 64,
	}

	/// <summary>
	/// A short-backed enum with only two defined values; no other value is checked for here.
	/// </summary>
	internal enum IndexToLocFormat : short {
		Offset16 = 0,
		Offset32 = 1,
	}

	/// <summary>
	/// All fields are readonly and set only by the constructor, so a header never changes after it
	/// is created.
	/// </summary>
	private readonly System.DateTime created;
	private readonly FontHeaderTable.FontHeaderFlags flags;
	private readonly FontHeaderTable.IndexToLocFormat indexToLocFormat;
	private readonly ushort unitsPerEm;
	private readonly FontHeaderTable.MacStyle macStyle;
	private readonly System.DateTime modified;
	private readonly BoundingBox boundingBox;
	private readonly ushort lowestRecPpem;

	/// <summary>
	/// Stores every argument as given, without checking ranges or date order.
	/// </summary>
	public FontHeaderTable(FontHeaderTable.FontHeaderFlags flags, FontHeaderTable.MacStyle macStyle, ushort lowestRecPpem, System.DateTime created, System.DateTime modified, BoundingBox boundingBox, ushort unitsPerEm, FontHeaderTable.IndexToLocFormat indexToLocFormat) {
		this.flags = flags;
		this.macStyle = macStyle;
		this.lowestRecPpem = lowestRecPpem;
		this.created = created;
		this.modified = modified;
		this.boundingBox = boundingBox;
		this.unitsPerEm = unitsPerEm;
		this.indexToLocFormat = indexToLocFormat;
	}

	public System.DateTime GetCreated() {
		return created;
	}

	public FontHeaderTable.FontHeaderFlags GetFlags() {
		return flags;
	}

	public FontHeaderTable.IndexToLocFormat GetIndexToLocFormat() {
		return indexToLocFormat;
	}

	public ushort GetUnitsPerEm() {
		return unitsPerEm;
	}

	public FontHeaderTable.MacStyle GetMacStyle() {
		return macStyle;
	}

	public System.DateTime GetModified() {
		return modified;
	}

	public BoundingBox GetBoundingBox() {
		return boundingBox;
	}

	public ushort GetLowestRecPpem() {
		return lowestRecPpem;
	}

	public static FontHeaderTable ReadHeader(OpenTypeReader reader) {
		ByteReader tableReader;
		// A missing table under that tag gives null rather than an exception, so callers must
		// check the result.
		if (!reader.TryGetTableReader(StringTable.GetLabel(-535594555), out tableReader)) {
			return null;
		}

		// The using disposes the table reader after the ByteReader overload has parsed it, even if
		// parsing throws.
		using (tableReader) {
			return ReadHeader(tableReader);
		}
	}
}
