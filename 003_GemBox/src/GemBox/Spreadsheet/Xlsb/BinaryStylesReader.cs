/*
 * Reads the binary styles part of an XLSB workbook into an InputStyleSheet. Read creates a reader,
 * and its ReadRecords override walks the part's records once. On each section-begin record, that
 * loop hands the same enumerator to a section reader, which consumes records up to its matching
 * end record, so the outer loop resumes after that section. Font names come from the theme font
 * scheme when it supplies one, and XF alignment and protection values are pooled into shared sets.
 * Cell style records are attached to cell style XFs read earlier, and records the reader does not
 * interpret are kept in one tagged preserved-record collection.
 */
using GemBox.Collections;
using GemBox.Spreadsheet.OpenXml;
using GemBox.Spreadsheet.OpenXml.Preservation;
using GemBox.Spreadsheet.OpenXml.Styles;
using GemBox.Spreadsheet.Styles;
using GemBox.Spreadsheet.Xlsb.Preservation;
using GemBox.Spreadsheet.Xlsb.Records;
using GemBox.Spreadsheet.Xlsb.Structures;
using System;
using System.Collections.Generic;

namespace GemBox.Spreadsheet.Xlsb
{
	#region BinaryStylesReader

	/// <summary>
	/// Created only through Read; holds the caller's cell style collection and theme font scheme
	/// for one ReadPart call.
	/// </summary>
	internal class BinaryStylesReader : BinaryPartReader
	{
		#region Fields

		/// <summary>
		/// Passed unchanged to the InputStyleSheet constructor; this reader neither reads nor
		/// alters it.
		/// </summary>
		private readonly CellStyleCollection styles;
		/// <summary>
		/// Looked up by font scheme to replace font names, both in BrtFont records and in
		/// differential formats.
		/// </summary>
		private readonly FontScheme themeFonts;

		#endregion

		#region Constructors

		/// <summary>
		/// Builds a reader, runs the base class ReadPart and returns what ReadRecords stored;
		/// StyleSheet stays null if ReadRecords is never reached.
		/// </summary>
		public static InputStyleSheet Read(string partPath, ReadContext packageContext, CellStyleCollection styles, FontScheme themeFonts)
		{
			var reader = new BinaryStylesReader(partPath, packageContext, styles, themeFonts);
			reader.ReadPart();

			return reader.StyleSheet;
		}

		private BinaryStylesReader(string partPath, ReadContext packageContext, CellStyleCollection styles, FontScheme themeFonts)
			: base(partPath, packageContext)
		{
			this.styles = styles;
			this.themeFonts = themeFonts;
		}

		#endregion

		#region Attached Properties

		/// <summary>
		/// Set by ReadRecords; holds the result for the part this reader was created for.
		/// </summary>
		public InputStyleSheet StyleSheet
		{
			get;
			private set;
		}

		#endregion

		#region BinaryPartReader Members

		protected override bool IsSupported
		{
			get
			{
				return true;
			}
		}

		/// <summary>
		/// No preserved part object is produced here; records the reader does not interpret go into
		/// the InputStyleSheet's preserved record collection, so AttachPreservedPart has nothing to
		/// attach.
		/// </summary>
		protected override PreservedPartBase PreservedPartCore
		{
			get
			{
				return null;
			}
		}

		protected override void AttachPreservedPart()
		{
		}

		protected override void ReadRecords(RecordEnumerator records)
		{
			this.StyleSheet = ReadStyleSheet(records, this.styles, this.themeFonts);
		}

		#endregion

		#region ReadStyleSheet

		/// <summary>
		/// Every section reader shares the one enumerator and must consume its own end record;
		/// otherwise the loop below would see that section's records and handle them again.
		/// </summary>
		private static InputStyleSheet ReadStyleSheet(RecordEnumerator records, CellStyleCollection styles, FontScheme themeFonts)
		{
			IDictionary<int, NumberData> numbers = null;
			// Seeded with a default entry before any XF is read; GetOrAdd in ReadFormat returns
			// the id stored on each XF, so XFs with equal alignment share one entry.
			var alignments = new SetCollection<AlignmentData> { new AlignmentData() };
			IList<FontData> fonts = null;
			IList<BorderData> borders = null;
			IList<FillData> fills = null;
			var protections = new SetCollection<ProtectionData> { new ProtectionData() };
			IList<Xf> formats = null;
			IList<CellStyleXf> cellStyleFormats = null;
			IList<CellFormatData> differentialFormats = null;

			int[] colors = null;
			// Collects three kinds of kept records under separate tags: whole table style sections
			// as TABLESTYLES, palette records outside the indexed colors as MRUCOLORS, and any
			// unrecognised record at this level as END.
			var mruColors = new PreservedBinaryRecords();

			foreach (var record in records)
			{
				// Order matters only for the styles section: BrtBeginStyles needs cellStyleFormats
				// already read, so a styles section seen before BrtBeginCellStyleXFs finds it
				// null.
				if (record is BrtBeginFmts)
					numbers = ReadNumbers(records);
				else if (record is BrtBeginFonts)
					fonts = ReadFonts(records, themeFonts);
				else if (record is BrtBeginFills)
					fills = ReadFills(records);
				else if (record is BrtBeginBorders)
					borders = ReadBorders(records);
				else if (record is BrtBeginCellStyleXFs)
					cellStyleFormats = ReadFormats<CellStyleXf>(records, alignments, protections);
				else if (record is BrtBeginCellXFs)
					formats = ReadFormats<Xf>(records, alignments, protections);
				else if (record is BrtBeginStyles)
					ReadCellStyles(records, cellStyleFormats);
				else if (record is BrtBeginDXFs)
					differentialFormats = ReadDifferentialFormats(records, themeFonts);
				else if (record is BrtBeginTableStyles)
					mruColors.AddUntil("TABLESTYLES", records, (uint) BiffRecordType.ENDTABLESTYLES, recordHasContent: true);
				else if (record is BrtBeginColorPalette)
					colors = ReadColors(records, mruColors);
				else if (record is BrtBeginStyleSheet || record is BrtEndStyleSheet)
					continue;
				else
					mruColors.Add("END", record);
			}

			// Sections that never appeared leave their collection null, except alignments and
			// protections, which always hold at least their seeded default.
			return new InputStyleSheet(numbers, alignments, fonts, borders,
				fills, protections, formats, cellStyleFormats, differentialFormats,
				colors, mruColors, styles);
		}

		#region ReadNumbers

		/// <summary>
		/// Maps format id to format code. Blocks opened by BrtACBegin are skipped up to the ACEND
		/// record, so any BrtFmt inside them is not read.
		/// </summary>
		private static IDictionary<int, NumberData> ReadNumbers(RecordEnumerator records)
		{
			var result = new Dictionary<int, NumberData>();
			foreach (var record in records)
			{
				if (record is BrtACBegin)
				{
					records.IgnoreUntil((uint) BiffRecordType.ACEND);
				}
				else if (record is BrtFmt brtFmt)
				{
					// The same format id may be defined more than once; the last definition wins.
					if (result.ContainsKey((int) brtFmt.FormatId))
						result[(int) brtFmt.FormatId] = new NumberData { FormatCode = brtFmt.FormatCode };
					else
						result.Add((int) brtFmt.FormatId, new NumberData { FormatCode = brtFmt.FormatCode });
				}
				else if (record is BrtEndFmts)
				{
					return result;
				}
			}

			// Reached only when the enumerator runs out before BrtEndFmts appears.
			throw new InvalidOperationException("No BrtEndFmts record was encountered");
		}

		#endregion

		#region ReadFonts

		/// <summary>
		/// Keeps BrtFont records in file order; any other record inside the section is passed over.
		/// </summary>
		private static IList<FontData> ReadFonts(RecordEnumerator records, FontScheme themeFonts)
		{
			var result = new List<FontData>();
			foreach (var record in records)
			{
				if (record is BrtFont brtFont)
				{
					result.Add(ReadFont(brtFont, themeFonts));
				}
				else if (record is BrtEndFonts)
				{
					return result;
				}
			}

			throw new InvalidOperationException("No BrtEndFonts record was encountered");
		}

		/// <summary>
		/// Height is copied unchanged into SizeTwip. Bold comes from the weight: 400 gives false,
		/// while 700 or 800 gives true.
		/// </summary>
		private static FontData ReadFont(BrtFont brtFont, FontScheme themeFonts)
		{
			var result = new FontData
			{
				SizeTwip = (int) brtFont.Height,
				Italic = brtFont.FontFlags.Italic,
				StrikeThrough = brtFont.FontFlags.Strikeout,
				Bold = brtFont.Weight >= 700,
				VerticalAlignment = BinaryStylesConvert.ToScriptPosition(brtFont.ScriptType),
				Underline = BinaryStylesConvert.ToUnderlineStyle(brtFont.Underline),
				Charset = (int) brtFont.Charset,
				Color = BinaryStylesConvert.ConvertColor((IColor) brtFont.Color),
				Scheme = BinaryStylesConvert.ToScheme(brtFont.FontScheme),
				Name = brtFont.Name
			};

			// A non-empty theme name for the font's scheme replaces the name stored in the record;
			// a null or empty result keeps the record's name.
			string themeName = themeFonts[result.Scheme];
			if (!string.IsNullOrEmpty(themeName))
				result.Name = themeName;

			return result;
		}

		#endregion

		#region ReadFills

		/// <summary>
		/// Keeps BrtFill records in file order and throws if BrtEndFills never arrives.
		/// </summary>
		private static IList<FillData> ReadFills(RecordEnumerator records)
		{
			var result = new List<FillData>();
			foreach (var record in records)
			{
				if (record is BrtFill brtFill)
				{
					result.Add(ReadFill(brtFill));
				}
				else if (record is BrtEndFills)
				{
					return result;
				}
			}

			throw new InvalidOperationException("No BrtEndFills record was encountered");
		}

		/// <summary>
		/// A FillType of 40 selects the gradient conversion; every other value is treated as a
		/// pattern fill and mapped through ToFillPatternStyle.
		/// </summary>
		private static FillData ReadFill(BrtFill brtFill)
		{
			return new FillData
			{
				Item = brtFill.FillType == 40u
					? ReadGradientFill(brtFill)
					: (ItemFillData) ReadPatternFill(brtFill)
			};
		}

		private static PatternFillData ReadPatternFill(BrtFill brtFill)
		{
			return new PatternFillData
			{
				PatternType = BinaryStylesConvert.ToFillPatternStyle(brtFill.FillType),
				ForegroundColor = BinaryStylesConvert.ConvertColor((IColor) brtFill.ForegroundColor),
				BackgroundColor = BinaryStylesConvert.ConvertColor((IColor) brtFill.BackgroundColor)
			};
		}

		/// <summary>
		/// Copies the angle and the four fill-to edges directly, then converts the stops in record
		/// order.
		/// </summary>
		private static GradientFillData ReadGradientFill(BrtFill brtFill)
		{
			var fillData = new GradientFillData
			{
				GradientType = BinaryStylesConvert.ToGradientType(brtFill.GradientType),
				Degree = brtFill.GradientAngle,
				Left = brtFill.FillToLeft,
				Right = brtFill.FillToRight,
				Top = brtFill.FillToTop,
				Bottom = brtFill.FillToBottom
			};

			var stops = new List<GradientStopData>();
			foreach (var stop in brtFill.GradientStops)
				stops.Add(BinaryStylesConvert.ConvertGradientStop(stop));

			// With no stops, Stops is left at the GradientFillData default rather than set to an
			// empty list.
			if (stops.Count > 0)
				fillData.Stops = stops.AsReadOnly();

			return fillData;
		}

		#endregion

		#region ReadBorders

		/// <summary>
		/// Keeps BrtBorder records in file order and throws if BrtEndBorders never arrives.
		/// </summary>
		private static IList<BorderData> ReadBorders(RecordEnumerator records)
		{
			var result = new List<BorderData>();
			foreach (var record in records)
			{
				if (record is BrtBorder brtBorder)
				{
					result.Add(ReadBorder(brtBorder));
				}
				else if (record is BrtEndBorders)
				{
					return result;
				}
			}

			throw new InvalidOperationException("No BrtEndBorders record was encountered");
		}

		/// <summary>
		/// Converts each of the five edges separately; the two diagonal flags are copied as they
		/// are.
		/// </summary>
		private static BorderData ReadBorder(BrtBorder brtBorder)
		{
			return new BorderData
			{
				DiagonalUp = brtBorder.DiagonalUp,
				DiagonalDown = brtBorder.DiagonalDown,
				Left = BinaryStylesConvert.ConvertSingleBorder(brtBorder.BorderLeft),
				Right = BinaryStylesConvert.ConvertSingleBorder(brtBorder.BorderRight),
				Top = BinaryStylesConvert.ConvertSingleBorder(brtBorder.BorderTop),
				Bottom = BinaryStylesConvert.ConvertSingleBorder(brtBorder.BorderBottom),
				Diagonal = BinaryStylesConvert.ConvertSingleBorder(brtBorder.BorderDiagonal)
			};
		}

		#endregion

		#region ReadFormat

		/// <summary>
		/// Used for both the cell style XF section and the cell XF section, and either end record
		/// closes the list. Unlike the other section readers, running out of records returns the
		/// partial list instead of throwing.
		/// </summary>
		private static IList<T> ReadFormats<T>(RecordEnumerator records, SetCollection<AlignmentData> alignments, SetCollection<ProtectionData> protections)
			where T : Xf, new()
		{
			var result = new List<T>();
			foreach (var record in records)
			{
				if (record is BrtXF brtFormat)
				{
					result.Add(ReadFormat<T>(brtFormat, alignments, protections));
				}
				else if (record is BrtEndCellStyleXFs || record is BrtEndCellXFs)
				{
					return result;
				}
			}

			return result;
		}

		/// <summary>
		/// Number, font, fill and border ids are copied unchanged. XfId is set only when Parent
		/// differs from 0xFFFF; otherwise it keeps the default of T. Alignment and protection are
		/// built fresh and then pooled, so equal values across XFs get the same id.
		/// </summary>
		private static T ReadFormat<T>(BrtXF xf, SetCollection<AlignmentData> alignments, SetCollection<ProtectionData> protections)
			where T : Xf, new()
		{
			var result = new T
			{
				NumberId = xf.NumberFormat,
				FontId = xf.Font,
				FillId = xf.Fill,
				BorderId = xf.Border
			};

			if (xf.Parent != 0xFFFF)
				result.XfId = xf.Parent;

			result.QuotePrefix = xf.QuotePrefix;
			result.ApplyNumber = xf.ApplyNumber;
			result.ApplyFont = xf.ApplyFont;
			result.ApplyFill = xf.ApplyFill;
			result.ApplyBorder = xf.ApplyBorder;
			result.ApplyAlignment = xf.ApplyAlignment;
			result.ApplyProtection = xf.ApplyProtection;

			result.AlignmentId = alignments.GetOrAdd(ReadAlignment(xf));
			result.ProtectionId = protections.GetOrAdd(ReadProtection(xf));

			return result;
		}

		/// <summary>
		/// Builds a new AlignmentData from the XF's alignment fields; equality within the
		/// SetCollection decides whether it joins an existing entry.
		/// </summary>
		private static AlignmentData ReadAlignment(BrtXF xf)
		{
			return new AlignmentData
			{
				Horizontal = BinaryStylesConvert.ToHorizontalAlignmentStyle(xf.HorizontalAlignment),
				Vertical = BinaryStylesConvert.ToVerticalAlignmentStyle(xf.VerticalAlignment),
				TextRotation = xf.Rotation,
				WrapText = xf.Wrap,
				Indent = xf.Indent,
				ShrinkToFit = xf.ShrinkToFit,
				TextDirection = BinaryStylesConvert.ToTextDirection(xf.ReadingOrder)
			};
		}

		/// <summary>
		/// Only Locked and Hidden are taken; they are pooled the same way as alignment.
		/// </summary>
		private static ProtectionData ReadProtection(BrtXF xf)
		{
			return new ProtectionData
			{
				Locked = xf.Locked,
				Hidden = xf.Hidden
			};
		}

		#endregion

		#region ReadCellStyles

		/// <summary>
		/// When the cell style XFs have not been read, this returns at once without consuming
		/// records. The BrtStyle records and BrtEndStyles then reach the outer loop's last branch
		/// and are kept under the END tag.
		/// </summary>
		private static void ReadCellStyles(RecordEnumerator records, IList<CellStyleXf> cellStyleXfs)
		{
			if (cellStyleXfs == null)
				return;

			foreach (var record in records)
			{
				if (record is BrtStyle brtCellStyle)
				{
					// Index picks the cell style XF this record names. Values outside the list are
					// skipped silently, for example 5 when only 3 XFs were read, or a negative
					// value.
					int xfId = (int) brtCellStyle.Index;
					if (!(0 <= xfId && xfId < cellStyleXfs.Count))
						continue;

					ReadCellStyle(brtCellStyle, cellStyleXfs[xfId], xfId);
				}
				else if (record is BrtEndStyles)
				{
					return;
				}
			}

			// Reached only when the enumerator runs out before BrtEndStyles appears.
			throw new InvalidOperationException("No BrtEndStyles record was encountered");
		}

		/// <summary>
		/// Mutates the XF in place and records its own list index as CellStyleXfId.
		/// </summary>
		private static void ReadCellStyle(BrtStyle cellStyle, CellStyleXf cellStyleXf, int xfId)
		{
			cellStyleXf.Name = cellStyle.CellStyleName;

			cellStyleXf.CellStyleXfId = xfId;

			// BuiltInId is set only when the built-in flag is on, but the BuiltInStyle byte is
			// still consulted below for the level check.
			if (cellStyle.StyleFlags.BuiltIn)
				cellStyleXf.BuiltInId = (int) cellStyle.BuiltInStyle;

			byte builtInStyle = cellStyle.BuiltInStyle;
			int level = cellStyle.Level;
			// The level is kept only for BuiltInStyle values 1 and 2, and only within 0 to 6. For
			// example, level 7, or style 3 at any level, leaves ILevel unchanged.
			if (builtInStyle == 1 || builtInStyle == 2)
			{
				if (0 <= level && level <= 6)
					cellStyleXf.ILevel = level;
			}

			// Hidden and Custom are copied whether or not the style is built in.
			cellStyleXf.Hidden = cellStyle.StyleFlags.Hidden;

			cellStyleXf.CustomBuiltIn = cellStyle.StyleFlags.Custom;
		}

		#endregion

		#region ReadDifferentialFormat

		/// <summary>
		/// Skips BrtACBegin blocks as ReadNumbers does, and produces one CellFormatData per BrtDXF
		/// in file order.
		/// </summary>
		private static IList<CellFormatData> ReadDifferentialFormats(RecordEnumerator records, FontScheme themeFonts)
		{
			var result = new List<CellFormatData>();
			foreach (var record in records)
			{
				if (record is BrtACBegin)
				{
					records.IgnoreUntil((uint) BiffRecordType.ACEND);
				}
				else if (record is BrtDXF brtDxf)
				{
					result.Add(ReadDifferentialFormat(brtDxf, themeFonts));
				}
				else if (record is BrtEndDXFs)
				{
					return result;
				}
			}

			throw new InvalidOperationException("No BrtEndDFXs record was encountered");
		}

		/// <summary>
		/// Each property key fills one field, creating Font, Fill, Border, Alignment, Number or
		/// Protection only when first needed. A differential format therefore carries only the
		/// parts it defines, and keys absent from the switch are ignored.
		/// </summary>
		private static CellFormatData ReadDifferentialFormat(BrtDXF brtDxf, FontScheme themeFonts)
		{
			var format = new CellFormatData();
			// Stops are gathered across the whole record and attached only after the loop.
			var gradientStops = new List<GradientStopData>();

			foreach (var xfProp in brtDxf.Props.Props)
			{
				uint key = xfProp.Type;
				object value = xfProp.Property;

				switch (key)
				{
					// The first fill key to arrive creates Fill.Item; later fill keys reuse that
					// same item through a cast to the type their key expects.
					case 0: format.Fill = format.Fill ?? new FillData(); format.Fill.Item = format.Fill.Item ?? new PatternFillData(); ((PatternFillData) format.Fill.Item).PatternType = BinaryStylesConvert.ToFillPatternStyle((uint) (int) value); break;
					case 1: format.Fill = format.Fill ?? new FillData(); format.Fill.Item = format.Fill.Item ?? new PatternFillData(); ((PatternFillData) format.Fill.Item).ForegroundColor = BinaryStylesConvert.ConvertColor((XFPropColor) value); break;
					case 2: format.Fill = format.Fill ?? new FillData(); format.Fill.Item = format.Fill.Item ?? new PatternFillData(); ((PatternFillData) format.Fill.Item).BackgroundColor = BinaryStylesConvert.ConvertColor((XFPropColor) value); break;
					case 3: format.Fill = format.Fill ?? new FillData(); format.Fill.Item = format.Fill.Item ?? new GradientFillData(); ReadDifferentialGradient((XFPropGradient) value, (GradientFillData) format.Fill.Item); break;
					// Stops are only collected here; key 3 may appear before or after them.
					case 4:
						var stop = (XFPropGradientStop) value;
						gradientStops.Add(new GradientStopData(stop.Position, BinaryStylesConvert.ConvertColor(stop.Color)));
						break;
					case 5: format.Font = format.Font ?? new FontData(); format.Font.Color = BinaryStylesConvert.ConvertColor((XFPropColor) value); break;
					case 6: format.Border = format.Border ?? new BorderData(); format.Border.Top = BinaryStylesConvert.ConvertSingleBorder((XFPropBorder) value); break;
					case 7: format.Border = format.Border ?? new BorderData(); format.Border.Bottom = BinaryStylesConvert.ConvertSingleBorder((XFPropBorder) value); break;
					case 8: format.Border = format.Border ?? new BorderData(); format.Border.Left = BinaryStylesConvert.ConvertSingleBorder((XFPropBorder) value); break;
					case 9: format.Border = format.Border ?? new BorderData(); format.Border.Right = BinaryStylesConvert.ConvertSingleBorder((XFPropBorder) value); break;
					case 10: format.Border = format.Border ?? new BorderData(); format.Border.Diagonal = BinaryStylesConvert.ConvertSingleBorder((XFPropBorder) value); break;
					case 11: format.Border = format.Border ?? new BorderData(); format.Border.vertical = BinaryStylesConvert.ConvertSingleBorder((XFPropBorder) value); break;
					case 12: format.Border = format.Border ?? new BorderData(); format.Border.horizontal = BinaryStylesConvert.ConvertSingleBorder((XFPropBorder) value); break;
					// Flag properties arrive as bytes; any nonzero value means true.
					case 13: format.Border = format.Border ?? new BorderData(); format.Border.DiagonalUp = (byte) value > 0; break;
					case 14: format.Border = format.Border ?? new BorderData(); format.Border.DiagonalDown = (byte) value > 0; break;
					case 15: format.Alignment = format.Alignment ?? new AlignmentData(); format.Alignment.Horizontal = BinaryStylesConvert.ToHorizontalAlignmentStyle((int) value); break;
					case 16: format.Alignment = format.Alignment ?? new AlignmentData(); format.Alignment.Vertical = BinaryStylesConvert.ToVerticalAlignmentStyle((int) value); break;
					case 17: format.Alignment = format.Alignment ?? new AlignmentData(); format.Alignment.TextRotation = (byte) value; break;
					case 18: format.Alignment = format.Alignment ?? new AlignmentData(); format.Alignment.Indent = (ushort) value; break;
					case 19: format.Alignment = format.Alignment ?? new AlignmentData(); format.Alignment.TextDirection = BinaryStylesConvert.ToTextDirection((int) value); break;
					case 20: format.Alignment = format.Alignment ?? new AlignmentData(); format.Alignment.WrapText = (byte) value > 0; break;
					case 22: format.Alignment = format.Alignment ?? new AlignmentData(); format.Alignment.ShrinkToFit = (byte) value > 0; break;
					case 24: format.Font = format.Font ?? new FontData(); format.Font.Name = (string) value; break;
					case 25: format.Font = format.Font ?? new FontData(); format.Font.Bold = BinaryStylesConvert.ToBold((int) value); break;
					case 26: format.Font = format.Font ?? new FontData(); format.Font.Underline = BinaryStylesConvert.ToUnderlineStyle((byte) (int) value); break;
					case 27: format.Font = format.Font ?? new FontData(); format.Font.VerticalAlignment = BinaryStylesConvert.ToScriptPosition((ushort) (int) value); break;
					case 28: format.Font = format.Font ?? new FontData(); format.Font.Italic = (byte) value > 0; break;
					case 29: format.Font = format.Font ?? new FontData(); format.Font.StrikeThrough = (byte) value > 0; break;
					case 34: format.Font = format.Font ?? new FontData(); format.Font.Charset = (byte) value; break;
					// The size arrives as an unsigned value and is stored as int twips.
					case 36: format.Font = format.Font ?? new FontData(); format.Font.SizeTwip = (int) (uint) value; break;
					case 37: format.Font = format.Font ?? new FontData(); format.Font.Scheme = BinaryStylesConvert.ToScheme((byte) (int) value); break;
					// Keys 38 and 41 fill the same NumberData, one with the code and the other
					// with the id.
					case 38: format.Number = format.Number ?? new NumberData(); format.Number.FormatCode = (string) value; break;
					case 41: format.Number = format.Number ?? new NumberData(); format.Number.FormatId = (ushort) value; break;
					case 43: format.Protection = format.Protection ?? new ProtectionData(); format.Protection.Locked = (byte) value > 0; break;
					case 44: format.Protection = format.Protection ?? new ProtectionData(); format.Protection.Hidden = (byte) value > 0; break;
				}
			}

			// Applies the same theme override as ReadFont, but after all properties, so a theme
			// name also replaces a name set by key 24.
			string themeName = themeFonts[format.Font?.Scheme];
			if (!string.IsNullOrEmpty(themeName))
				format.Font.Name = themeName;

			// Stops force a gradient fill when no fill key created one; for example, a record
			// holding only key 4 entries gets a new GradientFillData carrying those stops.
			if (gradientStops.Count > 0)
			{
				format.Fill = format.Fill ?? new FillData();
				format.Fill.Item = format.Fill.Item ?? new GradientFillData();

				((GradientFillData) format.Fill.Item).Stops = gradientStops.AsReadOnly();
			}

			return format;
		}

		/// <summary>
		/// Overwrites the type, angle and four edges on the existing target and leaves its stops
		/// untouched.
		/// </summary>
		private static void ReadDifferentialGradient(XFPropGradient source, GradientFillData target)
		{
			target.GradientType = BinaryStylesConvert.ToGradientType(source.GradientType);
			target.Degree = source.GradientAngle;
			target.Left = source.FillToLeft;
			target.Right = source.FillToRight;
			target.Top = source.FillToTop;
			target.Bottom = source.FillToBottom;
		}

		#endregion

		#region ReadColors

		/// <summary>
		/// Returns null when the palette has no indexed color block. Every other record between
		/// here and BrtEndColorPalette is added to the shared preserved collection under MRUCOLORS.
		/// </summary>
		private static int[] ReadColors(RecordEnumerator records, PreservedBinaryRecords preservedTag)
		{
			int[] colors = null;

			foreach (var record in records)
			{
				if (record is BrtBeginIndexedColors)
				{
					colors = ReadColorIndexes(records);
				}
				else if (record is BrtEndColorPalette)
				{
					return colors;
				}
				else
				{
					preservedTag.Add("MRUCOLORS", record);
				}
			}

			throw new InvalidOperationException("No BrtEndColorPalette record was encountered");
		}

		/// <summary>
		/// Each BrtIndexedColor becomes one ARGB int built by ColorHelper from its red, green and
		/// blue bytes, kept in file order; other records are passed over.
		/// </summary>
		private static int[] ReadColorIndexes(RecordEnumerator records)
		{
			var result = new List<Int32>();
			foreach (var record in records)
			{
				if (record is BrtIndexedColor brtIndexedColor)
				{
					int color = ColorHelper.ToArgb(brtIndexedColor.Red, brtIndexedColor.Green, brtIndexedColor.Blue);
					result.Add(color);
				}
				else if (record is BrtEndIndexedColors)
				{
					return result.ToArray();
				}
			}

			// Reached only when the enumerator runs out before BrtEndIndexedColors appears.
			throw new InvalidOperationException("No BrtEndIndexedColors record was encountered");
		}

		#endregion

		#endregion
	}

	#endregion
}
