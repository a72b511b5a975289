/*
 * Writes a style sheet XML part for a workbook. Export builds an exporter around the builder
 * returned by book.cuts() and calls the inherited Save. The overrides supply the part name and
 * content type from the FunctionEntry14 descriptor, and WriteContent writes the body.
 * WriteStyleSheet emits the root element and then each section in a fixed order. Each list-driven
 * section is skipped when its list is null or empty, and otherwise carries a count attribute equal
 * to the number of child entries. Custom number-format ids are assigned as 164 plus the list
 * position, both where the formats are listed and where differential formats refer to them. Raw
 * XML fragments kept in the source PropertyBag are copied into the output verbatim.
 */
using System.Collections.Generic;
using GemBox.Spreadsheet;

internal sealed class SpreadsheetExporter : ImagePartWriter
{

	#region Instance fields (1)

	/// <summary>
	/// The builder whose collections are read section by section when the content is written; it is
	/// set once in the constructor.
	/// </summary>
	private readonly StyleSheetBuilder2 styles;

	#endregion Instance fields


	#region Constructors (1)

	/// <summary>
	/// Initializes a new instance of the <see cref="SpreadsheetExporter"/> class.
	/// </summary>
	/// <param name="book">The book.</param>
	private SpreadsheetExporter(WorkbookWriter book, StyleSheetBuilder2 cuts)
		: base(book)
	{
		this.styles = cuts;
	}

	#endregion Constructors


	#region Methods

	// Public methods (1) 

	/// <summary>
	/// Saves the specified book.
	/// </summary>
	/// <param name="book">The book.</param>
	public static void Export(WorkbookWriter book)
	{
		// The constructor is private, so this is the only way to create an exporter; each call
		// creates and saves a new one.
		var serializer = new SpreadsheetExporter(book, book.cuts());
		serializer.Save();
	}

	// Protected methods (5) 

	protected override bool ShouldWrite()
	{
		// Returning true unconditionally means the part is produced even when every section is
		// empty; the root element and its namespace declarations are still written.
		return true;
	}

	protected override UniqueItemSet GetParts()
	{
		return null;
	}


	protected override string GetBaseName()
	{
		// The part name, the content type and the root element in WriteStyleSheet all come from
		// the same FunctionEntry14 descriptor, so they stay consistent.
		return FunctionDescriptors.FunctionEntry14.GetPartName();
	}

	protected override string GetContentType()
	{
		return FunctionDescriptors.FunctionEntry14.GetContentType();
	}

	protected override void WriteContent(XmlWriter2 writer)
	{
		SpreadsheetExporter.WriteStyleSheet(styles, writer);
	}


	// Private methods 

	private static void WriteStyleSheet(StyleSheetBuilder2 styles, XmlWriter2 writer)
	{
		// Namespace declarations and the attribute must follow the start element directly, before
		// any child element is written.
		writer.WriteStartElement(FunctionDescriptors.FunctionEntry14.GetRootElementName());
		writer.WriteNamespace(FunctionDescriptors.FunctionEntry14.GetPrefix(), FunctionDescriptors.FunctionEntry14.GetNamespaceUri());
		writer.WriteNamespace(StringTable.GetLabel(-535051610), StringTable.GetLabel(-535461554));
		// The value passed here is the same label used as the prefix in the namespace declaration
		// on the next line.
		writer.WriteAttribute<string>(StringTable.GetLabel(-535051553), StringTable.GetLabel(-535051582));
		writer.WriteNamespace(StringTable.GetLabel(-535051582), StringTable.GetLabel(-535051522));

		// The order of these calls is the order of the sections in the output; a section whose
		// list is null or empty writes nothing at all, not even an empty wrapper.
		SpreadsheetExporter.WriteNumberFormats(styles.GetFonts(), writer);
		SpreadsheetExporter.WriteFonts(styles.GetAlignments(), writer);
		SpreadsheetExporter.WriteFills(styles.GetFills(), writer);
		SpreadsheetExporter.WriteBorders(styles.GetNumberFormats(), writer);
		// Both WriteFormats calls take the same two lookup lists, so an alignment or protection
		// index held by a format means the same entry in either section.
		SpreadsheetExporter.WriteFormats<CellStyleRecord2>(StringTable.GetLabel(-535051924), styles.GetCellStyles(), styles.GetBorders(), styles.GetProtections(), writer);
		SpreadsheetExporter.WriteFormats<SheetViewSettings>(StringTable.GetLabel(-535051946), styles.GetCellFormats(), styles.GetBorders(), styles.GetProtections(), writer);
		SpreadsheetExporter.WriteCellStyles(styles.GetCellStyles(), writer);
		// The list passed here is the one written as number formats above, so a custom code gets
		// the same 164-based id in both places: the third entry is 166 in each.
		SpreadsheetExporter.WriteDifferentialFormats(styles.GetStyleIndexes(), styles.GetFonts(), writer);
		// These three calls copy raw fragments from the source PropertyBag; the first and last
		// fall back to a fixed label when the bag lacks the key, and the middle one writes a
		// colors element only when there is something to put in it.
		SpreadsheetExporter.WriteExtension(StringTable.GetLabel(-535052101), styles.GetSource() as PropertyBag, writer, StringTable.GetLabel(-535051728));
		SpreadsheetExporter.WriteColors(styles.GetBuiltinIds(), styles.GetSource() as PropertyBag, writer);
		SpreadsheetExporter.WriteExtension(StringTable.GetLabel(-535091187), styles.GetSource() as PropertyBag, writer, StringTable.GetLabel(-535050869));

		writer.WriteEndElement();
	}

	private static void WriteNumberFormats(IList<IntOrStringValue> runs, XmlWriter2 writer)
	{
		if (runs == null || runs.Count <= 0)
			return;

		writer.WriteStartElement(StringTable.GetLabel(-535051990));
		// The count attribute is the list's Count, which matches the number of child elements
		// written by the loop below.
		writer.WriteAttribute(StringTable.GetLabel(-535581122), runs.Count);

		// Ids start at 164 and rise by one per entry in list order: the first entry gets 164 and
		// the second 165. WriteCellFormat computes the same ids from a list index, so the starting
		// value and the order must match.
		var id = 164;
		foreach (var run in runs)
			SpreadsheetExporter.WriteNumberFormat(id++, run.GetTextValue(), writer);

		writer.WriteEndElement();
	}

	private static void WriteNumberFormat(int id, string text, XmlWriter2 writer)
	{
		writer.WriteStartElement(StringTable.GetLabel(-535083537));
		writer.WriteAttribute(StringTable.GetLabel(-535069391), id);
		// The code text goes through UnicodeEscaper.Capitalize with false before it is written, as
		// do the font names and cell style names elsewhere in this class.
		writer.WriteAttribute(StringTable.GetLabel(-535086448), UnicodeEscaper.Capitalize(text, false));
		writer.WriteEndElement();
	}

	private static void WriteFonts(IList<CharacterFormat> difFontFormats, XmlWriter2 writer)
	{
		if (difFontFormats == null || difFontFormats.Count <= 0)
			return;

		writer.WriteStartElement(StringTable.GetLabel(-535051964));
		writer.WriteAttribute(StringTable.GetLabel(-535581122), difFontFormats.Count);

		foreach (var difFontFormat in difFontFormats)
			SpreadsheetExporter.WriteFont(difFontFormat, writer, StringTable.GetLabel(-535712966), StringTable.GetLabel(-535606557));

		writer.WriteEndElement();
	}

	/// <summary>
	/// Also called from WriteCellFormat with the same two labels. The tag and the name element's
	/// label are parameters. A child element is written only for a property that is set, and the
	/// children always appear in this fixed order.
	/// </summary>
	internal static void WriteFont(CharacterFormat diffFont, XmlWriter2 writer, string tagName, string attributeName)
	{
		writer.WriteStartElement(tagName);

		// A null or empty name is skipped entirely.
		if (!string.IsNullOrEmpty(diffFont.GetFontName()))
			writer.WriteValueElement(attributeName, UnicodeEscaper.Capitalize(diffFont.GetFontName(), false));

		if (diffFont.GetFontFamily().HasValue)
			writer.WriteValueElement(StringTable.GetLabel(-535602157), diffFont.GetFontFamily().Value);

		if (diffFont.GetBold().HasValue)
			writer.WriteValueElement(StringTable.GetLabel(-535599654), diffFont.GetBold().Value);

		if (diffFont.GetItalic().HasValue)
			writer.WriteValueElement(StringTable.GetLabel(-535599646), diffFont.GetItalic().Value);

		if (diffFont.GetStrikethrough().HasValue)
			writer.WriteValueElement(StringTable.GetLabel(-535365634), diffFont.GetStrikethrough().Value);

		if (diffFont.GetColor().HasValue)
			StyleMapper.WriteColor(StringTable.GetLabel(-535795088), diffFont.GetColor().Value, writer);

		if (diffFont.GetFontSize().HasValue)
			writer.WriteValueElement(StringTable.GetLabel(-535076867), diffFont.GetFontSize().Value);

		if (diffFont.GetUnderline().HasValue)
		{
			// A Single underline is written as an empty element with no value; any other style
			// gets a value element with the text from FormatUnderline.
			if (diffFont.GetUnderline().Value == GemBox.Spreadsheet.UnderlineStyle.Single)
				writer.WriteEmptyElement(StringTable.GetLabel(-535599782));
			else
				writer.WriteValueElement(StringTable.GetLabel(-535599782), StyleMapper.FormatUnderline(diffFont.GetUnderline().Value));
		}

		if (diffFont.GetScriptPosition().HasValue)
			writer.WriteValueElement(StringTable.GetLabel(-535052070), StyleMapper.FormatScriptPosition(diffFont.GetScriptPosition().Value));

		// This check is for null only, so an empty East Asian name still produces an element,
		// unlike the main font name at the top.
		if (diffFont.GetFontNameEastAsia() != null)
			writer.WriteValueElement(StringTable.GetLabel(-535052115), diffFont.GetFontNameEastAsia());

		writer.WriteEndElement();
	}

	private static void WriteFills(IList<ProtectionFormat> lines, XmlWriter2 writer)
	{
		if (lines == null || lines.Count <= 0)
			return;

		writer.WriteStartElement(StringTable.GetLabel(-535051920));
		writer.WriteAttribute(StringTable.GetLabel(-535581122), lines.Count);

		foreach (var line in lines)
			SpreadsheetExporter.WriteFill(line, writer);

		writer.WriteEndElement();
	}

	private static void WriteFill(ProtectionFormat difBorderFormat, XmlWriter2 writer)
	{
		writer.WriteStartElement(StringTable.GetLabel(-535794300));

		// The outer element is written whatever the type is; if the type is null, or is neither
		// Pattern nor Gradient, the element stays empty.
		var type = difBorderFormat.GetFillType();
		if (type != null)
			switch (type.Value)
			{
				case FillType2.Pattern:
					// GetFill must return an object of the class that matches the reported type;
					// otherwise this cast, or the gradient one below, throws InvalidCastException.
					SpreadsheetExporter.WritePatternFill((PatternFill)difBorderFormat.GetFill(), writer);
					break;

				case FillType2.Gradient:
					SpreadsheetExporter.WriteGradientFill((BorderStyle3)difBorderFormat.GetFill(), writer);
					break;
			}

		writer.WriteEndElement();
	}

	private static void WritePatternFill(PatternFill patternFill, XmlWriter2 writer)
	{
		writer.WriteStartElement(StringTable.GetLabel(-535052086));

		// The pattern attribute comes first because the color children follow it; each color is
		// written only when it is set.
		if (patternFill.GetPatternStyle().HasValue)
			writer.WriteAttribute(StringTable.GetLabel(-535052049), StyleMapper.FormatFillPattern(patternFill.GetPatternStyle().Value));

		if (patternFill.GetForegroundColor().HasValue)
			StyleMapper.WriteColor(StringTable.GetLabel(-535052271), patternFill.GetForegroundColor().Value, writer);

		if (patternFill.GetBackgroundColor().HasValue)
			StyleMapper.WriteColor(StringTable.GetLabel(-535052273), patternFill.GetBackgroundColor().Value, writer);

		writer.WriteEndElement();
	}

	private static void WriteGradientFill(BorderStyle3 gradientFill, XmlWriter2 writer)
	{
		writer.WriteStartElement(StringTable.GetLabel(-535052036));

		// Each attribute is omitted when it holds its default, which is Linear for the type and
		// zero for the numbers: a degree of 90 is written, while 0 produces no attribute.
		if (gradientFill.GetGradientType() != GradientKind.Linear)
			writer.WriteAttribute(StringTable.GetLabel(-535819296), StyleMapper.FormatGradientKind(gradientFill.GetGradientType()));
		if (gradientFill.GetDegree() != 0)
			writer.WriteAttribute(StringTable.GetLabel(-535598725), gradientFill.GetDegree());
		if (gradientFill.GetLeft() != 0)
			writer.WriteAttribute(StringTable.GetLabel(-535371715), gradientFill.GetLeft());
		if (gradientFill.GetRight() != 0)
			writer.WriteAttribute(StringTable.GetLabel(-535372254), gradientFill.GetRight());
		if (gradientFill.GetTop() != 0)
			writer.WriteAttribute(StringTable.GetLabel(-535371736), gradientFill.GetTop());
		if (gradientFill.GetBottom() != 0)
			writer.WriteAttribute(StringTable.GetLabel(-535371742), gradientFill.GetBottom());

		// Stops are written in list order, after all the attributes; a null or empty stop list
		// leaves only the attributes.
		if (gradientFill.GetStops() != null && gradientFill.GetStops().Count > 0)
			foreach (var gradientStop in gradientFill.GetStops())
				StyleMapper.WriteColorStop(gradientStop, writer);

		writer.WriteEndElement();
	}

	private static void WriteBorders(IList<CellBorders2> borders, XmlWriter2 writer)
	{
		if (borders == null || borders.Count <= 0)
			return;

		writer.WriteStartElement(StringTable.GetLabel(-535051944));
		writer.WriteAttribute(StringTable.GetLabel(-535581122), borders.Count);

		foreach (var border in borders)
			SpreadsheetExporter.WriteBorder(border, writer);

		writer.WriteEndElement();
	}

	private static void WriteBorder(CellBorders2 border, XmlWriter2 writer)
	{
		writer.WriteStartElement(StringTable.GetLabel(-535369306));

		// Each diagonal flag is written only when it is true, so a written value is always true,
		// and false is expressed by leaving the attribute out.
		if (border.GetDiagonalUpSet())
			writer.WriteAttribute(StringTable.GetLabel(-535052227), border.GetDiagonalUpSet());

		if (border.GetDiagonalDownSet())
			writer.WriteAttribute(StringTable.GetLabel(-535052242), border.GetDiagonalDownSet());

		// All seven edges are handed to StyleMapper.WriteBorder every time, in this fixed order,
		// after both diagonal attributes.
		StyleMapper.WriteBorder(StringTable.GetLabel(-535371715), border.GetLeft(), writer);
		StyleMapper.WriteBorder(StringTable.GetLabel(-535372254), border.GetRight(), writer);
		StyleMapper.WriteBorder(StringTable.GetLabel(-535371736), border.GetTop(), writer);
		StyleMapper.WriteBorder(StringTable.GetLabel(-535371742), border.GetBottom(), writer);
		StyleMapper.WriteBorder(StringTable.GetLabel(-535052207), border.GetDiagonal(), writer);
		StyleMapper.WriteBorder(StringTable.GetLabel(-535052224), border.HorizontalInside, writer);
		StyleMapper.WriteBorder(StringTable.GetLabel(-535052161), border.VerticalInside, writer);

		writer.WriteEndElement();
	}

	/// <summary>
	/// Writes one child per format through WriteFormat, passing along the shared alignment and
	/// protection lists so that index-based references can be resolved.
	/// </summary>
	private static void WriteFormats<T>(string elementName, IList<T> formats, IList<CellAlignment> alignments, IList<NullableBoolPair> protections, XmlWriter2 writer) where T : SheetViewSettings
	{
		if (formats == null || formats.Count <= 0)
			return;

		writer.WriteStartElement(elementName);
		writer.WriteAttribute(StringTable.GetLabel(-535581122), formats.Count);

		foreach (var format in formats)
			SpreadsheetExporter.WriteFormat(format, alignments, protections, writer);

		writer.WriteEndElement();
	}

	private static void WriteFormat(SheetViewSettings format, IList<CellAlignment> alignments, IList<NullableBoolPair> protections, XmlWriter2 writer)
	{
		writer.WriteStartElement(StringTable.GetLabel(-535735246));
		// These four attributes are always written; the nullable flags that follow are written
		// only when they have a value.
		writer.WriteAttribute(StringTable.GetLabel(-535069391), format.GetRowOffset());
		writer.WriteAttribute(StringTable.GetLabel(-535052192), format.GetRowCount());
		writer.WriteAttribute(StringTable.GetLabel(-535051363), format.GetStartRow());
		writer.WriteAttribute(StringTable.GetLabel(-535051382), format.GetColumnCount());

		if (format.GetLevel().HasValue)
			writer.WriteAttribute(StringTable.GetLabel(-535051335), format.GetLevel().Value);

		if (format.GetShowSeventhFlag().HasValue)
			writer.WriteAttribute(StringTable.GetLabel(-535051340), format.GetShowSeventhFlag().Value);

		if (format.GetShowFirstFlag().HasValue)
			writer.WriteAttribute(StringTable.GetLabel(-535051354), format.GetShowFirstFlag().Value);

		if (format.GetShowThirdFlag().HasValue)
			writer.WriteAttribute(StringTable.GetLabel(-535051314), format.GetShowThirdFlag().Value);

		if (format.GetShowFifthFlag().HasValue)
			writer.WriteAttribute(StringTable.GetLabel(-535051266), format.GetShowFifthFlag().Value);

		if (format.GetShowFourthFlag().HasValue)
			writer.WriteAttribute(StringTable.GetLabel(-535051282), format.GetShowFourthFlag().Value);

		if (format.GetShowSecondFlag().HasValue)
			writer.WriteAttribute(StringTable.GetLabel(-535051504), format.GetShowSecondFlag().Value);

		if (format.GetShowSixthFlag().HasValue)
			writer.WriteAttribute(StringTable.GetLabel(-535051515), format.GetShowSixthFlag().Value);

		// The offset is used as an index into the alignments list, and only a positive value
		// writes a child, so entry 0 is never emitted from here: an offset of 2 writes
		// alignments[2], and 0 writes nothing. A value of Count or more fails in the list's
		// indexer.
		if (format.GetColumnOffset() > 0)
			SpreadsheetExporter.WriteAlignment(alignments[format.GetColumnOffset()], writer);

		// The protection lookup follows the same rule: only a positive value indexes the
		// protections list, and it must be less than that list's Count.
		if (format.GetEndRow() > 0)
			SpreadsheetExporter.WriteProtection(protections[format.GetEndRow()], writer);

		// A raw fragment from the format's source bag under this key is copied in if it is
		// present; there is no default here.
		SpreadsheetExporter.WriteExtension(StringTable.GetLabel(-535091187), format.GetSource(), writer, null);

		writer.WriteEndElement();
	}

	private static void WriteAlignment(CellAlignment alignment, XmlWriter2 writer)
	{
		writer.WriteStartElement(StringTable.GetLabel(-535713014));

		if (alignment.GetHorizontalAlignment().HasValue)
			writer.WriteAttribute(StringTable.GetLabel(-535052161), StyleMapper.FormatHorizontalAlignment(alignment.GetHorizontalAlignment().Value));

		if (alignment.GetVerticalAlignment().HasValue)
			writer.WriteAttribute(StringTable.GetLabel(-535052224), StyleMapper.FormatVerticalAlignment(alignment.GetVerticalAlignment().Value));

		if (alignment.GetRotation().HasValue)
			writer.WriteAttribute(StringTable.GetLabel(-535051477), alignment.GetRotation().Value);

		if (alignment.GetWrapText().HasValue)
			writer.WriteAttribute(StringTable.GetLabel(-535713171), alignment.GetWrapText().Value);

		if (alignment.GetIndent().HasValue)
			writer.WriteAttribute(StringTable.GetLabel(-535076686), alignment.GetIndent().Value);

		if (alignment.GetShrinkToFit().HasValue)
			writer.WriteAttribute(StringTable.GetLabel(-535814337), alignment.GetShrinkToFit().Value);

		if (alignment.GetTextDirection().HasValue)
			writer.WriteAttribute(StringTable.GetLabel(-535051426), StyleMapper.FormatTextDirection(alignment.GetTextDirection().Value));

		writer.WriteEndElement();
	}

	private static void WriteProtection(NullableBoolPair protection, XmlWriter2 writer)
	{
		writer.WriteStartElement(StringTable.GetLabel(-535082544));

		if (protection.GetEnabled().HasValue)
			writer.WriteAttribute(StringTable.GetLabel(-535713267), protection.GetEnabled().Value);

		if (protection.GetVisible().HasValue)
			writer.WriteAttribute(StringTable.GetLabel(-535713030), protection.GetVisible().Value);

		writer.WriteEndElement();
	}

	private static void WriteCellStyles(IList<CellStyleRecord2> cellStyles, XmlWriter2 writer)
	{
		if (cellStyles == null || cellStyles.Count <= 0)
			return;

		writer.WriteStartElement(StringTable.GetLabel(-535052129));
		// The count attribute counts every record in the list, matching the number of child
		// elements written below.
		writer.WriteAttribute(StringTable.GetLabel(-535581122), cellStyles.Count);

		foreach (var cellStyle in cellStyles)
			SpreadsheetExporter.WriteCellStyle(cellStyle, writer);

		writer.WriteEndElement();
	}

	private static void WriteCellStyle(CellStyleRecord2 cellStyle, XmlWriter2 writer)
	{
		writer.WriteStartElement(StringTable.GetLabel(-535051455));

		if (cellStyle.GetName() != null)
			writer.WriteAttribute(StringTable.GetLabel(-535606557), UnicodeEscaper.Capitalize(cellStyle.GetName(), false));

		// The style format id is read with Value and no HasValue check, so a record without one
		// throws InvalidOperationException here.
		writer.WriteAttribute(StringTable.GetLabel(-535051335), cellStyle.GetStyleFormatId().Value);

		if (cellStyle.GetBuiltinId().HasValue)
			writer.WriteAttribute(StringTable.GetLabel(-535051407), cellStyle.GetBuiltinId().Value);

		if (cellStyle.GetOutlineLevel().HasValue)
			writer.WriteAttribute(StringTable.GetLabel(-535051423), cellStyle.GetOutlineLevel().Value);

		if (cellStyle.GetHidden().HasValue)
			writer.WriteAttribute(StringTable.GetLabel(-535713030), cellStyle.GetHidden().Value);

		if (cellStyle.GetCustomBuiltin().HasValue)
			writer.WriteAttribute(StringTable.GetLabel(-535051618), cellStyle.GetCustomBuiltin().Value);

		writer.WriteEndElement();
	}

	private static void WriteDifferentialFormats(IList<StyleOverrides> formats, ColorPalette<IntOrStringValue> numberFormats, XmlWriter2 writer)
	{
		if (formats == null || formats.Count <= 0)
			return;

		// WriteCellFormat gets a non-null palette built from the given list, or a new empty one
		// when the list is null.
		numberFormats = numberFormats != null ? new ColorPalette<IntOrStringValue>(numberFormats) : new ColorPalette<IntOrStringValue>();

		writer.WriteStartElement(StringTable.GetLabel(-535052160));
		writer.WriteAttribute(StringTable.GetLabel(-535581122), formats.Count);

		foreach (var format in formats)
			SpreadsheetExporter.WriteCellFormat(format, numberFormats, StringTable.GetLabel(-535089213), writer);

		writer.WriteEndElement();
	}

	/// <summary>
	/// Passing a null palette means any text-based number format here gets exactly id 164, because
	/// its position cannot be looked up.
	/// </summary>
	public static void WriteCellFormat(StyleOverrides format, string elementName, XmlWriter2 writer)
	{
		SpreadsheetExporter.WriteCellFormat(format, null, elementName, writer);
	}

	private static void WriteCellFormat(StyleOverrides format, ColorPalette<IntOrStringValue> numberFormats, string elementName, XmlWriter2 writer)
	{
		writer.WriteStartElement(elementName);

		// Children are written in this order, each only when its getter is non-null: WriteFont,
		// WriteNumberFormat, WriteFill, WriteAlignment, WriteBorder, WriteProtection.
		if (format.GetBorder() != null)
			SpreadsheetExporter.WriteFont(format.GetBorder(), writer, StringTable.GetLabel(-535712966), StringTable.GetLabel(-535606557));

		var numberFormat = format.GetFont();
		if (numberFormat != null)
		{
			int id;
			string code;

			// A numeric value is treated as a built-in id. If CultureFormatter does not recognise
			// it, the id becomes 0 and the code becomes a fixed label, so an unknown id such as
			// 999 is written as id 0.
			if (numberFormat.GetNumberValue().HasValue)
			{
				id = numberFormat.GetNumberValue().Value;
				if (!CultureFormatter.TryGetBuiltinFormat(id, out code))
				{
					id = 0;
					code = StringTable.GetLabel(-535630928);
				}
			}
			else
			{
				// A text value gets 164 plus its position in the palette, matching
				// WriteNumberFormats: the entry at index 2 gets 166. Without a palette the id is
				// 164.
				id = 164 + (numberFormats != null ? numberFormats.IndexOf(numberFormat) : 0);
				code = numberFormat.GetTextValue();
			}

			SpreadsheetExporter.WriteNumberFormat(id, code, writer);
		}

		if (format.GetProtection() != null)
			SpreadsheetExporter.WriteFill(format.GetProtection(), writer);

		if (format.GetFill() != null)
			SpreadsheetExporter.WriteAlignment(format.GetFill(), writer);

		if (format.GetAlignment() != null)
			SpreadsheetExporter.WriteBorder(format.GetAlignment(), writer);

		if (format.GetNumberFormat() != null)
			SpreadsheetExporter.WriteProtection(format.GetNumberFormat(), writer);

		writer.WriteEndElement();
	}

	private static void WriteColors(int[] indexedColors, PropertyBag properties, XmlWriter2 writer)
	{
		// The colors element is skipped only when there are no indexed colors and the bag has no
		// non-empty entry under the key that WriteExtension reads below.
		if (indexedColors == null && (properties == null || string.IsNullOrEmpty(properties[StringTable.GetLabel(-535051594)])))
			return;

		writer.WriteStartElement(StringTable.GetLabel(-535576460));

		if (indexedColors != null)
			SpreadsheetExporter.WriteIndexedColors(indexedColors, writer);

		// This uses the same key as the check above, so whenever the element opened because of the
		// bag, its fragment is written here.
		SpreadsheetExporter.WriteExtension(StringTable.GetLabel(-535051594), properties, writer, null);

		writer.WriteEndElement();
	}

	private static void WriteIndexedColors(int[] indexedColors, XmlWriter2 writer)
	{
		writer.WriteStartElement(StringTable.GetLabel(-535051646));

		// Each int is written as a hex color entry, in array order.
		foreach (var color in indexedColors)
			StyleMapper.WriteHexColor(color, writer);

		writer.WriteEndElement();
	}

	private static void WriteExtension(string key, PropertyBag properties, XmlWriter2 writer, string defaultValue)
	{
		// Falls back to defaultValue when the bag is null or has no entry for the key; a null or
		// empty result writes nothing.
		var value = properties == null ? defaultValue : properties[key] ?? defaultValue;

		if (!string.IsNullOrEmpty(value))
			writer.WriteRaw(value);
	}

	#endregion Methods
}
