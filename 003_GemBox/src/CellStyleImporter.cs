/*
 * Loads a style sheet from a package part into an ImportedStyleSheet. ImportStyles builds an
 * importer, runs the base LoadContent and returns whatever ReadContent stored through SetResult,
 * using the given cell style collection and font substitutions. The static Read* methods each walk
 * records from the ContentReader and build style objects for one section. Each returns when that
 * section's closing record type appears and throws InvalidOperationException if the records run
 * out first. Create* methods turn single records into fonts, fills, borders, alignments and
 * formats through StyleValueConverter, and the GetOrCreate* helpers let differential formats build
 * only the parts their properties touch.
 */
using System;
using System.Collections.Generic;

internal sealed partial class CellStyleImporter : AssetLoader {

	private readonly GemBox.Spreadsheet.CellStyleCollection cellStyles;
	private readonly TextSettings2 fontSubstitutions;
	/// <summary>
	/// Stays null until ReadContent runs, so GetResult before loading returns null.
	/// </summary>
	private ImportedStyleSheet result;

	private CellStyleImporter(string path, PackageLoadContext context, GemBox.Spreadsheet.CellStyleCollection cellStyles, TextSettings2 fontSubstitutions)
		: base(path, context) {

		this.cellStyles = cellStyles;
		this.fontSubstitutions = fontSubstitutions;
	}

	public ImportedStyleSheet GetResult() {
		return this.result;
	}

	private void SetResult(ImportedStyleSheet value) {
		this.result = value;
	}

	public static ImportedStyleSheet ImportStyles(string path, PackageLoadContext context, GemBox.Spreadsheet.CellStyleCollection cellStyles, TextSettings2 fontSubstitutions) {
		var importer = new CellStyleImporter(path, context, cellStyles, fontSubstitutions);
		// GetResult below only has a value if this load reached ReadContent; otherwise the import
		// returns null.
		importer.LoadContent();
		return importer.GetResult();
	}

	protected override bool IsDeferred() {
		return true;
	}

	protected override UniqueItemSet GetEntries() {
		return null;
	}

	protected override void OnLoaded() {
	}

	protected override void ReadContent(ContentReader reader) {
		this.SetResult(ReadStyleSheet(reader, this.cellStyles, this.fontSubstitutions));
	}

	/// <summary>
	/// Collects number format codes keyed by format id, all stored as text values, and returns on
	/// an EmptyBiffRecord. When an id repeats, the later record wins: two records for id 164 leave
	/// only the second code.
	/// </summary>
	static Dictionary<int, IntOrStringValue> ReadNumberFormats(ContentReader reader) {
		var dictionary = new Dictionary<int, IntOrStringValue>();

		foreach (RecordBase4 record in reader) {
			// A FixedRecordType record makes the reader skip 38 records before the loop resumes;
			// ReadDifferentialFormats does the same.
			if (record is FixedRecordType) {
				reader.SkipRecords(38);
				continue;
			}

			var formatRecord = record as NumberFormatRecord;

			if (formatRecord != null) {
				if (dictionary.ContainsKey(formatRecord.GetFormatId())) {
					var format = new IntOrStringValue();
					format.SetTextValue(formatRecord.GetFormatCode());
					dictionary[formatRecord.GetFormatId()] = format;
				} else {
					var format = new IntOrStringValue();
					format.SetTextValue(formatRecord.GetFormatCode());
					dictionary.Add(formatRecord.GetFormatId(), format);
				}
			} else if (record is EmptyBiffRecord) {
				return dictionary;
			}
		}

		// Reached only when the records end without an EmptyBiffRecord, so a truncated section
		// fails instead of yielding a partial map.
		throw new InvalidOperationException(StringTable.GetLabel(-535156574));
	}

	/// <summary>
	/// Builds one CharacterFormat per StreamRecord in record order, so a font's list position
	/// matches its position in the section; stops at PlaceholderRecord2.
	/// </summary>
	static List<CharacterFormat> ReadFonts(ContentReader reader, TextSettings2 fontSubstitutions) {
		var list = new List<CharacterFormat>();

		foreach (RecordBase4 record in reader) {
			var fontRecord = record as StreamRecord;

			if (fontRecord != null) {
				list.Add(CreateFont(fontRecord, fontSubstitutions));
			} else if (record is PlaceholderRecord2) {
				return list;
			}
		}

		throw new InvalidOperationException(StringTable.GetLabel(-535156483));
	}

	/// <summary>
	/// Maps a font record field by field. The GetVersion value becomes the size in twips, a
	/// GetFlags value of 700 or more sets bold (400 gives regular, 700 bold), and GetTier becomes
	/// the font family.
	/// </summary>
	static CharacterFormat CreateFont(StreamRecord fontRecord, TextSettings2 fontSubstitutions) {
		var font = new CharacterFormat();
		font.SetFontSizeTwips((int)fontRecord.GetVersion());
		font.SetItalic(fontRecord.GetHeader().IsItalic());
		font.SetStrikethrough(fontRecord.GetHeader().IsStrikeout());
		font.SetBold(fontRecord.GetFlags() >= 700);
		font.SetScriptPosition(StyleValueConverter.ToScriptPosition(fontRecord.GetLength()));
		font.SetUnderline(StyleValueConverter.ToUnderlineStyle(fontRecord.GetKind()));
		font.SetFontFamily((int)fontRecord.GetTier());
		font.SetColor(StyleValueConverter.ReadColor((ColorReference)fontRecord.GetBody()));
		font.SetFontNameEastAsia(StyleValueConverter.ToSchemeName(fontRecord.GetChecksum()));
		font.SetFontName(fontRecord.GetName());

		// The east-asia name comes from the record's checksum value through ToSchemeName and
		// serves as the key into fontSubstitutions. A non-empty substitute overrides the name read
		// from the record, while a null or empty one keeps it.
		string substitute = fontSubstitutions[font.GetFontNameEastAsia()];

		if (!string.IsNullOrEmpty(substitute)) {
			font.SetFontName(substitute);
		}

		return font;
	}

	/// <summary>
	/// Builds one ProtectionFormat per FillRecord, in order, ending at EmptyRecord7.
	/// </summary>
	static List<ProtectionFormat> ReadFills(ContentReader reader) {
		var list = new List<ProtectionFormat>();

		foreach (RecordBase4 record in reader) {
			var fillRecord = record as FillRecord;

			if (fillRecord != null) {
				list.Add(CreateFill(fillRecord));
			} else if (record is EmptyRecord7) {
				return list;
			}
		}

		throw new InvalidOperationException(StringTable.GetLabel(-535156727));
	}

	static ProtectionFormat CreateFill(FillRecord fillRecord) {
		var fill = new ProtectionFormat();
		RecordBase fillData;

		// Pattern type 40 selects a gradient fill; every other value, including 0, builds a
		// pattern fill from the same record.
		if (fillRecord.GetPatternType() != 40u) {
			fillData = CreatePatternFill(fillRecord);
		} else {
			fillData = CreateGradientFill(fillRecord);
		}

		fill.SetFillData(fillData);
		return fill;
	}

	static PatternFill CreatePatternFill(FillRecord fillRecord) {
		var patternFill = new PatternFill();
		patternFill.SetPatternStyle(StyleValueConverter.ToFillPattern(fillRecord.GetPatternType()));
		patternFill.SetForegroundColor(StyleValueConverter.ReadColor((ColorReference)fillRecord.GetForegroundColor()));
		patternFill.SetBackgroundColor(StyleValueConverter.ReadColor((ColorReference)fillRecord.GetBackgroundColor()));
		return patternFill;
	}

	/// <summary>
	/// Copies the gradient type, the degree and the four edge values, then converts each
	/// GradientStopRecord into a ScaledValue.
	/// </summary>
	static BorderStyle3 CreateGradientFill(FillRecord fillRecord) {
		var gradientFill = new BorderStyle3();
		gradientFill.SetGradientType(StyleValueConverter.ToLinearOrPath(fillRecord.GetGradientType()));
		gradientFill.SetDegree(fillRecord.GetDegree());
		gradientFill.SetLeft(fillRecord.GetLeft());
		gradientFill.SetRight(fillRecord.GetRight());
		gradientFill.SetTop(fillRecord.GetTop());
		gradientFill.SetBottom(fillRecord.GetBottom());

		var stops = new List<ScaledValue>();

		foreach (GradientStopRecord stop in fillRecord.GetStops()) {
			stops.Add(StyleValueConverter.ReadBorderEntry(stop));
		}

		// With no stop records the stops are left unset rather than set to an empty list.
		if (stops.Count > 0) {
			gradientFill.SetStops(stops.AsReadOnly());
		}

		return gradientFill;
	}

	/// <summary>
	/// Reads BorderRecords until an ExtendedRecord closes the section.
	/// </summary>
	static List<CellBorders2> ReadBorders(ContentReader reader) {
		var list = new List<CellBorders2>();

		foreach (RecordBase4 record in reader) {
			var borderRecord = record as BorderRecord;

			if (borderRecord != null) {
				list.Add(CreateBorders(borderRecord));
			} else if (record is ExtendedRecord) {
				return list;
			}
		}

		throw new InvalidOperationException(StringTable.GetLabel(-535156699));
	}

	/// <summary>
	/// The diagonal up and down flags copy straight across, and each of the five edges goes through
	/// ReadDiagonalBorder.
	/// </summary>
	static CellBorders2 CreateBorders(BorderRecord borderRecord) {
		var borders = new CellBorders2();
		borders.SetDiagonalUpSet(borderRecord.GetDiagonalUp());
		borders.SetDiagonalDownSet(borderRecord.GetDiagonalDown());
		borders.SetLeft(StyleValueConverter.ReadDiagonalBorder(borderRecord.GetLeft()));
		borders.SetRight(StyleValueConverter.ReadDiagonalBorder(borderRecord.GetRight()));
		borders.SetTop(StyleValueConverter.ReadDiagonalBorder(borderRecord.GetTop()));
		borders.SetBottom(StyleValueConverter.ReadDiagonalBorder(borderRecord.GetBottom()));
		borders.SetDiagonal(StyleValueConverter.ReadDiagonalBorder(borderRecord.GetDiagonal()));
		return borders;
	}

	/// <summary>
	/// Fills a new T from a ChartPropertiesRecord: four index values copied directly, an optional
	/// level and seven show flags. The alignment and protection are built from the same record,
	/// each passed through its palette's GetOrAdd, and the returned values are stored in
	/// ColumnOffset and EndRow.
	/// </summary>
	static T CreateCellFormat<T>(ChartPropertiesRecord formatRecord, ColorPalette<CellAlignment> alignments, ColorPalette<NullableBoolPair> protections)
		where T : SheetViewSettings, new() {

		var format = new T();
		format.SetRowOffset(formatRecord.GetValueIndex());
		format.SetRowCount(formatRecord.GetAxisIndex());
		format.SetStartRow(formatRecord.GetGroupIndex());
		format.SetColumnCount(formatRecord.GetSeriesIndex());

		if (formatRecord.GetCategoryIndex() != 65535) {
			// A category index of 65535 leaves the level unset; any other value, such as 3, is
			// stored as the level.
			format.SetLevel((int)formatRecord.GetCategoryIndex());
		}

		format.SetShowSeventhFlag(formatRecord.GetVisible());
		format.SetShowFirstFlag(formatRecord.GetShadow());
		format.SetShowThirdFlag(formatRecord.GetBubble());
		format.SetShowFifthFlag(formatRecord.GetReversed());
		format.SetShowFourthFlag(formatRecord.GetExplosion());
		format.SetShowSecondFlag(formatRecord.GetPie3D());
		format.SetShowSixthFlag(formatRecord.GetFilled());
		format.SetColumnOffset(alignments.GetOrAdd(CreateAlignment(formatRecord)));
		format.SetEndRow(protections.GetOrAdd(CreateProtection(formatRecord)));
		return format;
	}

	/// <summary>
	/// Shape offset, angle and label position go through StyleValueConverter, while marker size and
	/// marker type are cast to int for rotation and indent. Two booleans give wrap and shrink.
	/// </summary>
	static CellAlignment CreateAlignment(ChartPropertiesRecord formatRecord) {
		var alignment = new CellAlignment();
		alignment.SetHorizontalAlignment(StyleValueConverter.ToHorizontalAlignment(formatRecord.GetShapeOffset()));
		alignment.SetVerticalAlignment(StyleValueConverter.ToVerticalAlignment(formatRecord.GetAngle()));
		alignment.SetRotation((int)formatRecord.GetMarkerSize());
		alignment.SetWrapText(formatRecord.GetShowValue());
		alignment.SetIndent((int)formatRecord.GetMarkerType());
		alignment.SetShrinkToFit(formatRecord.GetShowSeriesName());
		alignment.SetTextDirection(StyleValueConverter.ToTextDirection(formatRecord.GetLabelPosition()));
		return alignment;
	}

	/// <summary>
	/// GetShowLegendKey becomes Enabled and GetSmooth becomes Visible.
	/// </summary>
	static NullableBoolPair CreateProtection(ChartPropertiesRecord formatRecord) {
		var protection = new NullableBoolPair();
		protection.SetEnabled(formatRecord.GetShowLegendKey());
		protection.SetVisible(formatRecord.GetSmooth());
		return protection;
	}

	/// <summary>
	/// Applies StyleRecord data to the existing entries of styles, indexed by each record's xf
	/// index, until a BlankRecord2 ends the section. A null list returns at once without reading
	/// any records.
	/// </summary>
	static void ReadNamedStyles(ContentReader reader, IList<CellStyleRecord2> styles) {
		if (styles == null) {
			return;
		}

		foreach (RecordBase4 record in reader) {
			var styleRecord = record as StyleRecord;

			if (styleRecord != null) {
				int index = (int)styleRecord.GetXfIndex();

				// Records pointing outside the list are skipped: with three styles, xf index 5
				// changes nothing.
				if (index < 0 || index >= styles.Count) {
					continue;
				}

				ApplyNamedStyle(styleRecord, styles[index], index);
			} else if (record is BlankRecord2) {
				return;
			}
		}

		throw new InvalidOperationException(StringTable.GetLabel(-535156621));
	}

	/// <summary>
	/// Writes the name and the xf index into the style, and writes the built-in id only when the
	/// flags mark the style as built in.
	/// </summary>
	static void ApplyNamedStyle(StyleRecord styleRecord, CellStyleRecord2 style, int index) {
		style.SetName(styleRecord.GetName());
		style.SetXfIndex(index);

		if (styleRecord.GetFlags().IsBuiltIn()) {
			style.SetBuiltInId((int)styleRecord.GetBuiltInId());
		}

		// The id is read again regardless of that flag, so the outline check below looks at it for
		// every record.
		byte builtInId = styleRecord.GetBuiltInId();

		// Only ids 1 and 2 carry an outline level, and only levels 0 through 6 are kept; a level
		// of 7 leaves the style unchanged.
		if (builtInId == 1 || builtInId == 2) {
			int outlineLevel = styleRecord.GetOutlineLevel();

			if (outlineLevel >= 0 && outlineLevel <= 6) {
				style.SetOutlineLevel(outlineLevel);
			}
		}

		style.SetHidden(styleRecord.GetFlags().IsHidden());
		style.SetCustomBuiltIn(styleRecord.GetFlags().IsCustomBuiltIn());
	}

	/// <summary>
	/// Builds one StyleOverrides per WrappedRecord, skipping 38 records after each FixedRecordType,
	/// until a FormatListEndRecord.
	/// </summary>
	static List<StyleOverrides> ReadDifferentialFormats(ContentReader reader, TextSettings2 fontSubstitutions) {
		var list = new List<StyleOverrides>();

		foreach (RecordBase4 record in reader) {
			if (record is FixedRecordType) {
				reader.SkipRecords(38);
				continue;
			}

			var formatRecord = record as WrappedRecord;

			if (formatRecord != null) {
				list.Add(CreateDifferentialFormat(formatRecord, fontSubstitutions));
			} else if (record is FormatListEndRecord) {
				return list;
			}
		}

		throw new InvalidOperationException(StringTable.GetLabel(-535155840));
	}

	/// <summary>
	/// Walks the record body's typed properties and applies each one to the matching part of a
	/// StyleOverrides, creating that part on first use. Type codes without a case, such as 21 or
	/// 30, are ignored. Gradient stops are gathered first and attached after the loop.
	/// </summary>
	static StyleOverrides CreateDifferentialFormat(WrappedRecord formatRecord, TextSettings2 fontSubstitutions) {
		var format = new StyleOverrides();
		var gradientStops = new List<ScaledValue>();

		foreach (TaggedValue6 property in formatRecord.GetBody().GetProperties()) {
			// The boxed value's runtime type differs by code, so each case unboxes to the exact
			// type it expects before any widening, as in (uint)(int)value for code 0.
			object value = property.GetValue();

			switch (property.GetTypeCode()) {
				case 0:
					GetOrCreatePatternFill(format).SetPatternStyle(StyleValueConverter.ToFillPattern((uint)(int)value));
					break;

				case 1:
					GetOrCreatePatternFill(format).SetForegroundColor(StyleValueConverter.ReadColor((ColorReference)(ExtendedHeaderRecord)value));
					break;

				case 2:
					GetOrCreatePatternFill(format).SetBackgroundColor(StyleValueConverter.ReadColor((ColorReference)(ExtendedHeaderRecord)value));
					break;

				case 3:
					ApplyGradient((ParameterBlock)value, GetOrCreateGradientFill(format));
					break;

				case 4:
					// A stop pairs its position with a converted color; stops from every code 4
					// property collect here in property order.
					var stop = (ObjectValue)value;
					gradientStops.Add(new ScaledValue(stop.GetPosition(), StyleValueConverter.ReadColor((ColorReference)stop.GetColor())));
					break;

				case 5:
					GetOrCreateCharacterFormat(format).SetColor(StyleValueConverter.ReadColor((ColorReference)(ExtendedHeaderRecord)value));
					break;

				case 6:
					GetOrCreateBorders(format).SetTop(StyleValueConverter.ReadDiagonalBorderRecord((RecordValue)value));
					break;

				case 7:
					GetOrCreateBorders(format).SetBottom(StyleValueConverter.ReadDiagonalBorderRecord((RecordValue)value));
					break;

				case 8:
					GetOrCreateBorders(format).SetLeft(StyleValueConverter.ReadDiagonalBorderRecord((RecordValue)value));
					break;

				case 9:
					GetOrCreateBorders(format).SetRight(StyleValueConverter.ReadDiagonalBorderRecord((RecordValue)value));
					break;

				case 10:
					GetOrCreateBorders(format).SetDiagonal(StyleValueConverter.ReadDiagonalBorderRecord((RecordValue)value));
					break;

				case 11:
					GetOrCreateBorders(format).HorizontalInside = StyleValueConverter.ReadDiagonalBorderRecord((RecordValue)value);
					break;

				case 12:
					GetOrCreateBorders(format).VerticalInside = StyleValueConverter.ReadDiagonalBorderRecord((RecordValue)value);
					break;

				case 13:
					// Byte flags count as true for any non-zero value, so 2 sets the flag just as
					// 1 does.
					GetOrCreateBorders(format).SetDiagonalUpSet((byte)value > 0);
					break;

				case 14:
					GetOrCreateBorders(format).SetDiagonalDownSet((byte)value > 0);
					break;

				case 15:
					GetOrCreateAlignment(format).SetHorizontalAlignment(StyleValueConverter.ToHorizontalAlignment((int)value));
					break;

				case 16:
					GetOrCreateAlignment(format).SetVerticalAlignment(StyleValueConverter.ToVerticalAlignment((int)value));
					break;

				case 17:
					GetOrCreateAlignment(format).SetRotation((int)(byte)value);
					break;

				case 18:
					GetOrCreateAlignment(format).SetIndent((int)(ushort)value);
					break;

				case 19:
					GetOrCreateAlignment(format).SetTextDirection(StyleValueConverter.ToTextDirection((int)value));
					break;

				case 20:
					GetOrCreateAlignment(format).SetWrapText((byte)value > 0);
					break;

				case 22:
					GetOrCreateAlignment(format).SetShrinkToFit((byte)value > 0);
					break;

				case 24:
					GetOrCreateCharacterFormat(format).SetFontName((string)value);
					break;

				case 25:
					GetOrCreateCharacterFormat(format).SetBold(StyleValueConverter.IsBoldWeight((int)value));
					break;

				case 26:
					GetOrCreateCharacterFormat(format).SetUnderline(StyleValueConverter.ToUnderlineStyle((byte)(int)value));
					break;

				case 27:
					GetOrCreateCharacterFormat(format).SetScriptPosition(StyleValueConverter.ToScriptPosition((ushort)(int)value));
					break;

				case 28:
					GetOrCreateCharacterFormat(format).SetItalic((byte)value > 0);
					break;

				case 29:
					GetOrCreateCharacterFormat(format).SetStrikethrough((byte)value > 0);
					break;

				case 34:
					GetOrCreateCharacterFormat(format).SetFontFamily((int)(byte)value);
					break;

				case 36:
					// Here the size is stored through SetFontSize as a double, unlike CreateFont,
					// which sets twips.
					GetOrCreateCharacterFormat(format).SetFontSize((double)(uint)value);
					break;

				case 37:
					GetOrCreateCharacterFormat(format).SetFontNameEastAsia(StyleValueConverter.ToSchemeName((byte)(int)value));
					break;

				case 38:
					GetOrCreateNumberFormat(format).SetTextValue((string)value);
					break;

				case 41:
					GetOrCreateNumberFormat(format).SetNumberValue((int)(ushort)value);
					break;

				case 43:
					GetOrCreateFlags(format).SetEnabled((byte)value > 0);
					break;

				case 44:
					GetOrCreateFlags(format).SetVisible((byte)value > 0);
					break;
			}
		}

		// Substitution runs after all properties so it sees the final east-asia name; when the
		// format has no character part, the key passed in is null.
		string substitute = fontSubstitutions[format.GetBorder()?.GetFontNameEastAsia()];

		if (!string.IsNullOrEmpty(substitute)) {
			format.GetBorder().SetFontName(substitute);
		}

		// Adding stops creates a gradient fill if no fill data exists yet.
		if (gradientStops.Count > 0) {
			GetOrCreateGradientFill(format).SetStops(gradientStops.AsReadOnly());
		}

		return format;
	}

	/// <summary>
	/// The fill holder is shared: the pattern and gradient helpers both store into its single
	/// fill-data slot, so whichever creates its object first decides the fill type for this format.
	/// </summary>
	static ProtectionFormat GetOrCreateFillHolder(StyleOverrides format) {
		if (format.GetProtection() == null) {
			format.SetProtection(new ProtectionFormat());
		}

		return format.GetProtection();
	}

	static PatternFill GetOrCreatePatternFill(StyleOverrides format) {
		var fillHolder = GetOrCreateFillHolder(format);

		if (fillHolder.GetFillData() == null) {
			fillHolder.SetFillData(new PatternFill());
		}

		return (PatternFill)format.GetProtection().GetFillData();
	}

	static BorderStyle3 GetOrCreateGradientFill(StyleOverrides format) {
		var fillHolder = GetOrCreateFillHolder(format);

		if (fillHolder.GetFillData() == null) {
			fillHolder.SetFillData(new BorderStyle3());
		}

		return (BorderStyle3)format.GetProtection().GetFillData();
	}

	/// <summary>
	/// This helper and the ones after it create their part only when the matching getter returns
	/// null and then return the stored instance, so repeated properties update one object. The
	/// parts sit under the accessor names as they stand, for example the character format under
	/// GetBorder and SetBorder.
	/// </summary>
	static CharacterFormat GetOrCreateCharacterFormat(StyleOverrides format) {
		if (format.GetBorder() == null) {
			format.SetBorder(new CharacterFormat());
		}

		return format.GetBorder();
	}

	static CellBorders2 GetOrCreateBorders(StyleOverrides format) {
		if (format.GetAlignment() == null) {
			format.SetAlignment(new CellBorders2());
		}

		return format.GetAlignment();
	}

	static CellAlignment GetOrCreateAlignment(StyleOverrides format) {
		if (format.GetFill() == null) {
			format.SetFill(new CellAlignment());
		}

		return format.GetFill();
	}

	static IntOrStringValue GetOrCreateNumberFormat(StyleOverrides format) {
		if (format.GetFont() == null) {
			format.SetFont(new IntOrStringValue());
		}

		return format.GetFont();
	}

	static NullableBoolPair GetOrCreateFlags(StyleOverrides format) {
		if (format.GetNumberFormat() == null) {
			format.SetNumberFormat(new NullableBoolPair());
		}

		return format.GetNumberFormat();
	}

	/// <summary>
	/// Maps the block's index, scale, offset, step, limit and weight onto gradient type, degree,
	/// left, right, top and bottom, in that order.
	/// </summary>
	static void ApplyGradient(ParameterBlock parameters, BorderStyle3 gradientFill) {
		gradientFill.SetGradientType(StyleValueConverter.ToLinearOrPath(parameters.GetIndex()));
		gradientFill.SetDegree(parameters.GetScale());
		gradientFill.SetLeft(parameters.GetOffset());
		gradientFill.SetRight(parameters.GetStep());
		gradientFill.SetTop(parameters.GetLimit());
		gradientFill.SetBottom(parameters.GetWeight());
	}

	/// <summary>
	/// Returns the colors from the last LineTypeRecord's list seen before a PaletteEndRecord, or
	/// null when none appears. Records of any other type are kept in unknownRecords under a fixed
	/// label.
	/// </summary>
	static int[] ReadPalette(ContentReader reader, CellElementMap unknownRecords) {
		int[] colors = null;

		foreach (RecordBase4 record in reader) {
			if (record is LineTypeRecord) {
				colors = ReadPaletteColors(reader);
				continue;
			}

			if (record is PaletteEndRecord) {
				return colors;
			}

			unknownRecords.AddUnknownRecord(StringTable.GetLabel(-535155749), record);
		}

		throw new InvalidOperationException(StringTable.GetLabel(-535155765));
	}

	/// <summary>
	/// Converts each RgbColorRecord with ColorMath.FromRgb, keeping their order, and returns an
	/// array at ColorListEndRecord; an end with no color records gives an empty array.
	/// </summary>
	static int[] ReadPaletteColors(ContentReader reader) {
		var list = new List<int>();

		foreach (RecordBase4 record in reader) {
			var colorRecord = record as RgbColorRecord;

			if (colorRecord != null) {
				list.Add(ColorMath.FromRgb((int)colorRecord.GetRed(), (int)colorRecord.GetGreen(), (int)colorRecord.GetBlue()));
			} else if (record is ColorListEndRecord) {
				return list.ToArray();
			}
		}

		// As in the other readers, running out of records before the end record throws.
		throw new InvalidOperationException(StringTable.GetLabel(-535155938));
	}
}
