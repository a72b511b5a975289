/*
 * Builds the binary styles part of an XLSB package by turning the OutputStyleSheet held by the
 * write context into a flat, ordered list of records. The Write override puts a begin-stylesheet
 * record first. It then emits number formats, fonts, fills, borders, cell-style formats, cell
 * formats, cell styles, differential formats, table styles, colors and any preserved trailing
 * records, and closes with an end record. Most sections wrap one record per item in a begin/end
 * pair and are skipped when their list is null or empty. Differential formats are encoded as lists
 * of typed property entries rather than full records. Table styles, most-recently-used colors and
 * the trailing block can come from preserved binary records.
 */
using GemBox.Collections;
using GemBox.Spreadsheet.OpenXml;
using GemBox.Spreadsheet.OpenXml.Preservation;
using GemBox.Spreadsheet.OpenXml.Styles;
using GemBox.Spreadsheet.Xlsb.Preservation;
using GemBox.Spreadsheet.Xlsb.Records;
using GemBox.Spreadsheet.Xlsb.Structures;
using System.Collections.Generic;

namespace GemBox.Spreadsheet.Xlsb;

/// <summary>
/// Writes the styles part; instances exist only inside the static Write entry point, one per call.
/// </summary>
internal class BinaryStylesWriter : BinaryPartWriter
{
	#region BinaryStylesWriter members

	/// <summary>
	/// Source of every section written; set once by the constructor and only read afterwards.
	/// </summary>
	private readonly OutputStyleSheet styleSheet;

	/// <summary>
	/// Creates a writer over the context's StyleSheet and hands control to the base class's
	/// WritePart, which drives the overridden members below.
	/// </summary>
	public static void Write(WriteContext packageContext) =>
		new BinaryStylesWriter(packageContext, packageContext.StyleSheet).WritePart();

	/// <summary>
	/// Private, so the static Write method is the only way to create a writer.
	/// </summary>
	private BinaryStylesWriter(WriteContext packageContext, OutputStyleSheet styleSheet)
		: base(packageContext) =>
		this.styleSheet = styleSheet;

	#endregion

	#region BinaryPartWriter overrides

	/// <override />
	protected override bool HasData => true;

	/// <override />
	protected override PreservedPartBase PreservedPartCore => null;

	/// <override />
	protected override string DesiredPartPath =>
		SpreadsheetBinaryPartTypes.Styles.GetCommonPath();

	/// <override />
	protected override string PartContentType =>
		SpreadsheetBinaryPartTypes.Styles.ContentType;

	/// <override />
	protected override void Write(IList<Record> records)
	{
		// The as cast gives null when the stylesheet holds no preserved elements or holds them in
		// another form; the preserved lookups below use null-conditional access for that case.
		var preservedElements = styleSheet.PreservedElements as PreservedBinaryRecords;

		// The opening record must precede every section, and the closing record at the end must
		// follow them all.
		records.Add(new BrtBeginStyleSheet());

		// Sections are appended in the order they appear in the part. Cell formats and cell-style
		// formats refer to number formats, fonts, fills and borders by the ids and positions
		// written in the first four sections.
		WriteNumberFormats(styleSheet.Numbers, records);
		WriteFonts(styleSheet.Fonts, records);
		WriteFills(styleSheet.Fills, records);
		WriteBorders(styleSheet.Borders, records);
		WriteCellStyleFormats(styleSheet.CellStyleXfs, styleSheet.Alignments, styleSheet.Protections, records);
		WriteCellFormats(styleSheet.CellXfs, styleSheet.Alignments, styleSheet.Protections, records);
		// Reads the same CellStyleXfs list as WriteCellStyleFormats, producing one named style
		// record per cell-style format.
		WriteCellStyles(styleSheet.CellStyleXfs, records);
		// Receives Numbers so differential number formats without an explicit id can be assigned
		// one. The number formats section has already been written by then, so ids handed out
		// there do not add BrtFmt records.
		WriteDifferentialFormats(styleSheet.DifferentialFormats, styleSheet.Numbers, records);
		// Writes preserved table style records when present, otherwise an empty default section.
		WriteTableStyles(preservedElements, records);
		WriteColors(styleSheet.IndexedColors, preservedElements, records);
		// Preserved records stored under the END key go after all generated sections and just
		// before the closing record.
		records.AddRange(preservedElements?["END"]);

		records.Add(new BrtEndStyleSheet());
	}

	#endregion

	#region WriteNumberFormats

	/// <summary>
	/// Writes one BrtFmt per custom number format, preceded by a count equal to the list size. Ids
	/// are positional and start at 164, so the first entry gets 164 and the third gets 166.
	/// </summary>
	private static void WriteNumberFormats(IList<Styles.NumberData> numbersData, IList<Record> records)
	{
		// Check whether Number Formats should be written.
		if (numbersData == null || numbersData.Count <= 0)
			return;

		// Start writing Number Formats element.
		records.Add(new BrtBeginFmts()
		{
			Count = (uint) numbersData.Count
		});

		// Iterate through all Number Formats.
		int formatIndex = 164;
		// The post-increment hands each format the current id before advancing, matching the 164 +
		// index scheme that WriteDifferentialNumberFormat uses for formats without an explicit id.
		foreach (var formatData in numbersData)
			WriteNumberFormat(formatIndex++, formatData.FormatCode, records);

		// End writing Number Formats element.
		records.Add(new BrtEndFmts());
	}

	/// <summary>
	/// formatId is narrowed to ushort for the record.
	/// </summary>
	private static void WriteNumberFormat(int formatId, string formatCode, IList<Record> records) =>
		records.Add(new BrtFmt()
		{
			FormatId = (ushort) formatId,
			FormatCode = formatCode
		});

	#endregion

	#region WriteFonts

	/// <summary>
	/// Emits the fonts section with its count, delegating each entry to WriteFont in list order.
	/// </summary>
	private static void WriteFonts(IList<Styles.FontData> fontsData, IList<Record> records)
	{
		// Check whether Fonts should be written.
		if (fontsData == null || fontsData.Count <= 0)
			return;

		// Start writing Fonts element.
		records.Add(new BrtBeginFonts()
		{
			Count = (uint) fontsData.Count
		});

		// Iterate through all Fonts.
		foreach (var fontData in fontsData)
			WriteFont(fontData, records);

		// End writing Fonts element.
		records.Add(new BrtEndFonts());
	}

	/// <summary>
	/// Internal, unlike the other item writers, and appends exactly one BrtFont per call.
	/// </summary>
	internal static void WriteFont(Styles.FontData fontData, IList<Record> records)
	{
		// Any property whose source value is absent keeps the BrtFont default.
		BrtFont font = new BrtFont();

		// Write Font Name.
		if (!string.IsNullOrEmpty(fontData.Name))
			font.Name = fontData.Name;

		// Write Charset.
		if (fontData.Charset.HasValue)
			font.Charset = (byte) fontData.Charset;

		// Write Bold
		font.Weight = (ushort) ((!fontData.Bold.HasValue || !fontData.Bold.Value) ? 400 : 700);

		// Write Italic.
		if (fontData.Italic.HasValue)
			font.FontFlags.Italic = fontData.Italic.Value;

		// Write Strike Through.
		if (fontData.StrikeThrough.HasValue)
			font.FontFlags.Strikeout = fontData.StrikeThrough.Value;

		// Write Color.
		if (fontData.Color.HasValue)
			font.Color = fontData.Color.Value.ConvertToBrtColor();

		// Write Size.
		if (fontData.SizeTwip.HasValue)
			font.Height = (ushort) fontData.SizeTwip;

		// Write Underline.
		if (fontData.Underline.HasValue)
			font.Underline = fontData.Underline.Value.FromUnderlineStyle();

		// Write Vertical Align
		if (fontData.VerticalAlignment.HasValue)
			font.ScriptType = fontData.VerticalAlignment.Value.FromScriptPosition();

		// Write Scheme
		if (fontData.Scheme != null)
			font.FontScheme = fontData.Scheme.FromScheme();

		// Write Font.
		records.Add(font);
	}

	#endregion

	#region WriteFillsData

	/// <summary>
	/// Emits the fills section with its count; each entry becomes exactly one BrtFill.
	/// </summary>
	private static void WriteFills(IList<Styles.FillData> fillsData, IList<Record> records)
	{
		// Check whether Fills should be written.
		if (fillsData == null || fillsData.Count <= 0)
			return;

		// Start writing Fills element.
		records.Add(new BrtBeginFills()
		{
			Count = (uint) fillsData.Count
		});

		// Iterate through all Fills.
		foreach (var fillData in fillsData)
			WriteFill(fillData, records);

		// End writing Fills element.
		records.Add(new BrtEndFills());
	}

	/// <summary>
	/// A fill whose ItemFillType matches neither case is still written, with BrtFill defaults.
	/// </summary>
	private static void WriteFill(Styles.FillData fillData, IList<Record> records)
	{
		// Create Fill element.
		BrtFill fill = new BrtFill();

		// Write Pattern or Gradient fill.
		switch (fillData.ItemFillType)
		{
		// The Item payload must be of the type matching ItemFillType; otherwise the cast throws
		// InvalidCastException.
		case Styles.ItemFillType.Pattern:
			WritePatternFill((Styles.PatternFillData) fillData.Item, fill);
			break;
		case Styles.ItemFillType.Gradient:
			WriteGradientFillData((Styles.GradientFillData) fillData.Item, fill);
			break;
		}

		// Write Fill.
		records.Add(fill);
	}

	/// <summary>
	/// A missing pattern type leaves the record default. Missing colors are written as
	/// BrtColor.Default rather than left unset.
	/// </summary>
	private static void WritePatternFill(Styles.PatternFillData patternFillData, BrtFill fill)
	{
		// Write Pattern Fill Type.
		if (patternFillData.PatternType.HasValue)
			fill.FillType = patternFillData.PatternType.Value.FromFillPatternStyle();

		// Write Foreground Color.
		fill.ForegroundColor = patternFillData.ForegroundColor.HasValue
			? patternFillData.ForegroundColor.Value.ConvertToBrtColor()
			: BrtColor.Default;

		// Write Background Color.
		fill.BackgroundColor = patternFillData.BackgroundColor.HasValue
			? patternFillData.BackgroundColor.Value.ConvertToBrtColor()
			: BrtColor.Default;
	}

	/// <summary>
	/// Maps gradient data onto the same BrtFill record used for patterns.
	/// </summary>
	private static void WriteGradientFillData(Styles.GradientFillData gradientFillData, BrtFill fill)
	{
		// The gradient path sets FillType to 40 in place of a pattern type.
		fill.FillType = 40;

		fill.GradientType = gradientFillData.GradientType.FromGradientType();
		// Angle and the four fill-to edges are copied unconditionally, without conversion.
		fill.GradientAngle = gradientFillData.Degree;
		fill.FillToLeft = gradientFillData.Left;
		fill.FillToRight = gradientFillData.Right;
		fill.FillToTop = gradientFillData.Top;
		fill.FillToBottom = gradientFillData.Bottom;

		// Write Gradient Stop.
		if (gradientFillData.Stops != null && gradientFillData.Stops.Count > 0)
		{
			// Stops are converted and appended in list order. A null or empty Stops list leaves
			// GradientStops as the record created it.
			foreach (var stop in gradientFillData.Stops)
			{
				fill.GradientStops.Add(stop.ConvertGradientStop());
			}
		}
	}

	#endregion

	#region WriteBorders

	/// <summary>
	/// Emits the borders section with its count, one BrtBorder per entry.
	/// </summary>
	private static void WriteBorders(IList<Styles.BorderData> bordersData, IList<Record> records)
	{
		// Check whether Borders should be written.
		if (bordersData == null || bordersData.Count <= 0)
			return;

		// Start writing Borders element.
		records.Add(new BrtBeginBorders()
		{
			Count = (uint) bordersData.Count
		});

		// Iterate through all Borders.
		foreach (var borderData in bordersData)
			WriteBorder(borderData, records);

		// End writing Borders element.
		records.Add(new BrtEndBorders());
	}

	/// <summary>
	/// All five sides and both diagonal flags are always written. BorderData's vertical and
	/// horizontal members, which the differential writer uses, have no slot in this record.
	/// </summary>
	private static void WriteBorder(Styles.BorderData border, IList<Record> records)
	{
		BrtBorder brtBorder = new BrtBorder();

		brtBorder.DiagonalUp = border.DiagonalUp;
		brtBorder.DiagonalDown = border.DiagonalDown;
		brtBorder.BorderLeft = border.Left.ConvertSingleBorder();
		brtBorder.BorderRight = border.Right.ConvertSingleBorder();
		brtBorder.BorderTop = border.Top.ConvertSingleBorder();
		brtBorder.BorderBottom = border.Bottom.ConvertSingleBorder();
		brtBorder.BorderDiagonal = border.Diagonal.ConvertSingleBorder();

		records.Add(brtBorder);
	}

	#endregion

	#region WriteCellStyleFormats

	/// <summary>
	/// Unlike the other sections, the begin record for cell-style formats carries no count. Each
	/// entry goes through the shared WriteFormat, since a CellStyleXf is passed where an Xf is
	/// expected.
	/// </summary>
	private static void WriteCellStyleFormats(
		IList<CellStyleXf> formats,
		IList<Styles.AlignmentData> alignments,
		IList<Styles.ProtectionData> protections,
		IList<Record> records)
	{
		// Check whether CellStyleXfs should be written.
		if (formats == null || formats.Count <= 0)
			return;

		// Start writing CellStyleXfs element.
		records.Add(new BrtBeginCellStyleXFs());

		// Iterate through all CellStyleXfs.
		foreach (var format in formats)
			WriteFormat(format, alignments, protections, records);

		// End writing CellStyleXfs element.
		records.Add(new BrtEndCellStyleXFs());
	}

	#endregion

	#region WriteCellFormats

	/// <summary>
	/// Emits the cell formats section through the same WriteFormat used for cell-style formats,
	/// with no count on the begin record.
	/// </summary>
	private static void WriteCellFormats(
		IList<Xf> formats,
		IList<Styles.AlignmentData> alignments,
		IList<Styles.ProtectionData> protections,
		IList<Record> records)
	{
		// Check whether CellXfs should be written.
		if (formats == null || formats.Count <= 0)
			return;

		// Start writing CellXfs element.
		records.Add(new BrtBeginCellXFs());

		// Iterate through all CellXfs.
		foreach (var format in formats)
			WriteFormat(format, alignments, protections, records);

		// End writing CellXfs element.
		records.Add(new BrtEndCellXFs());
	}

	#endregion

	#region WriteFormat

	/// <summary>
	/// Builds one BrtXF from index references into the other sections. Alignment and protection are
	/// looked up by id only when the id is above 0, so entry 0 of those lists is never written. For
	/// example, AlignmentId 3 copies alignments[3] into the record.
	/// </summary>
	private static void WriteFormat(Xf format, IList<Styles.AlignmentData> alignments, IList<Styles.ProtectionData> protections, IList<Record> records)
	{
		// Create Format element.
		BrtXF brtXF = new BrtXF();

		// Ids are narrowed to ushort to fit the record fields.
		brtXF.NumberFormat = (ushort) format.NumberId;
		brtXF.Font = (ushort) format.FontId;
		brtXF.Fill = (ushort) format.FillId;
		brtXF.Border = (ushort) format.BorderId;
		// A format without XfId gets a parent of 65535.
		brtXF.Parent = (ushort) (format.XfId.HasValue ? format.XfId.Value : 65535);

		// Write Extended Attributes.
		if (format.QuotePrefix.HasValue)
			brtXF.QuotePrefix = format.QuotePrefix.Value;
		// Each apply flag is copied only when set; an unset flag keeps the BrtXF default.
		if (format.ApplyNumber.HasValue)
			brtXF.ApplyNumber = format.ApplyNumber.Value;
		if (format.ApplyFont.HasValue)
			brtXF.ApplyFont = format.ApplyFont.Value;
		if (format.ApplyFill.HasValue)
			brtXF.ApplyFill = format.ApplyFill.Value;
		if (format.ApplyBorder.HasValue)
			brtXF.ApplyBorder = format.ApplyBorder.Value;
		if (format.ApplyAlignment.HasValue)
			brtXF.ApplyAlignment = format.ApplyAlignment.Value;
		if (format.ApplyProtection.HasValue)
			brtXF.ApplyProtection = format.ApplyProtection.Value;

		// Write Alignment.
		if (format.AlignmentId > 0)
			WriteAlignment(alignments[format.AlignmentId], brtXF);

		// Write Protection.
		if (format.ProtectionId > 0)
			WriteProtection(protections[format.ProtectionId], brtXF);

		// Write Format.
		records.Add(brtXF);
	}

	/// <summary>
	/// Copies only the set alignment properties onto the format record. Rotation and indent are
	/// narrowed to byte.
	/// </summary>
	private static void WriteAlignment(Styles.AlignmentData alignment, BrtXF record)
	{
		// Write Horizontal Alignment.
		if (alignment.Horizontal.HasValue)
			record.HorizontalAlignment = alignment.Horizontal.Value.FromHorizontalAlignmentStyle();

		// Write Vertical Alignment.
		if (alignment.Vertical.HasValue)
			record.VerticalAlignment = alignment.Vertical.Value.FromVerticalAlignmentStyle();

		// Write Rotation.
		if (alignment.TextRotation.HasValue)
			record.Rotation = (byte) alignment.TextRotation.Value;

		// Write Wrap Text.
		if (alignment.WrapText.HasValue)
			record.Wrap = alignment.WrapText.Value;

		// Write Indent.
		if (alignment.Indent.HasValue)
			record.Indent = (byte) alignment.Indent.Value;

		// Write ShrinkToFit.
		if (alignment.ShrinkToFit.HasValue)
			record.ShrinkToFit = alignment.ShrinkToFit.Value;

		// Write Text Direction
		if (alignment.TextDirection.HasValue)
			record.ReadingOrder = alignment.TextDirection.Value.FromTextDirection();
	}

	/// <summary>
	/// Copies the locked and hidden flags only when each is set.
	/// </summary>
	private static void WriteProtection(Styles.ProtectionData protection, BrtXF record)
	{
		// Write Locked property.
		if (protection.Locked.HasValue)
			record.Locked = protection.Locked.Value;

		// Write Hidden property.
		if (protection.Hidden.HasValue)
			record.Hidden = protection.Hidden.Value;
	}

	#endregion

	#region WriteCellStyles

	/// <summary>
	/// Emits one BrtStyle per cell-style format, with a count equal to the list size.
	/// </summary>
	private static void WriteCellStyles(
		IList<CellStyleXf> cellStyleXfs,
		IList<Record> records)
	{
		// Check whether Styles should be written.
		if (cellStyleXfs == null || cellStyleXfs.Count <= 0)
			return;

		// Start writing Styles element.
		records.Add(new BrtBeginStyles()
		{
			Count = (uint) cellStyleXfs.Count
		});

		// Iterate through all Styles.
		foreach (var cellStyleXf in cellStyleXfs)
			WriteCellStyle(cellStyleXf, records);

		// End writing Styles element.
		records.Add(new BrtEndStyles());
	}

	/// <summary>
	/// CellStyleXfId must have a value, because reading Value on an empty nullable throws
	/// InvalidOperationException. The other style fields are optional.
	/// </summary>
	private static void WriteCellStyle(CellStyleXf cellStyleXf, IList<Record> records)
	{
		// Create Style element.
		BrtStyle brtStyle = new BrtStyle();

		// Write Style name.
		brtStyle.CellStyleName = cellStyleXf.Name;

		// Write Index.
		brtStyle.Index = (uint) cellStyleXf.CellStyleXfId.Value;

		// Write BuiltInStyle.
		if (cellStyleXf.BuiltInId.HasValue)
			brtStyle.BuiltInStyle = (byte) cellStyleXf.BuiltInId.Value;

		// Write Level.
		if (cellStyleXf.ILevel.HasValue)
			brtStyle.Level = (byte) cellStyleXf.ILevel.Value;

		// Write Hidden.
		if (cellStyleXf.Hidden.HasValue)
			brtStyle.StyleFlags.Hidden = cellStyleXf.Hidden.Value;

		// Write CustomBuiltIn.
		if (cellStyleXf.CustomBuiltIn.HasValue)
			brtStyle.StyleFlags.Custom = cellStyleXf.CustomBuiltIn.Value;

		// Write Style.
		records.Add(brtStyle);
	}

	#endregion

	#region WriteDifferentialFormats

	/// <summary>
	/// Emits the differential formats section with its count. Number formats without an id draw
	/// their ids from a new SetCollection built from the stylesheet's numbers, or from an empty one
	/// when numbers is null.
	/// </summary>
	private static void WriteDifferentialFormats(
		IList<Styles.CellFormatData> differentialFormats,
		SetCollection<Styles.NumberData> numbers,
		IList<Record> records)
	{
		// Check whether Differential Formats should be written.
		if (differentialFormats == null || differentialFormats.Count <= 0)
			return;

		numbers = numbers != null ? new SetCollection<Styles.NumberData>(numbers) : new SetCollection<Styles.NumberData>();

		// Start writing Differential Formats element.
		records.Add(new BrtBeginDXFs()
		{
			Count = (uint) differentialFormats.Count
		});

		// Iterate through all Differential Formats.
		foreach (var diffFormat in differentialFormats)
			WriteDifferentialFormat(diffFormat, numbers, records);

		// End writing Differential Formats element.
		records.Add(new BrtEndDXFs());
	}

	/// <summary>
	/// Appends property entries to the record's property list in a fixed order: fill, font, border,
	/// alignment, number format, protection. A null part contributes no entries.
	/// </summary>
	private static void WriteDifferentialFormat(
		Styles.CellFormatData differentialFormat,
		SetCollection<Styles.NumberData> numbers,
		IList<Record> records)
	{
		// Create DXF element.
		BrtDXF brtDXF = new BrtDXF();

		// Write Fill.
		if (differentialFormat.Fill != null)
			WriteDifferentialFill(differentialFormat.Fill, brtDXF.Props.Props);

		// Write Font.
		if (differentialFormat.Font != null)
			WriteDifferentialFont(differentialFormat.Font, brtDXF.Props.Props);

		// Write Border.
		if (differentialFormat.Border != null)
			WriteDifferentialBorder(differentialFormat.Border, brtDXF.Props.Props);

		// Write Alignment.
		if (differentialFormat.Alignment != null)
			WriteDifferentialAlignment(differentialFormat.Alignment, brtDXF.Props.Props);

		// Write Number Format.
		if (differentialFormat.Number != null)
			WriteDifferentialNumberFormat(differentialFormat.Number, numbers, brtDXF.Props.Props);

		// Write Protection.
		if (differentialFormat.Protection != null)
			WriteDifferentialProtection(differentialFormat.Protection, brtDXF.Props.Props);

		// Write DXF.
		records.Add(brtDXF);
	}

	/// <summary>
	/// A fill type matching neither case adds no properties.
	/// </summary>
	private static void WriteDifferentialFill(Styles.FillData fillData, IList<XFProp> props)
	{
		// Write Pattern or Gradient fill.
		switch (fillData.ItemFillType)
		{
			// The Item payload must match ItemFillType, or the cast throws.
			case Styles.ItemFillType.Pattern:
				WriteDifferentialPatternFill((Styles.PatternFillData) fillData.Item, props);
				break;
			case Styles.ItemFillType.Gradient:
				WriteDifferentialGradientFillData((Styles.GradientFillData) fillData.Item, props);
				break;
		}
	}

	/// <summary>
	/// Produces up to three entries, types 0, 1 and 2, one for each of pattern type, foreground and
	/// background that is set.
	/// </summary>
	private static void WriteDifferentialPatternFill(Styles.PatternFillData patternFillData, IList<XFProp> props)
	{
		// Write Fill Type.
		if (patternFillData.PatternType.HasValue)
		{
			props.Add(new XFProp()
			{
				Type = 0,
				Property = patternFillData.PatternType.Value.FromFillPatternStyle(),
			});
		}

		// Write Foreground Color.
		if (patternFillData.ForegroundColor.HasValue)
		{
			props.Add(new XFProp()
			{
				Type = 1,
				Property = patternFillData.ForegroundColor.Value.ConvertToXFPropColor(),
			});
		}

		// Write Background Color.
		if (patternFillData.BackgroundColor.HasValue)
		{
			props.Add(new XFProp()
			{
				Type = 2,
				Property = patternFillData.BackgroundColor.Value.ConvertToXFPropColor(),
			});
		}
	}

	/// <summary>
	/// Always adds one type 3 gradient entry, then one type 4 entry per stop in order. Two stops
	/// therefore yield three entries.
	/// </summary>
	private static void WriteDifferentialGradientFillData(Styles.GradientFillData gradientFillData, IList<XFProp> props)
	{
		// Write Fill Gradient.
		props.Add(new XFProp()
		{
			Type = 3,
			Property = new XFPropGradient()
			{
				GradientType = gradientFillData.GradientType.FromGradientType(),
				GradientAngle = gradientFillData.Degree,
				FillToLeft = gradientFillData.Left,
				FillToRight = gradientFillData.Right,
				FillToTop = gradientFillData.Top,
				FillToBottom = gradientFillData.Bottom,
			},
		});

		// Write Gradient Stop.
		if (gradientFillData.Stops != null && gradientFillData.Stops.Count > 0)
		{
			foreach (var stop in gradientFillData.Stops)
			{
				props.Add(new XFProp()
				{
					Type = 4,
					Property = new XFPropGradientStop()
					{
						Color = stop.Color.ConvertToXFPropColor(),
						Position = stop.Position,
					},
				});
			}
		}
	}

	/// <summary>
	/// Adds one entry per present side, in the order top, bottom, left, right, diagonal, vertical,
	/// horizontal, using types 6 through 12.
	/// </summary>
	private static void WriteDifferentialBorder(Styles.BorderData borderData, IList<XFProp> props)
	{
		WriteSingleDifferentialBorder(borderData.Top, 6, props);
		WriteSingleDifferentialBorder(borderData.Bottom, 7, props);
		WriteSingleDifferentialBorder(borderData.Left, 8, props);
		WriteSingleDifferentialBorder(borderData.Right, 9, props);
		WriteSingleDifferentialBorder(borderData.Diagonal, 10, props);

		WriteSingleDifferentialBorder(borderData.vertical, 11, props);
		WriteSingleDifferentialBorder(borderData.horizontal, 12, props);

		// Diagonal flags produce entries only when true, each carrying the byte 1.
		if (borderData.DiagonalUp)
			props.Add(new XFProp { Type = 13, Property = (byte) 1 });

		if (borderData.DiagonalDown)
			props.Add(new XFProp { Type = 14, Property = (byte) 1 });
	}

	/// <summary>
	/// A side without a value adds nothing. Otherwise its line style and color go into one
	/// XFPropBorder entry.
	/// </summary>
	private static void WriteSingleDifferentialBorder(Styles.SingleBorderData? singleBorder, ushort type, IList<XFProp> props)
	{
		if (singleBorder == null)
			return;

		props.Add(new XFProp
		{
			Type = type,
			Property = new XFPropBorder
			{
				BorderStyle = singleBorder.Value.Style.FromLineStyle(),
				Color = singleBorder.Value.Color.ConvertToXFPropColor(),
			}
		});
	}

	/// <summary>
	/// Adds one entry per set alignment property, using types 15 to 20 and 22. Booleans become byte
	/// 1 or 0; rotation is a byte, while indent is written as a ushort.
	/// </summary>
	private static void WriteDifferentialAlignment(Styles.AlignmentData alignmentData, IList<XFProp> props)
	{
		// Write Horizontal Alignment.
		if (alignmentData.Horizontal.HasValue)
		{
			props.Add(new XFProp
			{
				Type = 15,
				Property = alignmentData.Horizontal.Value.FromHorizontalAlignmentStyle()
			});
		}

		// Write Vertical Alignment.
		if (alignmentData.Vertical.HasValue)
		{
			props.Add(new XFProp
			{
				Type = 16,
				Property = alignmentData.Vertical.Value.FromVerticalAlignmentStyle()
			});
		}

		// Write Rotation.
		if (alignmentData.TextRotation.HasValue)
		{
			props.Add(new XFProp
			{
				Type = 17,
				Property = (byte) alignmentData.TextRotation.Value
			});
		}

		// Write Indent.
		if (alignmentData.Indent.HasValue)
		{
			props.Add(new XFProp
			{
				Type = 18,
				Property = (ushort) alignmentData.Indent.Value
			});
		}

		// Write Text Direction
		if (alignmentData.TextDirection.HasValue)
		{
			props.Add(new XFProp
			{
				Type = 19,
				Property = alignmentData.TextDirection.Value.FromTextDirection()
			});
		}

		// Write Wrap Text.
		if (alignmentData.WrapText.HasValue)
		{
			props.Add(new XFProp
			{
				Type = 20,
				Property = (byte) (alignmentData.WrapText.Value ? 1 : 0)
			});
		}

		// Write ShrinkToFit.
		if (alignmentData.ShrinkToFit.HasValue)
		{
			props.Add(new XFProp
			{
				Type = 22,
				Property = (byte) (alignmentData.ShrinkToFit.Value ? 1 : 0)
			});
		}
	}

	/// <summary>
	/// Adds one entry per set font property, using types 5, 24 to 29, 34, 36 and 37. Unlike
	/// WriteFont, Bold is written only when set, converted by FromBold.
	/// </summary>
	private static void WriteDifferentialFont(Styles.FontData fontData, IList<XFProp> props)
	{
		// Write Color.
		if (fontData.Color.HasValue)
		{
			props.Add(new XFProp
			{
				Type = 5,
				Property = fontData.Color.Value.ConvertToXFPropColor()
			});
		}

		// Write Font Name.
		if (!string.IsNullOrEmpty(fontData.Name))
		{
			props.Add(new XFProp
			{
				Type = 24,
				Property = fontData.Name
			});
		}

		// Write Bold
		if (fontData.Bold.HasValue)
		{
			props.Add(new XFProp
			{
				Type = 25,
				Property = fontData.Bold.Value.FromBold()
			});
		}

		// Write Underline
		if (fontData.Underline.HasValue)
		{
			props.Add(new XFProp
			{
				Type = 26,
				Property = fontData.Underline.Value.FromUnderlineStyle()
			});
		}

		// Write Vertical Align
		if (fontData.VerticalAlignment.HasValue)
		{
			props.Add(new XFProp
			{
				Type = 27,
				Property = fontData.VerticalAlignment.Value.FromScriptPosition()
			});
		}

		// Write Italic.
		if (fontData.Italic.HasValue)
		{
			props.Add(new XFProp
			{
				Type = 28,
				Property = (byte) (fontData.Italic.Value ? 1 : 0)
			});
		}

		// Write Strike Through.
		if (fontData.StrikeThrough.HasValue)
		{
			props.Add(new XFProp
			{
				Type = 29,
				Property = (byte) (fontData.StrikeThrough.Value ? 1 : 0)
			});
		}

		// Write Charset.
		if (fontData.Charset.HasValue)
		{
			props.Add(new XFProp
			{
				Type = 34,
				Property = (byte) fontData.Charset.Value
			});
		}

		// Write Size.
		if (fontData.SizeTwip.HasValue)
		{
			// The size is written in twips.
			props.Add(new XFProp
			{
				Type = 36,
				Property = (uint) fontData.SizeTwip.Value
			});
		}

		// Write Scheme
		if (fontData.Scheme != null)
		{
			props.Add(new XFProp
			{
				Type = 37,
				Property = fontData.Scheme.FromScheme()
			});
		}
	}

	/// <summary>
	/// Always adds two entries: the format code (type 38) and the format id (type 41).
	/// </summary>
	private static void WriteDifferentialNumberFormat(Styles.NumberData numberData, SetCollection<Styles.NumberData> numbers, IList<XFProp> props)
	{
		int formatId;
		string formatCode;

		// An explicit id keeps its implied format code. An id with no implied code falls back to
		// id 0 with the code "General".
		if (numberData.FormatId != null)
		{
			formatId = numberData.FormatId.Value;
			if (!formatId.TryGetImpliedFormatCode(out formatCode))
			{
				formatId = 0;
				formatCode = "General";
			}
		}
		else
		{
			// Without an explicit id, the position from GetOrAdd is offset by 164. A result of 2
			// gives 166, the id WriteNumberFormats gave the third stylesheet entry.
			formatId = 164 + (numbers != null ? numbers.GetOrAdd(numberData) : 0);
			formatCode = numberData.FormatCode;
		}

		// Write Number Format.
		props.Add(new XFProp()
		{
			Type = 38,
			Property = formatCode
		});

		props.Add(new XFProp()
		{
			Type = 41,
			Property = (ushort) formatId
		});
	}

	/// <summary>
	/// Adds entries 43 and 44 for locked and hidden, each only when set and as byte 1 or 0.
	/// </summary>
	private static void WriteDifferentialProtection(Styles.ProtectionData protectionData, IList<XFProp> props)
	{
		// Write Locked Property.
		if (protectionData.Locked.HasValue)
		{
			props.Add(new XFProp
			{
				Type = 43,
				Property = (byte) (protectionData.Locked.Value ? 1 : 0)
			});
		}

		// Write Hidden Property.
		if (protectionData.Hidden.HasValue)
		{
			props.Add(new XFProp
			{
				Type = 44,
				Property = (byte) (protectionData.Hidden.Value ? 1 : 0)
			});
		}
	}

	#endregion

	#region WriteTableStyles

	/// <summary>
	/// Preserved TABLESTYLES records, when present, replace the generated section entirely.
	/// </summary>
	private void WriteTableStyles(PreservedBinaryRecords preservedRecords, IList<Record> records)
	{
		// Write preserved Table Styles.
		if (preservedRecords?["TABLESTYLES"] != null)
		{
			records.AddRange(preservedRecords?["TABLESTYLES"]);
			return;
		}

		// Start writing Table Styles.

		records.Add(new BrtBeginTableStyles()
		{
			Count = 0,
			DefaultTableStyle = "TableStyleMedium2",
			DefaultPivotTableStyle = "PivotStyleLight16",
		});

		records.Add(new BrtEndTableStyles());

		// End writing Table Styles.
	}

	#endregion

	#region WriteColors

	/// <summary>
	/// The palette section is skipped only when there are no indexed colors and no preserved
	/// most-recently-used colors. Otherwise the indexed colors come first, then any preserved
	/// MRUCOLORS records.
	/// </summary>
	private static void WriteColors(int[] indexedColors, PreservedBinaryRecords preservedElements, IList<Record> records)
	{
		// Check whether Colors elements should be written.
		if (indexedColors == null && (preservedElements == null || preservedElements["MRUCOLORS"].Count == 0))
			return;

		// Start writing Colors element.
		records.Add(new BrtBeginColorPalette());

		// Write Indexed Colors.
		if (indexedColors != null)
			WriteColorIndexes(indexedColors, records);

		// Write preserved Mru Colors.
		records.AddRange(preservedElements?["MRUCOLORS"]);

		// End writing Colors element.
		records.Add(new BrtEndColorPalette());
	}

	/// <summary>
	/// Writes one BrtIndexedColor per array entry in array order, wrapped in begin/end
	/// indexed-color records.
	/// </summary>
	private static void WriteColorIndexes(int[] indexedColors, IList<Record> records)
	{
		// Start writing Indexed Colors element.
		records.Add(new BrtBeginIndexedColors());

		foreach (var indexedColor in indexedColors)
		{
			// Each int is split by ColorHelper into red, green and blue, and only those three
			// components are stored, each narrowed to a byte.
			records.Add(new BrtIndexedColor()
			{
				Red = (byte) ColorHelper.ToR(indexedColor),
				Green = (byte) ColorHelper.ToG(indexedColor),
				Blue = (byte) ColorHelper.ToB(indexedColor)
			});
		}

		// End writing Indexed Colors element.
		records.Add(new BrtEndIndexedColors());
	}

	#endregion
}
