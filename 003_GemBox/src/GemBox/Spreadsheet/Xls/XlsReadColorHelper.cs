/*
 * Maps HSSF color indices from a loaded workbook onto the spreadsheet color model. The constructor
 * builds IndexedColors as ARGB values: it starts from the 64-entry default table and replaces the
 * slots from index 8 onward with the workbook's custom palette. Transform and TransformToColorData
 * resolve a single index against that palette. They return defaults for unknown or automatic
 * colors and an indexed key otherwise, tied to the target file's default color scheme.
 */
using System.Collections.Generic;
using External.NPOI.HSSF.UserModel;
using External.NPOI.HSSF.Util;

namespace GemBox.Spreadsheet.Xls
{
	internal class XlsReadColorHelper
	{
		private HSSFPalette palette;
		private readonly ExcelFile targetFile;

		public XlsReadColorHelper(HSSFPalette palette, ExcelFile targetFile)
		{
			List<uint> colors = new List<uint>();
			colors.AddRange(DefaultColorPalette);

			// Palette colors start at index 8. Each RGB triple is packed with full alpha, so (255,
			// 128, 0) becomes 0xFFFF8000.
			for (short i = 8; i < palette.Size + 8; i++)
			{
				HSSFColor color = palette.GetColor(i);
				colors[i] = (uint)(0xFF << 24 | color.RGB[0] << 16 | color.RGB[1] << 8 | color.RGB[2]);
			}

			this.IndexedColors = colors.ToArray();

			this.palette = palette;
			this.targetFile = targetFile;
		}

		public static readonly uint[] DefaultColorPalette = new uint[]
		{
			0xFF000000, 0xFFFFFFFF, 0xFFFF0000, 0xFF00FF00, 0xFF0000FF, 0xFFFFFF00, 0xFFFF00FF, 0xFF00FFFF,
			0xFF000000, 0xFFFFFFFF, 0xFFFF0000, 0xFF00FF00, 0xFF0000FF, 0xFFFFFF00, 0xFFFF00FF, 0xFF00FFFF,
			0xFF800000, 0xFF008000, 0xFF000080, 0xFF808000, 0xFF800080, 0xFF008080, 0xFFC0C0C0, 0xFF808080,
			0xFF9999FF, 0xFF993366, 0xFFFFFFCC, 0xFFCCFFFF, 0xFF660066, 0xFFFF8080, 0xFF0066CC, 0xFFCCCCFF,
			0xFF000080, 0xFFFF00FF, 0xFFFFFF00, 0xFF00FFFF, 0xFF800080, 0xFF800000, 0xFF008080, 0xFF0000FF,
			0xFF00CCFF, 0xFFCCFFFF, 0xFFCCFFCC, 0xFFFFFF99, 0xFF99CCFF, 0xFFFF99CC, 0xFFCC99FF, 0xFFFFCC99,
			0xFF3366FF, 0xFF33CCCC, 0xFF99CC00, 0xFFFFCC00, 0xFFFF9900, 0xFFFF6600, 0xFF666699, 0xFF969696,
			0xFF003366, 0xFF339966, 0xFF003300, 0xFF333300, 0xFF993300, 0xFF993366, 0xFF333399, 0xFF333333
		};

		/// <summary>
		/// Read from the target file on every access rather than cached, so each color uses that
		/// file's current default scheme.
		/// </summary>
		private SpreadsheetColorScheme ColorScheme { get { return this.targetFile.Styles.GetDefaultColorScheme(); } }

		public uint[] IndexedColors { get; private set; }

		public SpreadsheetColor Transform(short colorIndex)
		{
			return new SpreadsheetColor(this.TransformToColorData(colorIndex), ColorScheme, true);
		}

		public ThresholdKey TransformToColorData(short colorIndex)
		{
			// An index the palette does not know yields the plain default, and the automatic color
			// yields the automatic default.
			HSSFColor color = this.palette.GetColor(colorIndex);
			if (color == null)
				return ThresholdKey.Default;

			if (color is HSSFColor.Automatic)
				return ThresholdKey.AutoDefault;

			return new ThresholdKey(ColorKind.Indexed, colorIndex, 0);
		}
	}
}
