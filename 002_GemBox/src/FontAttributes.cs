using System;

// https://learn.microsoft.com/en-us/typography/opentype/spec/head
sealed partial class FontAttributes : ReservedBase
{
	/// <summary>
	/// Immutable values parsed from the OpenType 'head' table.
	/// </summary>
	private readonly DateTime created;
	private readonly FontAttributes.HeadFlags flags;
	private readonly FontAttributes.IndexToLocFormat indexToLocFormat;
	/// <summary>
	/// This is the smallest readable size in pixels per em.
	/// </summary>
	private readonly ushort lowestRecPpem;
	private readonly FontAttributes.MacStyle macStyle;
	private readonly DateTime modified;
	private readonly BoundingBox boundingBox;
	/// <summary>
	/// This is the number of font design units per em. The spec allows 16 to 16384.
	/// </summary>
	private readonly ushort unitsPerEm;

	public FontAttributes(
		FontAttributes.HeadFlags flags,
		FontAttributes.MacStyle macStyle,
		ushort unitsPerEm,
		DateTime created,
		DateTime modified,
		BoundingBox boundingBox,
		ushort lowestRecPpem,
		FontAttributes.IndexToLocFormat indexToLocFormat)
	{
		this.flags = flags;
		this.macStyle = macStyle;
		this.unitsPerEm = unitsPerEm;
		this.created = created;
		this.modified = modified;
		this.boundingBox = boundingBox;
		this.lowestRecPpem = lowestRecPpem;
		this.indexToLocFormat = indexToLocFormat;
	}

	public DateTime GetCreated() => created;

	public FontAttributes.HeadFlags GetFlags() => flags;

	public FontAttributes.IndexToLocFormat GetIndexToLocFormat() => indexToLocFormat;

	public ushort GetLowestRecPpem() => lowestRecPpem;

	public FontAttributes.MacStyle GetMacStyle() => macStyle;

	public DateTime GetModified() => modified;

	public BoundingBox GetBoundingBox() => boundingBox;

	public ushort GetUnitsPerEm() => unitsPerEm;

	/// <summary>
	/// Returns null when the font has no such table. The reader is disposed once parsing ends.
	/// </summary>
	public static FontAttributes Load(FontFile2 font)
	{
		if (!font.TryOpenTable(ResourceStrings.ResolveString(1898426660), out ByteReader reader))
			return null;

		using (reader)
			return Load(reader);
	}

	// https://learn.microsoft.com/en-us/typography/opentype/spec/head
	internal enum IndexToLocFormat : short
	{
		// Indicates whether the 'loca' table is in "Offset 16" or in "Offset 32" format.
		Offset16 = 0,
		/// <summary>
		/// In Offset16 format, the 'loca' entries are 16-bit values holding half the byte offset.
		/// In Offset32 format they hold the byte offset itself.
		/// </summary>
		Offset32 = 1
	}

	// https://learn.microsoft.com/en-us/typography/opentype/spec/head#macStyle
	[Flags]
	internal enum MacStyle : ushort
	{
		None = 0,

		// Bit 0: Bold (if set to 1);
		Bold = 1 << 0,

		// Bit 1: Italic (if set to 1)
		Italic = 1 << 1,

		// Bit 2: Underline (if set to 1)
		Underline = 1 << 2,

		// Bit 3: Outline (if set to 1)
		Outline = 1 << 3,

		// Bit 4: Shadow (if set to 1)
		Shadow = 1 << 4,

		// Bit 5: Condensed (if set to 1)
		Condensed = 1 << 5,

		// Bit 6: Extended (if set to 1)
		Extended = 1 << 6,
	}

	// https://learn.microsoft.com/en-us/typography/opentype/spec/head#flags
	[Flags]
	internal enum HeadFlags : ushort
	{
		/// <summary>
		/// Bits 5 to 10 have no members, so those bits appear only as raw values.
		/// </summary>
		None = 0,

		// Bit 0: Baseline for font at y=0;
		BaselineY0 = 1 << 0,

		// Bit 1: Left sidebearing point at x=0 (relevant only for TrueType rasterizers);
		LeftSidebearingPointAtX0 = 1 << 1,

		// Bit 2: Instructions may depend on point size;
		InstructionDependOnPointSize = 1 << 2,

		// Bit 3: Force ppem to integer values for all internal scaler math; 
		// may use fractional ppem sizes if this bit is clear; 
		// (relevant only for TrueType rasterizers)
		ForcePPEMToInt = 1 << 3,

		// Bit 4: Instructions may alter advance width (the advance widths might not scale linearly);
		InstructionAlterAdvancedWidth = 1 << 4,

		// Bits 5–10: Not used
		//
		//  Bit 5: This bit is not used in OpenType, and should always be cleared.
		//  
		//  Bit 6: This bit should always be cleared.
		//  
		//  Bit 7: This bit should always be cleared. In Apple's "Line Layout SPI", a bit 7 setting signifies that the font has strong right-to-left glyphs
		//  
		//  Bit 8: This bit should always be cleared. In Apple's "Line Layout SPI", a bit 8 setting signifies that the font contains Indic-style rearrangement effects
		//  
		//  Bits 9 - 10: Defined by Adobe
		
		// Bit 11: Font data is “lossless” as a result of having been subjected to optimizing transformation and/or compression (such as e.g. compression mechanisms defined by ISO/IEC 14496-18, MicroType Express, WOFF 2.0 or similar) where the original font functionality and features are retained but the binary compatibility between input and output font files is not guaranteed. As a result of the applied transform, the DSIG table may also be invalidated.
		FontDataLossLess = 1 << 11,

		// Bit 12: Font converted (produce compatible metrics)
		FontConverted = 1 << 12,

		// Bit 13: Font optimized for ClearType™. Note, fonts that rely on embedded bitmaps (EBDT) for rendering should not be considered optimized for ClearType, and therefore should keep this bit cleared.
		OptimizedForClearType = 1 << 13,

		// Bit 14: Last Resort font. If set, indicates that the glyphs encoded in the 'cmap' subtables are simply generic symbolic representations of code point ranges and don’t truly represent support for those code points. If unset, indicates that the glyphs encoded in the 'cmap' subtables represent proper support for those code points.
		LastResortFont = 1 << 14,

		// Bit 15: Reserved, set to 0
	}
}
