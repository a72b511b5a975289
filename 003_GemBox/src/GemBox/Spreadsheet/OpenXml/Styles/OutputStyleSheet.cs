/*
 * Builds the index tables that a styles part is written from. There is one deduplicated list per
 * format component, plus cell xfs and cell style xfs that point into those lists by position. The
 * constructor seeds default entries, registers the empty cell format, then registers styles. After
 * that, each cell format lookup either returns an existing index or appends a new Xf. An Xf is
 * built only after its parent style is registered, because it copies that style's component ids
 * for any component it leaves null and stores the style's position as XfId.
 */
using System;
using System.Collections.Generic;
using GemBox.Collections;
using GemBox.Spreadsheet.Styles;

namespace GemBox.Spreadsheet.OpenXml.Styles
{
	internal sealed class OutputStyleSheet
	{
		/// <summary>
		/// Distinct cell formats in the order they were met; position i here matches position i in
		/// CellXfs.
		/// </summary>
		private readonly SetCollection<CellFormatData> cellFormats = new SetCollection<CellFormatData>();

		private readonly SetCollection<Style> cellStyles = new SetCollection<Style>();

		public SetCollection<NumberData> Numbers { get; private set; }

		public SetCollection<AlignmentData> Alignments { get; private set; }

		public SetCollection<FontData> Fonts { get; private set; }

		public SetCollection<BorderData> Borders { get; private set; }

		public SetCollection<FillData> Fills { get; private set; }

		public SetCollection<ProtectionData> Protections { get; private set; }

		public IList<Xf> CellXfs { get; private set; }

		public IList<CellStyleXf> CellStyleXfs { get; private set; }

		public SetCollection<CellFormatData> DifferentialFormats { get; private set; }

		public object PreservedElements { get; private set; }

		public int[] IndexedColors { get; private set; }

		public OutputStyleSheet(CellStyleCollection styles)
		{
			Numbers = new SetCollection<NumberData>();
			// Defaults go in first so they take the lowest positions: index 0 in Alignments,
			// Borders and Protections, and indices 0 and 1 in Fills (None, then Gray12).
			Alignments = new SetCollection<AlignmentData>() { styles.Cache.CacheAlignment(new AlignmentData()) };
			Fonts = new SetCollection<FontData>();
			Borders = new SetCollection<BorderData>() { styles.Cache.CacheBorder(new BorderData() { Left = default(SingleBorderData), Right = default(SingleBorderData), Top = default(SingleBorderData), Bottom = default(SingleBorderData), Diagonal = default(SingleBorderData) }) };
			Fills = new SetCollection<FillData>() { styles.Cache.CacheFill(new FillData() { Item = new PatternFillData() { PatternType = FillPatternStyle.None } })
				, styles.Cache.CacheFill(new FillData() { Item = new PatternFillData() { PatternType = FillPatternStyle.Gray12 } }) };
			Protections = new SetCollection<ProtectionData>() { styles.Cache.CacheProtection(new ProtectionData()) };
			CellXfs = new List<Xf>();
			CellStyleXfs = new List<CellStyleXf>();
			// Starts from any existing differential formats, so GetDifferentialFormat returns
			// indices that continue after them.
			DifferentialFormats = styles.DifferentialFormats == null ? new SetCollection<CellFormatData>() : new SetCollection<CellFormatData>(styles.DifferentialFormats);
			PreservedElements = styles.Tag;
			IndexedColors = styles.Colors.IndexedRgb;

			// Fix - Excel 2007 opens tables without any cell formats.
			GetCellFormat(styles.EmptyFormat);

			// By now the empty format has registered its own style, so that style already holds
			// position 0 in CellStyleXfs and the styles added here follow it.
			AddStyles(styles);
		}

		public int this[CellFormatData cellFormat]
		{
			get { return GetCellFormat(cellFormat); }
		}

		public int GetDifferentialFormat(CellFormatData differentialFormat)
		{
			return DifferentialFormats.GetOrAdd(differentialFormat);
		}

		private void AddStyles(CellStyleCollection styles)
		{
			foreach (Style cellStyle in styles)
			{
				// Add only custom styles.
				if (!cellStyle.IsBuiltIn || cellStyle.IsCustomBuiltIn)
					GetCellStyle(cellStyle);
			}

			// Deleted built-in styles are registered as well; CreateCellStyle marks them hidden.
			foreach (Style cellStyle in styles.DeletedBuiltIn)
			{
				GetCellStyle(cellStyle);
			}
		}

		/// <summary>
		/// A new format makes cellFormats outgrow CellXfs, which triggers building its Xf; a
		/// repeated format returns its earlier index and builds nothing.
		/// </summary>
		private int GetCellFormat(CellFormatData cellFormat)
		{
			int index = cellFormats.GetOrAdd(cellFormat);
			if (CellXfs.Count < cellFormats.Count)
				CellXfs.Add(CreateCellFormat(cellFormat));

			return index;
		}

		private Xf CreateCellFormat(CellFormatData cellFormat)
		{
			// The style must be registered first, because GetCellStyle may append the CellStyleXf
			// that the next line reads back by the same index.
			int cellStyleIndex = GetCellStyle(cellFormat.Style);
			CellStyleXf cellStyle = CellStyleXfs[cellStyleIndex];

			return new Xf()
			{
				NumberId = cellFormat.Number == null ? cellStyle.NumberId : cellFormat.Number.FormatId ?? 164 + Numbers.GetOrAdd(cellFormat.Number),
				AlignmentId = cellFormat.Alignment == null ? cellStyle.AlignmentId : Alignments.GetOrAdd(cellFormat.Alignment),
				FontId = cellFormat.Font == null ? cellStyle.FontId : Fonts.GetOrAdd(cellFormat.Font),
				BorderId = cellFormat.Border == null ? cellStyle.BorderId : Borders.GetOrAdd(cellFormat.Border),
				FillId = cellFormat.Fill == null ? cellStyle.FillId : Fills.GetOrAdd(cellFormat.Fill),
				ProtectionId = cellFormat.Protection == null ? cellStyle.ProtectionId : Protections.GetOrAdd(cellFormat.Protection),
				XfId = cellStyleIndex,
				QuotePrefix = cellFormat.QuotePrefix ? (bool?)true : null,
				ApplyNumber = cellFormat.Number != null ? (bool?)true : null,
				ApplyAlignment = cellFormat.Alignment != null ? (bool?)true : null,
				ApplyFont = cellFormat.Font != null ? (bool?)true : null,
				ApplyBorder = cellFormat.Border != null ? (bool?)true : null,
				ApplyFill = cellFormat.Fill != null ? (bool?)true : null,
				ApplyProtection = cellFormat.Protection != null ? (bool?)true : null,
			};
		}

		private int GetCellStyle(Style cellStyle)
		{
			int index = cellStyles.GetOrAdd(cellStyle);
			if (CellStyleXfs.Count < cellStyles.Count)
			{
				CellStyleXf styleXf = CreateCellStyle(cellStyle);
				// The entry's own position, read before Add, so the first style gets 0.
				styleXf.CellStyleXfId = CellStyleXfs.Count;
				CellStyleXfs.Add(styleXf);
			}

			return index;
		}

		private CellStyleXf CreateCellStyle(Style cellStyle)
		{
			// Every component of the style's format is read without a null check, so each must be
			// set.
			CellFormatData cellFormat = cellStyle.CellFormat;

			int? builtInId;
			int? iLevel;
			string name;
			GetStyleId(cellStyle.Name, out builtInId, out iLevel, out name);

			// The Apply flags work opposite to an Xf: an included component leaves the flag null,
			// and an excluded one writes false.
			return new CellStyleXf()
			{
				NumberId = cellFormat.Number.FormatId ?? 164 + Numbers.GetOrAdd(cellFormat.Number),
				AlignmentId = Alignments.GetOrAdd(cellFormat.Alignment),
				FontId = Fonts.GetOrAdd(cellFormat.Font),
				BorderId = Borders.GetOrAdd(cellFormat.Border),
				FillId = Fills.GetOrAdd(cellFormat.Fill),
				ProtectionId = Protections.GetOrAdd(cellFormat.Protection),
				QuotePrefix = cellFormat.QuotePrefix ? (bool?)true : null,
				ApplyNumber = cellStyle.IncludeNumber ? null : (bool?)false,
				ApplyAlignment = cellStyle.IncludeAlignment ? null : (bool?)false,
				ApplyFont = cellStyle.IncludeFont ? null : (bool?)false,
				ApplyBorder = cellStyle.IncludeBorder ? null : (bool?)false,
				ApplyFill = cellStyle.IncludeFill ? null : (bool?)false,
				ApplyProtection = cellStyle.IncludeProtection ? null : (bool?)false,
				BuiltInId = builtInId,
				ILevel = iLevel,
				Name = name,
				Hidden = cellStyle.Hidden || cellStyle.IsDeleted ? (bool?)true : null,
				CustomBuiltIn = cellStyle.IsCustomBuiltIn ? (bool?)true : null,
			};
		}

		/// <summary>
		/// For a built-in name, the low byte of the enum value becomes the id, and the bits above
		/// it become the level only when the id is 1 or 2. For example, 0x0201 gives id 1 and level
		/// 2, while 0x0005 gives id 5 and no level. Other names get a null id and level. The name
		/// is returned unchanged in both cases.
		/// </summary>
		public static void GetStyleId(string styleName, out int? builtInId, out int? iLevel, out string name)
		{
			BuiltInCellStyleName predefinedName;
			if (PresetCellStyles.TryToBuiltInName(styleName, out predefinedName))
			{
				builtInId = (int)predefinedName & 0xFF;
				iLevel = builtInId == 1 || builtInId == 2 ? ((int)predefinedName >> 8) : (int?)null;
				name = styleName;
			}
			else
			{
				builtInId = null;
				iLevel = null;
				name = styleName;
			}
		}
	}
}
