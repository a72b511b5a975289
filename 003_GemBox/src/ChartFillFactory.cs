/*
 * Supplies chart formatting defaults: new text formats for titles and other chart text, an accent
 * color picked by index, theme colors resolved against the workbook that owns a chart node, and a
 * shape format chosen by scatter style. The static fields hold shared format instances. The Create
 * methods build a new object on every call, so a caller can change the result without affecting
 * other charts.
 */
using GemBox.DrawingML;
using GemBox.Spreadsheet.Drawing;

internal static partial class ChartFillFactory
{
	public static readonly LineFormatData borderLine;

	public static readonly ShapeFormatData shapeFormat;

	public static readonly FillDescriptor fillFormat;

	public static readonly LineFormatData axisLine;

	public static readonly LineFormatData gridLine;

	public static readonly LineFormatData connectorLine;

	public static readonly ShapeFormatData backgroundShape;

	public static readonly ShapeFormatData seriesShape;

	public static readonly ShapeFormatData labelShape;

	public static readonly ShapeFormatData legendShape;

	public static readonly TextFormatData titleText;

	public static readonly TextFormatData axisText;

	public static readonly TextFormatData legendText;

	public static readonly TextFormatData dataLabelText;

	private static readonly ColorChoice[] accentColors;

	private static readonly FillDescriptor[] seriesFills;

	private static readonly ShapeFormatData[] shapeSet1;

	private static readonly ShapeFormatData[] shapeSet2;

	private static readonly ShapeFormatData[] shapeSet3;

	private static readonly ShapeFormatData[] shapeSet4;

	private static readonly ShapeFormatData[] shapeSet5;

	private static readonly ShapeFormatData[] shapeSet6;

	private static readonly ShapeFormatData defaultShape;

	/// <summary>
	/// Font size, kerning and the three script fonts match CreateTextFormat. Only the fill differs:
	/// it applies LumMod 0.75 and then LumOff 0.25 to the theme Text1 color, so under DrawingML
	/// rules a color at luminance 0 ends at 0.25.
	/// </summary>
	public static TextFormatData CreateTitleTextFormat()
	{
		TextFormatData textFormatData = new TextFormatData();
		textFormatData.Size = 114300L;
		textFormatData.Bold = false;
		textFormatData.Italic = false;
		textFormatData.Underline = UnderlineType.None;
		textFormatData.Strikethrough = StrikeType.None;
		textFormatData.Kerning = 152400L;
		textFormatData.Baseline = 0.0;
		textFormatData.LatinFont = new FontInfo(StringTable.GetLabel(-535523011));
		textFormatData.EastAsianFont = new FontInfo(StringTable.GetLabel(-535523030));
		textFormatData.ComplexScriptFont = new FontInfo(StringTable.GetLabel(-535523033));
		SolidFillFormatData solidFillFormatData = new SolidFillFormatData();
		solidFillFormatData.Color = new SchemeColor(BindingKey.ThemeText1, new ColorTransform[] { new ColorTransform(ColorTransformKind.LumMod, 0.75), new ColorTransform(ColorTransformKind.LumOff, 0.25) });
		textFormatData.Fill = solidFillFormatData;
		return textFormatData;
	}

	public static TextFormatData CreateTextFormat()
	{
		return new TextFormatData
		{
			Size = 114300L,
			Bold = false,
			Italic = false,
			Underline = UnderlineType.None,
			Strikethrough = StrikeType.None,
			Kerning = 152400L,
			Baseline = 0.0,
			LatinFont = new FontInfo(StringTable.GetLabel(-535523011)),
			EastAsianFont = new FontInfo(StringTable.GetLabel(-535523030)),
			ComplexScriptFont = new FontInfo(StringTable.GetLabel(-535523033)),
			Fill = new SolidFillFormatData
			{
				Color = new SchemeColor(BindingKey.ThemeText1, null)
			}
		};
	}

	/// <summary>
	/// Wraps the index modulo 6, so index 7 reads entry 1. The index must be non-negative, because
	/// C# keeps the sign of the dividend and -1 would give -1.
	/// </summary>
	public static ColorChoice GetColor(int index)
	{
		return accentColors[index % 6];
	}

	/// <summary>
	/// Returns null when the node has no worksheet or the worksheet has no parent workbook.
	/// Otherwise the key is mapped to a scheme color index and turned into an RGB color with no
	/// transforms. The workbook's deqz does the mapping when it is set; when it is not, the
	/// Styles.conf().ampb lookup does it.
	/// </summary>
	public static ColorChoice GetColor(ITreeNode node, BindingKey key)
	{
		GemBox.Spreadsheet.ExcelFile excelFile = ChartFinder.FindWorksheet(node)?.Parent;
		if (excelFile == null)
		{
			return null;
		}
		if (excelFile.deqz == null)
		{
			return new HexRgbColor(excelFile.Styles.conf().ampb((int)ThemeColorMapping.ToSchemeColor(key)), null);
		}
		return new HexRgbColor(excelFile.deqz(SpreadsheetColorScheme.amos((int)ThemeColorMapping.ToSchemeColor(key))), null);
	}

	/// <summary>
	/// Ignores the node and always returns null.
	/// </summary>
	public static ColorChoice GetEmptyFill(ITreeNode node)
	{
		return null;
	}

	/// <summary>
	/// The unsigned cast turns style - 2 into a range test, so only styles with values 2 through 5
	/// use the per-index format. For example, 5 gives 3 and passes, while 1 wraps to a huge value
	/// and falls back to defaultShape.
	/// </summary>
	public static ShapeFormatData GetShapeFormat(int index, ScatterStyle style)
	{
		if ((uint)(style - 2) <= 3u)
		{
			return GetShapeFormat(index);
		}
		return defaultShape;
	}
}
