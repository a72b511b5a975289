internal sealed partial class Os2Table : ResourceBase {
	/// <summary>
	/// All fields are readonly, so a table is fixed once built. The three constructors fill them in
	/// tiers, and any field a constructor skips stays zero or null.
	/// </summary>
	private readonly ushort typeFlags;
	/// <summary>
	/// Stored as the reference passed in, so tables built from one another by the copying
	/// constructors share this same array.
	/// </summary>
	private readonly byte[] panose;
	private readonly short capHeight;
	private readonly short familyClass;
	private readonly short xHeight;
	private readonly string vendorId;
	private readonly ushort codePageLow;
	private readonly ushort codePageHigh;
	private readonly uint unicodeRange1;
	private readonly uint unicodeRange2;
	private readonly uint unicodeRange3;
	private readonly uint unicodeRange4;
	private readonly ushort breakChar;
	private readonly ushort defaultChar;
	private readonly ushort firstCharIndex;
	private readonly ushort lastCharIndex;
	private readonly ushort lowerOpticalSize;
	private readonly ushort maxContext;
	private readonly ushort upperOpticalSize;
	private readonly ushort weightClass;
	private readonly ushort widthClass;
	private readonly short averageCharWidth;
	/// <summary>
	/// Holds FsSelection bit flags, and several of them can be set at once.
	/// </summary>
	private readonly FsSelection selection;
	/// <summary>
	/// The five reserved values are kept and passed on by the copying constructors rather than
	/// dropped.
	/// </summary>
	private readonly short reserved1;
	private readonly short reserved2;
	private readonly short reserved3;
	private readonly ushort reserved4;
	private readonly ushort reserved5;
	private readonly short superscriptXSize;
	private readonly short subscriptYSize;
	private readonly short typoLineGap;
	private readonly short typoAscender;
	private readonly short winAscent;
	private readonly short typoDescender;
	private readonly short strikeoutPosition;
	private readonly short winDescent;
	private readonly short subscriptXSize;
	private readonly short strikeoutSize;
	
	/// <summary>
	/// Sets the base tier only. Code pages, x-height, cap height, the default and break characters,
	/// max context and both optical size bounds stay zero. The parameter order differs from the
	/// field order, so callers must match values by position.
	/// </summary>
	public Os2Table(short averageCharWidth, ushort weightClass, ushort widthClass, ushort typeFlags, short typoAscender, short typoDescender, short typoLineGap, short winAscent, short winDescent, short strikeoutSize, short strikeoutPosition, short subscriptXSize, short subscriptYSize, short superscriptXSize, short familyClass, byte[] panose, uint unicodeRange1, uint unicodeRange2, uint unicodeRange3, uint unicodeRange4, string vendorId, FsSelection selection, ushort firstCharIndex, ushort lastCharIndex, short reserved1, short reserved2, short reserved3, ushort reserved4, ushort reserved5) {
		this.averageCharWidth = averageCharWidth;
		this.weightClass = weightClass;
		this.widthClass = widthClass;
		this.typeFlags = typeFlags;
		this.typoAscender = typoAscender;
		this.typoDescender = typoDescender;
		this.typoLineGap = typoLineGap;
		this.winAscent = winAscent;
		this.winDescent = winDescent;
		this.strikeoutSize = strikeoutSize;
		this.strikeoutPosition = strikeoutPosition;
		this.subscriptXSize = subscriptXSize;
		this.subscriptYSize = subscriptYSize;
		this.superscriptXSize = superscriptXSize;
		this.familyClass = familyClass;
		this.panose = panose;
		this.unicodeRange1 = unicodeRange1;
		this.unicodeRange2 = unicodeRange2;
		this.unicodeRange3 = unicodeRange3;
		this.unicodeRange4 = unicodeRange4;
		this.vendorId = vendorId;
		this.selection = selection;
		this.firstCharIndex = firstCharIndex;
		this.lastCharIndex = lastCharIndex;
		this.reserved1 = reserved1;
		this.reserved2 = reserved2;
		this.reserved3 = reserved3;
		this.reserved4 = reserved4;
		this.reserved5 = reserved5;
	}
	
	/// <summary>
	/// Copies every base-tier value from source and adds seven more values. Some are read through
	/// getters and some straight from fields. Source's optical size bounds are not carried over, so
	/// they are zero in the new table.
	/// </summary>
	public Os2Table(Os2Table source, ushort codePageLow, ushort codePageHigh, short xHeight, short capHeight, ushort defaultChar, ushort breakChar, ushort maxContext) : this(source.averageCharWidth, source.weightClass, source.widthClass, source.typeFlags, source.GetTypoAscender(), source.GetTypoDescender(), source.GetTypoLineGap(), source.GetWinAscent(), source.GetWinDescent(), source.GetStrikeoutSize(), source.GetStrikeoutPosition(), source.GetSubscriptXSize(), source.GetSubscriptYSize(), source.GetSuperscriptXSize(), source.familyClass, source.panose, source.unicodeRange1, source.unicodeRange2, source.unicodeRange3, source.unicodeRange4, source.vendorId, source.GetSelection(), source.firstCharIndex, source.lastCharIndex, source.GetReserved1(), source.GetReserved2(), source.GetReserved3(), source.GetReserved4(), source.GetReserved5()) {
		this.codePageLow = codePageLow;
		this.codePageHigh = codePageHigh;
		this.xHeight = xHeight;
		this.capHeight = capHeight;
		this.defaultChar = defaultChar;
		this.breakChar = breakChar;
		this.maxContext = maxContext;
	}
	
	/// <summary>
	/// Chains through the seven-value constructor with source's own values, so the result is source
	/// with only the two optical size bounds replaced. A table with every tier set needs the base
	/// constructor, then the seven-value one, then this one.
	/// </summary>
	public Os2Table(Os2Table source, ushort lowerOpticalSize, ushort upperOpticalSize) : this(source, source.codePageLow, source.codePageHigh, source.xHeight, source.capHeight, source.defaultChar, source.breakChar, source.maxContext) {
		this.lowerOpticalSize = lowerOpticalSize;
		this.upperOpticalSize = upperOpticalSize;
	}
	
	public FsSelection GetSelection() {
		return selection;
	}
	
	public short GetReserved1() {
		return reserved1;
	}
	
	public short GetReserved2() {
		return reserved2;
	}
	
	public short GetReserved3() {
		return reserved3;
	}
	
	public ushort GetReserved4() {
		return reserved4;
	}
	
	public ushort GetReserved5() {
		return reserved5;
	}
	
	public short GetSuperscriptXSize() {
		return superscriptXSize;
	}
	
	public short GetSubscriptYSize() {
		return subscriptYSize;
	}
	
	public short GetTypoLineGap() {
		return typoLineGap;
	}
	
	public short GetTypoAscender() {
		return typoAscender;
	}
	
	public short GetWinAscent() {
		return winAscent;
	}
	
	public short GetTypoDescender() {
		return typoDescender;
	}
	
	public short GetStrikeoutPosition() {
		return strikeoutPosition;
	}
	
	public short GetWinDescent() {
		return winDescent;
	}
	
	public short GetSubscriptXSize() {
		return subscriptXSize;
	}
	
	public short GetStrikeoutSize() {
		return strikeoutSize;
	}
	
	public static Os2Table Load(FontReader fontReader) {
		BigEndianReader reader;
		// Returns null rather than throwing when the font has no such table. Otherwise the using
		// block disposes the reader even if the reader-based overload throws.
		if (!fontReader.TryOpenTable(StringResources.GetString(1104314573), out reader)) return null;
		using (reader) {
			return Load(reader);
		}
	}
	
	/// <summary>
	/// The values are distinct powers of two, so flags combine with bitwise OR and are tested with
	/// AND. For example, BOLD | ITALIC is 32 + 1 = 33, and 33 &amp; BOLD is nonzero.
	/// </summary>
	internal enum FsSelection : ushort {
		ITALIC = 1,
		UNDERSCORE = 2,
		NEGATIVE = 4,
		OUTLINED = 8,
		STRIKEOUT = 16,
		BOLD = 32,
		REGULAR = 64,
		USE_TYPO_METRICS = 128,
		WWS = 256,
		OBLIQUE = 512
	}
}
