/*
 * Holds the style tables read from a spreadsheet styles part and turns their index-based records
 * into cell formats and named styles. The constructor puts a default entry in any empty list table
 * so that index 0 always resolves. It also caches the differential formats and registers the
 * Normal style with the shared style collection. Cell formats and styles are built lazily on first
 * request and kept in arrays parallel to the xf lists, so each slot is built once. AddStyles later
 * pushes the remaining top-level styles into the collection.
 */
using System;
using System.Collections.Generic;
using GemBox.Spreadsheet.Styles;

namespace GemBox.Spreadsheet.OpenXml.Styles
{
	sealed class InputStyleSheet
	{
		/// <summary>
		/// Keyed by number format id rather than list position, so ids may have gaps; GetNumber
		/// handles ids that are not present.
		/// </summary>
		private readonly IDictionary<int, NumberData> numbers;
		private readonly IList<AlignmentData> alignments;
		private readonly IList<FontData> fonts;
		private readonly IList<BorderData> borders;
		private readonly IList<FillData> fills;
		private readonly IList<ProtectionData> protections;
		private readonly IList<Xf> cellXfs;
		private readonly IList<CellStyleXf> cellStyleXfs;
		/// <summary>
		/// Lazy caches parallel to cellXfs and cellStyleXfs; a null slot means that entry has not
		/// been built yet.
		/// </summary>
		private readonly IList<CellFormatData> cellFormats;
		private readonly IList<CellFormatData> differentialFormats;
		private readonly IList<Style> cellStyles;
		private readonly CellStyleCollection styles;

		/// <summary>
		/// Every table is defaulted, so the result holds exactly one default entry in each list
		/// table.
		/// </summary>
		public InputStyleSheet(CellStyleCollection styles) : this(null, null, null, null, null, null, null, null, null, null, null, styles)
		{
		}

		public InputStyleSheet(IDictionary<int, NumberData> numbers, IList<AlignmentData> alignments, IList<FontData> fonts, IList<BorderData> borders, IList<FillData> fills, IList<ProtectionData> protections,
			IList<Xf> cellXfs, IList<CellStyleXf> cellStyleXfs, IList<CellFormatData> differentialFormats, int[] indexedColors, object preservedElements, CellStyleCollection styles)
		{
			if (numbers == null)
				numbers = new Dictionary<int, NumberData>();

			if (alignments == null)
				alignments = new List<AlignmentData>();
			if (alignments.Count <= 0)
				alignments.Add(new AlignmentData());

			if (fonts == null)
				fonts = new List<FontData>();
			if (fonts.Count <= 0)
			{
				fonts.Add(new FontData
				{
					Name = "Calibri",
					Size = 11,
					Color = new ColorData(ColorType.Theme, 1, 0d)
				});
			}
			// Fonts read without a name or size get the same defaults, so later code can rely on
			// both being set.
			foreach (var font in fonts)
			{
				if (font.Name == null)
					font.Name = "Calibri";
				if (!font.Size.HasValue)
					font.Size = 11;
			}

			if (borders == null)
				borders = new List<BorderData>();
			if (borders.Count <= 0)
				borders.Add(null);
			// Slot 0 is overwritten even when it was read from input, so the first border never
			// draws any lines.
			borders[0] = new BorderData
			{
				Left = default(SingleBorderData),
				Right = default(SingleBorderData),
				Top = default(SingleBorderData),
				Bottom = default(SingleBorderData),
				Diagonal = default(SingleBorderData),
			};

			if (fills == null)
				fills = new List<FillData>();
			if (fills.Count <= 0)
				fills.Add(null);
			// Likewise, the first fill is always forced to the empty pattern.
			fills[0] = new FillData { Item = new PatternFillData { PatternType = FillPatternStyle.None } };

			if (protections == null)
				protections = new List<ProtectionData>();
			if (protections.Count <= 0)
				protections.Add(new ProtectionData());

			if (cellXfs == null)
				cellXfs = new List<Xf>();
			if (cellXfs.Count <= 0)
				cellXfs.Add(new Xf { XfId = 0 });

			if (cellStyleXfs == null)
				cellStyleXfs = new List<CellStyleXf>();
			if (cellStyleXfs.Count <= 0)
				cellStyleXfs.Add(new CellStyleXf { BuiltInId = 0 });

			if (differentialFormats != null)
			{
				// Each differential format gets the collection's empty differential style and is
				// replaced by the cached instance, so equal formats share one object.
				for (var i = 0; i < differentialFormats.Count; i++)
				{
					var format = differentialFormats[i];
					format.Style = styles.EmptyDifferentialFormat.Style;
					differentialFormats[i] = styles.Cache.Cache(format);
				}
			}

			this.numbers = numbers;
			this.alignments = alignments;
			this.fonts = fonts;
			this.borders = borders;
			this.fills = fills;
			this.protections = protections;
			this.cellXfs = cellXfs;
			this.cellStyleXfs = cellStyleXfs;
			this.differentialFormats = differentialFormats;
			this.cellFormats = new CellFormatData[this.cellXfs.Count];
			this.cellStyles = new Style[this.cellStyleXfs.Count];
			this.styles = styles;

			this.styles.Colors.IndexedRgb = indexedColors;
			this.styles.DifferentialFormats = differentialFormats;
			this.styles.Tag = preservedElements;
			// Normal is added to the collection before any other style read here.
			this.styles.Add(CreateNormalStyle());
		}

		/// <summary>
		/// Picks the Normal slot: first a built-in id of 0, then a case-insensitive name match on
		/// "Normal", else slot 0, which is then marked as built-in 0. The result is stored in
		/// cellStyles so GetCellStyle returns the same instance.
		/// </summary>
		private Style CreateNormalStyle()
		{
			var index = -1;
			for (var i = 0; i < cellStyleXfs.Count; i++)
			{
				if (cellStyleXfs[i].BuiltInId == 0)
				{
					index = i;
					break;
				}
			}

			if (index < 0)
			{
				for (var i = 0; i < cellStyleXfs.Count; i++)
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

			return cellStyles[index] = CreateCellStyle(cellStyleXfs[index]);
		}

		public CellFormatData this[int index]
		{
			get
			{
				// An out-of-range index falls back to 0 and is written back through ref, so the
				// cached slot is 0. For example, index 7 with 3 xfs reads and fills
				// cellFormats[0].
				var format = GetItem(cellFormats, ref index);
				if (format == null)
					cellFormats[index] = format = CreateCellFormat(cellXfs[index]);

				return format;
			}
		}

		public CellFormatData GetDifferentialFormat(int index)
		{
			// Unlike the other lookups, an out-of-range index gives null instead of entry 0.
			return differentialFormats == null || index < 0 || index >= differentialFormats.Count
				? null
				: differentialFormats[index];
		}

		/// <summary>
		/// Adds only styles without a parent whose names are not yet in the collection. A deleted
		/// built-in is skipped if the collection already records it as deleted.
		/// </summary>
		public void AddStyles()
		{
			foreach (var cellStyle in GetStyles())
			{
				if (cellStyle.Parent != null)
					continue;

				if (!styles.Contains(cellStyle.Name))
				{
					if (!cellStyle.IsDeleted || !styles.ContainsDeletedBuiltIn(cellStyle.Name))
						styles.Add(cellStyle);
				}
			}
		}

		/// <summary>
		/// Already built styles are yielded as they are. Unbuilt entries with no CellStyleXfId are
		/// skipped. A built-in is kept only if it is custom or hidden, and hidden ones are marked
		/// deleted. Skipped styles are not stored, so they can still be built later on demand.
		/// </summary>
		private IEnumerable<Style> GetStyles()
		{
			for (var i = 0; i < cellStyles.Count; i++)
			{
				var cellStyle = cellStyles[i];
				if (cellStyle != null)
				{
					yield return cellStyle;
					continue;
				}

				if (cellStyleXfs[i].CellStyleXfId == null)
					continue;

				cellStyle = CreateCellStyle(cellStyleXfs[i]);

				if (cellStyle.IsBuiltIn)
				{
					cellStyle.IsDeleted = cellStyle.Hidden;
					if (!cellStyle.IsCustomBuiltIn && !cellStyle.Hidden)
						continue;

					yield return cellStyles[i] = cellStyle;
				}
				else
				{
					yield return cellStyles[i] = cellStyle;
				}
			}
		}

		private CellFormatData CreateCellFormat(Xf xf)
		{
			// Some applications don't specify apply* attributes and instead
			// hijack them with value comparisons. [#553]
			var cellStyleXf = xf.IsCellStyle ? null : GetItem(cellStyleXfs, xf.XfId.GetValueOrDefault());

			var cache = styles.Cache;
			return cache.Cache(new CellFormatData
			{
				Number = xf.ApplyNumber != true && xf.NumberId == cellStyleXf?.NumberId ? null : GetNumber(xf.NumberId),
				Alignment = xf.ApplyAlignment != true && xf.AlignmentId == cellStyleXf?.AlignmentId ? null : GetItem(alignments, xf.AlignmentId),
				Font = xf.ApplyFont != true && xf.FontId == cellStyleXf?.FontId ? null : GetItem(fonts, xf.FontId),
				Border = xf.ApplyBorder != true && xf.BorderId == cellStyleXf?.BorderId ? null : GetItem(borders, xf.BorderId),
				Fill = xf.ApplyFill != true && xf.FillId == cellStyleXf?.FillId ? null : GetItem(fills, xf.FillId),
				Protection = xf.ApplyProtection != true && xf.ProtectionId == cellStyleXf?.ProtectionId ? null : GetItem(protections, xf.ProtectionId),
				QuotePrefix = xf.QuotePrefix.GetValueOrDefault(),
				Style = cellStyleXf == null ? null : GetCellStyle(xf.XfId.GetValueOrDefault())
			});
		}

		/// <summary>
		/// Uses the same fallback to slot 0 as the indexer for an out-of-range index.
		/// </summary>
		private Style GetCellStyle(int index)
		{
			var cellStyle = GetItem(cellStyles, ref index);
			if (cellStyle == null)
				cellStyles[index] = cellStyle = CreateCellStyle(cellStyleXfs[index]);

			return cellStyle;
		}

		/// <summary>
		/// Apply flags that are absent default to true, so the style includes that part.
		/// </summary>
		private Style CreateCellStyle(CellStyleXf cellStyleXf)
		{
			var cellStyle = new Style
			{
				Name = GetStyleName(cellStyleXf.BuiltInId, cellStyleXf.ILevel, cellStyleXf.Name),
				IncludeNumber = cellStyleXf.ApplyNumber ?? true,
				IncludeAlignment = cellStyleXf.ApplyAlignment ?? true,
				IncludeFont = cellStyleXf.ApplyFont ?? true,
				IncludeBorder = cellStyleXf.ApplyBorder ?? true,
				IncludeFill = cellStyleXf.ApplyFill ?? true,
				IncludeProtection = cellStyleXf.ApplyProtection ?? true,
				CellFormat = CreateCellFormat(cellStyleXf),
				Hidden = cellStyleXf.Hidden ?? false
			};

			return cellStyle;
		}

		/// <summary>
		/// When no entry matches, the -1 index falls back to slot 0's style.
		/// </summary>
		public Style GetCellStyleWithBuiltInId(int id)
		{
			return GetCellStyle(IndexOfCellStyleWithBuiltInId(id));
		}

		private int IndexOfCellStyleWithBuiltInId(int id)
		{
			for (var i = 0; i < cellStyleXfs.Count; i++)
			{
				var cellStyleXf = cellStyleXfs[i];

				// The name is mapped back to an id, so a style identified only by name can still
				// match a built-in id.
				OutputStyleSheet.GetStyleId(GetStyleName(cellStyleXf.BuiltInId, cellStyleXf.ILevel, cellStyleXf.Name),
					out var builtInId, out _, out _);

				if (builtInId == id)
					return i;
			}

			return -1;
		}

		public NumberData GetNumber(int index)
		{
			// For an id that is not in the table, an implied built-in format id is kept as is; any
			// other id becomes 0.
			if (!numbers.TryGetValue(index, out var number))
				number = new NumberData { FormatId = NumberFormatHelpers.IsImpliedFormatId(index) ? index : 0 };

			return number;
		}

		public FontData GetFont(int index)
		{
			return GetItem(fonts, index);
		}

		private static T GetItem<T>(IList<T> list, ref int index)
		{
			// Clamps to 0, which requires a non-empty list; the constructor guarantees this for
			// the list tables.
			return list[index = index < 0 || index >= list.Count ? 0 : index];
		}

		private static T GetItem<T>(IList<T> list, int index)
		{
			return GetItem(list, ref index);
		}

		private static string GetStyleName(int? builtInId, int? iLevel, string name)
		{
			// The built-in id fills the low bits and the level is shifted left 8. For example, id
			// 1 with level 2 gives 1 | 512 = 513.
			return builtInId != null
				? PresetCellStyles.FromBuiltInName((BuiltInCellStyleName)(builtInId | (iLevel ?? 0) << 8))
				: name;
		}
	}
}
