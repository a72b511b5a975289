/*
 * Holds a fixed set of font metrics: weight and width classes, offsets, bearings, Unicode and code
 * page ranges, vendor id, style selection flags and vertical metrics. A table is built in up to
 * three steps. The first constructor takes the base values. The second copies those from an
 * existing table and adds code page ranges, heights and three character fields. The third copies
 * all of that and adds the optical size range. ReadFontTable gets a reader for one named table
 * from an IFontSource and hands it to the reader overload.
 */
namespace GemBox.Document
{
	internal sealed partial class FontMetricsTable : IBinaryLoadable
	{
		private readonly ushort typeFlags;
		private readonly byte[]	panose;
		/// <summary>
		/// capHeight and xHeight are set only through the second constructor; familyClass comes
		/// from the first.
		/// </summary>
		private readonly short capHeight, familyClass, xHeight;
		private readonly string vendorId;

		/// <summary>
		/// These are zero for a table built by the first constructor alone.
		/// </summary>
		private readonly ushort codePageRange1, codePageRange2;
		private readonly uint unicodeRange1, unicodeRange2, unicodeRange3, unicodeRange4;
		private readonly FontSelectionFlags selection;

		private readonly short ascender, descender, lineGap;
		private readonly ushort maxAdvance, minLeftBearing;

		private readonly
			ushort weightClass;
		private readonly
			ushort widthClass;
		private readonly short averageCharWidth
			, leftBearing, rightBearing, minOffset, maxOffset, subscriptOffset;

		private readonly ushort firstCharIndex, lastCharIndex;
		/// <summary>
		/// The two optical sizes are assigned only by the third constructor; defaultChar, breakChar
		/// and maxContext only through the second.
		/// </summary>
		private readonly ushort lowerOpticalSize, upperOpticalSize, defaultChar, breakChar, maxContext;
		private readonly short superscriptOffset, superscriptSize, superscriptRise, boldWeight, italicAngle;

		/// <summary>
		/// Each flag is one bit, so flags combine with OR: ITALIC | BOLD is 1 + 32 = 33.
		/// </summary>
		internal enum FontSelectionFlags : ushort
		{
			ITALIC = 1 << 0,
			UNDERSCORE = 1 << 1,
			NEGATIVE = 1 << 2,
			OUTLINED = 1 << 3,
			STRIKEOUT = 1 << 4,
			BOLD = 1 << 5,
			REGULAR = 1 << 6,
			USE_TYPO_METRICS = 1 << 7,

			WWS = 1 << 8,
			OBLIQUE = 1 << 9,
		}

		/// <summary>
		/// Sets the base values and leaves the later-step fields at zero. panose is stored as the
		/// same array, so every table derived from this one shares it.
		/// </summary>
		public FontMetricsTable(short averageCharWidth, ushort weightClass, ushort widthClass, ushort typeFlags, short maxOffset, short superscriptOffset, short minOffset, short subscriptOffset, short superscriptRise
			, short italicAngle, short superscriptSize, short boldWeight, short rightBearing, short leftBearing, short familyClass, byte[] panose, uint unicodeRange1, uint unicodeRange2, uint unicodeRange3, uint unicodeRange4
			, string vendorId, FontSelectionFlags selection, ushort firstCharIndex, ushort lastCharIndex, short ascender, short descender, short lineGap, ushort maxAdvance, ushort minLeftBearing)

		{
			this.averageCharWidth = averageCharWidth;
			this.weightClass = weightClass;
			this.widthClass = widthClass;
			this.typeFlags = typeFlags;
			this.maxOffset = maxOffset;
			this.superscriptOffset = superscriptOffset;
			this.minOffset = minOffset;
			this.subscriptOffset = subscriptOffset;
			this.superscriptRise = superscriptRise;
			this.italicAngle = italicAngle;
			this.superscriptSize = superscriptSize;
			this.boldWeight = boldWeight;
			this.rightBearing = rightBearing;
			this.leftBearing = leftBearing;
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
			this.ascender = ascender;
			this.descender = descender;
			this.lineGap = lineGap;
			this.maxAdvance = maxAdvance;
			this.minLeftBearing = minLeftBearing;
		}

		/// <summary>
		/// Takes the 29 base values from source, mostly through its getters, then sets the seven
		/// added fields. Source's optical sizes are not passed on, so they are zero in the result.
		/// </summary>
		public FontMetricsTable(FontMetricsTable source, ushort codePageRange1, ushort codePageRange2, short xHeight, short capHeight, ushort defaultChar, ushort breakChar, ushort maxContext) : this(source.averageCharWidth
			, source.weightClass, source.widthClass, source.typeFlags, source.GetMaxOffset(), source.GetSuperscriptOffset(), source.GetMinOffset(), source.GetSubscriptOffset()
			, source.GetSuperscriptRise(), source.GetItalicAngle(), source.GetSuperscriptSize(), source.GetBoldWeight(), source.GetRightBearing(), source.GetLeftBearing(), source.familyClass
			, source.panose, source.unicodeRange1, source.unicodeRange2, source.unicodeRange3, source.unicodeRange4, source.vendorId, source.GetSelection()
			, source.firstCharIndex, source.lastCharIndex, source.GetAscender(), source.GetDescender(), source.GetLineGap(), source.GetMaxAdvance(), source.GetMinLeftBearing()
			)
		{
			this.codePageRange1 = codePageRange1;
			this.codePageRange2 = codePageRange2;
			this.xHeight = xHeight;
			this.capHeight = capHeight;

			this.defaultChar = defaultChar;
			this.breakChar = breakChar;
			this.maxContext = maxContext;
		}

		/// <summary>
		/// Chains through the second constructor with source's own added values, so only the two
		/// optical sizes can differ from source.
		/// </summary>
		public FontMetricsTable(FontMetricsTable source, ushort lowerOpticalSize, ushort upperOpticalSize) : this(source, source.codePageRange1, source.codePageRange2, source.xHeight, source.capHeight, source.defaultChar, source.breakChar, source.maxContext)
		{
			this.lowerOpticalSize = lowerOpticalSize;
			this.upperOpticalSize = upperOpticalSize;
		}

		public FontSelectionFlags GetSelection()
		{
			return this.selection;
		}

		public short GetAscender()
		{
			return this.ascender;
		}

		public short GetDescender()
		{
			return this.descender;
		}

		public short GetLineGap()
		{
			return this.lineGap;
		}

		public ushort GetMaxAdvance()
		{
			return this.maxAdvance;
		}

		public ushort GetMinLeftBearing()
		{
			return this.minLeftBearing;
		}

		public short GetLeftBearing()
		{
			return this.leftBearing;
		}

		public short GetRightBearing()
		{
			return this.rightBearing;
		}

		public short GetMinOffset()
		{
			return this.minOffset;
		}

		public short GetMaxOffset()
		{
			return this.maxOffset;
		}

		public short GetSubscriptOffset()
		{
			return this.subscriptOffset;
		}

		public short GetSuperscriptOffset()
		{
			return this.superscriptOffset;
		}

		public short GetSuperscriptSize()
		{
			return this.superscriptSize;
		}

		public short GetSuperscriptRise()
		{
			return this.superscriptRise;
		}

		public short GetBoldWeight()
		{
			return this.boldWeight;
		}

		public short GetItalicAngle()
		{
			return this.italicAngle;
		}

		/// <summary>
		/// Returns null when the source yields no reader for the named table. Otherwise the reader
		/// is disposed once the overload returns or throws.
		/// </summary>
		public static FontMetricsTable ReadFontTable(IFontSource path)
		{
			BigEndianReader reader;
			if (!path.bxpi(ResourceStrings.GetString(-1865271149), out reader))
				return null;

			using (reader)
			{
				return FontMetricsTable.ReadFontTable(reader);
			}
		}
	}
}
