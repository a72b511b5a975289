/*
 * Turns parsed SpreadsheetML style records (number formats, alignments, fonts, borders, fills,
 * protections, cell xfs and cell style xfs) into CellFormatData and Style objects. The constructor
 * fills in defaults so each list has an entry 0, then allocates empty cache arrays parallel to the
 * cell xfs and cell style xfs. The indexer picks a cell xf by style name and builds its format on
 * first use through CreateCellFormat, which builds the linked Style through GetCellStyle and
 * CreateCellStyle. Built results are kept in the cache slots, and indices out of range fall back
 * to entry 0.
 */
using GemBox.Spreadsheet.Styles;
using System;
using System.Collections.Generic;
using System.Linq;

namespace GemBox.Spreadsheet.SpreadsheetML.Styles
{
	internal sealed class SpreadsheetMLInputStyleSheet
	{
		private readonly IDictionary<int, NumberData> numbers;
		private readonly IList<AlignmentData> alignments;
		private readonly IList<FontData> fonts;
		private readonly IList<BorderData> borders;
		private readonly IList<FillData> fills;
		private readonly IList<ProtectionData> protections;
		private readonly IList<SpreadsheetMLXf> cellXfs;
		private readonly IList<SpreadsheetMLCellStyleXf> cellStyleXfs;
		private readonly IList<CellFormatData> cellFormats;
		private readonly IList<Style> cellStyles;
		private readonly CellStyleCollection styles;

		public SpreadsheetMLInputStyleSheet(IDictionary<int, NumberData> numbers, IList<AlignmentData> alignments,
			IList<FontData> fonts, IList<BorderData> borders, IList<FillData> fills, IList<ProtectionData> protections,
			IList<SpreadsheetMLXf> cellXfs, IList<SpreadsheetMLCellStyleXf> cellStyleXfs,
			CellStyleCollection styles)
		{
			#region Validation

			if (numbers == null)
				numbers = new Dictionary<int, NumberData>();

			if (alignments == null)
				alignments = new List<AlignmentData>();
			if (alignments.Count <= 0)
				alignments.Add(new AlignmentData());

			if (fonts == null)
				fonts = new List<FontData>();
			if (fonts.Count <= 0)
				fonts.Add(new FontData
				{
					Name = "Calibri",
					Size = 11.0,
					Color = new ColorData(ColorType.Theme, 1, 0.0)
				});
			// Every font, parsed or default, gets Calibri 11 where its name or size is missing.
			foreach (var item in fonts)
			{
				if (item.Name == null)
					item.Name = "Calibri";

				if (item.Size == null)
					item.Size = 11.0;
			}

			if (borders == null)
				borders = new List<BorderData>();
			// Slot 0 is replaced whatever was parsed, so border index 0 always has default sides.
			if (borders.Count <= 0)
				borders.Add(null);
			borders[0] = new BorderData
			{
				Left = default(SingleBorderData),
				Right = default(SingleBorderData),
				Top = default(SingleBorderData),
				Bottom = default(SingleBorderData),
				Diagonal = default(SingleBorderData)
			};

			if (fills == null)
				fills = new List<FillData>();
			if (fills.Count <= 0)
				fills.Add(null);
			// As with borders, fill index 0 always becomes a fill with no pattern.
			fills[0] = new FillData
			{
				Item = new PatternFillData
				{
					PatternType = FillPatternStyle.None
				}
			};

			if (protections == null)
				protections = new List<ProtectionData>();
			if (protections.Count <= 0)
				protections.Add(new ProtectionData());

			if (cellXfs == null)
				cellXfs = new List<SpreadsheetMLXf>();
			if (cellXfs.Count <= 0)
				cellXfs.Add(new SpreadsheetMLXf
				{
					XfId = 0
				});

			if (cellStyleXfs == null)
				cellStyleXfs = new List<SpreadsheetMLCellStyleXf>();
			if (cellStyleXfs.Count <= 0)
				cellStyleXfs.Add(new SpreadsheetMLCellStyleXf
				{
					BuiltInId = 0
				});

			#endregion

			this.numbers = numbers;
			this.alignments = alignments;
			this.fonts = fonts;
			this.borders = borders;
			this.fills = fills;
			this.protections = protections;
			this.cellXfs = cellXfs;
			this.cellStyleXfs = cellStyleXfs;
			// Cache slots start null and are filled lazily; the lists above hold at least one
			// entry by now, so each array has length 1 or more.
			this.cellFormats = new CellFormatData[this.cellXfs.Count];
			this.cellStyles = new Style[this.cellStyleXfs.Count];
			this.styles = styles;

			// The styles collection must already exist here; a Normal style is added only when
			// none by that name is present.
			if (!styles.Any(item => item.Name == "Normal"))
				this.styles.Add(CreateNormalStyle());
		}

		/// <summary>
		/// Chooses the cell style xf for Normal: first one with BuiltInId 0, else one named Normal
		/// in any case, else entry 0 forced to BuiltInId 0. The built style is stored in its cache
		/// slot so GetCellStyle reuses it.
		/// </summary>
		private Style CreateNormalStyle()
		{
			int index = -1;
			for (int i = 0; i < cellStyleXfs.Count; i++)
			{
				if (cellStyleXfs[i].BuiltInId == 0)
				{
					index = i;
					break;
				}
			}

			if (index < 0)
			{
				for (int i = 0; i < cellStyleXfs.Count; i++)
				{
					if (string.Equals(cellStyleXfs[i].Name, "Normal", StringComparison.OrdinalIgnoreCase))
					{
						index = i;
						break;
					}
				}
			}

			if (index < 0)
			{
				index = 0;
				cellStyleXfs[index].BuiltInId = 0;
			}

			return this.cellStyles[index] = CreateCellStyle(this.cellStyleXfs[index]);
		}

		public CellFormatData this[string name]
		{
			get
			{
				int index = 0;
				// The matched style's XfId selects the cell xf; no match or a null XfId gives 0.
				var xfStyle = cellStyleXfs.FirstOrDefault(item => (item.Name == name));
				if (xfStyle != null)
					index = xfStyle.XfId ?? 0;

				// GetItem may reset index to 0, so the write below goes to the slot that was read.
				var cellFormat = GetItem(cellFormats, ref index);
				if (cellFormat == null)
					cellFormats[index] = cellFormat = CreateCellFormat(cellXfs[index]);

				return cellFormat;
			}
		}

		private CellFormatData CreateCellFormat(SpreadsheetMLXf xf)
		{
			SpreadsheetMLCellStyleXf xfStyle;
			// A cell style xf has no parent style, so all its parts are kept.
			if (!(xf.IsCellStyle))
			{
				xfStyle =
					(GetItem(cellStyleXfs, xf.XfId ?? 0));
			}
			else
				xfStyle = null;

			var cellFormatCache = this.styles.Cache;
			// A part is left null when the xf inherits it: a parent exists, its Apply flag is not
			// true and its id equals the parent's. For example FontId 2 on both with ApplyFont
			// unset gives a null Font; FontId 3 loads font 3.
			var cellFormat = new CellFormatData
			{
				Number = ((xfStyle != null && xf.ApplyNumber != true && xf.NumberId == xfStyle.NumberId) ? null : GetNumber(xf.NumberId)),
				Alignment = ((xfStyle != null && xf.ApplyAlignment != true && xf.AlignmentId == xfStyle.AlignmentId) ? null : GetItem(alignments, xf.AlignmentId)),
				Font = ((xfStyle != null && xf.ApplyFont != true && xf.FontId == xfStyle.FontId) ? null : GetItem(fonts, xf.FontId)),
				Border = ((xfStyle != null && xf.ApplyBorder != true && xf.BorderId == xfStyle.BorderId) ? null : GetItem(borders, xf.BorderId)),
				Fill = ((xfStyle != null && xf.ApplyFill != true && xf.FillId == xfStyle.FillId) ? null : GetItem(fills, xf.FillId)),
				Protection = ((xfStyle != null && xf.ApplyProtection != true && xf.ProtectionId == xfStyle.ProtectionId) ? null : GetItem(protections, xf.ProtectionId)),
				QuotePrefix = (xf.QuotePrefix == true),
				Style = (xfStyle != null ? GetCellStyle(xf.XfId ?? 0) : null)
			};

			// What the collection's cache returns is what callers and cache slots receive.
			return cellFormatCache.Cache(cellFormat);
		}

		private Style GetCellStyle(int index)
		{
			var style = GetItem(cellStyles, ref index);
			if (style == null)
				cellStyles[index] = style = CreateCellStyle(cellStyleXfs[index]);

			return style;
		}

		private Style CreateCellStyle(SpreadsheetMLCellStyleXf cellStyleXf)
		{
			var style = new Style
			{
				Name = GetStyleName(cellStyleXf.BuiltInId, cellStyleXf.ILevel, cellStyleXf.Name),
				IncludeNumber = cellStyleXf.ApplyNumber ?? true,
				IncludeAlignment = cellStyleXf.ApplyAlignment ?? true,
				IncludeFont = cellStyleXf.ApplyFont ?? true,
				IncludeBorder = cellStyleXf.ApplyBorder ?? true,
				IncludeFill = cellStyleXf.ApplyFill ?? true,
				IncludeProtection = cellStyleXf.ApplyProtection ?? true,
				CellFormat = CreateCellFormat(cellStyleXf),
				Hidden = (cellStyleXf.Hidden == true)
			};

			return style;
		}

		public NumberData GetNumber(int index)
		{
			NumberData number;
			// Ids not in the parsed table yield a fresh NumberData that is not stored; its
			// FormatId keeps the id only when it is an implied built-in format, else 0.
			if (!this.numbers.TryGetValue(index, out number))
				number = new NumberData
				{
					FormatId = NumberFormatHelpers.IsImpliedFormatId(index) ? index : 0
				};

			return number;
		}

		private static T GetItem<T>(IList<T> list, ref int index)
		{
			// Negative or too large indices read element 0 and set index to 0, e.g. index 5 on a
			// three-item list reads item 0.
			var result = list[(index >= 0) && (index < list.Count) ? index : index = 0];

			return result;
		}

		private static T GetItem<T>(IList<T> list, int index)
		{
			return GetItem(list, ref index);
		}

		private static string GetStyleName(int? builtInId, int? iLevel, string name)
		{
			string styleName;
			if (builtInId != null)
			{
				// BuiltInId fills the low bits and iLevel is shifted left by 8, so BuiltInId 1
				// with iLevel 2 gives 1 | 512 = 513.
				var styleNameKey = (builtInId.Value | ((iLevel ?? 0) << 8));
				styleName = PresetCellStyles.FromBuiltInName((BuiltInCellStyleName)styleNameKey);
			}
			else
				styleName = name;

			return styleName;
		}
	}
}
