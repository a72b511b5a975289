/*
 * Converts parsed style-sheet tables into workbook styles. The constructor gives the list inputs a
 * default first entry when they arrive null or empty, interns the differential formats through the
 * cell style collection, and registers the default style there. Cell style records become Style
 * objects lazily and are cached by record index in convertedStyles: first the default style, then
 * the rest through AllStyles when AddMissingStyles runs. Index lookups return null, the first
 * entry or a fallback number format instead of failing.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using GemBox.Spreadsheet;

internal sealed partial class StyleSheetReader
{
	/// <summary>
	/// Keyed by number format id; GetColumnFormat reads it but never adds to it.
	/// </summary>
	private readonly IDictionary<int, IntOrStringValue> formats;
	private readonly IList<CellAlignment> alignments;
	private readonly IList<CharacterFormat> fonts;
	private readonly IList<CellBorders2> borders;
	private readonly IList<ProtectionFormat> fills;
	private readonly IList<NullableBoolPair> protections;

	// Raw 'XF' entries.

	private readonly IList<SheetViewSettings> cellFormats;

	// Raw 'cellStyle' entries.

	private readonly IList<CellStyleRecord2> cellStyleRecords;

	// Converted 'XF' entries.

	private readonly IList<StyleOverrides> convertedCellFormats;

	// Raw 'dxf' differential formatting entries.

	private readonly IList<StyleOverrides> differentialFormats;

	// Converted 'cellStyle' entries.

	private readonly IList<Style> convertedStyles;

	// Wraps 'Workbook.CellStyles'.

	private readonly CellStyleCollection cellStyles;

	/// <summary>
	/// Every table starts from its defaults; indexed colors and extension data are passed on as
	/// null.
	/// </summary>
	public StyleSheetReader(CellStyleCollection a) : this(null, null, null, null, null, null, null, null, null, null, null, a)
	{
	}

	public StyleSheetReader(IDictionary<int, IntOrStringValue> a, IList<CellAlignment> b, IList<CharacterFormat> c, IList<CellBorders2> d, IList<ProtectionFormat> e,
		IList<NullableBoolPair> f, IList<SheetViewSettings> g, IList<CellStyleRecord2> h, IList<StyleOverrides> i, int[] j, object k, CellStyleCollection l)
	{
		if (a == null)
			a = new Dictionary<int, IntOrStringValue>();

		if (b == null)
			b = new List<CellAlignment>();

		// Index 0 must exist so that a fallback to the first item, as in GetItemOrFirst, has
		// something to return.
		if (b.Count <= 0)
			b.Add(new CellAlignment());

		if (c == null)
			c = new List<CharacterFormat>();

		if (c.Count <= 0)
		{
			var font = new CharacterFormat();
			font.SetFontName(StringTable.GetLabel(-535806369));
			font.SetFontSize(11.0);
			font.SetColor(new ThresholdKey(ColorKind.Theme, 1, 0.0));
			c.Add(font);
		}

		// Fonts read without a name or size get the same values as the default font.
		foreach (var ss in c)
		{
			if (ss.GetFontName() == null)
				ss.SetFontName(StringTable.GetLabel(-535806369));

			if (!ss.GetFontSize().HasValue)
				ss.SetFontSize(11.0);
		}

		if (d == null)
			d = new List<CellBorders2>();

		if (d.Count <= 0)
			d.Add(null);

		var defaultBorders = new CellBorders2();
		defaultBorders.SetLeft(default(CellBorder2));
		defaultBorders.SetRight(default(CellBorder2));
		defaultBorders.SetTop(default(CellBorder2));
		defaultBorders.SetBottom(default(CellBorder2));
		defaultBorders.SetDiagonal(default(CellBorder2));
		// Entry 0 is replaced even when the input already had one, so the first border set always
		// has every side at its default.
		d[0] = defaultBorders;

		if (e == null)
			e = new List<ProtectionFormat>();

		if (e.Count <= 0)
			e.Add(null);

		var defaultFill = new ProtectionFormat();
		var pattern = new PatternFill();
		pattern.SetPatternStyle(FillPatternStyle.None);
		defaultFill.SetPatternFill(pattern);
		// Likewise, the first fill is always replaced by one with no pattern.
		e[0] = defaultFill;

		if (f == null)
			f = new List<NullableBoolPair>();

		if (f.Count <= 0)
			f.Add(new NullableBoolPair());

		if (g == null)
			g = new List<SheetViewSettings>();

		if (g.Count <= 0)
		{
			var cellFormat = new SheetViewSettings();
			cellFormat.SetLevel(0);
			g.Add(cellFormat);
		}

		if (h == null)
			h = new List<CellStyleRecord2>();

		if (h.Count <= 0)
		{
			var styleRecord = new CellStyleRecord2();
			styleRecord.SetBuiltinId(0);
			h.Add(styleRecord);
		}

		// Must be set before the loop below, because ResolveCellFormat reads the default overrides
		// and the cache from this collection.
		cellStyles = l;

		// Each differential format is replaced in place by its interned result, so the caller's
		// list changes too.
		if (i != null)
			for (int m = 0; m < i.Count; m++)
				i[m] = ResolveCellFormat(i[m]);

		formats = a;
		alignments = b;
		fonts = c;
		borders = d;
		fills = e;
		protections = f;
		cellFormats = g;
		cellStyleRecords = h;
		differentialFormats = i;
		// Both arrays start with every slot null. A slot is filled the first time its record is
		// converted.
		convertedCellFormats = new StyleOverrides[cellFormats.Count];
		convertedStyles = new Style[cellStyleRecords.Count];

		cellStyles = l;

		cellStyles.GetPalette().SetIndexedColors(j);
		cellStyles.DifferentialFormats = i;
		cellStyles.ExtensionData = k;

		// Runs last because DefaultStyle needs cellStyleRecords and convertedStyles to be
		// assigned.
		cellStyles.AddInternal(DefaultStyle());
	}

	public StyleOverrides ResolveCellFormat(StyleOverrides a)
	{
		// The incoming style is overwritten with the default overrides' style before interning.
		a.SetStyle(cellStyles.GetDefaultOverrides().GetStyle());

		return cellStyles.GetOverridesCache().Intern(a);
	}

	/// <summary>
	/// Picks the Normal style record. Example: records [name "X", built-in id 0] give index 1. With
	/// no id 0, the first name matching the label ignoring case is used.
	/// </summary>
	private Style DefaultStyle()
	{
		int a = -1;

		for (var b = 0; b < cellStyleRecords.Count; b++)
		{
			if (cellStyleRecords[b].GetBuiltinId() == 0) // Zero is the built-in style id of the Normal style.
			{
				a = b;

				break;
			}
		}

		if (a < 0)
			for (var c = 0; c < cellStyleRecords.Count; c++)
			{
				if (string.Equals(cellStyleRecords[c].GetName(), StringTable.GetLabel(-535755756), StringComparison.OrdinalIgnoreCase))
				{
					a = c;

					break;
				}
			}

		// With no match, the first record is made Normal by giving it id 0. The constructor
		// guarantees that at least one record exists.
		if (a < 0)
		{
			a = 0;
			cellStyleRecords[a].SetBuiltinId(0);
		}

		var d = StyleReadFromCore(cellStyleRecords[a]);
		convertedStyles[a] = d;

		return d;
	}

	public StyleOverrides this[int p0] => GetCellFormat(p0);

	public StyleOverrides GetCellFormat(int a)
	{
		// A missing list or an out-of-range index, such as 3 with two entries, yields null.
		if (differentialFormats == null || a < 0 || a >= differentialFormats.Count)
			return null;

		return differentialFormats[a];
	}

	public void AddMissingStyles()
	{
		// Adds unowned styles whose names are not yet in the collection, except predefined styles
		// whose names the collection treats as predefined.
		foreach (var ss in AllStyles())
			if (ss.GetOwner() == null && !cellStyles.Contains(ss.Name))
				if (!ss.IsPredefined() || !cellStyles.IsPredefinedName(ss.Name))
					cellStyles.AddInternal(ss);
	}

	private IEnumerable<Style> AllStyles()
	{
		for (var a = 0; a < convertedStyles.Count; a++)
		{
			var b = convertedStyles[a];

			if (b != null)
			{
				yield return b;

				continue;
			}

			if (!cellStyleRecords[a].GetFormatIndex().HasValue)
				continue;

			b = StyleReadFromCore(cellStyleRecords[a]);

			if (b.IsBuiltIn())
			{
				b.SetOriginalHidden(b.Hidden);

				// Unmodified, visible built-in styles are skipped and not cached, so each
				// enumeration converts them again.
				if (!b.IsModified() && !b.Hidden)
					continue;

				yield return convertedStyles[a] = b;

				continue;
			}

			yield return convertedStyles[a] = b;
		}
	}

	private Style StyleReadFromCore(CellStyleRecord2 a)
	{
		var b = new Style
		{
			Name = BuiltInStyleName(a.GetBuiltinId(), a.GetLevel(), a.GetName()),
			IncludeNumber = a.GetShowFirstFlag() ?? true,
			IncludeAlignment = a.GetShowSecondFlag() ?? true,
			IncludeFont = a.GetShowThirdFlag() ?? true,
			IncludeBorder = a.GetShowFourthFlag() ?? true,
			IncludeFill = a.GetShowFifthFlag() ?? true,
			IncludeProtection = a.GetShowSixthFlag() ?? true,
		};

		b.CopyFrom(StyleRead(a));
		b.Hidden = a.GetHidden() ?? default;

		return b;
	}

	public Style GetStyle(int a)
	{
		return Clone(FindStyleRecord(a));
	}

	private int FindStyleRecord(int a)
	{
		for (var b = 0; b < cellStyleRecords.Count; b++)
		{
			var c = cellStyleRecords[b];
			// Compares the id parsed back from the record's resolved name, so records matched by
			// name are found as well.
			StyleSheetBuilder2.ParseBuiltInStyleName(BuiltInStyleName(c.GetBuiltinId(), c.GetLevel(), c.GetName()), out var d, out _, out _);

			if (d == a)
				return b;
		}

		return -1;
	}

	public IntOrStringValue GetColumnFormat(int a)
	{
		// A missing id is not stored. Example: an absent, supported id 5 yields 5; an unsupported
		// id yields 0.
		if (!formats.TryGetValue(a, out var b))
		{
			b = new IntOrStringValue();
			b.SetNumberValue(CultureFormatter.IsSupportedFormatId(a) ? a : 0);
		}

		return b;
	}

	private static T GetItemOrFirst<T>(IList<T> a, ref int b)
	{
		var c = a;
		// An out-of-range index is reset through ref. Example: b = 7 with three items sets b to 0
		// and returns the first item.
		var d = b < 0 || b >= a.Count ? b = 0 : b;

		return c[d];
	}

	private static string BuiltInStyleName(int? a, int? b, string c)
	{
		if (a.HasValue)
			return BuiltInStyles.GetBuiltInStyleName((BuiltInCellStyleName)(a.Value | (b ?? 0) << 8));

		return c;
	}
}
