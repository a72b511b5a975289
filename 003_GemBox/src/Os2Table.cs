internal sealed partial class Os2Table : TableBase
{
	/// <summary>
	/// All fields are readonly and set only by constructors. The first constructor leaves
	/// codePageRange1/2, xHeight, capHeight, defaultChar, breakChar, maxContext and both optical
	/// point sizes at zero; the chained constructors below fill them in.
	/// </summary>
	private readonly ushort fsType;
	/// <summary>
	/// panose is kept by reference, so the same array is shared with the caller and with every
	/// table derived from this one through the copying constructors.
	/// </summary>
	private readonly byte[] panose;
	private readonly short capHeight;
	private readonly short familyClass;
	private readonly short xHeight;
	private readonly string vendorId;
	private readonly ushort codePageRange1;
	private readonly ushort codePageRange2;
	private readonly uint unicodeRange1;
	private readonly uint unicodeRange2;
	private readonly uint unicodeRange3;
	private readonly uint unicodeRange4;
	private readonly ushort breakChar;
	private readonly ushort defaultChar;
	private readonly ushort firstCharIndex;
	private readonly ushort lastCharIndex;
	private readonly ushort lowerOpticalPointSize;
	private readonly ushort maxContext;
	private readonly ushort upperOpticalPointSize;
	private readonly ushort weightClass;
	private readonly ushort widthClass;
	private readonly short avgCharWidth;
	/// <summary>
	/// Combination of FsSelectionFlags bits; test one style by masking, for example fsSelection
	/// &amp; FsSelectionFlags.BOLD.
	/// </summary>
	private readonly FsSelectionFlags fsSelection;
	private readonly short typoAscender;
	private readonly short typoDescender;
	private readonly short typoLineGap;
	/// <summary>
	/// winAscent and winDescent are unsigned, unlike the signed typo metrics above.
	/// </summary>
	private readonly ushort winAscent;
	private readonly ushort winDescent;
	private readonly short strikeoutPosition;
	private readonly short strikeoutSize;
	private readonly short subscriptXOffset;
	private readonly short subscriptXSize;
	private readonly short subscriptYOffset;
	private readonly short subscriptYSize;
	private readonly short superscriptXOffset;
	private readonly short superscriptXSize;
	private readonly short superscriptYOffset;
	private readonly short superscriptYSize;

	/// <summary>
	/// Builds a table from the base metrics only; values that are not among the parameters stay
	/// zero until a copying constructor supplies them.
	/// </summary>
	public Os2Table(short avgCharWidth, ushort weightClass, ushort widthClass, ushort fsType, short subscriptXSize, short subscriptYSize, short subscriptXOffset, short subscriptYOffset, short superscriptXSize, short superscriptYSize, short superscriptXOffset, short superscriptYOffset, short strikeoutSize, short strikeoutPosition, short familyClass, byte[] panose, uint unicodeRange1, uint unicodeRange2, uint unicodeRange3, uint unicodeRange4, string vendorId, FsSelectionFlags fsSelection, ushort firstCharIndex, ushort lastCharIndex, short typoAscender, short typoDescender, short typoLineGap, ushort winAscent, ushort winDescent)
	{
		this.avgCharWidth = avgCharWidth;
		this.weightClass = weightClass;
		this.widthClass = widthClass;
		this.fsType = fsType;
		this.subscriptXSize = subscriptXSize;
		this.subscriptYSize = subscriptYSize;
		this.subscriptXOffset = subscriptXOffset;
		this.subscriptYOffset = subscriptYOffset;
		this.superscriptXSize = superscriptXSize;
		this.superscriptYSize = superscriptYSize;
		this.superscriptXOffset = superscriptXOffset;
		this.superscriptYOffset = superscriptYOffset;
		this.strikeoutSize = strikeoutSize;
		this.strikeoutPosition = strikeoutPosition;
		this.familyClass = familyClass;
		this.panose = panose;
		this.unicodeRange1 = unicodeRange1;
		this.unicodeRange2 = unicodeRange2;
		this.unicodeRange3 = unicodeRange3;
		this.unicodeRange4 = unicodeRange4;
		this.vendorId = vendorId;
		this.fsSelection = fsSelection;
		this.firstCharIndex = firstCharIndex;
		this.lastCharIndex = lastCharIndex;
		this.typoAscender = typoAscender;
		this.typoDescender = typoDescender;
		this.typoLineGap = typoLineGap;
		this.winAscent = winAscent;
		this.winDescent = winDescent;
	}

	/// <summary>
	/// Clone constructor.
	/// </summary>
	public Os2Table(Os2Table source, ushort codePageRange1, ushort codePageRange2, short xHeight, short capHeight, ushort defaultChar, ushort breakChar, ushort maxContext)
		: this(source.avgCharWidth, source.weightClass, source.widthClass, source.fsType, source.GetYSubscriptXSize(), source.GetYSubscriptYSize(), source.GetYSubscriptXOffset(), source.GetYSubscriptYOffset(), source.GetYSuperscriptXSize(), source.GetYSuperscriptYSize(), source.GetYSuperscriptXOffset(), source.GetYSuperscriptYOffset(), source.GetYStrikeoutSize(), source.GetYStrikeoutPosition(), source.familyClass, source.panose, source.unicodeRange1, source.unicodeRange2, source.unicodeRange3, source.unicodeRange4, source.vendorId, source.GetFsSelection(), source.firstCharIndex, source.lastCharIndex, source.GetSTypoAscender(), source.GetSTypoDescender(), source.GetSTypoLineGap(), source.GetUsWinAscent(), source.GetUsWinDescent())
	{
		// Everything else comes from source through its fields and getters; lowerOpticalPointSize
		// and upperOpticalPointSize are not copied here and stay zero.
		this.codePageRange1 = codePageRange1;
		this.codePageRange2 = codePageRange2;
		this.xHeight = xHeight;
		this.capHeight = capHeight;
		this.defaultChar = defaultChar;
		this.breakChar = breakChar;
		this.maxContext = maxContext;
	}

	/// <summary>
	/// Keeps every value of source, passing its own code page, height, character and context fields
	/// to the constructor above, and adds only the optical point size range.
	/// </summary>
	public Os2Table(Os2Table source, ushort lowerOpticalPointSize, ushort upperOpticalPointSize)
		: this(source, source.codePageRange1, source.codePageRange2, source.xHeight, source.capHeight, source.defaultChar, source.breakChar, source.maxContext)
	{
		this.lowerOpticalPointSize = lowerOpticalPointSize;
		this.upperOpticalPointSize = upperOpticalPointSize;
	}

	/// <summary>
	/// The getters return stored values unchanged, without scaling; the copying constructor reads
	/// through them.
	/// </summary>
	public FsSelectionFlags GetFsSelection()
	{
		return fsSelection;
	}

	public short GetSTypoAscender()
	{
		return typoAscender;
	}

	public short GetSTypoDescender()
	{
		return typoDescender;
	}

	public short GetSTypoLineGap()
	{
		return typoLineGap;
	}

	public ushort GetUsWinAscent()
	{
		return winAscent;
	}

	public ushort GetUsWinDescent()
	{
		return winDescent;
	}

	public short GetYStrikeoutPosition()
	{
		return strikeoutPosition;
	}

	public short GetYStrikeoutSize()
	{
		return strikeoutSize;
	}

	public short GetYSubscriptXOffset()
	{
		return subscriptXOffset;
	}

	public short GetYSubscriptXSize()
	{
		return subscriptXSize;
	}

	public short GetYSubscriptYOffset()
	{
		return subscriptYOffset;
	}

	public short GetYSubscriptYSize()
	{
		return subscriptYSize;
	}

	public short GetYSuperscriptXOffset()
	{
		return superscriptXOffset;
	}

	public short GetYSuperscriptXSize()
	{
		return superscriptXSize;
	}

	public short GetYSuperscriptYOffset()
	{
		return superscriptYOffset;
	}

	public short GetYSuperscriptYSize()
	{
		return superscriptYSize;
	}

	/// <summary>
	/// Returns null when the reader has no table under the tag looked up in StringTable, so callers
	/// must handle a font without it. Otherwise the table's ByteReader is parsed by the overload
	/// taking ByteReader and disposed by the using block even if parsing throws.
	/// </summary>
	public static Os2Table ReadOs2Table(OpenTypeReader reader)
	{
		if (!reader.TryGetTableReader(StringTable.GetLabel(-535594806), out ByteReader tableReader))
			return null;

		using (tableReader)
			return ReadOs2Table(tableReader);
	}

	/// <summary>
	/// Single-bit flags matching the OpenType fsSelection bits 0 to 9, combined with bitwise OR;
	/// ITALIC | BOLD is 33.
	/// </summary>
	internal enum FsSelectionFlags : ushort
	{
		ITALIC = 1,
		UNDERSCORE = 2,
		NEGATIVE = 4,
		OUTLINED = 8,
		STRIKEOUT = 16,
		BOLD = 32,
		REGULAR = 64,
		/// <summary>
		/// When set, the typo ascender, descender and line gap are meant for line spacing instead
		/// of the win values.
		/// </summary>
		USE_TYPO_METRICS = 128,
		WWS = 256,
		OBLIQUE = 512,
	}
}
