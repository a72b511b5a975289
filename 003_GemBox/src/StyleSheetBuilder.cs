/*
 * Collects the nine parsed style tables of a workbook and turns cell format entries into Style
 * objects. The constructor replaces null lists with empty ones, seeds every empty list with a
 * default entry and overwrites the first border and fill with fixed defaults, so each list has at
 * least one item and lookups can fall back to index 0. The lists passed in are stored and modified
 * in place, so the caller sees these defaults. Created styles and per-format overrides are cached
 * in arrays sized to the format lists, and a style named Normal is added to the collection when
 * missing.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using GemBox.Spreadsheet;

internal sealed partial class StyleSheetBuilder
{
	public StyleSheetBuilder(IDictionary<int, IntOrStringValue> styles, IList<CellAlignment> fonts, IList<CharacterFormat> namedFonts, IList<CellBorders2> borders, IList<ProtectionFormat> fills, IList<NullableBoolPair> formats, IList<PageSetupOptions> cellStyleFormats, IList<AxisOptions> cellFormats, CellStyleCollection cellStyles)
	{
		if (styles == null)
		{
			styles = new Dictionary<int, IntOrStringValue>();
		}
		if (fonts == null)
		{
			fonts = new List<CellAlignment>();
		}
		// An empty list gets one default-constructed entry so index 0 always exists.
		if (fonts.Count <= 0)
		{
			fonts.Add(new CellAlignment());
		}
		if (namedFonts == null)
		{
			namedFonts = new List<CharacterFormat>();
		}
		if (namedFonts.Count <= 0)
		{
			// The default named font is Calibri 11 with a theme color; the loop below fills the
			// same name and size into any font lacking them.
			CharacterFormat defaultFont = new CharacterFormat();
			defaultFont.SetFontName("Calibri");
			defaultFont.SetFontSize(11.0);
			defaultFont.SetColor(new ThresholdKey(ColorKind.Theme, 1, 0.0));
			namedFonts.Add(defaultFont);
		}
		foreach (CharacterFormat font in namedFonts)
		{
			if (font.GetFontName() == null)
			{
				font.SetFontName("Calibri");
			}
			if (font.GetFontSize() == null)
			{
				font.SetFontSize(11.0);
			}
		}
		if (borders == null)
		{
			borders = new List<CellBorders2>();
		}
		if (borders.Count <= 0)
		{
			// Adding null only creates slot 0, which is replaced just below by borders whose five
			// sides hold default values.
			borders.Add(null);
		}
		CellBorders2 defaultBorders = new CellBorders2();
		defaultBorders.SetLeft(new CellBorder2?(default(CellBorder2)));
		defaultBorders.SetRight(new CellBorder2?(default(CellBorder2)));
		defaultBorders.SetTop(new CellBorder2?(default(CellBorder2)));
		defaultBorders.SetBottom(new CellBorder2?(default(CellBorder2)));
		defaultBorders.SetDiagonal(new CellBorder2?(default(CellBorder2)));
		// Slot 0 is overwritten even when the caller supplied one, so the first border entry
		// always has default sides.
		borders[0] = defaultBorders;
		if (fills == null)
		{
			fills = new List<ProtectionFormat>();
		}
		if (fills.Count <= 0)
		{
			fills.Add(null);
		}
		ProtectionFormat defaultFill = new ProtectionFormat();
		PatternFill pattern = new PatternFill();
		pattern.SetPatternStyle(new FillPatternStyle?(FillPatternStyle.None));
		defaultFill.bmlh(pattern);
		// Likewise the first fill is always a pattern fill with style None.
		fills[0] = defaultFill;
		if (formats == null)
		{
			formats = new List<NullableBoolPair>();
		}
		if (formats.Count <= 0)
		{
			formats.Add(new NullableBoolPair());
		}
		if (cellStyleFormats == null)
		{
			cellStyleFormats = new List<PageSetupOptions>();
		}
		if (cellStyleFormats.Count <= 0)
		{
			PageSetupOptions defaultStyleFormat = new PageSetupOptions();
			defaultStyleFormat.SetCopies(new int?(0));
			cellStyleFormats.Add(defaultStyleFormat);
		}
		if (cellFormats == null)
		{
			cellFormats = new List<AxisOptions>();
		}
		if (cellFormats.Count <= 0)
		{
			// The default cell format gets MaxValue 0, which CreateNormalStyle looks for first.
			AxisOptions defaultCellFormat = new AxisOptions();
			defaultCellFormat.SetMaxValue(new int?(0));
			cellFormats.Add(defaultCellFormat);
		}
		this.styles = styles;
		this.fonts = fonts;
		this.namedFonts = namedFonts;
		this.borders = borders;
		this.fills = fills;
		this.formats = formats;
		this.cellStyleFormats = cellStyleFormats;
		this.cellFormats = cellFormats;
		// Caches indexed like cellStyleFormats and cellFormats; their sizes are fixed here, so
		// entries added to those lists later have no slot.
		this.styleOverrides = new StyleOverrides[this.cellStyleFormats.Count];
		this.createdStyles = new Style[this.cellFormats.Count];
		this.cellStyles = cellStyles;
		// This runs last because CreateNormalStyle reads cellFormats and writes createdStyles,
		// both assigned just above.
		if (!this.cellStyles.Any((Style s) => s.Name == "Normal"))
		{
			this.cellStyles.cono(this.CreateNormalStyle());
		}
	}

	private Style CreateNormalStyle()
	{
		// Picks the format for Normal: the first with MaxValue 0, else the first labelled Normal
		// ignoring case, else index 0, which is then given MaxValue 0; the built style is cached
		// at that index.
		int num = -1;
		for (int i = 0; i < this.cellFormats.Count; i++)
		{
			if (this.cellFormats[i].GetMaxValue() == new int?(0))
			{
				num = i;
				break;
			}
		}
		if (num < 0)
		{
			for (int j = 0; j < this.cellFormats.Count; j++)
			{
				if (string.Equals(this.cellFormats[j].GetLabel(), "Normal", StringComparison.OrdinalIgnoreCase))
				{
					num = j;
					break;
				}
			}
		}
		if (num < 0)
		{
			num = 0;
			this.cellFormats[num].SetMaxValue(new int?(0));
		}
		Style style = this.CreateStyle(this.cellFormats[num]);
		this.createdStyles[num] = style;
		return style;
	}

	private Style CreateStyle(AxisOptions cellFormat)
	{
		// Each Include flag is true unless the format sets it, and Hidden is false unless set;
		// formatting from tgf is applied before Hidden.
		Style style = new Style
		{
			Name = StyleSheetBuilder.GetStyleName(cellFormat.GetMaxValue(), cellFormat.GetStepValue(), cellFormat.GetLabel()),
			IncludeNumber = (cellFormat.GetShowGridLines() ?? true),
			IncludeAlignment = (cellFormat.GetPrintHeadings() ?? true),
			IncludeFont = (cellFormat.GetFitToPage() ?? true),
			IncludeBorder = (cellFormat.GetBlackAndWhite() ?? true),
			IncludeFill = (cellFormat.GetDraft() ?? true),
			IncludeProtection = (cellFormat.GetCenterHorizontally() ?? true)
		};
		style.ctqe(this.tgf(cellFormat));
		style.Hidden = (cellFormat.GetVisible() ?? false);
		return style;
	}

	public IntOrStringValue GetStyleXf(int id)
	{
		IntOrStringValue result;
		// Unknown ids get a fresh value, not added to the map, whose number is the id when
		// CultureFormatter.arur accepts it and 0 otherwise.
		if (!this.styles.TryGetValue(id, out result))
		{
			result = new IntOrStringValue();
			result.SetNumberValue(new int?(CultureFormatter.arur(id) ? id : 0));
		}
		return result;
	}

	private static T GetItemOrFirst<T>(IList<T> list, ref int index)
	{
		int index2;
		// An out-of-range index is reset to 0 through the ref parameter so the caller sees the
		// fallback; for a 3-item list, index 5 becomes 0 and list[0] is returned. An empty list
		// throws.
		if (index < 0 || index >= list.Count)
		{
			index2 = (index = 0);
		}
		else
		{
			index2 = index;
		}
		return list[index2];
	}

	private static string GetStyleName(int? builtinCellStylePart, int? level, string name)
	{
		string result;
		// Built-in names come from the part combined with the level shifted 8 bits: part 1 with
		// level 2 gives 1 | 512 = 513, and a missing level counts as 0. Without a part the given
		// name is used as is.
		if (builtinCellStylePart != null)
		{
			result = BuiltInStyles.GetBuiltInStyleName((BuiltInCellStyleName)(builtinCellStylePart.Value | (level.GetValueOrDefault() << 8)));
		}
		else
		{
			result = name;
		}
		return result;
	}

	private readonly IDictionary<int, IntOrStringValue> styles;

	private readonly IList<CellAlignment> fonts;

	private readonly IList<CharacterFormat> namedFonts;

	private readonly IList<CellBorders2> borders;

	private readonly IList<ProtectionFormat> fills;

	private readonly IList<NullableBoolPair> formats;

	private readonly IList<PageSetupOptions> cellStyleFormats;

	private readonly IList<AxisOptions> cellFormats;

	private readonly IList<StyleOverrides> styleOverrides;

	private readonly IList<Style> createdStyles;

	private readonly CellStyleCollection cellStyles;
}
